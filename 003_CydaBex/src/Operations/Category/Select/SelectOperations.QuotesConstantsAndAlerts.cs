/*
 * Reads job quote, constant and alert data from PostgreSQL for the SelectOperations partial class
 * through four static helpers. Each helper builds SQL text, runs it with an NpgsqlDataAdapter on
 * the caller's connection, and returns a DataTable or one value from its first row. The helpers
 * share no state and need no call order; the caller owns the connection, and only the adapter is
 * disposed here. getJobRemainingQuoteForUser prices one associate's hours on a job through a chain
 * of CTEs and subtracts amounts already quoted, getJobQuote lists all quotes,
 * getConstantValueByName reads one trc_constant entry, and getUsersToAlert finds job users with
 * overdue hour entries.
 */
using System;
using System.Collections.Generic;
using CydaBex.Utility;
using System.Data;
using Npgsql;
using System.Web;


namespace CydaBex.Operations.Category.Select
{
    public partial class SelectOperations
    {
        /// <summary>
        /// Gives what is still due to one associate on one job: the associate's tot_hour_cost from
        /// associates_prospectus_extended, rounded to two decimals, minus the sum of
        /// tbl_job_quote_associate amounts recorded for that job and user. The #value# placeholders
        /// take the job id and #user_id# takes the user id, both filled from parameters by
        /// Utils.setQueryParameters. Example: a cost of 2788.02 with quotes of 600 and 400 returns
        /// 1788.02; with no quotes, COALESCE turns the missing sum into 0 and 2788.02 comes back.
        /// The result can be negative once quotes exceed the cost.
        /// </summary>
        internal static decimal? getJobRemainingQuoteForUser(NpgsqlConnection connection, Dictionary<string, Object> parameters)
        {
            // user_job_cost turns each job user's an_user_cost rows, the general ones plus those
            // tied to this job, into back-to-back periods. The first start is moved 10 years
            // earlier, each end is the next start minus one second, and the last end is its start
            // plus 10 years minus one second. Rates starting at A and B give A−10y to B−1s and B
            // to B+10y−1s, so hours logged up to 10 years before A still match a period in the
            // BETWEEN join. users_cost groups logged minutes by that period: 120 and 60 minutes at
            // rate 20 give hours 3 and tot_cost 60.
            string getJobRemainingQuoteForUserCmd = CydaBex.Utility.Utils.setQueryParameters(
                                                            @"WITH user_job_cost AS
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
                                                           )SELECT round(tot_hour_cost, 2) - COALESCE((
								                                                                 SELECT SUM(quot_amount)
								                                                                 FROM tbl_job_quote_associate
								                                                                 WHERE quot_job = #value# AND
								                                                                       quot_associate = #user_id#
							                                                                  ), 0) AS value
							                                        FROM associates_prospectus_extended
							                                        WHERE user_id = #user_id# ", parameters);
            // In the query, user_job_km sums km × job_km_colleague over private cars only
            // (auto_iscompany false), so 100 km at 0.30 adds auto_cost 30, and user_job_charge
            // sums tbl_job_charge per user. employees_prospectus and associates_prospectus split
            // users_cost on usr_associate, add charges and car cost into tot_charge, sum hours and
            // tot_hour_cost, and set tot to their sum. user_hour_costs lists each period's rounded
            // rate in start order, the first period without a date and later ones followed by '
            // dal ' and their start. Associate rows pass only when the job's
            // job_associate_cost_auto is not NULL.
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(getJobRemainingQuoteForUserCmd, connection))
            {
                // job_dashboard works on the job's tbl_job row joined to its an_vat rate through
                // nested steps. Example: amount 10000 at previdential 4 gives vat_taxable 10400,
                // and VAT 22 gives vat_receipt 2288. Supplier bills of 1000 at 4 percent give
                // taxable_job_card 10000 − 1040 = 8960. With no company-car km, associate charges
                // 200 and payrate 10, deduction is 10 × (8960 − 0 − 200) / 100 = 876. Employee
                // totals of 1000 make total_charge 1200, so associate_available_amount is 6884.
                // Procurer rate 5 takes 344.2, leaving sum_work_hours 6539.8, and 100 associate
                // hours give avg_hour_remuneration 65.398.
                System.Data.DataTable table = new DataTable();
                // hours_sum is set to NULL when associates logged zero hours, so
                // avg_hour_remuneration falls back to 0 instead of dividing by zero; with no
                // associate rows the SUM is already NULL and the average is also 0.
                // acquisition_dravirio holds the whole acquisition charge only when the
                // associates' percentages add up to exactly 0, otherwise 0. Because SUM over no
                // rows is NULL, a job without associates leaves associates_charge, deduction and
                // every amount built on them NULL.
                dataAdapter.Fill(table);

                // associates_prospectus_extended prices each associate. When
                // automatic_calculate_cost is true, hours are valued at avg_hour_remuneration and
                // user_hour_costs shows only that rate; otherwise the logged tot_hour_cost stands.
                // Either way the associate's percentage share of acquisition_charge_associates is
                // added. Example: 40 hours at 65.398 round to 2615.92, and a 50 percent share adds
                // 344.2 × 50 / 100 = 172.1, giving 2788.02. The check below reads the first row
                // only when one exists and its value is not DBNull, so a NULL cost also yields
                // null.
                if (table.Rows.Count > 0 && table.Rows[0]["value"] != DBNull.Value)
                {
                    // The cell's boxed value is turned to text and parsed back into a decimal; any
                    // further rows are ignored.
                    return decimal.Parse(table.Rows[0]["value"].ToString());
                }
                else
                {
                    // Null means no remaining amount could be computed, for example when the user
                    // is not an associate on the job; it is not the same as zero.
                    return null;
                }

            }
        }

