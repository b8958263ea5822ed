/*
 * Serves the prospectus, billing, login and agenda lookups of SelectOperations by running
 * PostgreSQL queries through Npgsql data adapters on a connection the caller supplies. The
 * prospectus path first reads every job not excluded by job_exclude_prospetto, with its paid
 * amount in a date range. For each row it then rewrites the shared parameters dictionary and calls
 * getJobByIDFiltered to fill the deduction and residual columns, so the caller's dictionary comes
 * back changed. The prospectus and residual queries weigh bills the same way: type 2 counts
 * negative and type 1 is left out. The next bill number comes from this year's highest number, and
 * each agenda row gets its linked users, jobs and cars through one lookup apiece.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Npgsql;
using CydaBex.Struct;
using System.Data;
using CydaBex.Utility;

namespace CydaBex.Operations.Category.Select
{
    public partial class SelectOperations
    {
        //------------------------------------------------------------------------------------
        private static DataTable getAllJobForProspectusFiltered(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            // A type 2 bill subtracts its full total, and any other paid bill adds total times
            // salebill_payed_perc / 100. So a 1000 bill paid at 40 adds 400, and a 300 type 2 bill
            // subtracts 300. COALESCE gives 0 to a job with no such bill. charge_date_from is the
            // latest payment on or before date_from, or null if there is none. job_code_year is
            // the second '-'-separated part, so "12-24" gives "24".
            string query = Utils.setQueryParameters("SELECT job_code,\r\n                                                                     split_part(job_code, '-', 2) AS job_code_year,\r\n                                                                     COALESCE(usr_name || ' ' || usr_surname, '') AS job_user_reference_dummy, \r\n                                                                     job_name AS job_description,\r\n                                                                     0::numeric AS deduction,\r\n                                                                     0::numeric AS residual_management,\r\n                                                                     job_id,\r\n                                                                     COALESCE((SELECT SUM((CASE WHEN salebill_type = 2\r\n\t                                                                                      THEN salebill_total*-1\r\n\t                                                                                      ELSE salebill_total * salebill_payed_perc / 100   \r\n                                                                                       END)) FROM tbl_sale_bill WHERE salebill_job = tbl_job.job_id \r\n                                                                     AND salebill_type <> 1 AND salebill_payed = true AND salebill_timepayed::date between #date_from# and #date_to#) ,0) as job_amount,\r\n                                                                     (SELECT salebill_timepayed::date FROM tbl_sale_bill \r\n                                                                     WHERE salebill_payed = true AND salebill_timepayed IS NOT NULL\r\n                                                                     AND salebill_timepayed::date <= #date_from# AND salebill_job = tbl_job.job_id \r\n                                                                     ORDER BY salebill_timepayed DESC\r\n                                                                     LIMIT 1) as charge_date_from\r\n                                                              FROM tbl_job\r\n                                                              LEFT JOIN an_user ON usr_id = job_user_reference\r\n                                                              WHERE job_exclude_prospetto = FALSE\r\n                                                              ORDER BY job_timestart DESC", parameters);

            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                // The table is returned to the caller, so it is not disposed here.
                DataTable table = new DataTable();
                dataAdapter.Fill(table);
                // This is read once before the loop, because the loop overwrites
                // parameters["date_from"]. Rows with no charge date fall back to this original
                // value, not to the previous row's date.
                DateTime caller_date_from = Convert.ToDateTime(parameters["date_from"]);

                for (int i = 0; i < table.Rows.Count; i++)
                {
                    int job_id = Int32.Parse(table.Rows[i]["job_id"].ToString());
                    decimal job_amount = Decimal.Parse(table.Rows[i]["job_amount"].ToString());

                    // A job with a payment on or before the range start is evaluated from that
                    // payment date instead of the caller's date_from.
                    DateTime date_from = table.Rows[i]["charge_date_from"] is DBNull ? caller_date_from : Convert.ToDateTime(table.Rows[i]["charge_date_from"]);

                    // Remove then Add replaces the entry whether or not it exists. After the
                    // method returns, the caller's dictionary still holds the last row's date, id
                    // and amount under these keys.
                    if (parameters.ContainsKey("date_from")) { parameters.Remove("date_from"); } parameters.Add("date_from", date_from);
                    if (parameters.ContainsKey("value")) { parameters.Remove("value"); } parameters.Add("value", job_id);
                    if (parameters.ContainsKey("job_amount")) { parameters.Remove("job_amount"); } parameters.Add("job_amount", job_amount);

                    Struct.JobsMgr.Job job = getJobByIDFiltered(parameters);

                    // A null from the job object is stored as DBNull so the DataTable column
                    // accepts it.
                    table.Rows[i]["deduction"] = (object)job.Deduction ?? DBNull.Value;
                    table.Rows[i]["residual_management"] = (object)job.Residual_management ?? DBNull.Value;
                }

                return table;
            }
        }
        //----------------------------------------
        private static decimal getDateFilteredJobResidualManagement(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            // This uses the same weighting as the prospectus query, but the range is on the bill
            // date, salebill_timebill, for the one job in job_id, and only paid bills count.
            string query = Utils.setQueryParameters("SELECT SUM((CASE WHEN salebill_type = 2\r\n                                                                                              THEN salebill_total*-1 \r\n                                                                                              ELSE salebill_total * salebill_payed_perc / 100 \r\n                                                                                       END)) AS value\r\n                                                                             FROM tbl_sale_bill\r\n                                                                             WHERE salebill_timebill BETWEEN #date_from# AND #date_to# AND\r\n                                                                                   salebill_job = #job_id# AND salebill_type <> 1 AND\r\n                                                                                   salebill_payed ", parameters);

            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                using (DataTable table = new DataTable())
                {
                    dataAdapter.Fill(table);
                    // An aggregate without GROUP BY returns exactly one row, so Rows[0] exists.
                    // With no matching bills, SUM yields NULL and the method returns 0.
                    return table.Rows[0]["value"] is DBNull ? 0 : Convert.ToDecimal(table.Rows[0]["value"].ToString());
                }
            }
        }
        //----------------------------------------
        private static string getBillProgressiveNumber(NpgsqlConnection connection, string bill_type)
        {
            // Only digits, commas and whitespace remain, so "0,2" stays as it is and null becomes
            // "". The result is pasted into the IN list as text.
            bill_type = Regex.Replace(bill_type ?? "", @"[^0-9,\s]", "");

            // Before '/' is the counter, and the first four characters after it are the year, so
            // "41/25" gives 41 and 25. Numbers containing "pa" are skipped. Only the group whose
            // year equals @year is kept, giving its highest counter plus one.
            string query = Utils.setQueryParameters("SELECT MAX(CAST(split_part(salebill_number, '/', 1) AS integer)) + 1 AS bill_number,\r\n                                                                          CAST(substring(split_part(salebill_number, '/', 2), 1, 4) AS integer) AS year\r\n                                                                   FROM tbl_sale_bill WHERE salebill_type in (inclause) AND salebill_number not like '%pa%'\r\n                                                                   GROUP BY year HAVING CAST(substring(split_part(salebill_number, '/', 2), 1, 4) AS integer) = @year\r\n                                                                   ORDER BY year DESC\r\n                                                                   LIMIT 1", bill_type);

            query = query.Replace("inclause", bill_type);

            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                // Numbering starts again at 1 each year: only this year's bills count.
                dataAdapter.SelectCommand.Parameters.AddWithValue("year", Convert.ToInt32(DateTime.Now.Year.ToString().Substring(2)));
                using (DataTable table = new DataTable())
                {
                    dataAdapter.Fill(table);
                    
					// No row means no bill of these types has a number for the current year yet.
					if (table.Rows.Count != 0)
					{
						// When "41/25" is this year's highest number, this yields "42/25".
						string number_bill = table.Rows[0]["bill_number"].ToString() + "/" + table.Rows[0]["year"].ToString();
                        return number_bill;
					}
						
					// This is the same two-digit year as @year, so in 2025 the first bill of the
					// year is "1/25".
					return 1 + "/" + DateTime.Now.Year.ToString().Substring(2);
                }
            }
        }
        //---------------------------------------
        private static ArrayList getAgendaItems(NpgsqlConnection connection, string commandText, params NpgsqlParameter[] parameters)
        {
            // commandText is run as given, with the caller's parameters bound, and each row
            // becomes one dictionary in the returned list.
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(commandText, connection))
            {
                dataAdapter.SelectCommand.Parameters.AddRange(parameters);
                ArrayList agendaItems = new ArrayList();

                using (DataTable table = new DataTable())
                {
                    dataAdapter.Fill(table);

                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        DataRow row = table.Rows[i];

                        // ag_id keys the three link lookups below. Each runs its own query on the
                        // same connection, so n appointments cost 3n extra queries.
                        long agenda_id = Convert.ToInt64(row["ag_id"].ToString());

                        Dictionary<string, object> agenda_item = Utils.getDictionaryForAgenda(row);
                        // Callers read the linked rows back from agenda_user, agenda_job and
                        // agenda_auto, as the agenda tests do.
                        agenda_item["agenda_user"] = getAgendaUserByAgendaID(connection, agenda_id);
                        agenda_item["agenda_job"] = getAgendaJobByAgendaID(connection, agenda_id);
                        agenda_item["agenda_auto"] = getAgendaAutoByAgendaID(connection, agenda_id);

                        agendaItems.Add(agenda_item);

                    }
                }

                return agendaItems;
            }
        }
        //---------------------------------------
        private static Dictionary<string, object> getDictionaryForUserCredentials(string login, string password)
        {
            // The password goes through Utils.getMD5 before it enters the dictionary, so it is the
            // hash, not the typed text, that is compared against the user table.
            return new Dictionary<string, object>()
            {
                { "login", login },
                { "password", Utils.getMD5(password) }
            };
        }
        //---------------------------------------
        private static DataTable getBillsByJobID(NpgsqlConnection connection, int job_id)
        {
            // Rows are shaped for display. Type 1 bills are left out. A type 2 bill gets "N.C. "
            // before its number, and its amounts are negated. Dates are formatted DD/MM/YYYY, and
            // the paid percentage becomes text such as "40%". Rows come in bill-date order.
            string query = Utils.setQueryParameters("SELECT (CASE WHEN salebill_type = 2 THEN 'N.C. ' || salebill_number ELSE salebill_number END)  AS  \"Fattura n°\", to_char(salebill_timebill, 'DD/MM/YYYY') AS \"Data fattura\", (CASE WHEN salebill_type = 2 THEN salebill_total*-1  ELSE salebill_total END) AS \"Imponibile\", (CASE WHEN salebill_type = 2 THEN salebill_totalvat*-1  ELSE salebill_totalvat END) AS \"Importo totale\", salebill_payed AS \"Pagata\", salebill_payed_perc || '%' as \"% Pagam.\"\r\n                                                      FROM tbl_sale_bill \r\n                                                      WHERE salebill_job = #value# AND salebill_type <> 1\r\n                                                      ORDER BY salebill_timebill ASC", job_id);

            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable table = new DataTable();
                dataAdapter.Fill(table);
                return table;
            }
        }
    }
}
