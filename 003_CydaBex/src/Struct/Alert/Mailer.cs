/*
 * Sends plain-text UTF-8 email through the SMTP server and account set in GenericConstants. Each
 * public sendMail overload wraps any single To, CC or Bcc address into a one-item list and gets a
 * fresh SmtpClient whose SSL flag comes from the caller. It then passes everything to the private
 * sendMail, with GenericConstants.MAIL_FROM as sender. That method builds the message, sends it
 * synchronously and disposes both message and client, so no client is reused across calls.
 * Failures while building or sending reach the caller as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Net.Mail;
using CydaBex.Constants;

namespace CydaBex.Struct.Alert
{
    public class Mailer
    {
        /// <summary>
        /// Single-recipient form: no CC or Bcc lists are passed, so the private sendMail skips
        /// both.
        /// </summary>
        public static void sendMail(String mailTo, String body, String subject, bool enableSSL)
        {
            SmtpClient smtp = Mailer.getSmtpClient(enableSSL);
            List<String> receivers = new List<String>();
            receivers.Add(mailTo);

            Mailer.sendMail(smtp, GenericConstants.MAIL_FROM, receivers, null,null, body, subject);
        }

        public static void sendMail(List<String> receivers, String body, String subject, bool enableSSL)
        {
            SmtpClient smtp = getSmtpClient(enableSSL);
            Mailer.sendMail(smtp, GenericConstants.MAIL_FROM, receivers, null, null, body, subject);
        }

        public static void sendMail(List<String> receivers, String cc_receiver, String body, String subject, bool enableSSL)
        {
            SmtpClient smtp = getSmtpClient(enableSSL);
            List<String> cc_receivers = new List<String>() ;
            cc_receivers.Add(cc_receiver);
            Mailer.sendMail(smtp, GenericConstants.MAIL_FROM, receivers, cc_receivers, null, body, subject);
        }

        public static void sendMail(List<String> receivers, List<String> cc_receivers, String body, String subject, bool enableSSL)
        {
            SmtpClient smtp = getSmtpClient(enableSSL);
            Mailer.sendMail(smtp, GenericConstants.MAIL_FROM, receivers, cc_receivers, null, body, subject);
        }

        public static void sendMail(List<String> receivers, List<String> cc_receivers, String bcc_receiver, String body, String subject, bool enableSSL)
        {
            SmtpClient smtp = getSmtpClient(enableSSL);
            List<String> bcc_receivers = new List<String>();
            bcc_receivers.Add(bcc_receiver);
            Mailer.sendMail(smtp, GenericConstants.MAIL_FROM, receivers, cc_receivers, bcc_receivers, body, subject);
        }

        public static void sendMail(List<String> receivers, List<String> cc_receivers, List<String> bcc_receivers, String body, String subject, bool enableSSL)
        {
            SmtpClient smtp = getSmtpClient(enableSSL);
            Mailer.sendMail(smtp, GenericConstants.MAIL_FROM, receivers, cc_receivers, bcc_receivers, body, subject);
        }

        private static SmtpClient getSmtpClient(String smtp_address, int smtp_port, String username, String pwd, bool sslEnabled)
        {
            return new SmtpClient(smtp_address, smtp_port)
            {
                Credentials = new System.Net.NetworkCredential(username, pwd),
                EnableSsl = sslEnabled
            };
        }

        /// <summary>
        /// Starts from the default client, which has SSL on, and overwrites EnableSsl with the
        /// caller's flag, so passing false turns SSL off.
        /// </summary>
        private static SmtpClient getSmtpClient(bool enableSSL)
        {
            SmtpClient smtp = getSmtpClient();
            smtp.EnableSsl = enableSSL;

            return smtp;
        }
        /// <summary>
        /// Builds a client for SMTP_SERVER on SMTP_PORT (25) with the configured username and
        /// password; whoever receives it owns it and has to dispose it.
        /// </summary>
        private static SmtpClient getSmtpClient()
        {
            return new SmtpClient(GenericConstants.SMTP_SERVER, GenericConstants.SMTP_PORT)
            {
                Credentials = new System.Net.NetworkCredential(GenericConstants.SMTP_USERNAME, GenericConstants.SMTP_PWD),
                EnableSsl = true
            };
        }

        /// <summary>
        /// Takes ownership of smtp, which is disposed in finally whether or not sending succeeds,
        /// so callers cannot use it afterwards. receivers must be non-null because its Count is
        /// read without a check, while null CC or Bcc lists are simply skipped.
        /// </summary>
        private static void sendMail(SmtpClient smtp, String mailFrom, List<String> receivers, List<String> cc_receivers, List<String> bcc_receivers, String body, String subject)
        {
            MailMessage msg = null;
            try
            {
                msg = new MailMessage();
                msg.From = new MailAddress(mailFrom);

                // Each string goes to MailAddressCollection.Add, which parses it as an address and
                // throws on a malformed one before anything is sent.
                for (int i = 0; i < receivers.Count; i++)
                {
                    msg.To.Add(receivers[i]);
                }

                if (cc_receivers != null)
                {
                    for (int i = 0; i < cc_receivers.Count; i++)
                    {
                        msg.CC.Add(cc_receivers[i]);
                    }
                }

                if (bcc_receivers != null)
                {
                    for (int i = 0; i < bcc_receivers.Count; i++)
                    {
                        msg.Bcc.Add(bcc_receivers[i]);
                    }
                }

                msg.Subject = subject;

                msg.Body = body;
                msg.IsBodyHtml = false;
                
                msg.BodyEncoding = Encoding.UTF8;
                msg.Priority = MailPriority.Normal;
                msg.SubjectEncoding = Encoding.UTF8;
                // Send blocks until the server accepts or rejects the message; SMTP errors surface
                // here and pass up through the catch.
                smtp.Send(msg);

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                msg.Dispose();
                smtp.Dispose();
            }
        }
    }
}
