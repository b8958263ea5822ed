/*
 * Read helpers for a PostgreSQL database: each builds one SELECT, runs it through an
 * NpgsqlDataAdapter on the caller's connection, and returns the rows as a DataTable, a single
 * string or a dictionary. Parameterised queries pass a template with #name# markers and either one
 * object or a dictionary of values to Utils.setQueryParameters, and the adapter executes the text
 * it returns. No state is kept between calls; the caller owns the connection, and each adapter is
 * disposed once it has filled its table. getGroupDetails is the one method that chains a second
 * query on the same connection. getNextval, getLanguageCodeByID, getGroupDetails and getJobById
 * read row 0 directly, so they need the query to return at least one row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Npgsql;
using CydaBex.Utility;

namespace CydaBex.Operations.Category.Select
{
    public partial class SelectOperations
    {
        /// <summary>
        /// Build the select statement to retrieve next value for the specified sequence
        /// </summary>
        /// <param name="connection">a valid connection</param>
        /// <param name="sequence_name">the sequence's name</param>
        /// <returns>a value of type string of the next value for passed sequence</returns>
        internal static string getNextval(NpgsqlConnection connection, string sequence_name)
        {
            // nextval advances the sequence on every call. The value is used up even if the caller
            // later discards it, because PostgreSQL does not roll back sequence increments.
            string query = Utils.setQueryParameters("SELECT NEXTVAL(#value#)", (object)sequence_name);
            // Both the adapter and the table are disposed when the block exits. The result is
            // already converted to a string before that happens, so nothing disposed leaks out.
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            using (DataTable dt = Utils.getEmptyDataTable())
            {

                dataAdapter.Fill(dt);
                // nextval yields exactly one row with one column, and ToString renders the bigint
                // as decimal text, for example 42 becomes "42". An empty result would throw on
                // Rows[0].
                return dt.Rows[0][0].ToString();
            }
        }

        // USERS
        internal static DataTable getAllUsers(NpgsqlConnection connection)
        {
            // COALESCE turns a null name, surname, title or email into '' so callers get empty
            // strings rather than DBNull. The other columns are not wrapped and can still be
            // DBNull. ORDER BY usr_name resolves to the coalesced output column, so users without
            // a name sort first. The trailing ASC applies only to usr_surname, though usr_name is
            // ascending by default anyway.
            string query = @"SELECT usr_id, 
                                                        COALESCE(usr_name, '') AS usr_name, 
                                                        COALESCE(usr_surname, '') AS usr_surname, 
                                                        usr_username, 
                                                        usr_pwd, 
                                                        usr_pwdclear, 
                                                        COALESCE(usr_title, '') AS usr_title, 
                                                        usr_associate,
                                                        COALESCE(usr_email, '') AS usr_email, 
                                                        usr_role,
                                                        usr_abbreviation FROM an_user 
                                                 ORDER BY usr_name, usr_surname ASC";
            // Fill opens a closed connection for the duration of the call and closes it again. An
            // already open connection is left open.
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {

                // The table is created outside any using block and returned as is, so the caller
                // owns it and decides when it is disposed.
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }
        
        internal static DataTable getUser(NpgsqlConnection connection,int user_id)
        {
            // SELECT * returns every column of an_user. An unknown id yields an empty table rather
            // than an exception, unlike getJobById, which indexes row 0.
            string query = Utils.setQueryParameters("SELECT * from an_user where usr_id = #value#", (object)user_id);
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {

                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }

        // PROCURER RATES
        internal static DataTable getAllProcurerRates(NpgsqlConnection connection)
        {
            // Rows are ordered by the rate value, not by range bounds. Callers that walk the
            // ranges therefore see them in rate order.
            string query = @"SELECT prorate_id, 
                                                                 prorate_range_min,
                                                                 prorate_range_max, 
                                                                 prorate_rate 
                                                          FROM an_procurer_rates 
                                                          ORDER BY prorate_rate ASC";

            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }

        // CHARGE REASON
        internal static DataTable getAllChargeReason(NpgsqlConnection connection)
        {
            // Only name and id are read, sorted alphabetically by name. The same ids appear as
            // jobcharge_reason in getJobCharge, which joins on them to show chreason_name.
            string query = @"SELECT chreason_name, 
                                                                chreason_id 
                                                         FROM an_charge_reason 
                                                         ORDER BY chreason_name ASC";

            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }

        // USERS LOCKED 
        internal static DataTable getUsersLocked(NpgsqlConnection connection)
        {
            // Lists every trc_mail_alert row with trcmail_status = 0 and adds a selected column
            // that is always false. user_desc and job_desc are built with ||, which yields NULL if
            // any part is NULL, for example a user without a surname. last_insert is the newest
            // jobhour_dateinsert for the same user and job, and it is NULL when that pair has no
            // hours. The inner joins drop alerts whose user or job row is missing. Rows are sorted
            // by the combined user text.
            string query = @"select false as selected, usr_name || ' ' || usr_surname as user_desc, job_code || ' - ' || job_name as job_desc, (SELECT MAX(jobhour_dateinsert) FROM tbl_job_hours WHERE jobhour_user = trcmail_user AND jobhour_job = trcmail_job) as last_insert, trcmail_id, trcmail_timesend from trc_mail_alert join an_user on trcmail_user =  usr_id join tbl_job on job_id = trcmail_job
                                                        where trcmail_status = 0 order by user_desc";
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }

        // JOB CHARGES

        internal static DataTable checkIfCanInsertForDupli(NpgsqlConnection connection, Dictionary<string,object> parameters)
        {
            // The query stays empty only until one of the two branches assigns it. parameters must
            // always hold jobhour_user, jobhour_job, jobhour_datehour and jobhour_minutes.
            string query = "";

            // When jobhour_id is present, the row with that id is excluded. An existing entry is
            // then not counted as a match against itself, and only other rows with the same user,
            // job, datehour and minutes are returned.
            if (parameters.ContainsKey("jobhour_id"))
            {
                query = Utils.setQueryParameters(@" select * from tbl_job_hours where jobhour_user = #jobhour_user# and jobhour_job = #jobhour_job# and jobhour_datehour = #jobhour_datehour# and jobhour_minutes= #jobhour_minutes# and jobhour_id <> #jobhour_id# ", parameters);
            }
            else
            {
                // Without jobhour_id, every stored row with the same user, job, datehour and
                // minutes counts. A non-empty result therefore means an identical entry already
                // exists.
                query = Utils.setQueryParameters(@" select * from tbl_job_hours where jobhour_user = #jobhour_user# and jobhour_job = #jobhour_job# and jobhour_datehour = #jobhour_datehour# and jobhour_minutes= #jobhour_minutes#  ", parameters);
            }

            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }

        /// <summary>
        /// Uses the jobhour_job and jobhour_user keys, so the same dictionary given to
        /// checkIfCanInsertForDupli can be passed here.
        /// </summary>
        internal static DataTable checkIfCanInsert(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            // Returns the status 0 alerts for that user and job, the same rows getUsersLocked
            // lists. An empty table means no such alert exists for the pair.
            string query = Utils.setQueryParameters("select * from trc_mail_alert where trcmail_job = #jobhour_job# and trcmail_user = #jobhour_user# and trcmail_status = 0", parameters);
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }

        // USER COST
        internal static DataTable getAllUserCost(NpgsqlConnection connection)
        {
            // The CASE builds the label "(code) name" only when the cost row points to a job. The
            // LEFT JOIN keeps cost rows without a job, and those get ''. Sorting by the
            // usercost_name alias, then by datestart descending, groups rows per user with the
            // newest start date first. For example, a user with entries starting in two different
            // years shows the later one first. The inner join on an_user drops cost rows whose
            // user is missing.
            string query = @"SELECT usr_name || ' ' || usr_surname AS usercost_name,
                                                            usercost_datestart,
                                                            usercost_cost,
                                                            usercost_company_cost,
                                                            (CASE WHEN usercost_job IS NOT NULL
                                                                    THEN '(' || job_code || ') ' || job_name ELSE ''
                                                             END) AS usercost_job_dummy,
                                                            usercost_job,
                                                            usercost_user,
                                                            usercost_id                                                            
                                                     FROM an_user_cost 
                                                     JOIN an_user ON usr_id = usercost_user 
                                                     LEFT JOIN tbl_job ON job_id = usercost_job
                                                     ORDER BY usercost_name ASC, usercost_datestart DESC";

            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }

        // AUTO
        internal static DataTable getAllAuto(NpgsqlConnection connection)
        {
            // There is no filter on auto_is_active, so active and inactive vehicles are both
            // returned, ordered by name.
            string query = @"SELECT auto_id, 
                                                       auto_name, 
                                                       auto_notes,
                                                       auto_is_active,
                                                       auto_iscompany 
                                                FROM tbl_auto 
                                                ORDER BY auto_name ASC";
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }
        internal static DataTable getAutoCharge(NpgsqlConnection connection, Dictionary<string,object> parameters)
        {
            // parameters must supply date_from, date_to, autoch_job, is_associate and user_id.
            // BETWEEN includes both bounds. With a job and is_associate true, every charge of that
            // job matches. With a job and is_associate false, only that job's charges by user_id
            // match. Without a job, an associate sees all charges and anyone else sees only their
            // own. Because the joins to job, user and auto are inner joins, a charge missing any
            // of them is not listed.
            string query = Utils.setQueryParameters(@"SELECT '(' || job_code || ') ' || job_name  AS autoch_job_dummy, 
                                                          autoch_date_charge,                                                           
                                                          usr_name || ' ' || usr_surname AS autoch_user_dummy,
                                                          auto_name AS autoch_auto_dummy,
                                                          autoch_destination,
                                                          autoch_kmstart, 
                                                          autoch_kmend, 
                                                          autoch_km, 
                                                          autoch_notes,
                                                          autoch_dateregister,
                                                          autoch_auto, 
                                                          autoch_user, 
                                                          autoch_job, 
                                                          autoch_id
                                                   FROM tbl_auto_charge
                                                   JOIN tbl_job ON job_id = autoch_job
                                                   JOIN an_user ON usr_id = autoch_user
                                                   JOIN tbl_auto ON auto_id = autoch_auto
                                                   WHERE autoch_date_charge BETWEEN #date_from# AND #date_to# AND
                                                         (CASE WHEN #autoch_job# IS NOT NULL
	                                                             THEN (CASE WHEN #is_associate# = TRUE
			                                                                  THEN autoch_job = #autoch_job#
			                                                                  ELSE autoch_job = #autoch_job# AND
                                                                                   autoch_user = #user_id# 
		                                                               END) 
	                                                             ELSE (CASE WHEN #is_associate# = TRUE
			                                                                THEN TRUE 
			                                                                ELSE autoch_user = #user_id#
		                                                               END)
                                                          END)
                                                   ORDER BY autoch_date_charge DESC", parameters);
            // The result is sorted newest charge date first, as the ORDER BY in the template
            // specifies.
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }

        //PHRASE
        internal static string getLanguageCodeByID(NpgsqlConnection connection, int language_id)
        {
            // The union pairs the requested language's code (ord 0) with the default language's
            // code (ord 1). Sorting by ord and keeping one row returns the requested code when
            // that id exists, and otherwise the default. For example, an id with no trc_language
            // row falls back to the default code. If neither row exists the result is empty and
            // Rows[0] throws.
            string query = Utils.setQueryParameters(@"SELECT lang.code 
                                                           FROM (
                                                                   SELECT anlang_code AS code, 
                                                                          0 AS ord 
                                                                   FROM trc_language 
                                                                   WHERE anlang_id = #value# 

                                                                   UNION ALL 

                                                                   SELECT anlang_code AS code, 
                                                                          1 AS ord 
                                                                   FROM trc_language 
                                                                   WHERE anlang_default = TRUE 

                                                                   ORDER BY ord ASC 
                                                                ) AS lang 
                                                           LIMIT 1", (object)language_id);

            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            using (DataTable dt = new DataTable())
            {
                dataAdapter.Fill(dt);
                // The column is read by its alias code from the outer query. ToString turns the
                // value into text before the table is disposed.
                return dt.Rows[0]["code"].ToString();
            }
        }
        internal static DataTable getAllPhraseByLanguage(NpgsqlConnection connection, long language)
        {
            // The first branch takes default-language phrases whose key has no row in the
            // requested language. The second branch takes every phrase in the requested language.
            // The union therefore gives each key once, translated where possible. For example, if
            // the default language has keys A and B and the requested language only has B, the
            // result is A in the default text and B in the requested text. When the requested
            // language is the default, the first branch is empty. UNION also removes identical key
            // and text pairs.
            string query = Utils.setQueryParameters(@"SELECT anlanph_key, 
                                                                                    anlanph_text 
                                                                             FROM trc_lanphrase 
                                                                             WHERE anlanph_lang = (SELECT anlang_id 
                                                             FROM trc_language 
                                                             WHERE anlang_default) AND 
                                                                                   anlanph_key IN ( 
                                                                                                     SELECT anlanph_key 
                                                                                                     FROM trc_lanphrase 
                                                                                                     WHERE anlanph_lang = (SELECT anlang_id 
                                                             FROM trc_language 
                                                             WHERE anlang_default) AND 
                                                                                                           anlanph_key NOT IN ( 
                                                                                                                                  SELECT anlanph_key 
                                                                                                                                  FROM trc_lanphrase 
                                                                                                                                  WHERE anlanph_lang = #value# 
                                                                                                                              )
                                                                                                  ) 

                                                                             UNION 

                                                                             SELECT anlanph_key, 
                                                                                    anlanph_text 
                                                                             FROM trc_lanphrase 
                                                                             WHERE anlanph_lang = #value# 
                                                                             ORDER BY anlanph_key ", (object)language);
            // Rows come back sorted by anlanph_key because the final ORDER BY applies to the whole
            // union.
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }
        /// <summary>
        /// param needs the keys key and lang. As in getLanguageCodeByID, the text in the requested
        /// language (ord 0) wins over the default language (ord 1), and LIMIT 1 keeps the winner.
        /// </summary>
        internal static string getPhrase(NpgsqlConnection connection, Dictionary<string, object> param)
        {
            string query = Utils.setQueryParameters(@"SELECT tab.anlanph_text 
                                                  FROM ( 
                                                          SELECT anlanph_text, 
                                                                 0 AS ord 
                                                          FROM trc_lanphrase 
                                                          WHERE anlanph_key = #key# AND 
                                                                anlanph_lang = #lang# 

                                                         UNION ALL 
 
                                                         SELECT anlanph_text, 
                                                                1 AS ord 
                                                         FROM trc_lanphrase 
                                                         WHERE anlanph_key = #key# AND 
                                                               anlanph_lang = (SELECT anlang_id 
                                                             FROM trc_language 
                                                             WHERE anlang_default) 
                                                         ORDER BY ord ASC 
                                                      ) AS tab 
                                                  LIMIT 1 ", param);

            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            using (DataTable dt = new DataTable())
            {
                dataAdapter.Fill(dt);
                // When the key exists in neither language, no row comes back and the method
                // returns "" instead of throwing.
                return dt.Rows.Count > 0 ? (string)dt.Rows[0]["anlanph_text"] : "";
            }
        }
        /// <summary>
        /// param needs key, lang and table. The table is matched by name through trc_table, not by
        /// id.
        /// </summary>
        internal static string getTranslationValue(NpgsqlConnection connection, Dictionary<string, object> param)
        {
            // Unlike getPhrase, there is no fallback to the default language. A missing
            // translation in lang yields no row.
            string query = Utils.setQueryParameters(@"SELECT anlantr_text 
                                                             FROM trc_lantranslation 
                                                             JOIN trc_table ON anlantr_table = antab_id 
                                                             WHERE anlantr_key = #key# AND 
                                                                   anlantr_language = #lang# AND 
                                                                   antab_name = #table#", param);
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            using (DataTable dt = new DataTable())
            {
                dataAdapter.Fill(dt);
                // Only the first returned row is read, and an empty result gives "".
                return dt.Rows.Count > 0 ? (string)dt.Rows[0]["anlantr_text"] : "";
            }
        }

        //LUT
        internal static DataTable getLutUserWorker(NpgsqlConnection connection)
        {
            // Produces id and value pairs for lookups. value is NULL when a user's name or surname
            // is NULL, because || propagates NULL. The ORDER BY sorts on the value alias.
            string query = @"SELECT usr_id AS id,
                                                              usr_name || ' ' || usr_surname AS value           
                                                       FROM an_user 
                                                       ORDER BY value ASC ";
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }

        //JOB
        internal static DataTable getJobList(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            // The inner query unions two branches. Jobs tied to usr_id through tbl_job_cost_hours
            // are tagged all = false, and every job is tagged all = true. The outer WHERE keeps
            // just one branch: ignore_user TRUE lists all jobs, anything else lists only the
            // user's jobs. only_active false skips the job_ended filter, and any other value keeps
            // unfinished jobs only. job_code_year is the second '-' separated part of job_code,
            // for example "ABC-XYZ" gives "XYZ", and '' when there is no '-'. job_timecreate falls
            // back to job_timestart when NULL.
            string query = Utils.setQueryParameters(@"SELECT jobs.job_code,
                                                       split_part(jobs.job_code, '-', 2) AS job_code_year,                                                       
                                                       jobs.job_user_reference_dummy,                                                   
                                                       jobs.job_name,
                                                       jobs.job_customer_dummy,                                                       
                                                       jobs.job_amount,
                                                       jobs.job_user_create,
                                                       jobs.job_timecreate,
                                                       jobs.job_content,
                                                       jobs.job_ended, '(' || job_code || ') ' || job_name AS job_label,
                                                       jobs.job_id, jobs.job_timestart
                                                FROM ( SELECT job_code,
                                                        job_name, (CASE WHEN cust_iscompany 
                                                                  THEN cust_surname
                                                                  ELSE cust_surname || ' ' || COALESCE(cust_name, '') 
                                                           END)  AS job_customer_dummy,
                                                        us_ref.usr_name || ' ' || us_ref.usr_surname AS job_user_reference_dummy,                                                  
                                                        job_amount,
                                                        us_create.usr_name || ' ' || us_create.usr_surname AS job_user_create,                                                        
                                                        COALESCE(job_timecreate, job_timestart) AS job_timecreate,
                                                        job_ended,
                                                        job_id, job_timestart, job_content, false AS all 
        	                                                FROM tbl_job_cost_hours
        	                                                JOIN tbl_job ON jobcosth_job = job_id
                                                            JOIN an_user us_create ON us_create.usr_id = job_user_create
                                                            LEFT JOIN an_user us_ref ON us_ref.usr_id = job_user_reference
                                                            JOIN an_customer ON cust_id = job_customer
        	                                                WHERE jobcosth_user = #usr_id# AND (CASE WHEN #only_active# = false
									                                 THEN TRUE
                                                                     ELSE job_ended = false
                                                              END)  UNION ALL SELECT job_code,
                                                        job_name, (CASE WHEN cust_iscompany 
                                                                  THEN cust_surname
                                                                  ELSE cust_surname || ' ' || COALESCE(cust_name, '') 
                                                           END)  AS job_customer_dummy,
                                                        us_ref.usr_name || ' ' || us_ref.usr_surname AS job_user_reference_dummy,                                                  
                                                        job_amount,
                                                        us_create.usr_name || ' ' || us_create.usr_surname AS job_user_create,                                                        
                                                        COALESCE(job_timecreate, job_timestart) AS job_timecreate,
                                                        job_ended,
                                                        job_id, job_timestart, job_content, true AS all 
        	                                                FROM tbl_job
                                                            JOIN an_user us_create ON us_create.usr_id = job_user_create
                                                            LEFT JOIN an_user us_ref ON us_ref.usr_id = job_user_reference
                                                            JOIN an_customer ON cust_id = job_customer
                                                            WHERE (CASE WHEN #only_active# = false
									                                 THEN TRUE
                                                                     ELSE job_ended = false
                                                              END) ) AS jobs
                                                WHERE (CASE WHEN #ignore_user# = TRUE
	                                                          THEN jobs.all = TRUE
                                                              ELSE jobs.all = FALSE
                                                       END) 
                                                ORDER BY jobs.job_timestart DESC", parameters);
            // Rows come back newest job_timestart first. parameters must hold usr_id, only_active
            // and ignore_user, because all three appear in the template.
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }
        /// <summary>
        /// Despite taking a parameters dictionary, no job filter is applied. Every user whose
        /// usr_associate equals only_associate is returned, with a constant 0.00 percentage, in the
        /// same three columns getJobUserList produces.
        /// </summary>
        internal static DataTable getUserListForJob(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            string query = Utils.setQueryParameters(@"SELECT usr_name || ' ' || usr_surname AS usr_name,
                                                                0.00 AS usr_percentage,
                                                                usr_id 
                                                         FROM an_user 
                                                         WHERE usr_associate = #only_associate#", parameters);
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }
        internal static DataTable getJobCvKeysList(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            // Lists the CV keys linked to job_id. The label combines code and description, for
            // example code K1 with description Foo gives "K1 (Foo)". A NULL description makes the
            // label NULL.
            string query = Utils.setQueryParameters(@"SELECT cvkey_code, 
                                                          cvkey_description, 
                                                          cvkey_code || ' (' || cvkey_description || ')' AS cvkey_label,
                                                          cvkey_id 
                                                        FROM tbl_job_cv_keys
                                                        JOIN an_cv_keys ON cvkey_id = jobcv_key
                                                        WHERE jobcv_job = #job_id#", parameters);

            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }
        internal static DataTable getJobUserList(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            // Returns users assigned to job_id through tbl_job_cost_hours together with their
            // stored percentage, limited to users whose associate flag equals only_associate.
            string query = Utils.setQueryParameters(@"SELECT usr_name || ' ' || usr_surname AS usr_name,
                                                            jobcosth_percentage AS usr_percentage,
                                                            usr_id 
                                                     FROM tbl_job_cost_hours
                                                     JOIN an_user ON jobcosth_user = usr_id
                                                     WHERE usr_associate = #only_associate# AND 
                                                           jobcosth_job = #job_id#", parameters);

            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }
        
        //GROUP
        internal static Dictionary<string, object> getGroupDetails(NpgsqlConnection connection, int group_id)
        {
            // Only group_name and group_id are selected, so the users key added later cannot
            // collide with a column name.
            string query = Utils.setQueryParameters(@"SELECT group_name,
                                                          group_id 
                                                   FROM an_group 
                                                   WHERE group_id = #value#", (object)group_id);
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            using (DataTable dt = new DataTable())
            {
                dataAdapter.Fill(dt);
                // Row 0 is taken without a count check, so an unknown group_id throws here before
                // the users query runs.
                Dictionary<string, object> row = (Dictionary<string, object>)Utils.convertDataTableToListDictionary(dt)[0];
                // The member list comes from a second query on the same connection and is stored
                // under users, nested inside the returned row.
                row.Add("users", getGroupUsersByGroupID(connection, group_id));
                return row;
            }
        }

        /// <summary>
        /// Returns the job row as a dictionary with one extra computed column. An unknown job_id
        /// throws on the [0] index.
        /// </summary>
        internal static Dictionary<string, object> getJobById(NpgsqlConnection connection,int job_id)
        {            
            // job_remaining_amount is job_amount minus the summed voice prices of the job's sale
            // bills. Bills of type 1 are skipped, and prices on type 2 bills are subtracted
            // instead of added. Example: an amount of 1000, a type 0 bill with voices 300 and 200,
            // and a type 2 bill with 100 give 300 + 200 - 100 = 400, leaving 600. COALESCE makes
            // the sum 0 when there are no bills. A NULL job_amount still yields NULL.
            string query = Utils.setQueryParameters(@"SELECT *,
                                                        (job_amount - COALESCE((
	 	                                                                            SELECT SUM(CASE WHEN salebill_type=2 then billvoice_price*-1 ELSE billvoice_price end)
		                                                                            FROM tbl_sale_bill
		                                                                            JOIN tbl_sale_bill_voice ON billvoice_bill = salebill_id
		                                                                            WHERE salebill_job = #value# and salebill_type != 1 	   
	                                                                           ), 0)) AS job_remaining_amount	
                                                 FROM tbl_job 
                                                 WHERE job_id = #value#", (object)job_id);

            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                using (DataTable dt = new DataTable())
                {
                    dataAdapter.Fill(dt);
                    Dictionary<string, object> row = (Dictionary<string, object>)Utils.convertDataTableToListDictionary(dt)[0];
                    return row;
                }
            }
        }

        //JOB CHARGE
        internal static DataTable getJobCharge(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            // parameters must supply date_from, date_to, jobcharge_job, is_associate and user_id.
            // Casting jobcharge_datecharge to date compares only the calendar day, so a charge
            // made late on the date_to day still matches. The job, associate and user filtering
            // follows the same four cases as getAutoCharge. The inner joins require a matching
            // job, user and charge reason.
            string query = Utils.setQueryParameters(@"SELECT '(' || job_code || ') ' || job_name  AS jobcharge_job_dummy,                                                          
                                                         jobcharge_datecharge, 
                                                         chreason_name AS jobcharge_reason_dummy, 
                                                         jobcharge_description,                                                                      
                                                         jobcharge_charge, 
                                                         jobcharge_rifbill,
                                                         usr_name || ' ' || usr_surname AS jobcharge_user_dummy,
                                                         jobcharge_notes,                                                          
                                                         jobcharge_job, 
                                                         jobcharge_user,
                                                         jobcharge_reason,
                                                         jobcharge_id        
                                                  FROM tbl_job_charge
                                                  JOIN tbl_job ON job_id = jobcharge_job 
                                                  JOIN an_user ON usr_id = jobcharge_user 
                                                  JOIN an_charge_reason ON chreason_id = jobcharge_reason 
                                                  WHERE jobcharge_datecharge::date BETWEEN #date_from# AND #date_to# AND
                                                        (CASE WHEN #jobcharge_job# IS NOT NULL
	                                                            THEN (CASE WHEN #is_associate# = TRUE
			                                                                 THEN jobcharge_job = #jobcharge_job#
			                                                                 ELSE jobcharge_job = #jobcharge_job# AND
                                                                                  jobcharge_user = #user_id# 
		                                                              END)                                                                     
	                                                            ELSE (CASE WHEN #is_associate# = TRUE
			                                                                 THEN TRUE 
			                                                                 ELSE jobcharge_user = #user_id#
		                                                              END)
                                                         END)
                                                  ORDER BY jobcharge_datecharge DESC", parameters);
            // Rows come back newest charge first, following the ORDER BY on jobcharge_datecharge.
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }

        //JOB HOURS
        internal static DataTable getJobHours(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            // jobhour_hours is derived from jobhour_minutes divided by 60 and rounded to two
            // decimals, and the raw minutes are returned alongside it. Unlike getJobCharge,
            // jobhour_datehour is compared against the bounds without a date cast. Filtering by
            // job, associate flag and user follows the same four cases as getAutoCharge, driven by
            // jobhour_job, is_associate and user_id.
            string query = Utils.setQueryParameters(@"SELECT '(' || job_code || ') ' || job_name  AS jobhour_job_dummy,                                                          
                                                        jobhour_datehour,                                                         
                                                        usr_name || ' ' || usr_surname AS jobhour_user_dummy,
                                                        round((jobhour_minutes / 60), 2) AS jobhour_hours,
                                                        jobhour_notes,
                                                        jobhour_minutes,                                                         
                                                        jobhour_id, 
                                                        jobhour_user, 
                                                        jobhour_job  
                                                 FROM tbl_job_hours
                                                 JOIN an_user ON usr_id = jobhour_user 
                                                 JOIN tbl_job ON job_id = jobhour_job 
                                                 WHERE jobhour_datehour BETWEEN #date_from# AND #date_to# AND
                                                       (CASE WHEN #jobhour_job# IS NOT NULL
	                                                           THEN (CASE WHEN #is_associate# = TRUE
			                                                                 THEN jobhour_job = #jobhour_job#
			                                                                 ELSE jobhour_job = #jobhour_job# AND
                                                                                  jobhour_user = #user_id# 
		                                                              END) 
	                                                           ELSE (CASE WHEN #is_associate# = TRUE
			                                                                THEN TRUE 
			                                                                ELSE jobhour_user = #user_id#
		                                                             END)
                                                        END)
                                                 ORDER BY jobhour_datehour DESC", parameters);
            // Rows come back newest jobhour_datehour first. Hour entries whose user or job row is
            // missing are dropped by the inner joins.
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }
    }
}
