/*
 * Tests the job cost records through the client's data layer: hours, charges, car trips, supplier
 * bills and associate quotes. Each test creates its own users and jobs through Db, inserts with
 * InsertOperations and lists with SelectOperations using the filter dictionary the list windows
 * build. It then updates and deletes, checking the table directly. The database is shared and not
 * emptied, so listings are narrowed to the test's own ids before comparing. The hours test also
 * covers the duplicate check and the alert lock that blocks one user on one job.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;
using CydaBex.Operations.Category.Delete;
using CydaBex.Operations.Category.Insert;
using CydaBex.Operations.Category.Select;
using CydaBex.Operations.Category.Update;
using static CydaBex.Tests.Db;

namespace CydaBex.Tests
{
    /// <summary>Job hours, charges, car mileage, supplier bills and associate quotes.</summary>
    public class JobCostsTests
    {
        /// <summary>
        /// All records fall on this day. Filter's default window runs from the day before to the
        /// day after, so a record five days later is outside it.
        /// </summary>
        static readonly DateTime Day = new DateTime(2025, 6, 10);

        /// <summary>The filter the client's list windows pass: dates, current user, associate flag, optional job.</summary>
        static Dictionary<string, object> Filter(string jobKey, int user, bool associate, object job = null,
            DateTime? from = null, DateTime? to = null) =>
            D("user_id", user, "is_associate", associate, "date_from", from ?? Day.AddDays(-1), "date_to", to ?? Day.AddDays(1), jobKey, job);

        /// <summary>
        /// Keeps only the ids in among and sorts them, so rows left by other tests or earlier runs
        /// do not change the result.
        /// </summary>
        static int[] Ids(DataTable t, string col, params int[] among) =>
            t.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[col])).Where(among.Contains).OrderBy(i => i).ToArray();

        [Fact]
        public void JobHoursAreListedByDateUserAndJobAndUpdatedAndDeleted()
        {
            // u2 is an associate, u1 is not.
            int u1 = NewUser(), u2 = NewUser(true);
            int job = NewJob(worker: L(Member(u1, 0), Member(u2, 0))), job2 = NewJob(worker: L(Member(u1, 0)));
            InsertOperations.insert_JobHours(Hours(job, u1, Day, 90));
            InsertOperations.insert_JobHours(Hours(job, u2, Day, 60));
            // h3 is on job2 and five days after Day, outside the default window.
            InsertOperations.insert_JobHours(Hours(job2, u1, Day.AddDays(5), 30));
            int h1 = Id("SELECT jobhour_id FROM tbl_job_hours WHERE jobhour_job = @p0 AND jobhour_user = @p1", job, u1);
            int h2 = Id("SELECT jobhour_id FROM tbl_job_hours WHERE jobhour_job = @p0 AND jobhour_user = @p1", job, u2);
            int h3 = Id("SELECT jobhour_id FROM tbl_job_hours WHERE jobhour_job = @p0", job2);

            int[] List(Dictionary<string, object> f) => Ids(SelectOperations.getJobHours(f), "jobhour_id", h1, h2, h3);
            // For a non-associate the list holds only the filter user's hours, so u2's h2 is
            // missing.
            Assert.Equal(new[] { h1 }, List(Filter("jobhour_job", u1, false)));                       // own hours in the dates
            // h3 is dated exactly Day + 5 and still appears, so date_to includes that day. With a
            // null job filter, both jobs count.
            Assert.Equal(new[] { h1, h3 }, List(Filter("jobhour_job", u1, false, null, Day, Day.AddDays(5))));
            Assert.Equal(new[] { h1, h2 }, List(Filter("jobhour_job", u2, true)));                     // an associate sees all
            // The job filter drops h3, which belongs to job2.
            Assert.Equal(new[] { h1, h2 }, List(Filter("jobhour_job", u2, true, job, Day, Day.AddDays(5))));
            // u2 is stored as an associate, yet with is_associate false the list shrinks to its
            // own h2, so the flag in the filter is what decides.
            Assert.Equal(new[] { h2 }, List(Filter("jobhour_job", u2, false, job)));
            // No hours fall between Day + 1 and Day + 2.
            Assert.Empty(List(Filter("jobhour_job", u1, true, job, Day.AddDays(1), Day.AddDays(2))));

            DataRow row = Rows(SelectOperations.getJobHours(Filter("jobhour_job", u1, false)), "jobhour_id", h1).Single();
            // jobhour_hours is minutes over 60 as a decimal: 90 / 60 = 1.5.
            Assert.Equal(1.5m, row["jobhour_hours"]);       // 90 minutes
            Assert.Equal(90m, row["jobhour_minutes"]);

            var upd = Hours(job, u1, Day, 120);
            // An update is the insert dictionary plus jobhour_id, which picks the row to change.
            upd["jobhour_id"] = h1;
            UpdateOperations.update_JobHours(upd);
            Assert.Equal(120m, Scalar("SELECT jobhour_minutes FROM tbl_job_hours WHERE jobhour_id = @p0", h1));

            DeleteOperations.delete_JobHours(D("jobhour_id", h1, "trcoper_user", Admin));
            Assert.Equal(0, Count("tbl_job_hours WHERE jobhour_id = @p0", h1));
        }

        [Fact]
        public void HoursCannotBeEnteredTwiceNorWhileTheUserIsLockedByAnAlert()
        {
            int user = NewUser();
            int job = NewJob(worker: L(Member(user, 0)));
            var h = Hours(job, user, Day, 45);
            // Nothing matches yet, so the row is allowed.
            Assert.True(SelectOperations.checkIfCanInsertForDupli(h));
            InsertOperations.insert_JobHours(h);
            Assert.False(SelectOperations.checkIfCanInsertForDupli(Hours(job, user, Day, 45)));
            // Same job, user and day but 50 minutes is not a duplicate, so minutes are part of the
            // match.
            Assert.True(SelectOperations.checkIfCanInsertForDupli(Hours(job, user, Day, 50)));
            var edit = Hours(job, user, Day, 45);                // editing the same row is no duplicate
            edit["jobhour_id"] = Id("SELECT jobhour_id FROM tbl_job_hours WHERE jobhour_job = @p0", job);
            Assert.True(SelectOperations.checkIfCanInsertForDupli(edit));

            // the alert check locks users of jobs without recent hours; unlocking closes the alert
            Assert.True(SelectOperations.checkIfCanInsert(h));
            int idle = NewUser();
            // A job started 30 days ago whose only worker has entered no hours.
            int idleJob = NewJob(start: DateTime.Today.AddDays(-30), worker: L(Member(idle, 0)));
            // getUsersToAlert returns this job with its user and an alert_id, and from then on
            // that alert blocks the pair.
            DataRow alert = Rows(SelectOperations.getUsersToAlert(), "job_id", idleJob).Single();
            Assert.Equal(idle, alert["usr_id"]);
            int alertId = Convert.ToInt32(alert["alert_id"]);
            Assert.Empty(Rows(SelectOperations.getUsersToAlert(), "job_id", idleJob));  // once a day
            var idleHours = Hours(idleJob, idle, DateTime.Today, 60);
            Assert.False(SelectOperations.checkIfCanInsert(idleHours));
            Assert.True(SelectOperations.checkIfCanInsert(Hours(job, idle, DateTime.Today, 60)));      // only that job
            Assert.True(SelectOperations.checkIfCanInsert(Hours(idleJob, user, DateTime.Today, 60)));  // only that user
            // The open alert appears among the locked users.
            Assert.Single(Rows(SelectOperations.getUsersLocked(), "trcmail_id", alertId));

            // Setting the alert's status to 1 lifts the block and drops it from the locked list.
            UpdateOperations.update_MailAlert(D("trcmail_id", alertId, "trcmail_status", 1));
            Assert.True(SelectOperations.checkIfCanInsert(idleHours));
            Assert.Empty(Rows(SelectOperations.getUsersLocked(), "trcmail_id", alertId));

            // The alert is made a day old before DeletePreviousAlert runs, and afterwards its row
            // is gone.
            Scalar("UPDATE trc_mail_alert SET trcmail_timesend = now() - interval '1 day' WHERE trcmail_id = @p0", alertId);
            DeleteOperations.DeletePreviousAlert();
            Assert.Equal(0, Count("trc_mail_alert WHERE trcmail_id = @p0", alertId));
        }

        [Fact]
        public void JobChargesAreListedByUserAndJobAndUpdatedAndDeleted()
        {
            // A new charge reason, whose name the listing should show.
            string reason = Uid("r");
            InsertOperations.insert_ChargeReason(D("chreason_name", reason, "trcoper_user", Admin));
            int reasonId = Id("SELECT chreason_id FROM an_charge_reason WHERE chreason_name = @p0", reason);
            int u1 = NewUser(), u2 = NewUser();
            int job = NewJob();
            Dictionary<string, object> Charge(int user, double amount) => D("jobcharge_job", job, "jobcharge_user", user,
                "jobcharge_charge", amount, "jobcharge_description", "Treno", "jobcharge_datecharge", Day, "jobcharge_notes", "",
                "jobcharge_rifbill", "F1", "jobcharge_reason", reasonId, "trcoper_user", Admin);
            InsertOperations.insert_JobCharge(Charge(u1, 12.34));
            InsertOperations.insert_JobCharge(Charge(u2, 5));
            int c1 = Id("SELECT jobcharge_id FROM tbl_job_charge WHERE jobcharge_job = @p0 AND jobcharge_user = @p1", job, u1);
            int c2 = Id("SELECT jobcharge_id FROM tbl_job_charge WHERE jobcharge_job = @p0 AND jobcharge_user = @p1", job, u2);

            // Not an associate and no job filter: only u1's own charge.
            Assert.Equal(new[] { c1 }, Ids(SelectOperations.getJobCharge(Filter("jobcharge_job", u1, false)), "jobcharge_id", c1, c2));
            // As an associate with the job filter, both users' charges show.
            Assert.Equal(new[] { c1, c2 }, Ids(SelectOperations.getJobCharge(Filter("jobcharge_job", u1, true, job)), "jobcharge_id", c1, c2));
            DataRow row = Rows(SelectOperations.getJobCharge(Filter("jobcharge_job", u1, false, job)), "jobcharge_id", c1).Single();
            Assert.Equal(12.34m, row["jobcharge_charge"]);
            // The _dummy column carries the reason's name, not its id.
            Assert.Equal(reason, row["jobcharge_reason_dummy"]);

            var upd = Charge(u1, 20);
            upd["jobcharge_id"] = c1;
            UpdateOperations.update_JobCharge(upd);
            Assert.Equal(20m, Scalar("SELECT jobcharge_charge FROM tbl_job_charge WHERE jobcharge_id = @p0", c1));
            DeleteOperations.delete_JobCharge(D("jobcharge_id", c1, "trcoper_user", Admin));
            Assert.Equal(0, Count("tbl_job_charge WHERE jobcharge_id = @p0", c1));
        }

        [Fact]
        public void CarMileageIsListedByUserAndJobAndUpdatedAndDeleted()
        {
            // A new car, found again by its random name.
            string car = Uid("a");
            InsertOperations.insert_Auto(D("auto_name", car, "auto_notes", "", "auto_is_active", true, "auto_iscompany", false, "trcoper_user", Admin));
            int auto = Id("SELECT auto_id FROM tbl_auto WHERE auto_name = @p0", car);
            int u1 = NewUser(), u2 = NewUser();
            int job = NewJob();
            Dictionary<string, object> Trip(int user, double km) => D("autoch_auto", auto, "autoch_user", user, "autoch_job", job,
                "autoch_kmstart", 1000.0, "autoch_kmend", 1000 + km, "autoch_km", km, "autoch_date_charge", Day,
                "autoch_notes", "", "autoch_destination", "Milano", "autoch_dateregister", DateTime.Now, "trcoper_user", Admin);
            InsertOperations.insert_AutoCharge(Trip(u1, 120));
            InsertOperations.insert_AutoCharge(Trip(u2, 80));
            int t1 = Id("SELECT autoch_id FROM tbl_auto_charge WHERE autoch_job = @p0 AND autoch_user = @p1", job, u1);
            int t2 = Id("SELECT autoch_id FROM tbl_auto_charge WHERE autoch_job = @p0 AND autoch_user = @p1", job, u2);

            // u2 as a non-associate, filtered on the job, sees only its own trip.
            Assert.Equal(new[] { t2 }, Ids(SelectOperations.getAutoCharge(Filter("autoch_job", u2, false, job)), "autoch_id", t1, t2));
            // As an associate with no job filter, u2 sees both trips.
            Assert.Equal(new[] { t1, t2 }, Ids(SelectOperations.getAutoCharge(Filter("autoch_job", u2, true)), "autoch_id", t1, t2));
            // autoch_auto_dummy holds the car's name.
            Assert.Equal(car, Rows(SelectOperations.getAutoCharge(Filter("autoch_job", u1, false)), "autoch_id", t1).Single()["autoch_auto_dummy"]);

            var upd = Trip(u1, 150);
            upd["autoch_id"] = t1;
            UpdateOperations.update_AutoCharge(upd);
            // Km come back as a decimal, so 150 is compared as 150m.
            Assert.Equal(150m, Scalar("SELECT autoch_km FROM tbl_auto_charge WHERE autoch_id = @p0", t1));
            DeleteOperations.delete_AutoCharge(D("autoch_id", t1, "trcoper_user", Admin));
            Assert.Equal(0, Count("tbl_auto_charge WHERE autoch_id = @p0", t1));
        }

        [Fact]
        public void SupplierBillsAreListedByDateAndJobAndUpdatedAndDeleted()
        {
            string supplier = Uid("s");
            InsertOperations.insert_Supplier(D("sup_name", supplier, "sup_address", "", "sup_city", "", "sup_cap", "", "sup_phone", "",
                "sup_vat", "", "sup_email", "", "sup_fax", "", "sup_code", "", "sup_cf", "", "sup_fields", "", "trcoper_user", Admin));
            int sup = Id("SELECT sup_id FROM an_supplier WHERE sup_name = @p0", supplier);
            int job = NewJob(), job2 = NewJob();
            Dictionary<string, object> Bill(int j, double amount) => D("jobsup_job", j, "jobsup_supplier", sup, "jobsup_timebill", Day,
                "jobsup_bill_description", "Fattura", "jobsup_amount", amount, "trcoper_user", Admin);
            InsertOperations.insert_JobSupplierBill(Bill(job, 300));
            InsertOperations.insert_JobSupplierBill(Bill(job2, 100));
            int b1 = Id("SELECT jobsup_id FROM tbl_job_supplier_bill WHERE jobsup_job = @p0", job);
            int b2 = Id("SELECT jobsup_id FROM tbl_job_supplier_bill WHERE jobsup_job = @p0", job2);

            // Listed for Admin as a non-associate, yet both bills appear: user and flag do not
            // narrow this list, only dates and job.
            Assert.Equal(new[] { b1, b2 }, Ids(SelectOperations.getJobSupplierBill(Filter("jobsup_job", Admin, false)), "jobsup_id", b1, b2));
            Assert.Equal(new[] { b2 }, Ids(SelectOperations.getJobSupplierBill(Filter("jobsup_job", Admin, false, job2)), "jobsup_id", b1, b2));
            // A window that starts the day after Day leaves out both bills.
            Assert.Empty(Ids(SelectOperations.getJobSupplierBill(Filter("jobsup_job", Admin, false, null, Day.AddDays(1), Day.AddDays(9))), "jobsup_id", b1, b2));
            // The supplier's name is in jobsup_supplier_dummy.
            Assert.Equal(supplier, Rows(SelectOperations.getJobSupplierBill(Filter("jobsup_job", Admin, false, job)), "jobsup_id", b1).Single()["jobsup_supplier_dummy"]);

            var upd = Bill(job, 350);
            upd["jobsup_id"] = b1;
            UpdateOperations.update_JobSupplierBill(upd);
            Assert.Equal(350m, Scalar("SELECT jobsup_amount FROM tbl_job_supplier_bill WHERE jobsup_id = @p0", b1));
            DeleteOperations.delete_JobSupplierBill(D("jobsup_id", b1, "trcoper_user", Admin));
            Assert.Equal(0, Count("tbl_job_supplier_bill WHERE jobsup_id = @p0", b1));
        }

        [Fact]
        public void AssociateQuotesAreSavedAndListed()
        {
            int associate = NewUser(true);
            // A job of 10000 with this associate at 50 percent, so a remaining quote exists for
            // the pair.
            int job = NewJob(amount: 10000, associate: L(Member(associate, 50)));
            Dictionary<string, object> Quote(double amount) => D("quot_job", job, "quot_dateoperation", Day, "quot_associate", associate,
                "quot_amount", amount, "quot_notes", "acconto", "trcoper_user", Admin);
            // The remaining amount is read before any quote. Its value is not assumed; only the
            // change after the insert is checked.
            decimal? before = SelectOperations.getJobRemainingQuoteForUser(job, associate);
            InsertOperations.insert_JobQuote(Quote(400));
            int q = Id("SELECT quot_id FROM tbl_job_quote_associate WHERE quot_job = @p0", job);
            // getJobQuote takes no filter, so the row is picked out by its id.
            DataRow row = Rows(SelectOperations.getJobQuote(), "quot_id", q).Single();
            Assert.Equal(400m, row["quot_amount"]);
            Assert.Equal(associate, row["quot_associate"]);
            Assert.NotNull(before);
            // A quote of 400 lowers the remaining amount by exactly 400.
            Assert.Equal(before - 400, SelectOperations.getJobRemainingQuoteForUser(job, associate));

            var upd = Quote(450);
            upd["quot_id"] = q;
            UpdateOperations.update_JobQuote(upd);
            // The update to 450 shows in the listing.
            Assert.Equal(450m, Rows(SelectOperations.getJobQuote(), "quot_id", q).Single()["quot_amount"]);
            DeleteOperations.delete_JobQuote(D("quot_id", q, "trcoper_user", Admin));
            // After the delete, the quote is gone from the listing.
            Assert.Empty(Rows(SelectOperations.getJobQuote(), "quot_id", q));
        }
    }
}
