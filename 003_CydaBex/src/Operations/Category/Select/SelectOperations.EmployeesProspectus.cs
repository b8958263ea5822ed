/*
 * Runs one PostgreSQL query for a job and returns a per-person breakdown of expenses, kilometres,
 * hours and pay for users who are not associates. The query is a chain of common table
 * expressions: rate periods are built per user, then hours are priced against the period they fall
 * in, then car and other charges are totalled per user. Further expressions work out associate
 * rows and a job-level balance from amounts, surcharges, supplier bills and rates on tbl_job. The
 * final SELECT reads employees_prospectus and gives its columns display headers, which the C# side
 * loads into a DataTable.
 */
using System;
using System.Data;
using Npgsql;
using CydaBex.Utility;

namespace CydaBex.Operations.Category.Select
{
    public partial class SelectOperations
    {
        #region JOB_EMPLOYEES_PROSPECTUS

        /// <summary>
        /// Each row is one user with usr_associate false who is booked on job_id in
        /// tbl_job_cost_hours. For each user, job charges are added to private-car kilometres
        /// priced at the job's job_km_colleague rate to give the expense total. Hours and their
        /// cost are summed over all rate periods. The rate text lists each period's rounded cost,
        /// with later periods followed by ' dal ' and their start. Example: charges 50, car cost 12
        /// and hour cost 300 give an expense total of 62 and an overall total of 362. A job id with
        /// no cost-hour rows yields zero rows.
        /// </summary>
        private static DataTable getEmployeesProspectusByJobID(NpgsqlConnection connection, int job_id)
        {
            // user_job_cost turns each user's an_user_cost rows (those with no job, plus those for
            // this job, with UNION dropping duplicates) into closed windows. The earliest row per
            // user starts ten years before its own start. Each window ends one second before the
            // next start, or ten years after its start when none follows. With starts A and B, the
            // windows are A−10y to B−1s and B to B+10y−1s. users_cost prices each tbl_job_hours
            // row by the window holding jobhour_datehour: 90 minutes at cost 20 give 1.5 hours and
            // 30.0. Hours outside every window still count as hours but add zero cost.
            String query = Utils.setQueryParameters(@"WITH user_job_cost AS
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
			                                                           COALESCE(SUM(jobhour_minutes) / 60.0, 0) AS hours,		       
			                                                           COALESCE(SUM(jobhour_minutes / 60.0 * uc.cost), 0) AS tot_cost ,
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
                                                           )SELECT user_dummy AS ""COLLABORATORI"", round(job_charge, 2) AS ""Spese Varie"", tot_km AS ""km"", round(auto_cost, 2) AS ""Costo km"", round(tot_charge, 2) AS ""Tot Spese"", round(hours, 2) AS ""Ore"", user_hour_costs AS ""Retrib. Oraria"", round(tot_hour_cost, 2) AS ""Tot. Retribuzione"", round(tot, 2) AS ""Retribuzione + Spese"" FROM employees_prospectus ", job_id);
            // The adapter uses the caller's connection with the substituted text as its select
            // command. The using block disposes only the adapter and never the connection.
            using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(query, connection))
            {
                // Starts with no columns, so Fill builds the schema from the result set itself.
                DataTable dataTable = new DataTable();

                // Fill runs the query, adds one column for each alias of the final SELECT, and
                // adds one row for each result row. Quoted aliases keep their exact case and
                // spaces. On a closed connection, Fill opens it for the call and closes it again.
                // A PostgreSQL error surfaces here as an exception, and nothing is returned.
                dataAdapter.Fill(dataTable);
                // Returning inside the using block still disposes the adapter after the value is
                // taken. The DataTable holds its own rows, stays usable afterwards, and belongs to
                // the caller.
                return dataTable;
            }
        }

        #endregion
    }
}
