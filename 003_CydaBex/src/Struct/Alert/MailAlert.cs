/*
 * Sends hours-compilation alert mails on a background thread, one per row returned by
 * getUsersToAlert, after first calling DeletePreviousAlert. For each row, the user's mail is
 * appended to a fixed receiver list read from the MAIL_ALERT_HOURS constant, split into separate
 * addresses, and sent with a subject and body built from the row's usr_dummy, job_dummy and
 * last_date values. When sending a row's mail throws, that row's alert is updated with status 1
 * and the loop goes on to the next row.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using CydaBex.Operations.Category.Select;
using CydaBex.Operations.Category.Delete;
using CydaBex.Operations.Category.Update;

namespace CydaBex.Struct.Alert
{
    public class MailAlert
    {
        /// <summary>
        /// Returns as soon as the thread is started, without waiting for any mail to be sent.
        /// </summary>
        public static void startJobHoursCheck()
        {
            MailAlert alert = new MailAlert();

            Thread newthread = new Thread(new ThreadStart(alert.threadOperation));

            newthread.Start();
        }

        private void threadOperation()
        {
            // Runs before the query for users to alert, so the deletion is done before any row is
            // read.
            DeleteOperations.DeletePreviousAlert();
            foreach (System.Data.DataRow r in SelectOperations.getUsersToAlert().Rows)
            {
                // A sent mail leaves the alert at status 0 (job blocked until unlocked); a mail that
                // fails sets it to 1, as the unlock does, so nobody stays blocked unwarned.
                try
                {
                    Mailer.sendMail(buildMailAddressesList(getReceivers(r["user_mail"].ToString())),
                                    getMailBody(r["usr_dummy"].ToString(), r["job_dummy"].ToString(), r["last_date"].ToString()),
                                    getMailSubject(r["usr_dummy"].ToString(), r["job_dummy"].ToString()),
                                    false);
                }
                catch (Exception)
                {
                    UpdateOperations.update_MailAlert(Utility.Utils.getDictionaryForMail(Convert.ToInt32(r["alert_id"]),
                                                                                         Convert.ToInt32(r["job_id"]),
                                                                                         Convert.ToInt32(r["usr_id"]),
                                                                                         1));
                }
            }
        }

        /// <summary>
        /// Example: a fixed list "a@x,b@y" and address "c@z" give "a@x,b@y,c@z", while an empty
        /// address leaves the fixed list unchanged.
        /// </summary>
        private static string getReceivers(string address)
        {
            // Get fisso da config
            string fixedReceiver = SelectOperations.getConstantValueByName("MAIL_ALERT_HOURS");

            // aggiungo l'indirizzo alle mail fisse
            if (address != "")
            {
                fixedReceiver = fixedReceiver + "," + address;
            }

            return fixedReceiver;
        }

        private static List<string> buildMailAddressesList(string addresses)
        {
            List<string> mailAddressesList = new List<string>();

            // Spaces are removed before splitting, so "a@x, b@y" yields "a@x" and "b@y"; empty
            // pieces from doubled or trailing commas are skipped by the loop below.
            string[] mailAddressesSplit = addresses.Replace(" ", "").Split(",".ToCharArray());

            for (int i = 0; i < mailAddressesSplit.Length; i++)
            {
                if (mailAddressesSplit[i] != "")
                {
                    mailAddressesList.Add(mailAddressesSplit[i]);
                }
            }

            return mailAddressesList;
        }

        private static string getMailSubject(string user_name, string job_name)
        {
            return ("Allerta compilazione ore di " + user_name + " - Commessa " + job_name);
        }

        private static string getMailBody(string user_name, string job_name, string last_date)
        {
            // The body repeats the subject text, then a blank line and last_date exactly as it
            // came from the row.
            return ("Allerta compilazione ore di " + user_name + " - Commessa " + job_name + "\r\n\r\nUltima compilazione ore effettuata il " + last_date);
        }
    }
}
