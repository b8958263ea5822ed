/*
 * Holds SQL DELETE statements as string constants, each removing rows from one table by matching a
 * single column. Every statement except the mail alert cleanup carries a placeholder between #
 * signs, either the generic #value# or a name echoing the filtered column, and that token must be
 * replaced with a key before the text is valid SQL. Some tables have several statements, so a
 * caller can remove one row by its own id or all rows linked to a parent key.
 */
using System.Linq;

namespace CydaBex.Operations.Statement.Delete
{
    /// <summary>
    /// Because these are const, each string is copied into calling code at compile time, so editing
    /// one requires rebuilding the callers as well.
    /// </summary>
    internal class DeleteStatement
    {
        public const string DELETE_GROUP_ID = "DELETE FROM an_group WHERE group_id = #value#";

        /// <summary>
        /// Removes every membership row that points at one group, whereas the statement above
        /// removes only the group row itself.
        /// </summary>
        public const string DELETE_GROUP_USER_GROUP_ID = "DELETE FROM an_group_user WHERE grpusr_group = #value#";

        public const string DELETE_JOB_CV_KEYS_BY_JOB_ID = "DELETE FROM tbl_job_cv_keys WHERE jobcv_job = #value#";

        public const string DELETE_CV_KEYS_BY_ID = "DELETE FROM an_cv_keys WHERE cvkey_id = #value#";

        public const string DELETE_JOB_QUOTE_BY_ID = "DELETE FROM tbl_job_quote_associate WHERE quot_id = #value#";

        public const string DELETE_SALE_BILL_VOICE_BY_BILL_ID = "DELETE FROM tbl_sale_bill_voice WHERE billvoice_bill = #value#";

        public const string DELETE_SALE_BILL_BY_ID = "DELETE FROM tbl_sale_bill WHERE salebill_id = #value#";

        /// <summary>
        /// This and the next two statements target the same table but filter on different columns:
        /// supplier, job, or the row's own id.
        /// </summary>
        public const string DELETE_JOB_SUPPLIER_BILL_BY_SUPPLIER_ID = "DELETE FROM tbl_job_supplier_bill WHERE jobsup_supplier = #value#";

        public const string DELETE_JOB_SUPPLIER_BILL_BY_JOB_ID = "DELETE FROM tbl_job_supplier_bill WHERE jobsup_job = #value#";

        public const string DELETE_JOB_SUPPLIER_BILL_BY_ID = "DELETE FROM tbl_job_supplier_bill WHERE jobsup_id = #value#";

        public const string DELETE_BANK_ACCOUNT_BY_ID = "DELETE FROM an_bank_account WHERE bank_id = #value#";

        public const string DELETE_DOC_CATEGORY = "DELETE FROM doc_category WHERE doct_id = #value#";

        public const string DELETE_DOC = "DELETE FROM doc_items WHERE doc_id = #value#";

        public const string DELETE_DOC_GENERAL = "DELETE FROM doc_general WHERE docg_id = #value#";

        /// <summary>
        /// From here several statements use a placeholder named after the column, such as #cmp_id#,
        /// instead of #value#, so the key has to be supplied under that name.
        /// </summary>
        public const string DELETE_COMPANY_BY_ID = "DELETE FROM an_company WHERE cmp_id = #cmp_id#";

        public const string DELETE_CUSTOMER_BY_ID = "DELETE FROM an_customer WHERE cust_id = #cust_id#";

        public const string DELETE_PAY_DUE_BY_ID = "DELETE FROM an_paydue WHERE paydue_id = #value#";

        public const string DELETE_PAYMENT_MODE_BY_ID = "DELETE FROM an_paymode WHERE paymode_id = #value#";

        public const string DELETE_ROLE_BY_ID = "DELETE FROM an_role WHERE role_id = #role_id#";

        public const string DELETE_ROLE_VALUES_BY_ROLE_ID = "DELETE FROM an_role_values WHERE roleval_role = #value#";

