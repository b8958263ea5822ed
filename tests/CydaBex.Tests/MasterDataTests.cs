/*
 * Runs the insert, list, update and delete operations of each master-data table through one
 * generic routine, Crud. Crud stores a row, finds it in the list by a unique key and compares
 * every listed column with what was sent. It then changes the key, checks the change and deletes
 * the row. Values are compared through Norm, so numbers, dates and text sent in one form match the
 * form the list returns. Tables with foreign keys build their parent rows first (a company for
 * bank accounts, a job and users for user costs). The constants table is seeded and only read and
 * edited.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Xunit;
using CydaBex.Operations.Category.Delete;
using CydaBex.Operations.Category.Insert;
using CydaBex.Operations.Category.Select;
using CydaBex.Operations.Category.Update;
using static CydaBex.Tests.Db;

namespace CydaBex.Tests
{
    /// <summary>Insert, list, update and delete of each master-data table, as the client's detail windows do.</summary>
    public class MasterDataTests
    {
        /// <summary>
        /// Turns a value into comparable text. Any double, decimal or float goes through double in
        /// invariant culture, so 22.5 and 22.50m both become "22.5". A DateTime keeps only its
        /// date, as "2024-01-01". Anything else is converted with the invariant culture, where null
        /// becomes an empty string.
        /// </summary>
        static string Norm(object o) =>
            o is double || o is decimal || o is float ? Convert.ToDouble(o).ToString(CultureInfo.InvariantCulture)
            : o is DateTime dt ? dt.ToString("yyyy-MM-dd") : Convert.ToString(o, CultureInfo.InvariantCulture);

        /// <summary>
        /// Inserts values (keyCol = key), finds the row in the list by key and checks every listed value, updates it
        /// to key2, then deletes it. Returns the listed row after the insert.
        /// </summary>
        static DataRow Crud(string idCol, string keyCol, object key, object key2, Dictionary<string, object> values,
            Func<DataTable> list, Action<Dictionary<string, object>> insert, Action<Dictionary<string, object>> update,
            Action<Dictionary<string, object>> delete)
        {
            // The key and the operating user are written into the same dictionary that later
            // drives the comparison and the update.
            values[keyCol] = key;
            values["trcoper_user"] = Admin;
            // Each operation gets its own copy, so the dictionary compared below holds exactly
            // what the test sent.
            insert(new Dictionary<string, object>(values));
            DataRow row = Rows(list(), keyCol, Norm(key)).Single();
            // Only values the list actually returns are compared, so trcoper_user and fields the
            // list omits are skipped.
            foreach (var kv in values.Where(kv => row.Table.Columns.Contains(kv.Key)))
                Assert.True(Norm(kv.Value) == Norm(row[kv.Key]), kv.Key + ": " + Norm(kv.Value) + " <> " + Norm(row[kv.Key]));

            // The id comes from the listed row and is added to the values, so the update targets
            // that row while carrying every other field unchanged.
            int id = Convert.ToInt32(row[idCol]);
            values[idCol] = id;
            values[keyCol] = key2;
            update(new Dictionary<string, object>(values));
            // After the update the row, found by id, must carry the second key.
            Assert.Equal(Norm(key2), Norm(Rows(list(), idCol, id).Single()[keyCol]));

            delete(D(idCol, id, "trcoper_user", Admin));
            Assert.Empty(Rows(list(), idCol, id));
            // The row returned is the one listed after the insert, so callers can check derived
            // columns such as labels.
            return row;
        }

        /// <summary>
        /// Makes a company with empty fields for tables that reference one, then finds its id by
        /// the unique name.
        /// </summary>
        static int NewCompany()
        {
            string name = Uid("cmp");
            InsertOperations.insert_Company(D("cmp_name", name, "cmp_address", "", "cmp_city", "", "cmp_cap", "",
                "cmp_phone", "", "cmp_vat", "", "cmp_email", "", "cmp_fax", "", "trcoper_user", Admin));
            return Id("SELECT cmp_id FROM an_company WHERE cmp_name = @p0", name);
        }

        [Fact]
        public void Companies() => Crud("cmp_id", "cmp_name", Uid("c"), Uid("c"),
            D("cmp_address", "Via Roma 1", "cmp_city", "Roma", "cmp_cap", "00100", "cmp_phone", "06 1", "cmp_vat", "IT123",
              "cmp_email", "a@b.it", "cmp_fax", "06 2"),
            SelectOperations.getAllCompanies, InsertOperations.insert_Company, UpdateOperations.update_Company,
            DeleteOperations.delete_Company);

        [Fact]
        public void Customers()
        {
            // A customer made by the shared helper must show up in the lookup under customer_id
            // and be readable on its own.
            int keep = NewCustomer();
            Assert.Single(Rows(SelectOperations.getCustomersAsLut(), "customer_id", keep));
            Assert.Equal(1, SelectOperations.getCustomer(keep).Rows.Count);

            Crud("cust_id", "cust_surname", Uid("c"), Uid("c"),
                D("cust_name", "Anna", "cust_code", "C9", "cust_rif", "rif", "cust_vat", "IT9", "cust_city", "Bari",
                  "cust_address", "Via 2", "cust_cap", "70100", "cust_email", "x@y.it", "cust_mobile", "3", "cust_fax", "4",
                  "cust_phone", "5", "cust_birthdate", new DateTime(1980, 5, 17), "cust_birthcity", "Lecce",
                  "cust_iscompany", false, "cust_country", "Italia", "cust_prov", "BA", "cust_country_code", "IT",
                  "cust_is_public", true, "cust_cf", "CF", "cust_ship_address", "Via 3"),
                SelectOperations.getAllCustomers, InsertOperations.insert_Customer, UpdateOperations.update_Customer,
                DeleteOperations.delete_Customer);
        }

        [Fact]
        public void Suppliers() => Crud("sup_id", "sup_name", Uid("s"), Uid("s"),
            D("sup_address", "Via 1", "sup_city", "Roma", "sup_cap", "00100", "sup_phone", "1", "sup_vat", "IT1",
              "sup_email", "s@x.it", "sup_fax", "2", "sup_code", "F1", "sup_cf", "CF", "sup_fields", "<fields><sup_ad>1</sup_ad></fields>"),
            SelectOperations.getAllSuppliers, InsertOperations.insert_Supplier, UpdateOperations.update_Supplier,
            DeleteOperations.delete_Supplier);

        [Fact]
        public void Vat() => Crud("vat_id", "vat_description", Uid("v"), Uid("v"), D("vat_value", 22.5),
            SelectOperations.getAllVAT, InsertOperations.insert_VAT, UpdateOperations.update_VAT, DeleteOperations.delete_VAT);

        [Fact]
        public void PaymentModes() => Crud("paymode_id", "paymode_name", Uid("p"), Uid("p"), D("paymode_desc", "Bonifico"),
            SelectOperations.getAllPaymentMode, InsertOperations.insert_PaymentMode, UpdateOperations.update_PaymentMode,
            DeleteOperations.delete_PaymentMode);

        [Fact]
        public void PayDues() => Crud("paydue_id", "paydue_description", Uid("d"), Uid("d"), D("paydue_days", 60),
            SelectOperations.getAllPayDue, InsertOperations.insert_PayDue, UpdateOperations.update_PayDue,
            DeleteOperations.delete_PayDue);

        [Fact]
        public void BankAccounts() => Crud("bank_id", "bank_name", Uid("b"), Uid("b"),
            D("bank_code_nation", "IT", "bank_code_control", "60", "bank_code_cin", "X", "bank_code_abi", "05428",
              "bank_code_cab", "11101", "bank_code_number", "000000123456", "bank_company", NewCompany()),
            SelectOperations.getAllBankAccount, InsertOperations.insert_BankAccount, UpdateOperations.update_BankAccount,
            DeleteOperations.delete_BankAccount);

        [Fact]
        public void ChargeReasons() => Crud("chreason_id", "chreason_name", Uid("r"), Uid("r"), D(),
            SelectOperations.getAllChargeReason, InsertOperations.insert_ChargeReason, UpdateOperations.update_ChargeReason,
            DeleteOperations.delete_ChargeReason);

        [Fact]
        public void ProcurerRates()
        {
            // A random lower bound between 100000 and 900000 keeps the range key from clashing
            // with other rows. For example, min 250000 gives max 251000, and the update moves the
            // key to 250000.5.
            double min = new Random().Next(100000, 900000);
            Crud("prorate_id", "prorate_range_min", min, min + 0.5, D("prorate_range_max", min + 1000, "prorate_rate", 2.5),
                SelectOperations.getAllProcurerRates, InsertOperations.insert_ProcurerRate, UpdateOperations.update_ProcurerRate,
                DeleteOperations.delete_ProcurerRate);
        }

        [Fact]
        public void UserCosts()
        {
            // The user cost refers to a job, so one is created first.
            int job = NewJob();
            // The key column is the user, so the update moves the cost from one new user to
            // another.
            DataRow row = Crud("usercost_id", "usercost_user", NewUser(), NewUser(),
                D("usercost_cost", 30.5, "usercost_datestart", new DateTime(2024, 1, 1), "usercost_company_cost", 40.0,
                  "usercost_job", job),
                SelectOperations.getAllUserCost, InsertOperations.insert_UserCost, UpdateOperations.update_UserCost,
                DeleteOperations.delete_UserCost);
            // The listed job reference is a derived text that starts with a parenthesis.
            Assert.StartsWith("(", (string)row["usercost_job_dummy"]);
        }

        [Fact]
        public void Cars() => Crud("auto_id", "auto_name", Uid("a"), Uid("a"),
            D("auto_notes", "n", "auto_is_active", true, "auto_iscompany", true),
            SelectOperations.getAllAuto, InsertOperations.insert_Auto, UpdateOperations.update_Auto, DeleteOperations.delete_Auto);

        [Fact]
        public void CvKeys()
        {
            DataRow row = Crud("cvkey_id", "cvkey_code", Uid("k"), Uid("k"), D("cvkey_description", "Strade"),
                SelectOperations.getAllCvKeys, InsertOperations.insert_CvKeys, UpdateOperations.update_CvKeys,
                DeleteOperations.delete_CvKeys);
            // The key's label joins the code and the description in parentheses, for example a
            // code followed by " (Strade)".
            Assert.Equal(row["cvkey_code"] + " (Strade)", row["cvkey_label"]);
        }

        [Fact]
        public void AgendaTypes() => Crud("agtype_id", "agtype_name", Uid("t"), Uid("t"), D("agtype_color", "#FF00FF00"),
            SelectOperations.getAgendaTypes, InsertOperations.insert_AgendaType, UpdateOperations.update_AgendaType,
            DeleteOperations.delete_AgendaType);

        [Fact]
        public void Constants()
        {
            // Reads a seeded value as text. An unknown name gives null rather than an error.
            Assert.Equal("7", SelectOperations.getConstantValueByName("ALERT_HOURSE_DAYS"));
            Assert.Null(SelectOperations.getConstantValueByName("NO_SUCH_CONSTANT"));
            // Each of these seeded constants must appear exactly once in the list.
            foreach (string name in new[] { "CASH_PREVIDENTIAL", "CASH_PREVIDENTIAL_EXT", "COST_KM_COMPANY", "COST_KM_USER",
                                            "GENERAL_PAYRATE", "RITENUTA", "MAIL_ALERT_HOURS" })
                Assert.Single(Rows(SelectOperations.getAllConstants(), "cnst_name", name));

            // the constants window only edits a row, sending its id and name back
            object id = Rows(SelectOperations.getAllConstants(), "cnst_name", "COST_KM_USER").Single()["cnst_id"];
            UpdateOperations.update_Constant(D("cnst_id", id, "cnst_value", "0.9", "cnst_description", "km",
                "cnst_name", "COST_KM_USER", "trcoper_user", Admin));
            // The edited value is read back as text through the by-name lookup, and the
            // description through the full list.
            Assert.Equal("0.9", SelectOperations.getConstantValueByName("COST_KM_USER"));
            Assert.Equal("km", Rows(SelectOperations.getAllConstants(), "cnst_id", id).Single()["cnst_description"]);
        }
    }
}
