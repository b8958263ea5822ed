/*
 * Shared constants: the configuration key for the database connection, two marker tokens, a
 * generic error message, and the SMTP host, port, sender and credentials that Mailer uses for its
 * default client and as the From address of each message it sends.
 */
using System;

namespace CydaBex.Constants
{
    public class GenericConstants
    {
        //database connector constant
        public const String CONNECTION_KEY = "DB_CONNECTION";

        public const String BUILD_WHERE_CLAUSE = "#@build-where-clausole@#";
        public const String BUILD_UPDATE_PARAMS_CLAUSE = "#@build-upd-params-clausole@#";

        public const String GENERIC_ERROR_MESSAGE = "$$$phrase=1;[]";

        public const int SMTP_PORT = 25;
        public const String MAIL_FROM = "notifier@mail.example";
        public const String SMTP_SERVER = "smtp.mail.example";
        public const String SMTP_USERNAME = "notifier@mail.example";
        public const String SMTP_PWD = "<SMTP_PASSWORD>";
    }
}
