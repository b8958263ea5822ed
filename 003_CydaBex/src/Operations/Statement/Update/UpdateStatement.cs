/*
 * Holds the SQL text for single-row updates across the application's tables, one string constant
 * per target table or purpose. Each statement assigns a fixed list of columns from #name# tokens
 * and limits the change to the row whose id column equals the matching #..._id# token, so one set
 * of parameter values must carry both the new column values and the key. Nothing here runs SQL:
 * callers read these constants and supply a value for each token by name. Most statements copy the
 * supplied values straight into their columns; only the user and customer statements transform a
 * value inside the SQL itself.
 */
namespace CydaBex.Operations.Statement.Update
{
    /// <summary>
    /// Having no access modifier, the class is internal, so only code in the same assembly can
    /// reference these constants. Being const strings, their text is fixed at compile time and
    /// cannot be altered at run time.
    /// </summary>
    class UpdateStatement
    {
        /// <summary>
        /// Renames a group and touches no other column. If group_id matches no row, the UPDATE
        /// changes zero rows rather than raising an error, so a caller that must detect a missing
        /// group has to check the affected-row count.
        /// </summary>
        public const string UPDATE_GROUP_BY_ID = @"UPDATE an_group SET 
                                                      group_name = #group_name# 
                                                   WHERE group_id = #group_id#";

        /// <summary>
        /// All three data columns are overwritten together. To change only doct_name, the caller
        /// must still pass the row's current doct_group and doct_type, because each listed column
        /// takes whatever value its token receives.
        /// </summary>
        public const string UPDATE_DOC_CAT     =  @"   UPDATE doc_category SET 
                                                      doct_group = #doct_group#, doct_name = #doct_name#, doct_type = #doct_type#
                                                   WHERE doct_id = #doct_id#";

        /// <summary>
        /// Changing doc_category through this statement is how a document moves to another
        /// category, since this class has no separate statement for that. The description and path
        /// are rewritten in the same step.
        /// </summary>
        public const string UPDATE_DOC = @"UPDATE doc_items SET 
                                                      doc_category = #doc_category#, doc_description = #doc_description#, doc_path = #doc_path#
                                                   WHERE doc_id = #doc_id#";

        /// <summary>
        /// Rewrites both the content and its type in one step, keyed by docg_id, so a caller that
        /// changes only the content must resend the existing docg_type.
        /// </summary>
        public const string UPDATE_DOC_GENERAL = @"UPDATE doc_general SET 
                                                      docg_content = #docg_content#, docg_type = #docg_type#
                                                   WHERE docg_id = #docg_id#";

        /// <summary>
        /// Replaces both the code and the description of one key row. The statement itself does not
        /// check whether another row already holds the same cvkey_code.
        /// </summary>
        public const string UPDATE_CV_KEYS_BY_ID = @"UPDATE an_cv_keys SET
                                                        cvkey_code = #cvkey_code#, 
                                                        cvkey_description = #cvkey_description# 
                                                     WHERE cvkey_id = #cvkey_id#";

        /// <summary>
        /// Only the status column is assigned, so this can switch an alert's status without
        /// reloading or resending the rest of the trc_mail_alert row.
        /// </summary>
        public const string UPDATE_MAIL_ALERT_BY_ID = @"UPDATE trc_mail_alert SET 
                                                            trcmail_status = #trcmail_status# 
                                                        WHERE trcmail_id = #trcmail_id#";

        /// <summary>
        /// Overwrites every data column of the quote, including quot_job and quot_associate, so the
        /// same statement can also reassign a quote to another job or associate. quot_amount is
        /// stored exactly as supplied.
        /// </summary>
        public const string UPDATE_JOB_QUOTE_BY_ID = @"UPDATE tbl_job_quote_associate SET 
                                                          quot_job = #quot_job#,
                                                          quot_dateoperation = #quot_dateoperation#, 
                                                          quot_associate = #quot_associate#, 
                                                          quot_amount = #quot_amount#, 
                                                          quot_notes = #quot_notes# 
                                                       WHERE quot_id = #quot_id#";