        /// <summary>
        /// Lists every associate quote on every job, newest quot_dateoperation first, pairing
        /// display labels from the joined job and user rows with the raw ids and amounts.
        /// </summary>
        internal static DataTable getJobQuote(NpgsqlConnection connection)
        {
            // The inner joins drop any quote whose associate or job row is missing. quot_job_dummy
            // has the form '(code) name', and quot_associate_dummy joins name and surname with a
            // space. In PostgreSQL, || with a NULL operand yields NULL, so a missing surname
            // blanks the whole label. The query takes no parameters, so it is used as written.
            string getJobQuoteCmd = @"SELECT '(' || job_code || ') ' || job_name  AS quot_job_dummy, 
                                                        quot_dateoperation, 
                                                        usr_name || ' ' || usr_surname AS quot_associate_dummy, 
                                                        quot_amount, 
                                                        quot_notes,
                                                        quot_associate,
                                                        quot_job,
                                                        quot_id                                                 
                                                 FROM tbl_job_quote_associate
                                                 JOIN an_user ON usr_id = quot_associate
                                                 JOIN tbl_job ON job_id = quot_job 
                                                 ORDER BY quot_dateoperation DESC";
            // Fill opens the connection if it is closed and restores its previous state
            // afterwards; leaving the block disposes the adapter, not the connection or the table.
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(getJobQuoteCmd, connection))
            {
                // Columns carry the SELECT aliases, so callers read fields such as quot_job_dummy,
                // quot_amount and quot_id by those names.
                System.Data.DataTable table = new DataTable();
                dataAdapter.Fill(table);
                // The caller owns the returned table; it is empty, not null, when there are no
                // quotes.
                return table;
            }
        }

        /// <summary>
        /// Looks up one named setting in trc_constant and returns its value as text, or null when
        /// no row carries that name. If several rows share a name, whichever the database returns
        /// first wins, since the query has no ORDER BY.
        /// </summary>
        internal static string getConstantValueByName(NpgsqlConnection connection, string constant_name)
        {
            // Here setQueryParameters gets the bare constant name instead of a dictionary and puts
            // it in the single #value# placeholder.
            string getConstantValueByNameCmd = CydaBex.Utility.Utils.setQueryParameters(@"SELECT cnst_value AS value
                                                              FROM trc_constant
                                                              WHERE cnst_name = #value#", constant_name);
            // The adapter wraps only this query; disposing it at the end of the block leaves the
            // caller's connection usable.
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(getConstantValueByNameCmd, connection))
            {
                System.Data.DataTable table = new DataTable();
                dataAdapter.Fill(table);

                // A missing constant returns null, while a row whose cnst_value is NULL returns an
                // empty string, because DBNull.ToString() gives an empty string; a null result
                // therefore always means the name was not found.
                if (table.Rows.Count > 0)
                {
                    // Only the first row is read, and its value is returned as text whatever the
                    // column type.
                    return table.Rows[0]["value"].ToString();
                }
                else
                {
                    // Null signals that no constant with this name exists.
                    return null;
                }

            }

        }

        /// <summary>
        /// Returns the job users who should get an hour-entry alert today, one row per open job and
        /// assigned user. A job counts when it is neither on standby nor ended and its start day
        /// lies more than ALERT_HOURSE_DAYS days before today. A user is kept when their latest
        /// tbl_job_hours insert on that job is older than the same window or missing, and no
        /// trc_mail_alert row already records a mail to that user for that job dated today.
        /// </summary>
        internal static DataTable getUsersToAlert(NpgsqlConnection connection)
        {

            // The constant's text is spliced into an interval, so a value of 7 becomes '-7 days'
            // and the test reads 'today minus 7 days is after the start day'. With 7, a job
            // started 10 days ago qualifies. A user whose last insert was 8 days ago is listed,
            // one who inserted exactly 7 or 3 days ago is not, and one who never inserted has
            // LAST_DATEF NULL and is listed. If the constant is missing, the subquery yields NULL,
            // the date tests are never true and no rows return.
            string getUsersToAlertCmd = @"SELECT tab.job_id,
                                                             tab.job_dummy, 
                                                             tab.usr_id, 
                                                             tab.usr_dummy, 
                                                             COALESCE(tab.last_date, '---') AS last_date,
                                                             COALESCE(user_mail, '') AS user_mail,
                                                             -1 AS alert_id,
                                                             tab.LAST_DATEF  as LAST_DATEF   
                                                      FROM (
                                                                SELECT job_id, '(' || job_code || ') ' || job_name  AS job_dummy,
                                                                       jobcosth_user AS usr_id, 
                                                                       COALESCE(usr_name, '') || ' ' || COALESCE(usr_surname, '') AS usr_dummy, 
                                                                       to_char(MAX(date_trunc('day', jobhour_dateinsert)), 'DD/MM/YYYY') AS last_date,
                                                                       COALESCE(usr_email, '') AS user_mail,
                                                                       MAX(jobhour_dateinsert) AS LAST_DATEF 
                                                                FROM tbl_job
                                                                JOIN tbl_job_cost_hours ON jobcosth_job = job_id
                                                                JOIN an_user ON usr_id = jobcosth_user
                                                                LEFT JOIN tbl_job_hours ON jobcosth_job = jobhour_job AND
			                                                                               jobcosth_user = jobhour_user
                                                                WHERE job_standby = FALSE AND
                                                                      job_ended = FALSE AND
                                                                      date_trunc('day', now()) + ('-' ||  (SELECT cnst_value
                                                                       FROM trc_constant
                                                                       WHERE cnst_name = 'ALERT_HOURSE_DAYS') || ' days')::interval > date_trunc('day', job_timestart) 
                                                                     
                                                                GROUP BY job_id, job_dummy, jobcosth_user, usr_dummy, usr_email
                                                            ) AS tab    
                                                      WHERE (usr_id, job_id, to_char(now(), 'DD/MM/YYYY')) NOT IN (
                                                                                                                        SELECT trcmail_user, 
                                                                                                                               trcmail_job, 
                                                                                                                               to_char(trcmail_timesend, 'DD/MM/YYYY') 
                                                                                                                        FROM trc_mail_alert                                                                                                     
                                                                                                                   ) and
                                                                        ( 
                                                                           date_trunc('day', now()) + ('-' ||  (SELECT cnst_value
                                                                       FROM trc_constant
                                                                       WHERE cnst_name = 'ALERT_HOURSE_DAYS') || ' days')::interval > date_trunc('day', LAST_DATEF) OR
                                                                           LAST_DATEF IS NULL ) ";


            // last_date comes as DD/MM/YYYY, or '---' when the user logged no hours; user_mail is
            // '' instead of NULL, and every row carries alert_id -1. LAST_DATEF keeps the raw
            // latest insert timestamp; being unquoted, that alias reaches the DataTable in lower
            // case as last_datef.
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(getUsersToAlertCmd, connection))
            {
                System.Data.DataTable table = new DataTable();
                // The already-sent test compares day strings, so a mail logged at any time today
                // keeps that user and job out until the day changes.
                dataAdapter.Fill(table);
                // The table is empty when nobody needs an alert, and its rows have no guaranteed
                // order because the query has no ORDER BY.
                return table;
            }
        }

    }
}
