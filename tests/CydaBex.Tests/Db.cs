// Test helpers: the database named in config.xml (created by tests/run.sh from db/schema.sql) and
// builders of the parameter dictionaries the client's Utils.cs hands to the data layer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Npgsql;
using Xunit;
using CydaBex.Operations.Category.Insert;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CydaBex.Tests
{
    /// <summary>
    /// Helpers shared through using static. Rows they create carry random names from Uid and are
    /// found again by those names, because the database is not emptied between tests. Parallel runs
    /// are turned off for the assembly, so no two tests change rows or constants at once.
    /// </summary>
    static class Db
    {
        /// <summary>
        /// Sent as trcoper_user on every write and as the procurer, creator and reference user of
        /// new jobs.
        /// </summary>
        public const int Admin = 1;

        // The data layer reads config.xml from the working directory.
        [ModuleInitializer]
        internal static void Init() => Directory.SetCurrentDirectory(AppContext.BaseDirectory);

        /// <summary>
        /// The prefix followed by the first eight hex digits of a new GUID, so names are unlikely
        /// to collide across tests and runs.
        /// </summary>
        public static string Uid(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Reads kv as key, value, key, value. Keys must be strings, a repeated key keeps its last
        /// value, and an odd count makes kv[i + 1] run past the end.
        /// </summary>
        public static Dictionary<string, object> D(params object[] kv)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
            return d;
        }

        /// <summary>
        /// The list shape JobParams stores under associate, worker and job_cv_keys.
        /// </summary>
        public static ArrayList L(params Dictionary<string, object>[] items) => new ArrayList(items);

        public static object Scalar(string sql, params object[] args)
        {
            using (var c = Utility.Utils.getConnection(true))
            using (var cmd = new NpgsqlCommand(sql, c))
            {
                // Arguments become @p0, @p1 and so on in order, so the SQL must use these names.
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("p" + i, args[i]);
                object r = cmd.ExecuteScalar();
                // ExecuteScalar yields the first column of the first row, or null when there is no
                // row; a database NULL is also returned as null.
                return r is DBNull ? null : r;
            }
        }

        /// <summary>
        /// Convert.ToInt32(null) is 0, so a lookup that finds nothing returns 0 instead of
        /// throwing.
        /// </summary>
        public static int Id(string sql, params object[] args) => Convert.ToInt32(Scalar(sql, args));

        public static int Count(string sql, params object[] args) => Convert.ToInt32(Scalar("SELECT count(*) FROM " + sql, args));

        /// <summary>
        /// Compares string forms, so an int id matches a column of any numeric type; a DBNull cell
        /// reads as an empty string.
        /// </summary>
        public static DataRow[] Rows(DataTable t, string col, object value) =>
            t.Rows.Cast<DataRow>().Where(r => r[col].ToString() == value.ToString()).ToArray();

        public static int NewUser(bool associate = false, string login = null, string password = "pw")
        {
            login = login ?? Uid("u");
            InsertOperations.insert_User(D("usr_id", -1, "usr_name", "Name", "usr_surname", login, "usr_username", login,
                "usr_pwdclear", password, "usr_role", 1, "usr_title", "Ing.", "usr_associate", associate,
                "usr_email", login + "@example.org", "usr_abbreviation", "AB", "trcoper_user", Admin));
            return Id("SELECT usr_id FROM an_user WHERE usr_username = @p0", login);
        }

        public static int NewCustomer()
        {
            // Only the random surname differs between customers, and it is the key used to find
            // the row again.
            string name = Uid("c");
            InsertOperations.insert_Customer(D("cust_name", "Mario", "cust_surname", name, "cust_code", "C1", "cust_rif", "",
                "cust_vat", "IT01", "cust_city", "Roma", "cust_address", "Via 1", "cust_cap", "00100", "cust_email", "",
                "cust_mobile", "", "cust_fax", "", "cust_phone", "", "cust_birthdate", null, "cust_birthcity", "",
                "cust_iscompany", true, "cust_country", "Italia", "cust_prov", "RM", "cust_country_code", "it",
                "cust_is_public", false, "cust_cf", "", "cust_ship_address", "", "trcoper_user", Admin));
            return Id("SELECT cust_id FROM an_customer WHERE cust_surname = @p0", name);
        }

        public static int NewVat()
        {
            // The random description is the lookup key; the rate is fixed at 22.
            string name = Uid("v");
            InsertOperations.insert_VAT(D("vat_id", -1, "vat_value", 22.0, "vat_description", name, "trcoper_user", Admin));
            return Id("SELECT vat_id FROM an_vat WHERE vat_description = @p0", name);
        }

        /// <summary>The dictionary adminAnagJobDet sends (job_id -1 = new job).</summary>
        public static Dictionary<string, object> JobParams(int jobId, string code, int customer, int vat, double amount,
            DateTime start, ArrayList associate = null, ArrayList worker = null, ArrayList cvKeys = null)
        {
            var p = D("job_id", jobId, "job_name", "Job " + code, "job_description_bill", "bill", "job_ended", false,
                "job_procurer", Admin, "job_general_payrate", 20.0, "job_procurer_rate", 0.0, "job_amount", amount,
                "job_user_create", Admin, "job_description_curriculum", "", "job_state", "", "job_cig", "",
                "job_user_reference", Admin, "job_code", code, "job_object_curriculum", "",
                "job_km_cost_auto_company", 0.5, "job_km_colleague", 0.3, "job_timestart", start,
                "job_timeend", start.AddYears(1), "job_vat", vat, "job_cash_previdential", 4.0,
                "job_cash_previdential_supplier", 4.0, "job_customer", customer, "job_general_payrate_amount", 0.0,
                "job_procurer_rate_amount", 0.0, "job_associate_cost_auto", false, "job_cup", "", "job_standby", false,
                "job_exclude_prospetto", false, "job_timecreate", start);
            // Each of the ten job_cv_ text fields is sent empty.
            foreach (string k in new[] { "direttiva", "amount_global", "quote_rti", "ia", "ib", "id", "6a", "6b", "7a", "certificate" })
                p["job_cv_" + k] = "";
            p["job_note_curriculum"] = "";
            // Missing lists become empty ArrayLists, so these three keys never hold null.
            p["associate"] = associate ?? L();
            p["worker"] = worker ?? L();
            p["job_cv_keys"] = cvKeys ?? L();
            p["trcoper_user"] = Admin;
            p["job_content"] = "<content/>";
            return p;
        }

        public static Dictionary<string, object> Member(int user, double percentage) =>
            D("jobcosth_user", user, "jobcosth_percentage", percentage);

        /// <summary>A new job (code "X-YYYY-n") with the given associates/workers; returns job_id.</summary>
        public static int NewJob(double amount = 1000, DateTime? start = null, ArrayList associate = null, ArrayList worker = null)
        {
            DateTime s = start ?? DateTime.Today.AddDays(-30);
            // Each job gets its own new customer and VAT, and a code made of a Uid plus "-" and
            // the start year, e.g. "-2025" for a 2025 start. Start defaults to 30 days before
            // today.
            return InsertOperations.save_Job(JobParams(-1, Uid("J") + "-" + s.Year, NewCustomer(), NewVat(), amount, s,
                associate, worker));
        }

        /// <summary>
        /// The insert time is now; AlertTests rewrites it afterwards to make the hours look old.
        /// </summary>
        public static Dictionary<string, object> Hours(int job, int user, DateTime day, int minutes) =>
            D("jobhour_user", user, "jobhour_job", job, "jobhour_datehour", day,
              "jobhour_minutes", minutes, "jobhour_dateinsert", DateTime.Now, "jobhour_notes", "n", "trcoper_user", Admin);
    }
}
