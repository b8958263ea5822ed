/*
 * Numeric operation codes, one per action and entity, in three groups: inserts in 1–52, updates in
 * 100–151 and deletes in 200–254. The same 26 entities appear in each group. The three ranges do
 * not overlap, so a single int identifies both the action and the entity. Each group has gaps in
 * its numbering that no constant here uses.
 */
namespace CydaBex.Constants
{
    public class OpConstants
    {
        //insert operations
        public const int INSERT_COMPANY_CODE = 1;
        public const int INSERT_USER_CODE = 2;
        public const int INSERT_SUPPLIER_CODE = 3;
        public const int INSERT_CONSTANTS_CODE = 8;
        public const int INSERT_AGENDA_TYPE_CODE = 24;
        public const int INSERT_AGENDA_CODE = 25;
        public const int INSERT_ROLE_CODE = 27;
        public const int INSERT_VAT_CODE = 28;
        public const int INSERT_ROLE_RESOURCE_CODE= 29;
        public const int INSERT_CUSTOMER_CODE = 32;
        public const int INSERT_BANK_ACCOUNT_CODE = 35;
        public const int INSERT_PAYMENT_MODE_CODE = 36;
        public const int INSERT_PAYDUE_CODE = 39;
        public const int INSERT_PROCURER_RATE_CODE = 40;
        public const int INSERT_CHARGE_REASON_CODE = 41;
        public const int INSERT_USER_COST_CODE = 42;
        /// <summary>
        /// The auto and job entities take consecutive codes 43–52 here, 142–151 among updates and
        /// 245–254 among deletes, so for these entities the update code is 99 above the insert code
        /// and the delete code is 103 above the update code.
        /// </summary>
        public const int INSERT_AUTO_CODE = 43;
        public const int INSERT_AUTO_CHARGE_CODE = 44;
        public const int INSERT_JOB_CODE = 45;
        public const int INSERT_JOB_CHARGE_CODE = 46;
        public const int INSERT_JOB_HOURS_CODE = 47;
        public const int INSERT_JOB_SUPPLIER_BILL_CODE = 48;
        public const int INSERT_SALE_BILL_CODE = 49;
        public const int INSERT_JOB_QUOTE_CODE = 50;
        public const int INSERT_CV_KEYS_CODE = 51;
        public const int INSERT_USER_GROUP_CODE = 52;


        //update operations
        public const int UPDATE_COMPANY_CODE = 100;
        public const int UPDATE_USER_CODE = 101;
        public const int UPDATE_SUPPLIER_CODE = 102;
        public const int UPDATE_CONSTANTS_CODE = 107;
        public const int UPDATE_AGENDA_TYPE_CODE = 123;
        public const int UPDATE_AGENDA_CODE = 124;
        public const int UPDATE_ROLE_CODE = 126;
        public const int UPDATE_VAT_CODE = 127;
        public const int UPDATE_ROLE_RESOURCE_CODE = 128;
        public const int UPDATE_CUSTOMER_CODE = 131;
        public const int UPDATE_BANK_ACCOUNT_CODE = 134;
        public const int UPDATE_PAYMENT_MODE_CODE = 135;
        public const int UPDATE_PAYDUE_CODE = 138;
        public const int UPDATE_PROCURER_RATE_CODE = 139;
        public const int UPDATE_CHARGE_REASON_CODE = 140;
        public const int UPDATE_USER_COST_CODE = 141;
        public const int UPDATE_AUTO_CODE = 142;
        public const int UPDATE_AUTO_CHARGE_CODE = 143;
        public const int UPDATE_JOB_CODE = 144;
        public const int UPDATE_JOB_CHARGE_CODE = 145;
        public const int UPDATE_JOB_HOURS_CODE = 146;
        public const int UPDATE_JOB_SUPPLIER_BILL_CODE = 147;
        public const int UPDATE_SALE_BILL_CODE = 148;
        public const int UPDATE_JOB_QUOTE_CODE = 149;
        public const int UPDATE_CV_KEYS_CODE = 150;
        public const int UPDATE_USER_GROUP_CODE = 151;


        //delete operations
        public const int DELETE_COMPANY_CODE = 200;
        public const int DELETE_USER_CODE = 201;
        public const int DELETE_SUPPLIER_CODE = 202;
        public const int DELETE_CONSTANTS_CODE = 207;
        public const int DELETE_AGENDA_TYPE_CODE = 222;
        public const int DELETE_AGENDA_CODE = 223;
        public const int DELETE_ROLE_CODE = 229;
        public const int DELETE_VAT_CODE = 230;
        public const int DELETE_ROLE_RESOURCE_CODE = 231;
        public const int DELETE_CUSTOMER_CODE = 234;
        public const int DELETE_BANK_ACCOUNT_CODE = 237;
        public const int DELETE_PAYMENT_MODE_CODE = 238;
        public const int DELETE_PAYDUE_CODE = 241;
        public const int DELETE_PROCURER_RATE_CODE = 242;
        public const int DELETE_CHARGE_REASON_CODE = 243;
        public const int DELETE_USER_COST_CODE = 244;
        public const int DELETE_AUTO_CODE = 245;
        public const int DELETE_AUTO_CHARGE_CODE = 246;
        public const int DELETE_JOB_CODE = 247;
        public const int DELETE_JOB_CHARGE_CODE = 248;
        public const int DELETE_JOB_HOURS_CODE = 249;
        public const int DELETE_JOB_SUPPLIER_BILL_CODE = 250;
        public const int DELETE_SALE_BILL_CODE = 251;
        public const int DELETE_JOB_QUOTE_CODE = 252;
        public const int DELETE_CV_KEYS_CODE = 253;
        public const int DELETE_USER_GROUP_CODE = 254;
    }
}
