/*
 * Builds jobs with known amounts, hours, charges, supplier bills, quotes and bills. It then checks
 * the job dashboard and the associates' prospectus against figures worked out by hand. Scenario
 * makes two identical jobs and returns the second, so each figure proves that only that job's rows
 * are counted. The dashboard is read through both getJobByID variants, which must agree. The
 * prospectus is read unfiltered and filtered by dates, with one column group per associate named
 * after the upper-cased surname.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;
using CydaBex.Operations.Category.Insert;
using CydaBex.Operations.Category.Report;
using CydaBex.Operations.Category.Select;
using CydaBex.Struct.JobsMgr;
using static CydaBex.Tests.Db;

namespace CydaBex.Tests
{
    /// <summary>Job dashboard and associates' prospectus on one job with known costs.</summary>
    public class ReportsTests
    {
        /// <summary>
        /// Day falls inside 2025, the range the filtered prospectus is asked for.
        /// </summary>
        static readonly DateTime Day = new DateTime(2025, 6, 10);

        /// <summary>
        /// Amount 1000 (+4% cash, 22% VAT, 20% general pay rate), supplier bill 100 (+4%), an employee
        /// at 30/h and an associate at 50/h with 2.5 hours each, an employee charge of 10, an associate quote of 40.
        /// </summary>
        static int Scenario(out string associateSurname)
        {
            int employee = NewUser(), associate = NewUser(true);
            associateSurname = (string)Scalar("SELECT usr_surname FROM an_user WHERE usr_id = @p0", associate);
            // Both hourly costs start in January 2024, before any hours logged here.
            foreach (var (user, cost) in new[] { (employee, 30.0), (associate, 50.0) })
                InsertOperations.insert_UserCost(D("usercost_user", user, "usercost_cost", cost, "usercost_datestart", new DateTime(2024, 1, 15),
                    "usercost_company_cost", cost, "usercost_job", null, "trcoper_user", Admin));
            int job = 0;
            for (int twin = 0; twin < 2; twin++)   // a second job with the same figures: each job counts only its own
            {
                job = NewJob(amount: 1000, start: new DateTime(2025, 1, 20), associate: L(Member(associate, 100)), worker: L(Member(employee, 0)));
                // 150 here is the 2.5 hours each user works on the job.
                InsertOperations.insert_JobHours(Hours(job, employee, Day, 150));
                InsertOperations.insert_JobHours(Hours(job, associate, Day, 150));
                InsertOperations.insert_JobCharge(D("jobcharge_job", job, "jobcharge_user", employee, "jobcharge_charge", 10.0,
                    "jobcharge_description", "", "jobcharge_datecharge", Day, "jobcharge_notes", "", "jobcharge_rifbill", "",
                    "jobcharge_reason", 0, "trcoper_user", Admin));
                InsertOperations.insert_JobSupplierBill(D("jobsup_job", job, "jobsup_supplier", 0, "jobsup_timebill", Day,
                    "jobsup_bill_description", "", "jobsup_amount", 100.0, "trcoper_user", Admin));
                InsertOperations.insert_JobQuote(D("quot_job", job, "quot_dateoperation", Day, "quot_associate", associate,
                    "quot_amount", 40.0, "quot_notes", "", "trcoper_user", Admin));
            }
            // The second twin's id is returned. The first exists only to show that its rows do not
            // leak in.
            return job;
        }

        [Fact]
        public void DashboardComputesTheJobBalance()
        {
            int job = Scenario(out _);
            // The fourth argument is 0 for this bill and 1 for the next, the pro-forma that must
            // stay out of the bill list.
            SaleBillsTests.Save(SaleBillsTests.Bill(-1, job, "5/90", 0, 400));
            SaleBillsTests.Save(SaleBillsTests.Bill(-1, job, "6/90", 1, 300));   // a pro-forma is not listed

            // Both read paths must produce the same Job figures.
            foreach (Job j in new[] { SelectOperations.getJobByID(job), ReportOperations.getJobByID(job) })
            {
                Assert.Equal(1000m, j.Job_amount);
                Assert.Equal(100m, j.Job_external_amount);
                Assert.Equal(1268.80m, j.Total_bill);          // (1000 + 4%) + 22% VAT
                Assert.Equal(179.20m, j.Deduction);            // 20% of 1000 - 100 - 4
                Assert.Equal(85m, j.Tot_employees_costs);      // 2.5 h x 30 + 10
                // 896 is 1000 less the supplier bill with its 4%, that is 1000 - 104.
                Assert.Equal(506.80m, j.Residual_management);  // 896 - 179.20 - 85 - 2.5 h x 50
                Assert.Single(j.Employees_prospectus.Rows.Cast<DataRow>());
                Assert.Single(j.Associate_prospectus.Rows.Cast<DataRow>());
                Assert.Equal("5/90", j.Bills.Rows.Cast<DataRow>().Single()[0]);
            }
        }

        [Fact]
        public void ProspectusGivesEachAssociateDueWithdrawnAndRemaining()
        {
            int job = Scenario(out string surname);
            NewJob();   // a job without associates has no deduction: its cells stay empty
            // Prospectus columns are named by the associate's surname in upper case plus a suffix.
            string col = surname.ToUpperInvariant();

            DataRow row = Rows(SelectOperations.getJobsProspectusForAssociates(), "job_id", job).Single();
            Assert.Equal(179.20m, row["deduction"]);
            Assert.Equal(506.80m, row["residual_management"]);
            Assert.Equal(125m, row[col + " - Da prelevare"]);   // 2.5 h x 50
            Assert.Equal(40m, row[col + " - Prelevato"]);
            // The remaining amount is the due amount less the withdrawn one: 125 - 40 = 85.
            Assert.Equal(85m, row[col + " - Residuo"]);

            var filtered = SelectOperations.getJobsProspectusForAssociatesFiltered(D("date_from", new DateTime(2025, 1, 1), "date_to", new DateTime(2025, 12, 31)));
            row = Rows(filtered, "job_id", job).Single();
            // The quote on Day lies inside the range, so the withdrawn amount stays 40.
            Assert.Equal(40m, row[col + " - Prelevato"]);
        }

        /// <summary>
        /// In the filtered prospectus a job without its own charge start date counts from the requested date,
        /// even after a job that was paid before it, and company-car trips count only within the range.
        /// </summary>
        [Fact]
        public void FilteredProspectusCountsEachJobWithinTheRequestedDates()
        {
            int associate = NewUser(true);
            string col = ((string)Scalar("SELECT usr_surname FROM an_user WHERE usr_id = @p0", associate)).ToUpperInvariant();
            InsertOperations.insert_UserCost(D("usercost_user", associate, "usercost_cost", 50.0, "usercost_datestart", new DateTime(2024, 1, 15),
                "usercost_company_cost", 50.0, "usercost_job", null, "trcoper_user", Admin));
            // paidEarlier has a sale bill paid in December 2024, before the requested range, so
            // its payment gives the job below no earlier start.
            int paidEarlier = NewJob(start: new DateTime(2099, 1, 2), associate: L(Member(associate, 100)));
            var bill = SaleBillsTests.Bill(-1, paidEarlier, "1/94", 0, 100);
            bill["salebill_payed"] = true;
            bill["salebill_timepayed"] = new DateTime(2024, 12, 1);
            SaleBillsTests.Save(bill);
            int job = NewJob(start: new DateTime(2099, 1, 1), associate: L(Member(associate, 100)));   // listed right after paidEarlier
            // Hours on 2024-12-15 fall before the range. Only the 60 on Day, one hour, count
            // toward the 50 due.
            InsertOperations.insert_JobHours(Hours(job, associate, new DateTime(2024, 12, 15), 150));   // before the range
            InsertOperations.insert_JobHours(Hours(job, associate, Day, 60));
            string car = Uid("car");
            InsertOperations.insert_Auto(D("auto_name", car, "auto_notes", "", "auto_is_active", true, "auto_iscompany", true, "trcoper_user", Admin));
            // The company-car trip is dated 2024-12-15, outside the range, so it adds nothing to
            // the deduction.
            InsertOperations.insert_AutoCharge(D("autoch_auto", Id("SELECT auto_id FROM tbl_auto WHERE auto_name = @p0", car), "autoch_user", Admin,
                "autoch_job", job, "autoch_kmstart", 0.0, "autoch_kmend", 100.0, "autoch_km", 100.0, "autoch_date_charge", new DateTime(2024, 12, 15),
                "autoch_notes", "", "autoch_destination", "Milano", "autoch_dateregister", DateTime.Now, "trcoper_user", Admin));

            var filtered = SelectOperations.getJobsProspectusForAssociatesFiltered(D("date_from", new DateTime(2025, 1, 1), "date_to", new DateTime(2025, 12, 31)));
            DataRow row = Rows(filtered, "job_id", job).Single();
            Assert.Equal(0m, row["deduction"]);                   // 20% of (nothing paid - no trip in range)
            Assert.Equal(50m, row[col + " - Da prelevare"]);     // 1 h x 50
        }
    }
}
