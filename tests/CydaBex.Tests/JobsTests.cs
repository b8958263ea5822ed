/*
 * Exercises job persistence against the database. save_Job inserts a job when given id -1; given
 * an existing id, it replaces the amount, the ended flag, the members and the cv keys. delete_Job
 * then removes the job together with its hours, supplier-bill, cost-hours and cv-key rows. A
 * second test checks how getJobList filters by member and by the ended flag, and the year and
 * label columns it derives from the code. The third test makes save_Job fail midway and checks
 * that it raises DBException and leaves no job, cv key, cost-hours or trc_operation row behind.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;
using CydaBex.Exceptions;
using CydaBex.Operations.Category.Delete;
using CydaBex.Operations.Category.Insert;
using CydaBex.Operations.Category.Select;
using static CydaBex.Tests.Db;

namespace CydaBex.Tests
{
    public class JobsTests
    {
        /// <summary>
        /// Creates a cv key and returns its id. The insert is given id -1 and its result is not
        /// used, so the new row is found again by its unique code.
        /// </summary>
        static int NewCvKey()
        {
            string code = Uid("k");
            InsertOperations.insert_CvKeys(D("cvkey_id", -1, "cvkey_code", code, "cvkey_description", "d", "trcoper_user", Admin));
            return Id("SELECT cvkey_id FROM an_cv_keys WHERE cvkey_code = @p0", code);
        }

        /// <summary>
        /// Reads usr_id from every row and sorts the ids, so assertions do not depend on the order
        /// the query returns members in.
        /// </summary>
        static int[] Users(object table) => ((DataTable)table).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["usr_id"])).OrderBy(i => i).ToArray();

        [Fact]
        public void JobIsSavedWithMembersAndCvKeys_UpdateReplacesThem_DeleteRemovesAll()
        {
            // Associates are created with NewUser(true) and the worker with NewUser(), matching
            // the associate and worker lists they are put in below.
            int associate = NewUser(true), worker = NewUser(), other = NewUser(true), key1 = NewCvKey(), key2 = NewCvKey();
            int customer = NewCustomer(), vat = NewVat();
            string code = Uid("J") + "-2025";
            // Id -1 asks for a new job. The associate gets a 60 percentage, the worker 0, and the
            // job gets two cv keys.
            var p = JobParams(-1, code, customer, vat, 1500.5, new DateTime(2025, 3, 1),
                L(Member(associate, 60)), L(Member(worker, 0)), L(D("jobcv_key", key1), D("jobcv_key", key2)));
            int job = InsertOperations.save_Job(p);
            // The id save_Job returns must be the id of the row stored under the unique code.
            Assert.Equal(job, Id("SELECT job_id FROM tbl_job WHERE job_code = @p0", code));

            var details = SelectOperations.getJobDetailsById(job);
            // The remaining amount of a fresh job equals its full amount, 1500.5.
            Assert.Equal(1500.5m, details["job_amount"]);
            Assert.Equal(1500.5m, details["job_remaining_amount"]);
            Assert.Equal(customer, details["job_customer"]);
            Assert.Equal(new[] { associate }, Users(details["associate"]));
            Assert.Equal(60m, ((DataTable)details["associate"]).Rows[0]["usr_percentage"]);
            Assert.Equal(new[] { worker }, Users(details["worker"]));
            // Key ids are sorted before comparison, because the details table need not list them
            // in insertion order.
            Assert.Equal(new[] { key1, key2 }, ((DataTable)details["job_cv_keys"]).Rows.Cast<DataRow>().Select(r => (int)r["cvkey_id"]).OrderBy(i => i));

            // Same id, so this is an update. The associate list becomes only other, the worker
            // list is empty and only key2 is kept. The checks below prove these lists are
            // replaced, not merged.
            var upd = JobParams(job, code, customer, vat, 900, new DateTime(2025, 3, 1),
                L(Member(other, 100)), L(), L(D("jobcv_key", key2)));
            upd["job_ended"] = true;
            Assert.Equal(job, InsertOperations.save_Job(upd));
            details = SelectOperations.getJobDetailsById(job);
            Assert.Equal(900m, details["job_amount"]);
            Assert.Equal(true, details["job_ended"]);
            Assert.Equal(new[] { other }, Users(details["associate"]));
            // An empty worker list on update leaves the job with no workers at all.
            Assert.Empty(((DataTable)details["worker"]).Rows.Cast<DataRow>());
            Assert.Single(((DataTable)details["job_cv_keys"]).Rows.Cast<DataRow>());

            // Hours and a supplier bill are added so that delete_Job has dependent rows to remove,
            // not just the job row.
            InsertOperations.insert_JobHours(Hours(job, other, DateTime.Today, 60));
            InsertOperations.insert_JobSupplierBill(D("jobsup_job", job, "jobsup_supplier", 0, "jobsup_timebill", DateTime.Today,
                "jobsup_bill_description", "", "jobsup_amount", 10.0, "trcoper_user", Admin));
            DeleteOperations.delete_Job(D("job_id", job, "trcoper_user", Admin));
            Assert.Equal(0, Count("tbl_job WHERE job_id = @p0", job));
            Assert.Equal(0, Count("tbl_job_cost_hours WHERE jobcosth_job = @p0", job));
            Assert.Equal(0, Count("tbl_job_cv_keys WHERE jobcv_job = @p0", job));
            Assert.Equal(0, Count("tbl_job_hours WHERE jobhour_job = @p0", job));
            Assert.Equal(0, Count("tbl_job_supplier_bill WHERE jobsup_job = @p0", job));
        }

        [Fact]
        public void JobListShowsTheUsersJobsOrAllJobs_OnlyActiveHidesEndedJobs()
        {
            int member = NewUser(), stranger = NewUser();
            int active = NewJob(worker: L(Member(member, 0)));
            int ended = NewJob(worker: L(Member(member, 0)));
            // The ended flag is set straight in the table, so this test does not depend on
            // save_Job.
            Scalar("UPDATE tbl_job SET job_ended = true WHERE job_id = @p0", ended);

            // The shared database also holds other tests' jobs, so only the two jobs created here
            // are kept, sorted by id.
            int[] List(int user, bool onlyActive, bool ignoreUser) => SelectOperations.getJobList(
                D("usr_id", user, "only_active", onlyActive, "ignore_user", ignoreUser)).Rows.Cast<DataRow>()
                .Select(r => (int)r["job_id"]).Where(j => j == active || j == ended).OrderBy(j => j).ToArray();

            // A member sees both of their jobs. only_active drops the ended one.
            Assert.Equal(new[] { active, ended }, List(member, false, false));
            Assert.Equal(new[] { active }, List(member, true, false));
            // A user who is on neither job sees nothing unless ignore_user is set; with it set,
            // every job is listed, still subject to only_active.
            Assert.Empty(List(stranger, false, false));
            Assert.Equal(new[] { active, ended }, List(stranger, false, true));
            Assert.Equal(new[] { active }, List(stranger, true, true));

            DataRow row = Rows(SelectOperations.getJobList(D("usr_id", member, "only_active", true, "ignore_user", false)), "job_id", active).Single();
            string code = (string)row["job_code"];
            // job_code_year is the code's second dash-separated part; for a code made as Uid("J")
            // + "-2025" that is the part after the dash.
            Assert.Equal(code.Split('-')[1], row["job_code_year"]);
            // The label puts the code in parentheses, then "Job " and the code again.
            Assert.Equal("(" + code + ") Job " + code, row["job_label"]);

            // With only_associate false the user list includes plain workers, and the worker
            // lookup lists the member under its id column.
            var workers = SelectOperations.getUserListForJob(D("only_associate", false));
            Assert.Single(Rows(workers, "usr_id", member));
            Assert.Single(Rows(SelectOperations.getLutUserWorker(), "id", member));
        }

        [Fact]
        public void FailingSaveRollsBackEverythingAndRaisesDBException()
        {
            string code = Uid("J") + "-2025";
            // the second cv key item lacks its key, so its INSERT fails after the job row was written
            var p = JobParams(-1, code, NewCustomer(), NewVat(), 10, DateTime.Today, L(Member(NewUser(true), 50)), L(),
                L(D("jobcv_key", NewCvKey()), D("other", 1)));
            // The operation-log count is taken beforehand, so the rollback check also covers
            // trc_operation rows the save would have logged.
            long operations = (long)Scalar("SELECT count(*) FROM trc_operation");

            // The failure surfaces as DBException rather than the raw database error.
            Assert.Throws<DBException>(() => InsertOperations.save_Job(p));
            Assert.Equal(0, Count("tbl_job WHERE job_code = @p0", code));
            Assert.Equal(0, Count("tbl_job_cv_keys WHERE jobcv_job = @p0", p["job_id"]));
            Assert.Equal(0, Count("tbl_job_cost_hours WHERE jobcosth_job = @p0", p["job_id"]));
            Assert.Equal(operations, (long)Scalar("SELECT count(*) FROM trc_operation"));
        }
    }
}