        /// <summary>
        /// Overwrites the whole bill in one statement. salebill_total, salebill_totalvat and
        /// salebill_payed_perc are stored as supplied and are not recomputed from salebill_vat,
        /// salebill_rit or the previdential columns, so a caller that changes any rate must send
        /// matching totals. salebill_timepayed and salebill_payed are also always assigned, so a
        /// caller editing unrelated fields must still pass their current values to keep them.
        /// </summary>
        public const string UPDATE_SALE_BILL_BY_ID = @"UPDATE tbl_sale_bill SET 
                                                            salebill_timebill = #salebill_timebill#, 
                                                            salebill_payed = #salebill_payed#, 
                                                            salebill_number = #salebill_number#,                                                             
                                                            salebill_paymode = #salebill_paymode#, 
                                                            salebill_duetime = #salebill_duetime#, 
                                                            salebill_company = #salebill_company#,                                                             
                                                            salebill_bank = #salebill_bank#,                                                             
                                                            salebill_total = #salebill_total#,
                                                            salebill_totalvat = #salebill_totalvat#,                                                                
                                                            salebill_notes = #salebill_notes#,
                                                            salebill_customer = #salebill_customer#,
                                                            salebill_job = #salebill_job#,
                                                            salebill_cash_previdential = #salebill_cash_previdential#,
                                                            salebill_cash_previdential_value = #salebill_cash_previdential_value#,
                                                            salebill_vat = #salebill_vat#,
                                                            salebill_show_shipping = #salebill_show_shipping#,
                                                            salebill_rit = #salebill_rit#,
                                                            salebill_show_rit = #salebill_show_rit#,
                                                            salebill_timepayed = #salebill_timepayed#,  
                                                            salebill_type = #salebill_type#,  
                                                            salebill_payed_perc = #salebill_payed_perc#,
                                                            salebill_rif_fattura = #salebill_rif_fattura#
                                                      WHERE salebill_id = #salebill_id#";

        /// <summary>
        /// Every column of the supplier bill is assigned, so changing jobsup_job or jobsup_supplier
        /// moves the bill to another job or supplier in the same update as its amount and
        /// description.
        /// </summary>
        public const string UPDATE_JOB_SUPPLIER_BILL_BY_ID = @"UPDATE tbl_job_supplier_bill SET 
                                                                 jobsup_job = #jobsup_job#, 
                                                                 jobsup_supplier = #jobsup_supplier#, 
                                                                 jobsup_timebill = #jobsup_timebill#, 
                                                                 jobsup_bill_description = #jobsup_bill_description#, 
                                                                 jobsup_amount = #jobsup_amount# 
                                                              WHERE jobsup_id = #jobsup_id#";

        /// <summary>
        /// Each code part is a separate column and is stored as given; the statement neither joins
        /// the parts into one code nor checks them against each other. bank_company is rewritten
        /// too, so an account can be moved to another company row here.
        /// </summary>
        public const string UPDATE_BANK_ACCOUNT_BY_ID = @"UPDATE an_bank_account SET 
                                                             bank_name = #bank_name#, 
                                                             bank_code_nation = #bank_code_nation#, 
                                                             bank_code_control = #bank_code_control#, 
                                                             bank_code_cin = #bank_code_cin#, 
                                                             bank_code_abi = #bank_code_abi#, 
                                                             bank_code_cab = #bank_code_cab#, 
                                                             bank_code_number = #bank_code_number#, 
                                                             bank_company = #bank_company# 
                                                         WHERE bank_id = #bank_id#";

        /// <summary>
        /// Replaces all contact and tax columns of one company at once, so a partial edit must
        /// resend the unchanged fields with their current values.
        /// </summary>
        public const string UPDATE_COMPANY_BY_ID = @"UPDATE an_company SET 
                                                        cmp_name = #cmp_name#, 
                                                        cmp_address = #cmp_address#, 
                                                        cmp_city = #cmp_city#, 
                                                        cmp_cap = #cmp_cap#, 
                                                        cmp_phone = #cmp_phone#, 
                                                        cmp_vat = #cmp_vat#, 
                                                        cmp_email = #cmp_email#, 
                                                        cmp_fax = #cmp_fax# 
                                                     WHERE cmp_id = #cmp_id#";