        public const string DELETE_ROLE_VALUES_BY_ID = "DELETE FROM an_role_values WHERE roleval_id = #roleval_id#";

        public const string DELETE_ROLE_RESOURCE_BY_ID = "DELETE FROM an_role_resource WHERE roleres_id = #roleres_id# ";

        public const string DELETE_SUPPLIER_BY_ID = "DELETE FROM an_supplier WHERE sup_id = #sup_id#";

        public const string DELETE_USER_BY_ID = "DELETE FROM an_user WHERE usr_id = #usr_id#";

        public const string DELETE_VAT_BY_ID = "DELETE FROM an_vat WHERE vat_id = #vat_id#";

        public const string DELETE_AGENDA_BY_ID = "DELETE FROM tbl_agenda WHERE ag_id = #value#";

        public const string DELETE_AGENDA_TYPE_BY_ID = "DELETE FROM tbl_agenda_type WHERE agtype_id = #value#";

        /// <summary>
        /// These agenda child tables are each cleared by the agenda key, separately from the agenda
        /// row removed by DELETE_AGENDA_BY_ID.
        /// </summary>
        public const string DELETE_AGENDA_USER_BY_AGENDA_ID = "DELETE FROM tbl_agenda_users WHERE agusr_agenda = #value#";

        public const string DELETE_AGENDA_AUTO_BY_AGENDA_ID = "DELETE FROM tbl_agenda_auto WHERE agauto_agenda = #value#";

        public const string DELETE_AGENDA_JOB_BY_AGENDA_ID = "DELETE FROM tbl_agenda_job WHERE agjob_agenda = #value#";

        public const string DELETE_CONSTANT_BY_ID = "DELETE FROM trc_constant WHERE cnst_id = #cnst_id#";

        public const string DELETE_PROCURER_RATE_BY_ID = "DELETE FROM an_procurer_rates WHERE prorate_id = #prorate_id#";

        public const string DELETE_CHARGE_REASON_BY_ID = "DELETE FROM an_charge_reason WHERE chreason_id = #chreason_id#";

        public const string DELETE_USER_COST_BY_ID = "DELETE FROM an_user_cost WHERE usercost_id = #usercost_id#";

        public const string DELETE_AUTO_BY_ID = "DELETE FROM tbl_auto WHERE auto_id = #auto_id#";

        public const string DELETE_AUTO_CHARGE_BY_ID = "DELETE FROM tbl_auto_charge WHERE autoch_id = #autoch_id#";

        /// <summary>
        /// Clears all rows in tbl_job_cost_hours whose job column equals the key, not a single row.
        /// </summary>
        public const string DELETE_JOB_USERS_BY_JOB_ID = "DELETE FROM tbl_job_cost_hours WHERE jobcosth_job = #value#";

        public const string DELETE_JOB_ID = "DELETE FROM tbl_job WHERE job_id = #value#";

        public const string DELETE_JOB_CHARGE_BY_ID = "DELETE FROM tbl_job_charge WHERE jobcharge_id = #jobcharge_id#";

        public const string DELETE_JOB_CHARGE_BY_JOB_ID = "DELETE FROM tbl_job_charge WHERE jobcharge_job = #value#";

        public const string DELETE_JOB_HOURS_ID = "DELETE FROM tbl_job_hours WHERE jobhour_id = #jobhour_id#";

        public const string DELETE_JOB_HOURS_BY_JOB_ID = "DELETE FROM tbl_job_hours WHERE jobhour_job = #value#";

        /// <summary>
        /// Takes no placeholder and compares calendar dates only, so a row sent yesterday at 23:59
        /// is deleted while one sent today at 00:01 is kept.
        /// </summary>
        public const string DELETE_PREVIOUS_ALERT = " DELETE  from trc_mail_alert where date(trcmail_timesend) < date(now()) ";

  
    }
}
