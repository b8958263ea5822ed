/*
 * Static helpers for a PostgreSQL data layer. They read the connection string from config.xml,
 * open connections and transactions, and turn SQL templates into finished text. In a template,
 * each #key# placeholder is replaced by a literal that formatValue produces. buildWhereClause and
 * buildUpdateParamsClause first insert "key = #key#" fragments in place of marker constants, so
 * setQueryParameters must run after them to fill those placeholders. The class also formats dates,
 * numbers and IBAN strings, and copies DataTable rows into dictionaries or other tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Npgsql;
using CydaBex.Struct.JSON;
using System.Linq;
using CydaBex.Exceptions;
using CydaBex.Constants;
using System.Xml;
using System.Net;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.IO;
using System.Globalization;

namespace CydaBex.Utility
{
    public class Utils
    {
        /// <summary>
        /// Hashes the UTF-8 bytes of the value and returns 32 lowercase hex characters. The "x2"
        /// format pads each byte to two digits, so byte 10 becomes "0a".
        /// </summary>
        public static string getMD5(string value)
        {
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(value);
            byte[] hash = md5.ComputeHash(inputBytes);

            // convert byte array to hex string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }

            return sb.ToString();
        }

        public static string makeValidFileName(string name)
        {
            // The OS's invalid file-name characters are regex-escaped so they can sit literally
            // inside the character class built next.
            string invalidChars = System.Text.RegularExpressions.Regex.Escape(new string(System.IO.Path.GetInvalidFileNameChars()));
            string invalidReStr = string.Format(@"[{0}]+", invalidChars);
            // Each run of one or more invalid characters collapses into a single underscore, so
            // "a//b" becomes "a_b".
            return System.Text.RegularExpressions.Regex.Replace(name, invalidReStr, "_");
        }

        public static string getFormattedNumber(object value, string currency)
        {
            // Prefixes the currency and a space, for example "EUR 1.234,50". A null value yields
            // "EUR " with nothing after it.
            return currency + " " + getFormattedNumber(value);
        }

        public static string getFormattedNumber(object value)
        {
            if (value != null)
            {
                double numericValue;
                double.TryParse(Convert.ToString(value), NumberStyles.Any, NumberFormatInfo.CurrentInfo, out numericValue);

                // Uses Italian separators. 3.5 gives "3,50"; at 10 and above "0,0.00" adds
                // grouping, so 1234.5 gives "1.234,50". Negative values always take this first
                // branch, so -1234 gives "-1234,00".
                if (numericValue < 10) return Convert.ToDouble(value).ToString("0.00", CultureInfo.GetCultureInfo("it-IT").NumberFormat);
                else return Convert.ToDouble(value).ToString("0,0.00", CultureInfo.GetCultureInfo("it-IT").NumberFormat);
            }

            return "";
        }

        public static void manageExtendedDateTime(Dictionary<string, object> parameters)
        {
            // The keys are copied into a list so values can be replaced while iterating without
            // enumerating the live key collection being modified.
            List<string> keys = parameters.Keys.ToList<string>();

            for (int i = 0; i < keys.Count; i++)
            {
                object value = parameters[keys[i]];

                // DateTime values become "yyyy-MM-dd HH:mm:ss" strings. formatValue then quotes
                // them as text with the time kept, whereas it would cut a DateTime down to its
                // date.
                if (value is DateTime)
                {
                    parameters[keys[i]] = convertExtendedDateTimeToString((DateTime)value);
                }
            }
        }

        public static string convertDateTimeToString(DateTime dt)
        {
            // Invariant culture keeps the digits and separators fixed whatever the server culture
            // is.
            return dt.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string convertExtendedDateTimeToString(DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static DateTime convertStringToDateTime(string dt)
        {
            // ParseExact throws FormatException unless the text matches yyyy-MM-dd exactly,
            // including the zero-padded month and day.
            return DateTime.ParseExact(dt, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string getShortFormattedTime(DateTime dt)
        {
            return dt.ToString(@"HH:mm", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string getFormattedTime(DateTime dt)
        {
            return dt.ToString(@"HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static String getLocalHostName()
        {
            return Dns.GetHostName();
        }

        public static DateTime mergeDateTime(DateTime date, DateTime time)
        {
            // Year, month and day come from the first argument and hours, minutes and seconds from
            // the second. Milliseconds are dropped and the Kind is Unspecified.
            return new DateTime(
                date.Year,
                date.Month,
                date.Day,
                time.Hour,
                time.Minute,
                time.Second
            );
        }

        public static int getDayOfWeek(DateTime timestart)
        {
            // The enum value gives Sunday as 0 through Saturday as 6.
            return (int)timestart.DayOfWeek;
        }

        /// <summary>
        /// Retrieve the connection.
        /// </summary>
        /// <param name="open">If TRUE the connection is returned already opened, otherwise it's returned as it's just been created.</param>
        /// <returns>The NpgsqlConnection instance.</returns>
        public static NpgsqlConnection getConnection(bool open)
        {
            // Every call builds a new connection whose string is re-read from config.xml.
            NpgsqlConnection connection = getConnection();

            if (open)
            {
                connection.Open();
            }

            return connection;
        }

        /// <summary>
        /// The file path is relative to the process's working directory. The nodes come back
        /// through the ref parameter.
        /// </summary>
        private static void ReadXmlNodes(ref XmlNodeList xmlNodo, string StrNomeFile, string StrNodoDaLeggere)
        {
            // Leggo il Valore dal file CONFIG.XML
            XmlDocument myDoc = new XmlDocument();

            XmlTextReader reader = new XmlTextReader(StrNomeFile);
            reader.WhitespaceHandling = WhitespaceHandling.None;
            // A null resolver stops the reader from fetching external DTDs or entities while
            // loading.
            reader.XmlResolver = null;

            myDoc.Load(reader);

            // "*" matches every element at any depth, in document order.
            xmlNodo = myDoc.GetElementsByTagName("*");
            reader.Close();
        }

        public static string getValueFromConfigFile(string key)
        {
            XmlNodeList xmlNodo = null;

            ReadXmlNodes(ref xmlNodo, "config.xml", "config");

            string result = "";

            for (int i = 0; i < xmlNodo.Count; i++)
            {
                // There is no break, so if the key name appears more than once the last element
                // wins. A missing key leaves "". For an element with children, InnerText joins all
                // descendant text.
                if (xmlNodo[i].Name.Equals(key)) result = xmlNodo[i].InnerText;
            }
            return result;
        }

        public static NpgsqlConnection getConnection()
        {
            // An empty string from a missing key is passed on unchecked; the failure then shows up
            // when the connection is built or opened.
            string strDBConnectionString = Utils.getValueFromConfigFile(GenericConstants.CONNECTION_KEY);

            return new NpgsqlConnection(strDBConnectionString);
        }

        /// <summary>
        /// This method checks the connectivity to the database.
        /// </summary>
        /// <returns>
        /// TRUE if the connection is reachable, otherwise FALSE.
        /// </returns>
        public static bool isDBReachable()
        {
            NpgsqlConnection connection = null;

            try
            {
                connection = Utils.getConnection();

                // Opening is the reachability test itself. Any exception, including a missing
                // config file, gives false.
                connection.Open();

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // The finally block runs after the return value is chosen, so the connection is
                // closed on both paths. closeConnection accepts the null left when getConnection
                // threw.
                closeConnection(connection);
            }
        }

        /// <summary>
        /// This method set all the parameters in the query for a select.
        /// It handles the case of NULL parameters.
        /// </summary>
        public static String setQueryParametersForSelect(String query, Dictionary<string, object> parameters)
        {
            String q = query;

            foreach (String key in parameters.Keys.ToArray())
            {

                // SQL "= NULL" never matches, so "a = #a#" becomes "a  IS NULL". Only the exact
                // text "= #key#" with one space is rewritten; any other spacing leaves the
                // placeholder in the query.
                if (parameters[key] == null || parameters[key] is DBNull)
                {
                    q = q.Replace("= #" + key + "#", " IS " + Utils.formatValue(parameters[key]));
                }
                else
                {
                    // Replace substitutes every occurrence of the placeholder, so one key may
                    // appear several times in the query.
                    q = q.Replace("#" + key + "#", Utils.formatValue(parameters[key]));
                }
            }

            return q;
        }

        public static String setQueryParameters(String query, Dictionary<string, object> parameters)
        {
            String q = query;

            foreach (String key in parameters.Keys.ToArray())
            {
                // There is no IS rewriting here, so a null value produces "= NULL". This suits
                // INSERT and UPDATE values.
                q = q.Replace("#" + key + "#", Utils.formatValue(parameters[key]));
            }

            return q;
        }

        public static string ibanCodeFormatter(string iban)
        {
            string result = "";
            for (int i = 0; i < iban.Length; i++)
            {
                // A space goes before every fourth character, including index 0, so the result
                // starts with a space: "ABCDEFGH" becomes " ABCD EFGH".
                if (i % 4 == 0)
                {
                    result = result + " " + iban[i];
                }
                else
                {
                    result = result + iban[i];
                }
            }

            return result;
        }

        public static String setQueryParameters(String query, Object value)
        {
            // This overload quotes and escapes the value by default.
            return Utils.setParameters(query, value, true);
        }

        public static String setQueryParameters(String query, Object value, Boolean formatString)
        {
            return Utils.setParameters(query, value, formatString);
        }

        public static String buildUpdateParamsClause(String query, Dictionary<string, object> parameters)
        {

            string updateParamsClausole = "";

            foreach (String key in parameters.Keys.ToArray())
            {
                // Only keys whose placeholder is not already in the query become SET items. For a
                // query holding "#id#" in its WHERE and parameters {id, name}, this produces "name
                // = #name#, ".
                if (!query.Contains("#" + key + "#")) updateParamsClausole += key + " = #" + key + "#, ";
            }

            // Removes the trailing ", ". If no key was added, the string is empty and Substring(0,
            // -2) throws ArgumentOutOfRangeException.
            updateParamsClausole = updateParamsClausole.Substring(0, updateParamsClausole.Length - 2);
            return query.Replace(GenericConstants.BUILD_UPDATE_PARAMS_CLAUSE, updateParamsClausole);
        }

        public static String buildWhereClause(String query, Dictionary<string, object> parameters, Boolean isAppend)
        {

            // The leading " AND " lets the clause extend an existing condition. With no
            // parameters, the marker is simply removed.
            string whereClausole = parameters.Count == 0 ? "" : " AND ";

            string[] keys = parameters.Keys.ToArray();
            for (int i = 0; i < keys.Length; i++)
            {
                string key = keys[i];
                // The last key ends with a space instead of "AND". {a, b} yields " AND a = #a# AND
                // b = #b# ".
                if (i == keys.Length - 1)
                {
                    whereClausole += key + " = #" + key + "# ";
                }
                else
                {
                    whereClausole += key + " = #" + key + "# AND ";
                }
            }


            // The #key# placeholders are left for setQueryParameters or
            // setQueryParametersForSelect to fill.
            return query.Replace(GenericConstants.BUILD_WHERE_CLAUSE, whereClausole);
        }

        /// <summary>
        /// Returns a DataTable representation of passed query.
        /// </summary>
        public static DataTable getTable(string query, string method)
        {
            NpgsqlConnection connection = Utils.getConnection();

            try
            {
                connection.Open();

                using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(query, connection))
                {
                    DataTable dt = new DataTable();

                    // The invariant locale keeps sorting and filter expressions on the table
                    // independent of the server culture.
                    dt.Locale = System.Globalization.CultureInfo.InvariantCulture;

                    da.Fill(dt);

                    return dt;
                }
            }
            catch (Exception ex)
            {
                // Any failure becomes a DBException carrying the caller's method name and the
                // original message text.
                throw new DBException(method, ex.Message);
            }
            finally
            {
                // The connection is closed after the filled table is returned. The DataTable holds
                // its own copy of the rows, so it stays usable.
                Utils.closeConnection(connection);
            }
        }

        public static DataTable getEmptyDataTable()
        {
            DataTable dt = new DataTable();
            dt.Locale = System.Globalization.CultureInfo.InvariantCulture;
            return dt;
        }

        public static ArrayList convertDataTableToListDictionary(DataTable dt)
        {
            // Each row becomes a Dictionary keyed by column name, and DBNull values are kept as
            // DBNull.
            ArrayList ret = new ArrayList();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];

                Dictionary<string, object> row = new Dictionary<string, object>();

                for (int g = 0; g < dt.Columns.Count; g++)
                {
                    string k = dt.Columns[g].ColumnName;
                    object v = dr[k];

                    row.Add(k, v);
                }

                ret.Add(row);
            }

            return ret;
        }

        public static string formatValue(object value, Boolean formatString)
        {
            // With formatString false, the value's ToString() is used with no quoting or escaping.
            if (formatString) return formatValue(value);

            return value.ToString();
        }

        public static string formatValue(Object value)
        {

            // The checks run in order: null and DBNull first, then each specific type, with the
            // generic ToString() fallback last.
            if (value == null || value is DBNull) return "NULL";

            if (value is decimal) return ((decimal)value).ToString(CultureInfo.InvariantCulture);

            if (value is double) return ((double)value).ToString(CultureInfo.InvariantCulture);

            // Only the date part is kept, as 'yyyy-MM-dd'. To keep the time, run
            // manageExtendedDateTime on the parameters first.
            if (value is DateTime) return "'" + convertDateTimeToString((DateTime)value) + "'";

            // Lowercase "true" and "false" are PostgreSQL boolean literals.
            if (value is Boolean) return ((Boolean)value).ToString().ToLower();

            if (value is string)
            {
                // Single quotes are doubled inside the literal, so O'Neil becomes 'O''Neil'.
                string result = "'" + value.ToString().Replace("'", "''") + "'";

                // When a backslash is present, the literal becomes an E-prefixed escape string
                // with doubled backslashes. a\b becomes E'a\\b', which PostgreSQL reads back as
                // a\b.
                if (((String)value).Contains(@"\")) result = "E" + result.Replace(@"\", @"\\");

                return result;
            }

            // Collections are JSON-encoded and the result is formatted again, so an encoded string
            // ends up as a quoted literal.
            if (value is ICollection) return formatValue(JSON.Encode(value));

            // Integers and any other type fall through to ToString().
            return value.ToString();
        }

        public static Dictionary<string, object> createTransaction(string method)
        {
            // The caller owns both map entries, "connection" and "transaction". It must commit or
            // roll back the transaction and close the connection.
            NpgsqlConnection connection = Utils.getConnection();
            NpgsqlTransaction transaction = null;

            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();


                Dictionary<string, object> transactionResultMap = new Dictionary<string, object>();

                transactionResultMap.Add("connection", connection);
                transactionResultMap.Add("transaction", transaction);

                return transactionResultMap;
            }
            catch (Exception ex)
            {
                // A rollback is attempted only if BeginTransaction succeeded.
                if (transaction != null) Utils.roolbackTransaction(transaction);

                throw new DBException(method, ex.Message);
            }
        }

        public static NpgsqlTransaction createTransaction(NpgsqlConnection connection)
        {
            try
            {
                // The connection must already be open. Any error is wrapped in a DBException that
                // names this method.
                return connection.BeginTransaction();
            }
            catch (Exception ex)
            {
                throw new DBException("createTransaction", ex.Message);
            }
        }

        public static void closeConnection(NpgsqlConnection connection)
        {
            try
            {
                // A null connection is accepted and nothing happens.
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            catch
            {
                // the connection is lost, for that reason it's not valid anymore.
                connection = null;
            }
            finally
            {
                connection = null;
            }
        }

        public static void roolbackTransaction(NpgsqlTransaction transaction)
        {
            try
            {
                if (transaction != null)
                {
                    // Rollback errors are swallowed, so this can be called from a catch block
                    // without raising a second exception.
                    transaction.Rollback();
                    transaction.Dispose();
                }
            }
            catch
            {
                transaction = null;
            }
            finally
            {
                transaction = null;
            }
        }

        public static void commitTransaction(NpgsqlTransaction transaction)
        {
            try
            {
                if (transaction != null)
                {
                    transaction.Commit();
                    transaction.Dispose();
                }
            }
            catch
            {
                transaction = null;
                // Unlike the rollback, a commit failure is rethrown so the caller learns of it and
                // can roll back.
                throw;
            }
            finally
            {
                transaction = null;
            }
        }

        public static Dictionary<string, object> getDictionaryForTraceOperation(Dictionary<string, object> parameters, int operation_code)
        {
            Dictionary<string, object> p = new Dictionary<string, object>();

            // The full parameter set is stored as JSON. The parameters must contain
            // "trcoper_user", or the indexer throws KeyNotFoundException.
            p.Add("trcoper_operation", operation_code);
            p.Add("trcoper_param", JSON.Encode(parameters));
            p.Add("trcoper_notes", "");
            // This is local time. formatValue writes only its date unless manageExtendedDateTime
            // converts it to a string first.
            p.Add("trcoper_timecreation", DateTime.Now);
            p.Add("trcoper_user", parameters["trcoper_user"]);

            return p;
        }

        public static Dictionary<string, object> getDictionaryForAgenda(DataRow dr)
        {
            Dictionary<string, object> p = new Dictionary<string, object>();

            p.Add("ag_id", dr["ag_id"]);
            p.Add("ag_user", dr["ag_user"]);
            p.Add("ag_user_dummy", dr["ag_user_dummy"]);
            p.Add("ag_title", dr["ag_title"]);
            // Optional columns map DBNull to null, which the IS NULL and "NULL" formatting
            // handles. Required columns are copied as they are. A missing column makes the DataRow
            // indexer throw.
            p.Add("ag_notes", dr["ag_notes"] is DBNull ? null : dr["ag_notes"]);
            p.Add("ag_timefrom", dr["ag_timefrom"]);
            p.Add("ag_timeto", dr["ag_timeto"]);
            p.Add("ag_type", dr["ag_type"] is DBNull ? null : dr["ag_type"]);
            p.Add("ag_isallday", dr["ag_isallday"] is DBNull ? null : dr["ag_isallday"]);
            p.Add("ag_importance", dr["ag_importance"] is DBNull ? null : dr["ag_importance"]);
            p.Add("ag_marker", dr["ag_marker"] is DBNull ? null : dr["ag_marker"]);
            p.Add("ag_recurrence", dr["ag_recurrence"] is DBNull ? null : dr["ag_recurrence"]);

            // These three keys are always null, so any matching placeholders in a query become
            // NULL, or IS NULL in a select.
            p.Add("agenda_user", null);
            p.Add("agenda_job", null);
            p.Add("agenda_auto", null);

            return p;
        }

        public static Dictionary<string, object> getDictionaryForMail(int alert_id, int job_id, int user_id, int status)
        {
            Dictionary<string, object> p = new Dictionary<string, object>();

            p.Add("trcmail_id", alert_id);
            p.Add("trcmail_job", job_id);
            p.Add("trcmail_user", user_id);
            p.Add("trcmail_status", status);

            return p;
        }

        public static Dictionary<string, object> getDictionaryForJobRemainingQuote(int job_id, int user_id)
        {
            Dictionary<string, object> p = new Dictionary<string, object>();

            // The job id is stored under "value", so it fills a #value# placeholder.
            p.Add("value", job_id);
            p.Add("user_id", user_id);

            return p;
        }

        private static String setParameters(String query, Object value, Boolean formatString)
        {
            String q = query;

            if (value == null || value is DBNull)
            {
                // Like setQueryParametersForSelect, this turns "= #value#" into " IS NULL" for
                // null or DBNull.
                q = q.Replace("= #value#", " IS " + (formatString ? Utils.formatValue(value) : Utils.formatValue(value, formatString)));
            }
            else
            {
                q = q.Replace("#value#", formatString ? Utils.formatValue(value) : Utils.formatValue(value, formatString));
            }

            return q;
        }

        public static void updateDataRow(DataRow dr, string field, string value)
        {
            // The string is assigned to the row, which converts it to the column's type and throws
            // if the conversion fails.
            dr[field] = value;
        }

        private static string reverseString(string value)
        {
            // The string is reversed by UTF-16 code unit, so surrogate pairs come out split.
            char[] charArray = value.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        internal static void cloneDataRow(DataTable destination, DataRow row)
        {
            DataRow newDataRow = destination.NewRow();
            // A DataRow belongs to a single table, so a new row is created in destination and
            // given copies of the values. The source row's values must fit destination's columns
            // in count and type.
            newDataRow.ItemArray = row.ItemArray;
            destination.Rows.Add(newDataRow);
        }
    }
}
