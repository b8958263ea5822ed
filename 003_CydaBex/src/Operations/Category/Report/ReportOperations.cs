/*
 * Reads job and sale-bill report data from PostgreSQL and returns it as a Job object, DataTables
 * or a column-name-to-value dictionary. Each public method opens a connection with
 * Utils.getConnection, runs the internal overload of the same name on it, rewraps any exception as
 * a DBException and closes the connection in finally. The internal getJobByID takes the dashboard
 * Job from SelectOperations and attaches the associates' and employees' cost tables and the bill
 * list, all read over that one connection. Every query text goes with its id through
 * Utils.setQueryParameters and is run by an NpgsqlDataAdapter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using CydaBex.Struct.JobsMgr;
using CydaBex.Utility;
using NpgsqlTypes;
using CydaBex.Exceptions;
using CydaBex.Operations.Category.Select;

namespace CydaBex.Operations.Category.Report
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state except a connection passed
    /// from one method to another. The public overloads own the connection they open. The internal
    /// and private ones work on the caller's connection and never call Utils.getConnection or
    /// Utils.closeConnection themselves. This lets getJobByID run its four queries on a single
    /// connection, and lets other code in the assembly reuse these reads inside its own connection
    /// scope.
    /// </summary>
    public class ReportOperations
    {        
        /// <summary>
        /// Get informations of given job
        /// </summary>
        /// <param name="job_id">the job id number</param>
        /// <returns>Job struct typed</returns>
        public static Job getJobByID(int job_id)
        {
            // Obtained before the try block. If Utils.getConnection throws, the exception reaches
            // the caller exactly as thrown there, not as a DBException, and the finally block does
            // not run because the try was never entered.
            NpgsqlConnection conn = Utils.getConnection(true);
            // The try covers only the delegated call, so a failure in any of the four queries of
            // the internal overload is caught here and nowhere below.
            try
            {
                // Delegates to the internal overload on this connection. If any of its four reads
                // fails, the exception ends the call before the return, so a caller never receives
                // a Job with only some of its tables filled.
                return getJobByID(conn, job_id);
            }
            catch (Exception e)
            {
                // Any exception type, Npgsql or otherwise, becomes a DBException carrying this
                // method's name and the original message text. The message is the only part of the
                // original exception passed on, so callers should catch DBException rather than
                // provider-specific exception types.
                throw new DBException("getJobByID", e.Message);
            }
            finally
            {
                // Runs after the return value has been computed and also after a failure. The
                // Job's DataTables were fully loaded in memory by Fill, so closing the connection
                // here does not change what the caller receives.
                Utils.closeConnection(conn);
            }
        }

        /// <summary>
        /// Public entry for the line items of one bill. It returns a DataTable with the columns
        /// description and price, one row per line. When the bill has no lines or does not exist,
        /// the table still has those columns but no rows.
        /// </summary>
        public static DataTable getSaleBillVoiceByBillID(int bill_id)
        {
            // Same pattern as getJobByID: the connection is opened outside the try, so a failure
            // to connect is not rewrapped, and this method alone is responsible for closing it.
            NpgsqlConnection conn = Utils.getConnection(true);
            // Only the delegated call is guarded. Building the SQL with Utils.setQueryParameters
            // and running Fill both happen inside it, so errors from either are rewrapped below.
            try
            {
                // The internal overload runs one query. The returned DataTable holds its rows in
                // memory, so it stays usable after the connection is closed in the finally block.
                return getSaleBillVoiceByBillID(conn, bill_id);
            }
            catch (Exception e)
            {
                // The DBException names this public method, so the text identifies the failing
                // entry point even though the query itself ran in the internal overload.
                throw new DBException("getSaleBillVoiceByBillID", e.Message);
            }
            finally
            {
                // Closes the connection opened above on both success and failure. The internal
                // overload does not close it, so dropping this call would leave the connection
                // open after every request.
                Utils.closeConnection(conn);
            }
        }

        /// <summary>
        /// Public entry for the header values of one sale bill, keyed by the column aliases of the
        /// query. The values include customer, bank, payment mode and VAT data and the computed
        /// totals. It returns an empty dictionary, not null, when no bill has the given id.
        /// </summary>
        public static Dictionary<string, Object> getSaleBillParametersByID(int bill_id)
        {
            // Opened outside the try, like the other public methods. A failure to connect
            // propagates as thrown by Utils.getConnection.
            NpgsqlConnection conn = Utils.getConnection(true);
            // The guarded call covers both the query and the reformatting of the amounts, so an
            // exception raised in either step ends up in the catch below.
            try
            {
                // The internal overload both queries and reformats. An exception raised by
                // Utils.getFormattedNumber or Utils.ibanCodeFormatter while building the result is
                // therefore also caught and rewrapped here.
                return getSaleBillParametersByID(conn, bill_id);
            }
            catch (Exception e)
            {
                // Rewraps with this method's name. The message text is the only part of the
                // original exception passed on, and it is the only way to tell whether the query
                // or the formatting failed.
                throw new DBException("getSaleBillParametersByID", e.Message);
            }
            finally
            {
                // Closes the connection on every path that got past the getConnection call above,
                // including the path that returns an empty dictionary.
                Utils.closeConnection(conn);
            }
        }       

        /// <summary>
        /// Get informations of given job
        /// </summary>
        /// <param name="connection">NpgsqlConnection object</param>
        /// <param name="job_id">the job id number</param>
        /// <returns>Job struct typed</returns>
        internal static Job getJobByID(NpgsqlConnection connection, int job_id)
        {           
            // The dashboard read creates the Job object, so it must run first; the three lines
            // below only assign table properties on it. All four reads use the same connection and
            // job_id.
            Job job_info = SelectOperations.getDashboardByJobID(connection, job_id);
            // Adds the associates' cost table. Its remuneration figures depend on the job's own
            // amount, supplier bills, company car costs and the employees' costs. That query
            // recomputes all of these itself rather than taking them from the dashboard object
            // fetched above.
            job_info.Associate_prospectus = getAssociatesProspectusByJobID(connection, job_id);
            // Adds the employees' cost table. It has one row per non-associate user assigned to
            // the job, with charges, kilometres, hours and hourly cost totals.
            job_info.Employees_prospectus = getEmployeesProspectusByJobID(connection, job_id);
            // Adds the list of the job's sale bills, leaving out salebill_type 1, oldest first.
            // Type 2 bills appear with negative amounts.
            job_info.Bills = getBillsByJobID(connection, job_id);
            // Returns the same object that SelectOperations produced, now carrying the three extra
            // tables.
            return job_info;
        }

        /// <summary>
        /// Internal overload for the bill lines. It uses the caller's open connection and leaves
        /// closing to the caller. The column aliases fix the names description and price in the
        /// returned table, so renaming them changes what every consumer of the table must look up.
        /// </summary>
        internal static DataTable getSaleBillVoiceByBillID(NpgsqlConnection connection, int bill_id)
        {
            // The text marks with #value# the place for the id, and Utils.setQueryParameters
            // receives both the text and bill_id to produce the final SQL. There is no ORDER BY,
            // so the order of the lines in the result is whatever PostgreSQL returns.
            string querystr = Utils.setQueryParameters(@"SELECT billvoice_description AS description, 
                                                                         billvoice_price AS price 
                                                                  FROM tbl_sale_bill_voice
                                                                  WHERE billvoice_bill = #value#",
                                                       bill_id);

            // The adapter is bound to the caller's connection. Disposing it at the end of the
            // using block releases the adapter only. The connection is not owned by the adapter
            // and stays with the caller.
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(querystr, connection))
            {
                // A fresh table for each call, so results of separate calls never share rows.
                DataTable dt = new DataTable();
                // Fill runs the SELECT and loads every row and the column schema. ADO.NET leaves
                // the connection in the state it found it: an already open connection stays open,
                // and a closed one is opened and closed again by Fill itself.
                adapter.Fill(dt);

                // Returning inside the using block still disposes the adapter before control
                // reaches the caller. The table is unaffected by that disposal.
                return dt;
            }
        }

        /// <summary>
        /// Builds the report values of one bill as a single row. The query nests SELECT levels from
        /// tab_a outward, because SQL does not let a column alias be used in the same SELECT list
        /// that defines it. Each level computes its new columns from the aliases of the level
        /// inside it. tab_a reads the raw bill, customer, bank, payment mode and VAT data and sums
        /// the bill's lines. The outer levels derive the previdential amount, the VAT base, the
        /// VAT, the rit amount and the totals.
        /// </summary>
        internal static Dictionary<string, Object> getSaleBillParametersByID(NpgsqlConnection connection, int bill_id)
        {
            // The same bill_id fills both #value# marks: one selects the bill row, the other sums
            // that bill's lines into bill_taxable. Worked through with decimal values: lines of
            // 600 and 400 give bill_taxable 1000. A previdential percentage of 4 gives
            // bill_cash_previdential_value 40, so vat_taxable is 1040. VAT 22 gives vat_value
            // 228.8, so bill_amount is 1268.8. salebill_rit 20 gives rit_value 200, computed on
            // bill_taxable and not on vat_taxable. tot_bill_to_pay is then 1068.8.
            string querystr = Utils.setQueryParameters(@"SELECT tab_d.*, 
                                                                         vat_taxable + vat_value AS bill_amount,
                                                                         ((vat_taxable + vat_value) - rit_value) AS tot_bill_to_pay 
                                                                  FROM (
                                                                          SELECT tab_c.*,
                                                                                 (vat_taxable * vat_percentage / 100) AS vat_value,
                                                                                 salebill_rit AS rit,
                                                                                 (bill_taxable * salebill_rit / 100) AS rit_value 
                                                                          FROM (
                                                                                  SELECT tab_b.*,
                                                                                         bill_taxable + bill_cash_previdential_value AS vat_taxable
                                                                                  FROM (
                                                                                             SELECT tab_a.*,
                                                                                                    COALESCE((tab_a.bill_taxable * tab_a.bill_cash_previdential_percentage / 100), 0) AS bill_cash_previdential_value                                                                                     
                                                                                             FROM (
                                                                                                        SELECT (CASE WHEN cust_iscompany 
                                                                  THEN cust_surname
                                                                  ELSE cust_surname || ' ' || COALESCE(cust_name, '') 
                                                           END) AS customer_name_value,
                                                                                                               job_code AS ref_job_value,                                                                                                             cust_vat AS customer_vat_value,
                                                                                                             cust_cf AS customer_cf_value,
                                                                                                             cust_address AS customer_address_value,
                                                                                                             cust_cap || ' ' || cust_city || ' (' || cust_prov || ')' AS customer_city_value,
                                                                                                             cust_ship_address AS customer_ship_address,
                                                                                                             (CASE WHEN cust_is_public
                                                                                                                      THEN '1'
                                                                                                                      ELSE '0'
                                                                                                              END) AS customer_is_public,
                                                                                                              (CASE WHEN ((cust_iscompany = true) and (cust_is_public = false))
                                                                                                                      THEN '1'
                                                                                                                      ELSE '0'
                                                                                                              END) AS customer_is_company,
	                                                                                                         paymode_desc || '\r\n' || bank_name || ' - su conto corrente:' AS paymode_desc_value,                                                                                                          
	                                                                                                         bank_name AS bank,
	                                                                                                         bank_code_cin AS cin_value,
	                                                                                                         bank_code_abi AS abi_value,
	                                                                                                         bank_code_cab AS cab_value,
	                                                                                                         bank_code_number AS num_bank_account_value,                                                                         
                                                                                                             bank_code_nation || bank_code_control || bank_code_cin || bank_code_abi || bank_code_cab || bank_code_number AS iban_value,
	                                                                                                         to_char(salebill_timebill, 'DD/MM/YYYY') AS bill_date_value,
                                                                                                             (CASE WHEN cust_is_public THEN to_char(salebill_timebill, 'YYYY') ELSE '0' END) as year,
	                                                                                                         salebill_number AS bill_number_value, 
                                                                                                             salebill_rif_fattura AS ref_num_fattura,                                                                                                                                                      
                                                                                                             (CASE WHEN salebill_cash_previdential
                                                                                                                     THEN '1'
                                                                                                                     ELSE '0'
                                                                                                              END) AS has_cash_previdential,    
                                                                                                              (
                                                                                                                   SELECT SUM(billvoice_price) AS value
                                                                                                                   FROM tbl_sale_bill_voice
                                                                                                                   WHERE billvoice_bill = #value#
                                                                                                              ) AS bill_taxable,
                                                                                                              COALESCE(salebill_cash_previdential_value, 0) AS bill_cash_previdential_percentage,
                                                                                                              vat_value AS vat_percentage,
                                                                                                              vat_description,
                                                                                                              salebill_notes AS bill_notes,
                                                                                                              (CASE WHEN salebill_show_shipping
                                                                                                                      THEN '1'
                                                                                                                      ELSE '0'
                                                                                                              END) AS show_shipping,
                                                                                                              salebill_rit,
                                                                                                              (CASE WHEN salebill_show_rit
                                                                                                                      THEN '1'
                                                                                                                      ELSE '0'
                                                                                                              END) AS show_rit  
	                                                                                                  FROM tbl_sale_bill
                                                                                                      LEFT JOIN tbl_job ON job_id = salebill_job  
	                                                                                                  LEFT JOIN an_paymode ON paymode_id = salebill_paymode
	                                                                                                  LEFT JOIN an_bank_account ON bank_id = salebill_bank
	                                                                                                  LEFT JOIN an_customer ON cust_id = salebill_customer	
                                                                                                      LEFT JOIN an_vat ON vat_id = salebill_vat
	                                                                                                  WHERE salebill_id = #value#
                                                                                                 ) AS tab_a
                                                                                       ) AS tab_b
                                                                             ) AS tab_c
                                                                    ) AS tab_d",
                                                       bill_id);

            // Every join from tbl_sale_bill is a LEFT JOIN, so the bill row is returned even if
            // its job, payment mode, bank, customer or VAT row is missing; the columns of a
            // missing table are then NULL. In PostgreSQL any || concatenation with a NULL operand
            // yields NULL as a whole, so iban_value, customer_city_value or paymode_desc_value
            // become NULL when any of their parts is.
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(querystr, connection))
            {
                // A new table per call. Each flag column's CASE yields '1' only when its condition
                // is true, so a false or NULL flag, including one from a missing customer, gives
                // '0'. customer_is_company is '1' only for a company customer that is not public.
                // year carries the four-digit bill year only for public customers and '0'
                // otherwise.
                DataTable dt = new DataTable();
                // Loads one result row, or none when salebill_id matches no bill. The column names
                // of the table are the query aliases, and they become the dictionary keys used
                // below.
                adapter.Fill(dt);

                // An empty result means no bill has that id. Otherwise only the first element of
                // the converted list is used, and it is cast to Dictionary<string, Object> before
                // the reformatting step.
                if (dt.Rows.Count > 0)
                {
                    //get bill needed data
                    Dictionary<string, Object> return_dictionary = (Dictionary<string, Object>)Utils.convertDataTableToListDictionary(dt)[0];

                    //refactor rows for report, return the update dictionary
                    return refactorReportBillParameters(return_dictionary);
                }

                // Returned without passing through refactorReportBillParameters, so the caller
                // gets a dictionary with none of the keys. Code reading the result must check for
                // that before indexing.
                return new Dictionary<string, Object>();
            }
        }

        /// <summary>
        /// Rewrites the numeric totals and the IBAN of the bill dictionary in place as display
        /// strings and returns the same instance. Each key is read through the Dictionary indexer,
        /// which throws KeyNotFoundException for an absent key, so every key listed here must stay
        /// among the query's aliases. After this call these entries hold whatever
        /// Utils.getFormattedNumber returns instead of numbers. Columns not listed, such as
        /// vat_percentage and salebill_rit, keep their database values.
        /// </summary>
        private static Dictionary<string, Object> refactorReportBillParameters(Dictionary<string, Object> reportParameters)
        {
            // bill_taxable is the sum of the bill's lines. Once it is formatted here, the number
            // is replaced, so nothing after this line can use it for arithmetic.
            reportParameters["bill_taxable"] = Utils.getFormattedNumber(reportParameters["bill_taxable"].ToString());
            // vat_taxable is bill_taxable plus the previdential amount, already computed in SQL
            // before any formatting.
            reportParameters["vat_taxable"] = Utils.getFormattedNumber(reportParameters["vat_taxable"].ToString());
            // The VAT amount, vat_taxable times vat_percentage over 100; vat_percentage itself is
            // left as the query returned it.
            reportParameters["vat_value"] = Utils.getFormattedNumber(reportParameters["vat_value"].ToString());
            // The previdential amount. The query's COALESCE makes it 0 rather than NULL when the
            // bill has no percentage, so a number reaches ToString here.
            reportParameters["bill_cash_previdential_value"] = Utils.getFormattedNumber(reportParameters["bill_cash_previdential_value"].ToString());
            // As the query shows, rit_value is computed on bill_taxable only, not on the amount
            // including the previdential part.
            reportParameters["rit_value"] = Utils.getFormattedNumber(reportParameters["rit_value"].ToString());
            // rit is the percentage taken from salebill_rit, formatted like the amounts. The
            // salebill_rit column carries the same value but is not reformatted and stays a
            // number.
            reportParameters["rit"] = Utils.getFormattedNumber(reportParameters["rit"].ToString());
            // The amount due, bill_amount minus rit_value. It was computed in SQL from the
            // unformatted numbers, so the order of these assignments does not affect it.
            reportParameters["tot_bill_to_pay"] = Utils.getFormattedNumber(reportParameters["tot_bill_to_pay"].ToString());
            // The previdential percentage, which the query turns from NULL into 0 with COALESCE.
            reportParameters["bill_cash_previdential_percentage"] = Utils.getFormattedNumber(reportParameters["bill_cash_previdential_percentage"].ToString());
            // bill_amount is vat_taxable plus vat_value, as computed by the outermost SELECT.
            reportParameters["bill_amount"] = Utils.getFormattedNumber(reportParameters["bill_amount"].ToString());

            // iban_value is the concatenation of the nation, control, cin, abi, cab and number
            // fields of the bank account, handed to Utils.ibanCodeFormatter as a string for
            // display.
            reportParameters["iban_value"] = Utils.ibanCodeFormatter(reportParameters["iban_value"].ToString());
            
            // The same dictionary object that was passed in is returned, now modified.
            return reportParameters;
        }

        /// <summary>
        /// Lists the sale bills of a job for the job report, oldest first, leaving out bills whose
        /// salebill_type is 1. It uses the caller's connection and returns a table with the columns
        /// number, timebill, taxable, total and payed.
        /// </summary>
        private static DataTable getBillsByJobID(NpgsqlConnection connection, int job_id)
        {           
            // Bills of salebill_type 2 get 'N.C. ' before their number and have salebill_total and
            // salebill_totalvat multiplied by -1. Summing the taxable or total column therefore
            // nets them: a bill of 1000 and a type 2 bill of 200 sum to 800. taxable comes from
            // salebill_total and total from salebill_totalvat. payed is 'No' when salebill_payed
            // is false or NULL; otherwise it is 'Si al ', then salebill_payed_perc, then '%'. A
            // NULL percentage makes that whole text NULL.
            string querystr = Utils.setQueryParameters(@"SELECT (CASE WHEN salebill_type = 2
                                                                      THEN 'N.C. ' || salebill_number
                                                                      ELSE salebill_number 
                                                               END)  AS number,
                                                              to_char(salebill_timebill, 'DD/MM/YYYY') AS timebill,
                                                               (CASE WHEN salebill_type = 2
                                                                      THEN salebill_total*-1
                                                                      ELSE salebill_total  
                                                               END) AS taxable,
                                                               (CASE WHEN salebill_type = 2
                                                                      THEN salebill_totalvat*-1
                                                                      ELSE salebill_totalvat  
                                                               END) AS total,  
                                                              (CASE WHEN salebill_payed
                                                                      THEN 'Si al ' || salebill_payed_perc || '%'
                                                                      ELSE 'No'  
                                                               END) AS payed 
                                                       FROM tbl_sale_bill 
                                                       WHERE salebill_job = #value# and salebill_type <> 1
                                                       ORDER BY salebill_timebill ASC",
                                                       job_id);

            // Executed on the caller's connection. The adapter is disposed at the end of the block
            // and the connection is left as it was.
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(querystr, connection))
            {
                // A fresh table for each call.
                DataTable dt = new DataTable();
                // A job with no qualifying bills yields a table with the five columns and no rows.
                adapter.Fill(dt);

                // The rows keep the query's ORDER BY salebill_timebill ASC.
                return dt;
            }
        }

        /// <summary>
        /// Builds the employees' table of the job report. It has one row per user in
        /// tbl_job_cost_hours for the job whose usr_associate is false. Each row holds
        /// miscellaneous charges, kilometres with cars whose auto_iscompany is false and their
        /// cost, hours worked, and what those hours cost at the user's rates. The CTE text matches
        /// getAssociatesProspectusByJobID up to the final SELECT, so a change to a cost rule in one
        /// must be made in the other to keep both tables consistent.
        /// </summary>
        private static DataTable getEmployeesProspectusByJobID(NpgsqlConnection connection, int job_id)
        {
            // user_job_cost gives each rate of each user on the job a validity window. Rates come
            // from an_user_cost rows that either have no job or belong to this job; UNION merges
            // both and drops duplicate rows. Ordered by start, a user's first rate is stretched
            // back to ten years before its start. Each rate ends one second before the next one
            // starts, and the last ends ten years after its own start minus one second. With rates
            // A from S1 and B from S2, A covers S1 minus ten years up to S2 minus one second, and
            // B covers S2 to S2 plus ten years minus one second.
            string querystr = Utils.setQueryParameters(@"WITH user_job_cost AS
                                                           (	
	                                                            	SELECT jobcosth_user AS user, 
		                                                                   COALESCE(usercost_cost, 0) AS cost, 
		                                                                   COALESCE(usercost_company_cost, 0) AS company_cost,		                                                               
		                                                                   (CASE WHEN row_number() over(PARTITION BY jobcosth_user ORDER BY usercost_datestart ASC) = 1
			                                                                       THEN COALESCE(usercost_datestart, now() at time zone 'UTC') + '-10 years'					
			                                                                       ELSE usercost_datestart
			                                                                END) AS date_start,       
		                                                                   COALESCE(lead(usercost_datestart, 1) over(PARTITION BY usercost_user ORDER BY usercost_datestart ASC), COALESCE(usercost_datestart, now() at time zone 'UTC') + '10 years') + '-1 second' date_end,       
		                                                                   jobcosth_job AS job
	                                                                FROM tbl_job_cost_hours
	                                                                LEFT JOIN (
			                                                                     SELECT *
			                                                                     FROM an_user_cost
			                                                                     WHERE usercost_job IS NULL 

			                                                                     UNION 

			                                                                     SELECT *
			                                                                     FROM an_user_cost
			                                                                     WHERE usercost_job = #value#
		                                                                     ) AS auc ON jobcosth_user = auc.usercost_user	    	    
	                                                                WHERE jobcosth_job = #value#  
	                                                                ORDER BY usercost_user ASC, usercost_datestart ASC
                                                           ),
                                                           users_cost AS
                                                           (
	                                                            SELECT jobcosth_job AS job_id,
	                                                                   jobcosth_user AS user_id,
	                                                                   usr_name || ' ' || usr_surname AS user_dummy,		       	       
	                                                                   to_char(uc.date_start, 'DD/MM/YYYY') AS date_start,
	                                                                   to_char(uc.date_end, 'DD/MM/YYYY') AS date_end,
	                                                                   COALESCE(uc.cost, 0) AS cost_hour,		       
		                                                           COALESCE(SUM(jobhour_minutes) / 60, 0) AS hours,		       
		                                                           COALESCE(SUM(jobhour_minutes / 60 * uc.cost), 0) AS tot_cost ,
	                                                                   usr_associate AS is_associate,
	                                                                   jobcosth_percentage AS percentage
	                                                            FROM tbl_job_cost_hours
	                                                            LEFT JOIN tbl_job_hours ON jobcosth_user = jobhour_user AND
		                                                                                   jobhour_job = #value#
	                                                            LEFT JOIN an_user ON jobcosth_user = usr_id
	                                                            LEFT JOIN user_job_cost uc ON (jobcosth_user = uc.user AND
				                                                                               jobhour_datehour BETWEEN uc.date_start AND uc.date_end)
	                                                            WHERE jobcosth_job = #value#
	                                                            GROUP BY job_id, user_id, user_dummy, uc.cost, uc.date_start, uc.date_end, usr_associate, jobcosth_percentage
                                                           ),
                                                           user_job_km AS
                                                           (
	                                                            SELECT tab.user_id,	       
	                                                                   SUM((tab.km * tab.km_cost)) AS auto_cost,
	                                                                   SUM(tab.km) AS tot_km
	                                                            FROM (
		                                                                SELECT autoch_user AS user_id, 
				                                                                       autoch_job AS job,  		                                                                       
				                                                                       SUM(autoch_km) AS km,
				                                                                       job_km_colleague AS km_cost 
				                                                                FROM tbl_auto_charge
				                                                                JOIN tbl_job ON autoch_job = job_id
				                                                                JOIN tbl_auto ON auto_id = autoch_auto 
				                                                                WHERE auto_iscompany = FALSE
				                                                                GROUP BY autoch_user, autoch_job, job_km_colleague
	                                                                 ) AS tab
	                                                            WHERE tab.job = #value#
	                                                            GROUP BY tab.user_id
                                                           ),
                                                           user_job_charge AS
                                                           (
	                                                            SELECT jobcharge_user AS user_id,	       
	                                                                   SUM(jobcharge_charge) AS tot_charge
	                                                            FROM tbl_job_charge
	                                                            WHERE jobcharge_job = #value#
	                                                            GROUP BY jobcharge_user
                                                           ),
                                                           employees_prospectus AS
                                                           (
	                                                            SELECT tab.*,
	                                                                   (tab.tot_charge + tab.tot_hour_cost) AS tot
	                                                            FROM (
		                                                                SELECT um.user_dummy,		
		                                                                       COALESCE(ujc.tot_charge, 0) AS job_charge,
		                                                                       COALESCE(ujk.tot_km, 0) AS tot_km,
		                                                                       COALESCE(ujk.auto_cost, 0) AS auto_cost,
		                                                                       COALESCE(ujc.tot_charge, 0) + COALESCE(ujk.auto_cost, 0) AS tot_charge,
		                                                                       array_to_string(ARRAY( 
					                                                                                   SELECT (CASE WHEN row_number() over(ORDER BY u.date_start::timestamp ASC) = 1 AND
							                                                                                         lead(cost_hour, 1) over(ORDER BY u.date_start::timestamp ASC) IS NULL		
							                                                                                          THEN '€ ' || round(cost_hour, 2)
							                                                                                        WHEN row_number() over(ORDER BY u.date_start::timestamp ASC) = 1 AND
								                                                                                         lead(cost_hour, 1) over(ORDER BY u.date_start::timestamp ASC) IS NOT NULL		
							                                                                                          THEN '€ ' || round(cost_hour, 2)
							                                                                                          ELSE '€ ' || round(cost_hour, 2) || ' dal ' || u.date_start
						                                                                                       END) 
					                                                                                   FROM users_cost u 	
					                                                                                   WHERE u.user_id = um.user_id 
					                                                                                   ORDER BY u.date_start::timestamp ASC			     
					                                                                                ), ', ') AS user_hour_costs,
		                                                                       SUM(um.hours) AS hours,
		                                                                       SUM(um.tot_cost) AS tot_hour_cost
		                                                                FROM users_cost um	     
		                                                                LEFT JOIN user_job_km ujk ON ujk.user_id = um.user_id
		                                                                LEFT JOIN user_job_charge ujc ON ujc.user_id = um.user_id
		                                                                WHERE um.is_associate = FALSE
		                                                                GROUP BY um.user_id, um.user_dummy, ujk.tot_km, ujk.auto_cost, ujc.tot_charge
		                                                                ORDER BY um.user_dummy ASC
	                                                                ) AS tab
                                                           ),
                                                           associates_prospectus AS
                                                           (
	                                                            SELECT tab.*,
	                                                                   (tab.tot_charge + tab.tot_hour_cost) AS tot
	                                                            FROM (
		                                                                SELECT um.user_id,
                                                                               um.user_dummy,		
		                                                                       COALESCE(ujc.tot_charge, 0) AS job_charge,
		                                                                       COALESCE(ujk.tot_km, 0) AS tot_km,
		                                                                       COALESCE(ujk.auto_cost, 0) AS auto_cost,
		                                                                       COALESCE(ujc.tot_charge, 0) + COALESCE(ujk.auto_cost, 0) AS tot_charge,
		                                                                       array_to_string(ARRAY( 
					                                                                                   SELECT (CASE WHEN row_number() over(ORDER BY u.date_start::timestamp ASC) = 1 AND
							                                                                                         lead(cost_hour, 1) over(ORDER BY u.date_start::timestamp ASC) IS NULL		
							                                                                                          THEN '€ ' || round(cost_hour, 2) 
							                                                                                        WHEN row_number() over(ORDER BY u.date_start::timestamp ASC) = 1 AND
								                                                                                         lead(cost_hour, 1) over(ORDER BY u.date_start::timestamp ASC) IS NOT NULL		
							                                                                                          THEN '€ ' || round(cost_hour, 2)
							                                                                                          ELSE '€ ' || round(cost_hour, 2) || ' dal ' || u.date_start
						                                                                                       END) 
					                                                                                   FROM users_cost u 	
					                                                                                   WHERE u.user_id = um.user_id 
					                                                                                   ORDER BY u.date_start::timestamp ASC			     
					                                                                                ), ', ') AS user_hour_costs,
		                                                                       SUM(um.hours) AS hours,
		                                                                       SUM(um.tot_cost) AS tot_hour_cost,
		                                                                       tbl_job.job_associate_cost_auto AS automatic_calculate_cost,
		                                                                       um.percentage
		                                                                FROM users_cost um
		                                                                LEFT JOIN tbl_job ON tbl_job.job_id = um.job_id
		                                                                LEFT JOIN user_job_km ujk ON ujk.user_id = um.user_id
		                                                                LEFT JOIN user_job_charge ujc ON ujc.user_id = um.user_id
		                                                                WHERE um.is_associate = TRUE AND                                                                                                                                                              
                                                                              (
							                                      SELECT job_associate_cost_auto
							                                      FROM tbl_job
							                                      WHERE job_id = #value#
		                                                                      ) = tbl_job.job_associate_cost_auto
		                                                                GROUP BY um.user_id, um.user_dummy, ujk.tot_km, ujk.auto_cost, ujc.tot_charge, tbl_job.job_associate_cost_auto, um.percentage
		                                                                ORDER BY um.user_dummy ASC
	                                                                ) AS tab
                                                           ),
                                                           job_dashboard AS
                                                           (
	                                                            SELECT tab_h.*,	       
	                                                                   (CASE WHEN hours_sum is null
					                                                           THEN 0
					                                                           ELSE tab_h.sum_work_hours / hours_sum
			                                                            END) AS avg_hour_remuneration                                                                     
	                                                            FROM (
		                                                                SELECT tab_g.*,
                                                                               (CASE WHEN (
								                                                              SELECT SUM(hours)
								                                                              FROM associates_prospectus						
								                                                              ) = 0
							                                                            THEN NULL
							                                                            ELSE (
								                                                                SELECT SUM(hours)
								                                                                FROM associates_prospectus						
								                                                                 )
						                                                        END) AS hours_sum,
		                                                                       (CASE WHEN (
				                                                                             SELECT SUM(percentage)
				                                                                             FROM users_cost
				                                                                             WHERE is_associate = TRUE
				                                                                          ) = 0
			                                                                           THEN tab_g.acquisition_charge_associates
			                                                                           ELSE 0
			                                                                    END) AS acquisition_dravirio,
			                                                                    (tab_g.associate_available_amount - tab_g.acquisition_charge_associates) AS sum_work_hours
		                                                                FROM (
			                                                                    SELECT tab_f.*,
			                                                                           (tab_f.associate_available_amount * tab_f.job_procurer_rate / 100) AS acquisition_charge_associates		       
			                                                                    FROM (
				                                                                        SELECT tab_e.*,
				                                                                               taxable_job_card - (deduction + tab_e.total_charge) AS associate_available_amount	
				                                                                        FROM (
					                                                                            SELECT tab_d.*,		       
					                                                                                   (tab_d.associates_charge + tab_d.tot_employees_costs + tab_d.sea_auto_charge) AS total_charge
					                                                                            FROM (
						                                                                                SELECT tab_c.*,
						                                                                                       (vat_taxable + vat_receipt) AS total_bill,
						                                                                                       (job_general_payrate * (taxable_job_card - 
                                                                                                                
                                                                                                                COALESCE((
							                                                                                               SELECT km * km_cost
							                                                                                               FROM (
								                                                                                                   SELECT SUM(autoch_km) AS km,
								                                                                                                      job_km_cost_auto_company AS km_cost
								                                                                                                   FROM tbl_auto_charge
                                                                                                                                   JOIN tbl_job ON job_id = autoch_job
								                                                                                                   JOIN tbl_auto ON auto_id = autoch_auto 
								                                                                                                   WHERE autoch_job = #value# AND
									                                                                                                     auto_iscompany = TRUE
								                                                                                                   GROUP BY autoch_job, auto_iscompany, job_km_cost_auto_company
								                                                                                                ) AS tab
                                                                                                                         ), 0)
                                                                                                               - 
                                                                                                               (
							                                                                                       SELECT SUM(tot_charge)
							                                                                                       FROM associates_prospectus		   	 
						                                                                                       )) / 100) AS deduction,
						                                                                                       (
							                                                                                       SELECT SUM(tot_charge)
							                                                                                       FROM associates_prospectus		   	 
						                                                                                       ) AS associates_charge,
						                                                                                       COALESCE((
							                                                                                               SELECT SUM(tot)
							                                                                                               FROM employees_prospectus		   	 
                                                                                                                        ), 0) AS tot_employees_costs,
						                                                                                       COALESCE((
							                                                                                               SELECT km * km_cost
							                                                                                               FROM (
								                                                                                                   SELECT SUM(autoch_km) AS km,
								                                                                                                      job_km_cost_auto_company AS km_cost
								                                                                                                   FROM tbl_auto_charge
                                                                                                                                   JOIN tbl_job ON job_id = autoch_job
								                                                                                                   JOIN tbl_auto ON auto_id = autoch_auto 
								                                                                                                   WHERE autoch_job = #value# AND
									                                                                                                     auto_iscompany = TRUE
								                                                                                                   GROUP BY autoch_job, auto_iscompany, job_km_cost_auto_company
								                                                                                                ) AS tab
                                                                                                                         ), 0) AS sea_auto_charge
						                                                                                FROM (
							                                                                                    SELECT job_b.*,
							                                                                                           job_amount - (job_cash_previdential_external_value + job_external_amount) AS taxable_job_card,
							                                                                                           (vat_taxable * vat_value / 100) AS vat_receipt	       
							                                                                                    FROM (
								                                                                                        SELECT job_a.*,
								                                                                                               (job_amount * job_cash_previdential / 100) + job_a.job_amount AS vat_taxable,
								                                                                                               (job_external_amount * job_cash_previdential_external / 100) AS job_cash_previdential_external_value
								                                                                                        FROM (
										                                                                                        SELECT job_code || ' - ' || job_name as job_name, 
										                                                                                               job_amount,
										                                                                                               job_cash_previdential,
										                                                                                               (job_amount * job_cash_previdential / 100) AS job_cash_previdential_value,
										                                                                                               COALESCE((
											                                                                                                    SELECT SUM(jobsup_amount)
											                                                                                                    FROM tbl_job_supplier_bill
											                                                                                                    WHERE jobsup_job = #value#
											                                                                                                ), 0) AS job_external_amount,
										                                                                                               job_cash_previdential_supplier AS job_cash_previdential_external,
										                                                                                               job_general_payrate,
										                                                                                               vat_value,
										                                                                                               job_procurer_rate,
                                                                                                                                       job_km_cost_auto_company,
                                                                                                                                       job_km_colleague 
										                                                                                        FROM tbl_job
										                                                                                        JOIN an_vat ON vat_id = job_vat
										                                                                                        WHERE job_id = #value#
									                                                                                             ) AS job_a
							                                                                                         ) AS job_b
						                                                                                     ) AS tab_c
					                                                                                   ) AS tab_d
				                                                                                  ) AS tab_e
			                                                                              ) AS tab_f	      
		                                                                          ) AS tab_g
	                                                                      ) AS tab_h
                                                           ),
                                                           associates_prospectus_extended AS
                                                           (
	                                                            SELECT tab_c.*,
	                                                                   (tab_c.tot_charge + tab_c.tot_hour_cost) AS tot
	                                                            FROM (
		                                                                SELECT tab_b.user_id,
                                                                               tab_b.user_dummy,
		                                                                       tab_b.percentage,
		                                                                       tab_b.job_charge,
		                                                                       tab_b.tot_km,
		                                                                       tab_b.auto_cost,
		                                                                       tab_b.tot_charge,
		                                                                       tab_b.hours,		                                                                       
		                                                                       tab_b.user_hour_costs,		       
		                                                                       (CASE WHEN automatic_calculate_cost
				                                                                        THEN round(tab_b.hours * tab_b.auto_hour_cost, 2)
				                                                                        ELSE tab_b.tot_hour_cost
			                                                                    END) + 
			                                                                    (
			                                                                        SELECT acquisition_charge_associates * tab_b.percentage / 100
			                                                                        FROM job_dashboard		
			                                                                    ) AS tot_hour_cost		       
		                                                                FROM (
			                                                                    SELECT tab.user_id,
                                                                                       tab.user_dummy,
			                                                                           tab.job_charge,
			                                                                           tab.tot_km,
			                                                                           tab.auto_cost,
			                                                                           tab.tot_charge,
			                                                                           tab.hours,
			                                                                           tab.automatic_calculate_cost,
			                                                                           (CASE WHEN automatic_calculate_cost
				                                                                               THEN '€ ' || round(auto_hour_cost, 2) 
				                                                                               ELSE tab.user_hour_costs
				                                                                        END) AS user_hour_costs,		       		       
			                                                                           tab.tot_hour_cost,
			                                                                           auto_hour_cost,
			                                                                           percentage
			                                                                    FROM (	
				                                                                        SELECT *,
				                                                                               (CASE WHEN automatic_calculate_cost 
					                                                                               THEN (
							                                                                                SELECT avg_hour_remuneration
							                                                                                FROM job_dashboard		
						                                                                                )
					                                                                               ELSE NULL 
					                                                                            END) AS auto_hour_cost
				                                                                        FROM associates_prospectus
			                                                                         ) AS tab
		                                                                     ) AS tab_b
		                                                             ) AS tab_c    
                                                           ), 
                                                           job_dashboard_extended AS
                                                           (
                                                               SELECT *, 
                                                                      (associate_available_amount - (
							                                                                            SELECT SUM(tot_hour_cost)
							                                                                            FROM associates_prospectus_extended		   	 
						                                                                            ) - acquisition_dravirio) AS residual_management                                                                         
                                                               FROM job_dashboard
                                                           )SELECT user_dummy AS employee,
                                                                          round(job_charge, 2) AS miscellaneous_costs,
                                                                          tot_km AS km,
                                                                          round(auto_cost, 2) AS km_costs,
                                                                          round(tot_charge, 2) AS total_cost,
                                                                          round(hours, 2) AS hours,
                                                                          user_hour_costs AS hour_cost,
                                                                          round(tot_hour_cost, 2) AS total_remuneration,
                                                                          round(tot, 2) AS summary_costs 
                                                                   FROM employees_prospectus ", job_id);

            // users_cost joins each assigned user's hours on the job to the rate window containing
            // jobhour_datehour and groups by window, so a user with two rates yields two rows.
            // hours is the summed minutes divided by 60, and tot_cost sums each entry's minutes
            // over 60 times the rate: entries of 120 and 60 minutes at a rate of 30 give hours 3
            // and tot_cost 90. Entries outside every window join no rate, so they count in hours
            // but add nothing to tot_cost. A user with no hours still gets one row with zeros,
            // through the LEFT JOINs and COALESCE.
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(querystr, connection))
            {
                // user_job_km sums, per user, the kilometres charged to this job in
                // tbl_auto_charge with cars whose auto_iscompany is false. They are priced at the
                // job's job_km_colleague rate, so 100 km at 0.30 give auto_cost 30.
                // user_job_charge sums each user's tbl_job_charge amounts for the job. Users
                // absent from either CTE get 0 through COALESCE in employees_prospectus.
                DataTable dt = new DataTable();
                // employees_prospectus builds hour_cost as a comma-separated list of a user's
                // rates in start order. The first rate shows '€ ' and the amount rounded to two
                // places; later ones add ' dal ' and the window start. Rates of 30 and then 35
                // give '€ 30.00, € 35.00 dal ' followed by the second start. total_cost is charges
                // plus km_costs, and summary_costs is total_cost plus total_remuneration. The
                // final SELECT rounds money and hours to two places but returns km unrounded.
                adapter.Fill(dt);

                // The table holds the nine aliased columns from employee to summary_costs. A job
                // with no non-associate users on it gives no rows.
                return dt;
            }
        }

        /// <summary>
        /// Builds the associates' table of the job report. It carries the same CTEs as
        /// getEmployeesProspectusByJobID and adds the job's margin calculation. An associate's
        /// remuneration therefore depends on the job amount, supplier bills, company car costs, the
        /// employees' costs and the associates' own charges. Rows come from
        /// associates_prospectus_extended, one per associate assigned to the job, with
        /// acquisition_percentage added to the employee columns.
        /// </summary>
        private static DataTable getAssociatesProspectusByJobID(NpgsqlConnection connection, int job_id)
        {
            // job_dashboard computes, from tbl_job and its an_vat row, the amount left for
            // associates. Worked with decimals: job_amount 10000 and job_cash_previdential 4 give
            // vat_taxable 10400. Supplier bills of 1000 with a supplier percentage of 4 give
            // taxable_job_card 10000 − 1040 = 8960. Company car costs of 50, associates' charges
            // of 200 and job_general_payrate 10 give deduction 10 × (8960 − 50 − 200) / 100 = 871.
            // With employees' costs of 1000, total_charge is 1250, so associate_available_amount
            // is 8960 − (871 + 1250) = 6839.
            string querystr = Utils.setQueryParameters(@"WITH user_job_cost AS
                                                           (	
	                                                            	SELECT jobcosth_user AS user, 
		                                                                   COALESCE(usercost_cost, 0) AS cost, 
		                                                                   COALESCE(usercost_company_cost, 0) AS company_cost,		                                                               
		                                                                   (CASE WHEN row_number() over(PARTITION BY jobcosth_user ORDER BY usercost_datestart ASC) = 1
			                                                                       THEN COALESCE(usercost_datestart, now() at time zone 'UTC') + '-10 years'					
			                                                                       ELSE usercost_datestart
			                                                                END) AS date_start,       
		                                                                   COALESCE(lead(usercost_datestart, 1) over(PARTITION BY usercost_user ORDER BY usercost_datestart ASC), COALESCE(usercost_datestart, now() at time zone 'UTC') + '10 years') + '-1 second' date_end,       
		                                                                   jobcosth_job AS job
	                                                                FROM tbl_job_cost_hours
	                                                                LEFT JOIN (
			                                                                     SELECT *
			                                                                     FROM an_user_cost
			                                                                     WHERE usercost_job IS NULL 

			                                                                     UNION 

			                                                                     SELECT *
			                                                                     FROM an_user_cost
			                                                                     WHERE usercost_job = #value#
		                                                                     ) AS auc ON jobcosth_user = auc.usercost_user	    	    
	                                                                WHERE jobcosth_job = #value#  
	                                                                ORDER BY usercost_user ASC, usercost_datestart ASC
                                                           ),
                                                           users_cost AS
                                                           (
	                                                            SELECT jobcosth_job AS job_id,
	                                                                   jobcosth_user AS user_id,
	                                                                   usr_name || ' ' || usr_surname AS user_dummy,		       	       
	                                                                   to_char(uc.date_start, 'DD/MM/YYYY') AS date_start,
	                                                                   to_char(uc.date_end, 'DD/MM/YYYY') AS date_end,
	                                                                   COALESCE(uc.cost, 0) AS cost_hour,		       
		                                                           COALESCE(SUM(jobhour_minutes) / 60, 0) AS hours,		       
		                                                           COALESCE(SUM(jobhour_minutes / 60 * uc.cost), 0) AS tot_cost ,
	                                                                   usr_associate AS is_associate,
	                                                                   jobcosth_percentage AS percentage
	                                                            FROM tbl_job_cost_hours
	                                                            LEFT JOIN tbl_job_hours ON jobcosth_user = jobhour_user AND
		                                                                                   jobhour_job = #value#
	                                                            LEFT JOIN an_user ON jobcosth_user = usr_id
	                                                            LEFT JOIN user_job_cost uc ON (jobcosth_user = uc.user AND
				                                                                               jobhour_datehour BETWEEN uc.date_start AND uc.date_end)
	                                                            WHERE jobcosth_job = #value#
	                                                            GROUP BY job_id, user_id, user_dummy, uc.cost, uc.date_start, uc.date_end, usr_associate, jobcosth_percentage
                                                           ),
                                                           user_job_km AS
                                                           (
	                                                            SELECT tab.user_id,	       
	                                                                   SUM((tab.km * tab.km_cost)) AS auto_cost,
	                                                                   SUM(tab.km) AS tot_km
	                                                            FROM (
		                                                                SELECT autoch_user AS user_id, 
				                                                                       autoch_job AS job,  		                                                                       
				                                                                       SUM(autoch_km) AS km,
				                                                                       job_km_colleague AS km_cost 
				                                                                FROM tbl_auto_charge
				                                                                JOIN tbl_job ON autoch_job = job_id
				                                                                JOIN tbl_auto ON auto_id = autoch_auto 
				                                                                WHERE auto_iscompany = FALSE
				                                                                GROUP BY autoch_user, autoch_job, job_km_colleague
	                                                                 ) AS tab
	                                                            WHERE tab.job = #value#
	                                                            GROUP BY tab.user_id
                                                           ),
                                                           user_job_charge AS
                                                           (
	                                                            SELECT jobcharge_user AS user_id,	       
	                                                                   SUM(jobcharge_charge) AS tot_charge
	                                                            FROM tbl_job_charge
	                                                            WHERE jobcharge_job = #value#
	                                                            GROUP BY jobcharge_user
                                                           ),
                                                           employees_prospectus AS
                                                           (
	                                                            SELECT tab.*,
	                                                                   (tab.tot_charge + tab.tot_hour_cost) AS tot
	                                                            FROM (
		                                                                SELECT um.user_dummy,		
		                                                                       COALESCE(ujc.tot_charge, 0) AS job_charge,
		                                                                       COALESCE(ujk.tot_km, 0) AS tot_km,
		                                                                       COALESCE(ujk.auto_cost, 0) AS auto_cost,
		                                                                       COALESCE(ujc.tot_charge, 0) + COALESCE(ujk.auto_cost, 0) AS tot_charge,
		                                                                       array_to_string(ARRAY( 
					                                                                                   SELECT (CASE WHEN row_number() over(ORDER BY u.date_start::timestamp ASC) = 1 AND
							                                                                                         lead(cost_hour, 1) over(ORDER BY u.date_start::timestamp ASC) IS NULL		
							                                                                                          THEN '€ ' || round(cost_hour, 2)
							                                                                                        WHEN row_number() over(ORDER BY u.date_start::timestamp ASC) = 1 AND
								                                                                                         lead(cost_hour, 1) over(ORDER BY u.date_start::timestamp ASC) IS NOT NULL		
							                                                                                          THEN '€ ' || round(cost_hour, 2)
							                                                                                          ELSE '€ ' || round(cost_hour, 2) || ' dal ' || u.date_start
						                                                                                       END) 
					                                                                                   FROM users_cost u 	
					                                                                                   WHERE u.user_id = um.user_id 
					                                                                                   ORDER BY u.date_start::timestamp ASC			     
					                                                                                ), ', ') AS user_hour_costs,
		                                                                       SUM(um.hours) AS hours,
		                                                                       SUM(um.tot_cost) AS tot_hour_cost
		                                                                FROM users_cost um	     
		                                                                LEFT JOIN user_job_km ujk ON ujk.user_id = um.user_id
		                                                                LEFT JOIN user_job_charge ujc ON ujc.user_id = um.user_id
		                                                                WHERE um.is_associate = FALSE
		                                                                GROUP BY um.user_id, um.user_dummy, ujk.tot_km, ujk.auto_cost, ujc.tot_charge
		                                                                ORDER BY um.user_dummy ASC
	                                                                ) AS tab
                                                           ),
                                                           associates_prospectus AS
                                                           (
	                                                            SELECT tab.*,
	                                                                   (tab.tot_charge + tab.tot_hour_cost) AS tot
	                                                            FROM (
		                                                                SELECT um.user_id,
                                                                               um.user_dummy,		
		                                                                       COALESCE(ujc.tot_charge, 0) AS job_charge,
		                                                                       COALESCE(ujk.tot_km, 0) AS tot_km,
		                                                                       COALESCE(ujk.auto_cost, 0) AS auto_cost,
		                                                                       COALESCE(ujc.tot_charge, 0) + COALESCE(ujk.auto_cost, 0) AS tot_charge,
		                                                                       array_to_string(ARRAY( 
					                                                                                   SELECT (CASE WHEN row_number() over(ORDER BY u.date_start::timestamp ASC) = 1 AND
							                                                                                         lead(cost_hour, 1) over(ORDER BY u.date_start::timestamp ASC) IS NULL		
							                                                                                          THEN '€ ' || round(cost_hour, 2) 
							                                                                                        WHEN row_number() over(ORDER BY u.date_start::timestamp ASC) = 1 AND
								                                                                                         lead(cost_hour, 1) over(ORDER BY u.date_start::timestamp ASC) IS NOT NULL		
							                                                                                          THEN '€ ' || round(cost_hour, 2)
							                                                                                          ELSE '€ ' || round(cost_hour, 2) || ' dal ' || u.date_start
						                                                                                       END) 
					                                                                                   FROM users_cost u 	
					                                                                                   WHERE u.user_id = um.user_id 
					                                                                                   ORDER BY u.date_start::timestamp ASC			     
					                                                                                ), ', ') AS user_hour_costs,
		                                                                       SUM(um.hours) AS hours,
		                                                                       SUM(um.tot_cost) AS tot_hour_cost,
		                                                                       tbl_job.job_associate_cost_auto AS automatic_calculate_cost,
		                                                                       um.percentage
		                                                                FROM users_cost um
		                                                                LEFT JOIN tbl_job ON tbl_job.job_id = um.job_id
		                                                                LEFT JOIN user_job_km ujk ON ujk.user_id = um.user_id
		                                                                LEFT JOIN user_job_charge ujc ON ujc.user_id = um.user_id
		                                                                WHERE um.is_associate = TRUE AND                                                                                                                                                              
                                                                              (
							                                      SELECT job_associate_cost_auto
							                                      FROM tbl_job
							                                      WHERE job_id = #value#
		                                                                      ) = tbl_job.job_associate_cost_auto
		                                                                GROUP BY um.user_id, um.user_dummy, ujk.tot_km, ujk.auto_cost, ujc.tot_charge, tbl_job.job_associate_cost_auto, um.percentage
		                                                                ORDER BY um.user_dummy ASC
	                                                                ) AS tab
                                                           ),
                                                           job_dashboard AS
                                                           (
	                                                            SELECT tab_h.*,	       
	                                                                   (CASE WHEN hours_sum is null
					                                                           THEN 0
					                                                           ELSE tab_h.sum_work_hours / hours_sum
			                                                            END) AS avg_hour_remuneration                                                                     
	                                                            FROM (
		                                                                SELECT tab_g.*,
                                                                               (CASE WHEN (
								                                                              SELECT SUM(hours)
								                                                              FROM associates_prospectus						
								                                                              ) = 0
							                                                            THEN NULL
							                                                            ELSE (
								                                                                SELECT SUM(hours)
								                                                                FROM associates_prospectus						
								                                                                 )
						                                                        END) AS hours_sum,
		                                                                       (CASE WHEN (
				                                                                             SELECT SUM(percentage)
				                                                                             FROM users_cost
				                                                                             WHERE is_associate = TRUE
				                                                                          ) = 0
			                                                                           THEN tab_g.acquisition_charge_associates
			                                                                           ELSE 0
			                                                                    END) AS acquisition_dravirio,
			                                                                    (tab_g.associate_available_amount - tab_g.acquisition_charge_associates) AS sum_work_hours
		                                                                FROM (
			                                                                    SELECT tab_f.*,
			                                                                           (tab_f.associate_available_amount * tab_f.job_procurer_rate / 100) AS acquisition_charge_associates		       
			                                                                    FROM (
				                                                                        SELECT tab_e.*,
				                                                                               taxable_job_card - (deduction + tab_e.total_charge) AS associate_available_amount	
				                                                                        FROM (
					                                                                            SELECT tab_d.*,		       
					                                                                                   (tab_d.associates_charge + tab_d.tot_employees_costs + tab_d.sea_auto_charge) AS total_charge
					                                                                            FROM (
						                                                                                SELECT tab_c.*,
						                                                                                       (vat_taxable + vat_receipt) AS total_bill,
						                                                                                       (job_general_payrate * (taxable_job_card - 
                                                                                                                
                                                                                                                COALESCE((
							                                                                                               SELECT km * km_cost
							                                                                                               FROM (
								                                                                                                   SELECT SUM(autoch_km) AS km,
								                                                                                                      job_km_cost_auto_company AS km_cost
								                                                                                                   FROM tbl_auto_charge
                                                                                                                                   JOIN tbl_job ON job_id = autoch_job
								                                                                                                   JOIN tbl_auto ON auto_id = autoch_auto 
								                                                                                                   WHERE autoch_job = #value# AND
									                                                                                                     auto_iscompany = TRUE
								                                                                                                   GROUP BY autoch_job, auto_iscompany, job_km_cost_auto_company
								                                                                                                ) AS tab
                                                                                                                         ), 0)
                                                                                                               - 
                                                                                                               (
							                                                                                       SELECT SUM(tot_charge)
							                                                                                       FROM associates_prospectus		   	 
						                                                                                       )) / 100) AS deduction,
						                                                                                       (
							                                                                                       SELECT SUM(tot_charge)
							                                                                                       FROM associates_prospectus		   	 
						                                                                                       ) AS associates_charge,
						                                                                                       COALESCE((
							                                                                                               SELECT SUM(tot)
							                                                                                               FROM employees_prospectus		   	 
                                                                                                                        ), 0) AS tot_employees_costs,
						                                                                                       COALESCE((
							                                                                                               SELECT km * km_cost
							                                                                                               FROM (
								                                                                                                   SELECT SUM(autoch_km) AS km,
								                                                                                                      job_km_cost_auto_company AS km_cost
								                                                                                                   FROM tbl_auto_charge
                                                                                                                                   JOIN tbl_job ON job_id = autoch_job
								                                                                                                   JOIN tbl_auto ON auto_id = autoch_auto 
								                                                                                                   WHERE autoch_job = #value# AND
									                                                                                                     auto_iscompany = TRUE
								                                                                                                   GROUP BY autoch_job, auto_iscompany, job_km_cost_auto_company
								                                                                                                ) AS tab
                                                                                                                         ), 0) AS sea_auto_charge
						                                                                                FROM (
							                                                                                    SELECT job_b.*,
							                                                                                           job_amount - (job_cash_previdential_external_value + job_external_amount) AS taxable_job_card,
							                                                                                           (vat_taxable * vat_value / 100) AS vat_receipt	       
							                                                                                    FROM (
								                                                                                        SELECT job_a.*,
								                                                                                               (job_amount * job_cash_previdential / 100) + job_a.job_amount AS vat_taxable,
								                                                                                               (job_external_amount * job_cash_previdential_external / 100) AS job_cash_previdential_external_value
								                                                                                        FROM (
										                                                                                        SELECT job_code || ' - ' || job_name as job_name, 
										                                                                                               job_amount,
										                                                                                               job_cash_previdential,
										                                                                                               (job_amount * job_cash_previdential / 100) AS job_cash_previdential_value,
										                                                                                               COALESCE((
											                                                                                                    SELECT SUM(jobsup_amount)
											                                                                                                    FROM tbl_job_supplier_bill
											                                                                                                    WHERE jobsup_job = #value#
											                                                                                                ), 0) AS job_external_amount,
										                                                                                               job_cash_previdential_supplier AS job_cash_previdential_external,
										                                                                                               job_general_payrate,
										                                                                                               vat_value,
										                                                                                               job_procurer_rate,
                                                                                                                                       job_km_cost_auto_company,
                                                                                                                                       job_km_colleague 
										                                                                                        FROM tbl_job
										                                                                                        JOIN an_vat ON vat_id = job_vat
										                                                                                        WHERE job_id = #value#
									                                                                                             ) AS job_a
							                                                                                         ) AS job_b
						                                                                                     ) AS tab_c
					                                                                                   ) AS tab_d
				                                                                                  ) AS tab_e
			                                                                              ) AS tab_f	      
		                                                                          ) AS tab_g
	                                                                      ) AS tab_h
                                                           ),
                                                           associates_prospectus_extended AS
                                                           (
	                                                            SELECT tab_c.*,
	                                                                   (tab_c.tot_charge + tab_c.tot_hour_cost) AS tot
	                                                            FROM (
		                                                                SELECT tab_b.user_id,
                                                                               tab_b.user_dummy,
		                                                                       tab_b.percentage,
		                                                                       tab_b.job_charge,
		                                                                       tab_b.tot_km,
		                                                                       tab_b.auto_cost,
		                                                                       tab_b.tot_charge,
		                                                                       tab_b.hours,		                                                                       
		                                                                       tab_b.user_hour_costs,		       
		                                                                       (CASE WHEN automatic_calculate_cost
				                                                                        THEN round(tab_b.hours * tab_b.auto_hour_cost, 2)
				                                                                        ELSE tab_b.tot_hour_cost
			                                                                    END) + 
			                                                                    (
			                                                                        SELECT acquisition_charge_associates * tab_b.percentage / 100
			                                                                        FROM job_dashboard		
			                                                                    ) AS tot_hour_cost		       
		                                                                FROM (
			                                                                    SELECT tab.user_id,
                                                                                       tab.user_dummy,
			                                                                           tab.job_charge,
			                                                                           tab.tot_km,
			                                                                           tab.auto_cost,
			                                                                           tab.tot_charge,
			                                                                           tab.hours,
			                                                                           tab.automatic_calculate_cost,
			                                                                           (CASE WHEN automatic_calculate_cost
				                                                                               THEN '€ ' || round(auto_hour_cost, 2) 
				                                                                               ELSE tab.user_hour_costs
				                                                                        END) AS user_hour_costs,		       		       
			                                                                           tab.tot_hour_cost,
			                                                                           auto_hour_cost,
			                                                                           percentage
			                                                                    FROM (	
				                                                                        SELECT *,
				                                                                               (CASE WHEN automatic_calculate_cost 
					                                                                               THEN (
							                                                                                SELECT avg_hour_remuneration
							                                                                                FROM job_dashboard		
						                                                                                )
					                                                                               ELSE NULL 
					                                                                            END) AS auto_hour_cost
				                                                                        FROM associates_prospectus
			                                                                         ) AS tab
		                                                                     ) AS tab_b
		                                                             ) AS tab_c    
                                                           ), 
                                                           job_dashboard_extended AS
                                                           (
                                                               SELECT *, 
                                                                      (associate_available_amount - (
							                                                                            SELECT SUM(tot_hour_cost)
							                                                                            FROM associates_prospectus_extended		   	 
						                                                                            ) - acquisition_dravirio) AS residual_management                                                                         
                                                               FROM job_dashboard
                                                           )SELECT user_dummy AS associate,
		                                                                   percentage AS acquisition_percentage,
                                                                           round(job_charge, 2) AS miscellaneous_costs,
                                                                           round(tot_km, 2) AS km,
                                                                           round(auto_cost, 2) AS km_costs,
                                                                           round(tot_charge, 2) AS total_cost,
                                                                           round(hours, 2) AS hours,
                                                                           user_hour_costs AS hour_cost,
                                                                           round(tot_hour_cost, 2) AS total_remuneration,
                                                                           round(tot, 2) AS summary_costs 
                                                                    FROM associates_prospectus_extended ", job_id);

            // Continuing that example, job_procurer_rate 5 gives acquisition_charge_associates
            // 341.95 and sum_work_hours 6497.05; with 100 associate hours, avg_hour_remuneration
            // is 64.9705. When job_associate_cost_auto is true, an associate with 40 hours and
            // percentage 50 gets round(40 × 64.9705, 2) = 2598.82 plus 341.95 × 50 / 100 =
            // 170.975, so total_remuneration is 2769.80 after rounding. hour_cost then shows only
            // the average rate. When the flag is false, the user's own rated tot_cost replaces the
            // first term.
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(querystr, connection))
            {
                // associates_prospectus keeps users whose usr_associate is true. Its WHERE
                // compares job_associate_cost_auto of job #value# with that of the joined tbl_job
                // row, which is the same job, so a NULL flag makes the comparison not true and
                // leaves no associate rows. If the associates' percentages add up to 100, their
                // shares of acquisition_charge_associates add up to the whole charge.
                DataTable dt = new DataTable();
                // If the associates' hours add up to 0, hours_sum becomes NULL and the average
                // rate falls back to 0, which avoids a division by zero. If their percentages add
                // up to 0, the whole acquisition charge is counted as acquisition_dravirio instead
                // of being split among them.
                adapter.Fill(dt);

                // The returned table has acquisition_percentage and the km column rounded to two
                // places. Its other columns have the same names as the employees' table, with
                // associate in place of employee.
                return dt;
            }
        }   
    }
}
