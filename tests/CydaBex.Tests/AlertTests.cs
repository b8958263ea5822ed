/*
 * Runs the job-hours alert against real data. Three users each work alone on a job started 30 days
 * ago: one has hours entered ten days back, one has hours from yesterday, and one has no hours and
 * an email value that is not an address. After the check starts, the test polls the mail sink and
 * trc_mail_alert. It then checks the single mail, each user's alert status and whether hours may
 * still be entered. MAIL_ALERT_HOURS is set to a known receiver and the saved value is put back in
 * the finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using Xunit;
using CydaBex.Operations.Category.Insert;
using CydaBex.Operations.Category.Select;
using CydaBex.Struct.Alert;
using static CydaBex.Tests.Db;

namespace CydaBex.Tests
{
    /// <summary>
    /// The job-hours alert mails through smtp.mail.example:25, which tests/services.sh points at the
    /// local mail sink; the sink writes each mail it receives as JSON into $SMTP_SINK_DIR.
    /// </summary>
    public class AlertTests
    {
        /// <summary>
        /// Parses every JSON file in the sink folder and keeps the mails whose rcpt array holds the
        /// address. Mails from earlier runs are read too, so callers rely on addresses made unique
        /// by random logins.
        /// </summary>
        static JsonElement[] MailsTo(string address) =>
            Directory.GetFiles(Environment.GetEnvironmentVariable("SMTP_SINK_DIR") ?? "/nonexistent", "*.json")
                .Select(f => JsonDocument.Parse(File.ReadAllText(f)).RootElement)
                .Where(m => m.GetProperty("rcpt").EnumerateArray().Any(r => r.GetString() == address)).ToArray();

        /// <summary>
        /// Null when no alert row exists for the pair, since Scalar turns both a missing row and
        /// NULL into null.
        /// </summary>
        static int? Status(int user, int job) =>
            (int?)Scalar("SELECT trcmail_status FROM trc_mail_alert WHERE trcmail_user = @p0 AND trcmail_job = @p1", user, job);

        /// <summary>
        /// The user is the job's only worker, with percentage 100. Given lastHours, it enters 60
        /// minutes on that date and then rewrites the row's insert time, so the hours look entered
        /// at lastHours rather than now.
        /// </summary>
        static int UserOnJob(out int job, DateTime? lastHours)
        {
            int user = NewUser();
            job = NewJob(start: DateTime.Today.AddDays(-30), worker: L(Member(user, 100)));
            if (lastHours != null)
            {
                InsertOperations.insert_JobHours(Hours(job, user, lastHours.Value.Date, 60));
                // the insert stamps now(): date it back
                Scalar("UPDATE tbl_job_hours SET jobhour_dateinsert = @p0 WHERE jobhour_job = @p1", lastHours.Value, job);
            }
            return user;
        }

        [Fact]
        public void CheckMailsUsersWithStaleHoursAndKeepsThemBlocked_FailedMailUnblocks()
        {
            string fixedReceivers = SelectOperations.getConstantValueByName("MAIL_ALERT_HOURS");
            Scalar("UPDATE trc_constant SET cnst_value = 'boss@mail.example' WHERE cnst_name = 'MAIL_ALERT_HOURS'");
            try
            {
                DateTime stale = DateTime.Now.AddDays(-10);
                int stalled = UserOnJob(out int stalledJob, stale);
                int recent = UserOnJob(out int recentJob, DateTime.Now.AddDays(-1));
                // With no hours and an unusable address, this user's alert is expected to end at
                // status 1, which leaves the user free to enter hours again.
                int badMail = UserOnJob(out int badMailJob, null);
                Scalar("UPDATE an_user SET usr_email = 'not an address' WHERE usr_id = @p0", badMail);
                string login = (string)Scalar("SELECT usr_username FROM an_user WHERE usr_id = @p0", stalled);
                string address = login + "@example.org";

                MailAlert.startJobHoursCheck();
                // Polls at most 150 times with 200 ms between tries, 30 seconds in all, until the
                // stalled user's mail exists and the bad-mail alert reads 1; whatever is still
                // missing then fails the asserts below.
                for (int i = 0; i < 150 && (MailsTo(address).Length == 0 || Status(badMail, badMailJob) != 1); i++)
                    Thread.Sleep(200);

                JsonElement mail = Assert.Single(MailsTo(address));
                // The fixed receiver comes first, then the user's own address, and no one else.
                Assert.Equal(new[] { "boss@mail.example", address }, mail.GetProperty("rcpt").EnumerateArray().Select(r => r.GetString()));
                string jobName = (string)Scalar("SELECT '(' || job_code || ') ' || job_name FROM tbl_job WHERE job_id = @p0", stalledJob);
                string subject = "Allerta compilazione ore di Name " + login + " - Commessa " + jobName;
                Assert.Equal(subject, mail.GetProperty("subject").GetString());
                // The body repeats the subject, adds a blank line and the date of the last hours
                // as dd/MM/yyyy; CRLF is folded to LF before comparing.
                Assert.Equal(subject + "\n\nUltima compilazione ore effettuata il " + stale.ToString("dd/MM/yyyy"),
                    mail.GetProperty("body").GetString().Replace("\r\n", "\n"));

                // Status 0 keeps the stalled user locked out of that job's hours, while the recent
                // user gets no alert row at all.
                Assert.Equal(0, Status(stalled, stalledJob));
                Assert.False(SelectOperations.checkIfCanInsert(D("jobhour_job", stalledJob, "jobhour_user", stalled)));
                Assert.Null(Status(recent, recentJob));
                Assert.Equal(1, Status(badMail, badMailJob));
                Assert.True(SelectOperations.checkIfCanInsert(D("jobhour_job", badMailJob, "jobhour_user", badMail)));
            }
            finally
            {
                Scalar("UPDATE trc_constant SET cnst_value = @p0 WHERE cnst_name = 'MAIL_ALERT_HOURS'", fixedReceivers ?? "");
            }
        }
    }
}