        /// <summary>
        /// cust_country_code is the only value transformed here: upper() stores it in capitals, so
        /// 'ab' becomes 'AB' whatever case the caller sends. Every other column, such as cust_cf or
        /// cust_vat, is written verbatim, and all of them are assigned, so a partial edit must
        /// resend unchanged fields.
        /// </summary>
        public const string UPDATE_CUSTOMER_BY_ID = @"UPDATE an_customer SET                                                          
                                                         cust_name = #cust_name#, 
                                                         cust_surname = #cust_surname#,
                                                         cust_code = #cust_code#,
                                                         cust_rif = #cust_rif#,
                                                         cust_vat = #cust_vat#,
                                                         cust_city = #cust_city#,
                                                         cust_address = #cust_address#,
                                                         cust_cap = #cust_cap#,
                                                         cust_email = #cust_email#,
                                                         cust_mobile = #cust_mobile#,
                                                         cust_fax = #cust_fax#,
                                                         cust_phone = #cust_phone#,
                                                         cust_birthdate = #cust_birthdate#,
                                                         cust_birthcity = #cust_birthcity#,
                                                         cust_iscompany = #cust_iscompany# ,
                                                         cust_country = #cust_country#,
                                                         cust_prov = #cust_prov#,
                                                         cust_country_code = upper(#cust_country_code#),
                                                         cust_is_public = #cust_is_public#,
                                                         cust_cf = #cust_cf#,
                                                         cust_ship_address = #cust_ship_address# 
                                                     WHERE cust_id = #cust_id#";

        /// <summary>
        /// Keyed by paydue_id; paydue_days is stored as given, with no range check in the
        /// statement.
        /// </summary>
        public const string UPDATE_PAY_DUE_BY_ID = @"UPDATE an_paydue SET  
                                                         paydue_description = #paydue_description#,
                                                         paydue_days = #paydue_days# 
                                                     WHERE paydue_id = #paydue_id#";

        /// <summary>
        /// Renames a payment mode and replaces its description together in one update.
        /// </summary>
        public const string UPDATE_PAYMENT_MODE_BY_ID = @"UPDATE an_paymode SET 
                                                             paymode_name = #paymode_name#,
                                                             paymode_desc = #paymode_desc#  
                                                          WHERE paymode_id = #paymode_id#";

        /// <summary>
        /// Renames one role and changes nothing else in its row.
        /// </summary>
        public const string UPDATE_ROLE_BY_ID = @"UPDATE an_role SET 
                                                     role_name = #role_name# 
                                                 WHERE role_id = #role_id#";

        /// <summary>
        /// Overwrites every supplier column, including sup_fields, which is stored as one value in
        /// a single column rather than split across columns.
        /// </summary>
        public const string UPDATE_SUPPLIER_BY_ID = @"UPDATE an_supplier SET 
                                                         sup_name = #sup_name#, 
                                                         sup_address = #sup_address#, 
                                                         sup_city = #sup_city#, 
                                                         sup_cap = #sup_cap#, 
                                                         sup_phone = #sup_phone#,
                                                         sup_vat = #sup_vat#, 
                                                         sup_email = #sup_email#, 
                                                         sup_fax = #sup_fax#,
                                                         sup_code = #sup_code#,
                                                         sup_cf = #sup_cf#,
                                                         sup_fields = #sup_fields#  
                                                      WHERE sup_id = #sup_id#";

        /// <summary>
        /// The password hash comes from the #usr_pwdclear# token, not from the column: NULLIF turns
        /// an empty string into NULL, MD5(NULL) stays NULL, and COALESCE then keeps the existing
        /// usr_pwd, so sending '' leaves the password unchanged while any other text replaces
        /// usr_pwd with its MD5 digest. usr_pwdclear is set to NULL in the same statement; because
        /// the hash reads the token rather than the column, clearing the column does not affect it.
        /// </summary>
        public const string UPDATE_USER_BY_ID = @"UPDATE an_user SET 
                                                     usr_name = #usr_name#, 
                                                     usr_surname = #usr_surname#, 
                                                     usr_username = #usr_username#, 
                                                     usr_pwd = COALESCE(MD5(NULLIF(#usr_pwdclear#, '')), usr_pwd), 
                                                     usr_pwdclear = NULL, 
                                                     usr_role = #usr_role#, 
                                                     usr_title = #usr_title#,
                                                     usr_associate = #usr_associate#,
                                                     usr_email = #usr_email#,
                                                     usr_abbreviation = #usr_abbreviation# 
                                                  WHERE usr_id = #usr_id#";

        /// <summary>
        /// Keyed by vat_id and replaces the value and the description together, so changing only
        /// one means resending the other.
        /// </summary>
        public const string UPDATE_VAT_BY_ID = @"UPDATE an_vat SET
                                                    vat_value = #vat_value#,
                                                    vat_description = #vat_description#
                                                 WHERE vat_id = #vat_id#";

        /// <summary>
        /// ag_timefrom and ag_timeto are stored as supplied, with no check in the SQL that the
        /// start precedes the end. ag_isallday and ag_recurrence are assigned alongside them, so
        /// every edit must resend the current flags.
        /// </summary>
        public const string UPDATE_AGENDA_BY_ID = @"UPDATE tbl_agenda SET 
                                                       ag_user = #ag_user#, 
                                                       ag_title = #ag_title#, 
                                                       ag_notes = #ag_notes#, 
                                                       ag_timefrom = #ag_timefrom#, 
                                                       ag_timeto = #ag_timeto#, 
                                                       ag_type = #ag_type#, 
                                                       ag_isallday = #ag_isallday#, 
                                                       ag_importance = #ag_importance#, 
                                                       ag_marker = #ag_marker#, 
                                                       ag_recurrence = #ag_recurrence# 
                                                   WHERE ag_id = #ag_id# ";

        /// <summary>
        /// Replaces both the name and the color of one agenda type in a single step.
        /// </summary>
        public const string UPDATE_AGENDA_TYPE_BY_ID = @"UPDATE tbl_agenda_type SET 
                                                            agtype_name = #agtype_name#, 
                                                            agtype_color = #agtype_color#
                                                         WHERE agtype_id = #agtype_id# ";

        /// <summary>
        /// The key is cnst_id, so cnst_name itself can be changed here. Any code that looks a
        /// constant up by name will then find it only under the new name.
        /// </summary>
        public const string UPDATE_CONSTANT_BY_ID = @"UPDATE trc_constant SET 
                                                         cnst_name = #cnst_name#, 
                                                         cnst_value = #cnst_value#,
                                                         cnst_description = #cnst_description# 
                                                      WHERE cnst_id = #cnst_id#";

        /// <summary>
        /// prorate_range_min and prorate_range_max are written as given; the statement checks
        /// neither that min is at most max nor that the range avoids overlap with other rows.
        /// </summary>
        public const string UPDATE_PROCURER_RATE_BY_ID = @"UPDATE an_procurer_rates SET 
                                                              prorate_range_min = #prorate_range_min#, 
                                                              prorate_range_max = #prorate_range_max#,
                                                              prorate_rate = #prorate_rate# 
                                                           WHERE prorate_id = #prorate_id#";

        /// <summary>
        /// Renames a charge reason; rows that refer to it by id are not touched.
        /// </summary>
        public const string UPDATE_CHARGE_REASON_BY_ID = @"UPDATE an_charge_reason SET 
                                                              chreason_name = #chreason_name# 
                                                           WHERE chreason_id = #chreason_id#";

        /// <summary>
        /// usercost_user and usercost_job are reassigned along with the cost and its start date, so
        /// a cost row can be moved to another user or job in the same update.
        /// </summary>
        public const string UPDATE_USER_COST_BY_ID = @"UPDATE an_user_cost SET 
                                                           usercost_user = #usercost_user#,
                                                           usercost_cost = #usercost_cost#,
                                                           usercost_datestart = #usercost_datestart#,
                                                           usercost_job = #usercost_job#,
                                                           usercost_company_cost = #usercost_company_cost#  
                                                       WHERE usercost_id = #usercost_id#";

        /// <summary>
        /// Both flags, auto_is_active and auto_iscompany, are always assigned, so toggling one
        /// still requires sending the current value of the other.
        /// </summary>
        public const string UPDATE_AUTO_BY_ID = @"UPDATE tbl_auto SET 
                                                     auto_name = #auto_name#,
                                                     auto_notes = #auto_notes#,
                                                     auto_is_active = #auto_is_active#,
                                                     auto_iscompany = #auto_iscompany# 
                                                  WHERE auto_id = #auto_id#";

        /// <summary>
        /// autoch_km is stored as supplied and is not derived from the two odometer columns. With
        /// kmstart 1000 and kmend 1150 the statement stores whatever autoch_km is passed, not a
        /// computed 150, so the caller keeps the three consistent.
        /// </summary>
        public const string UPDATE_AUTO_CHARGE_BY_ID = @"UPDATE tbl_auto_charge SET 
                                                            autoch_auto = #autoch_auto#,
                                                            autoch_user = #autoch_user#,
                                                            autoch_job = #autoch_job#,
                                                            autoch_kmstart = #autoch_kmstart#,
                                                            autoch_kmend = #autoch_kmend#,
                                                            autoch_km = #autoch_km#,
                                                            autoch_date_charge = #autoch_date_charge#,
                                                            autoch_notes = #autoch_notes#,
                                                            autoch_destination = #autoch_destination#,
                                                            autoch_dateregister = #autoch_dateregister# 
                                                         WHERE autoch_id = #autoch_id#";

        /// <summary>
        /// The widest job update: job_general_payrate_amount and job_procurer_rate_amount are
        /// stored next to their rates and are not recalculated from job_amount. job_timecreate is
        /// also overwritten, so a caller must pass the original creation time to keep it.
        /// </summary>
        public const string UPDATE_JOB_BY_ID = @"UPDATE tbl_job SET 
                                                    job_name = #job_name#,
                                                    job_description_bill = #job_description_bill#,
                                                    job_ended = #job_ended#,
                                                    job_procurer = #job_procurer#,
                                                    job_general_payrate = #job_general_payrate#, 
                                                    job_procurer_rate = #job_procurer_rate#,
                                                    job_amount = #job_amount#,                                                     
                                                    job_description_curriculum = #job_description_curriculum#,
                                                    job_state = #job_state#,
                                                    job_cig = #job_cig#,
                                                    job_user_reference = #job_user_reference#,
                                                    job_code = #job_code#,
                                                    job_object_curriculum = #job_object_curriculum#,
                                                    job_km_cost_auto_company = #job_km_cost_auto_company#,
                                                    job_km_colleague = #job_km_colleague#,
                                                    job_timestart = #job_timestart#,
                                                    job_timeend = #job_timeend#,
                                                    job_vat = #job_vat#,
                                                    job_cash_previdential = #job_cash_previdential#,
                                                    job_cash_previdential_supplier = #job_cash_previdential_supplier#,
                                                    job_customer = #job_customer#,
                                                    job_associate_cost_auto = #job_associate_cost_auto#,
                                                    job_general_payrate_amount = #job_general_payrate_amount#,
                                                    job_procurer_rate_amount = #job_procurer_rate_amount#,
                                                    job_timecreate = #job_timecreate#,
                                                    job_cup = #job_cup#,
                                                    job_standby = #job_standby#,
                                                    job_cv_direttiva = #job_cv_direttiva#,
                                                    job_cv_amount_global = #job_cv_amount_global#,
                                                    job_cv_quote_rti = #job_cv_quote_rti#,
                                                    job_cv_ia = #job_cv_ia#,
                                                    job_cv_ib = #job_cv_ib#,
                                                    job_cv_id = #job_cv_id#,
                                                    job_cv_6a = #job_cv_6a#,
                                                    job_cv_6b = #job_cv_6b#,
                                                    job_cv_7a = #job_cv_7a#,
                                                    job_cv_certificate = #job_cv_certificate#,
                                                    job_note_curriculum = #job_note_curriculum#,
                                                    job_exclude_prospetto = #job_exclude_prospetto#,
                                                    job_content = #job_content#
                                                WHERE job_id = #job_id#";

        /// <summary>
        /// Rewrites the whole charge row, including the job, user and reason links, so a charge can
        /// be moved between jobs or reasons in the same update.
        /// </summary>
        public const string UPDATE_JOB_CHARGE_BY_ID = @"UPDATE tbl_job_charge SET                                                            
                                                           jobcharge_job = #jobcharge_job#,
                                                           jobcharge_user = #jobcharge_user#,
                                                           jobcharge_charge = #jobcharge_charge#,
                                                           jobcharge_description = #jobcharge_description#,
                                                           jobcharge_datecharge = #jobcharge_datecharge#,
                                                           jobcharge_notes = #jobcharge_notes#,
                                                           jobcharge_rifbill = #jobcharge_rifbill#,
                                                           jobcharge_reason = #jobcharge_reason# 
                                                        WHERE jobcharge_id = #jobcharge_id#";

        /// <summary>
        /// Keyed by jobhour_id; jobhour_minutes is stored as given, with no range check, and the
        /// user, job and date links are rewritten along with it.
        /// </summary>
        public const string UPDATE_JOB_HOURS_BY_ID = @"UPDATE tbl_job_hours SET 
                                                          jobhour_user = #jobhour_user#,
                                                          jobhour_job = #jobhour_job#, 
                                                          jobhour_datehour = #jobhour_datehour#, 
                                                          jobhour_minutes = #jobhour_minutes#,                                                          
                                                          jobhour_notes = #jobhour_notes#
                                                       WHERE jobhour_id = #jobhour_id#";
    }
}
