/*
 * Loads one job's financial dashboard for a date range from PostgreSQL and maps it to a Job.
 * getDashboardByJobIDFiltered passes its SQL through toParameterPlaceholders, which rewrites each
 * #name# token into an Npgsql :name placeholder. It then binds the same dictionary entries as
 * command parameters, so one dictionary drives both steps and its keys must match the tokens. The
 * query works out per-user hour costs, mileage and charges, then the job's taxable amount,
 * deductions and the pool left for associates. Its single row goes to getJobByDataRow.
 * getAllAssociateUsers separately reads associate users with three label columns built from each
 * surname.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using CydaBex.Utility;
using CydaBex.Struct;
using CydaBex.Struct.JobsMgr;

namespace CydaBex.Operations.Category.Select
{
    public partial class SelectOperations
    {
        /// <summary>
        /// Expects parameters to carry value (the job id), date_from, date_to and job_amount, with
        /// or without surrounding # in the key. job_amount comes from the caller and is not read
        /// from tbl_job. The two dates limit hours, mileage, charges and supplier bills to the
        /// range. Returns null when the query yields no row. That happens when tbl_job has no row
        /// for the id joined to an an_vat row, because every CTE layer of job_dashboard reads from
        /// that one join.
        /// </summary>
        internal static Job getDashboardByJobIDFiltered(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            // user_job_cost gives every user booked on the job a set of rate intervals. Rates come
            // from an_user_cost rows that are either global (usercost_job IS NULL) or specific to
            // this job. A user's earliest row has its start moved back 10 years, so hours logged
            // before the first rate still find one. Each interval ends one second before the next
            // row's start; the last ends 10 years after its own start minus one second. Example:
            // rates starting at S1 and S2 cover S1-10y up to S2-1s and S2 up to S2+10y-1s. A user
            // with no cost row gets cost 0 and an interval around now().
            String query = toParameterPlaceholders(@"WITH user_job_cost AS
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
	                                                            WHERE jobcosth_job = #value# AND jobhour_datehour::date BETWEEN #date_from# AND #date_to#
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
										                                    WHERE auto_iscompany = FALSE AND autoch_date_charge::date BETWEEN #date_from# AND #date_to#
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
	                                                            WHERE jobcharge_job = #value# AND jobcharge_datecharge::date BETWEEN #date_from# AND #date_to#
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
									                                                                                                     auto_iscompany = TRUE AND autoch_date_charge::date BETWEEN #date_from# AND #date_to#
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
									                                                                                                     auto_iscompany = TRUE AND autoch_date_charge::date BETWEEN #date_from# AND #date_to#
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
										                                                                                        SELECT job_name, 
                                                                                                                                       #job_amount# as job_amount,
										                                                                                               job_cash_previdential,
										                                                                                               (#job_amount# * job_cash_previdential / 100) AS job_cash_previdential_value,
										                                                                                               COALESCE((
												                                                                                                    SELECT SUM(jobsup_amount)
												                                                                                                    FROM tbl_job_supplier_bill
												                                                                                                    WHERE jobsup_job = #value# AND jobsup_timebill::date BETWEEN #date_from# AND #date_to#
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
                                                           )SELECT job_name,
                                                               round(job_amount, 2) AS job_amount,
                                                               round(job_cash_previdential, 2) AS job_cash_previdential,
                                                               round(job_cash_previdential_value, 2) AS job_cash_previdential_value,
                                                               round(job_external_amount, 2) AS job_external_amount,
                                                               round(job_general_payrate, 2) AS job_general_payrate,
                                                               round(vat_value, 2) AS vat_value,
                                                               round(vat_taxable, 2) AS vat_taxable,
                                                               round(job_cash_previdential_external, 2) AS job_cash_previdential_external,
                                                               round(job_cash_previdential_external_value, 2) AS job_cash_previdential_external_value,
                                                               round(taxable_job_card, 2) AS taxable_job_card,
                                                               round(vat_receipt, 2) AS vat_receipt,
                                                               round(total_bill, 2) AS total_bill,
                                                               round(deduction, 2) AS deduction,
                                                               round(associates_charge, 2) AS associates_charge,
                                                               round(tot_employees_costs, 2) AS tot_employees_costs,
                                                               round(sea_auto_charge, 2) AS sea_auto_charge,
                                                               round(total_charge, 2) AS total_charge,
                                                               round(associate_available_amount, 2) AS associate_available_amount,
                                                               round(acquisition_charge_associates, 2) AS acquisition_charge_associates,
                                                               round(acquisition_dravirio, 2) AS acquisition_dravirio,
                                                               round(sum_work_hours, 2) AS sum_work_hours,
                                                               round(avg_hour_remuneration, 2) AS avg_hour_remuneration,
                                                               COALESCE(round(residual_management, 2),0) AS residual_management,
                                                               round(job_km_cost_auto_company, 2) AS cost_auto_company,
                                                               round(job_km_colleague, 2) AS cost_auto_private
                                                        FROM job_dashboard_extended", parameters);

            // The adapter runs the rewritten text, whose :name placeholders are resolved against
            // the parameters added to its SelectCommand below. Disposing the adapter at the end of
            // the block leaves the caller's connection for the caller to manage.
            using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(query, connection))
            {
                // With a null dictionary nothing is bound, and toParameterPlaceholders has also
                // returned the query with its #name# tokens untouched.
                if (parameters != null)
                {
                    foreach (KeyValuePair<string, object> p in parameters)
                    {
                        // Trimming '#' gives the same bare name that toParameterPlaceholders wrote
                        // after ':'. For example, key "#value#" binds as "value" to match
                        // ":value". A null value is sent as DBNull.Value so the placeholder still
                        // has a bound parameter. AddWithValue infers the database type from the
                        // CLR value, so date_from, date_to and job_amount should be given as types
                        // PostgreSQL can compare with dates and multiply numerically.
                        da.SelectCommand.Parameters.AddWithValue(p.Key.Trim('#'), p.Value ?? DBNull.Value);
                    }
                }
                // Fill opens and closes the connection itself if it is closed, and leaves an
                // already open connection open.
                DataTable dt = new DataTable();
                da.Fill(dt);
                // The outer query reads from job_dashboard_extended, which builds on the single
                // tbl_job row for the id, so at most one row is expected. Only the first is
                // mapped.
                if (dt.Rows.Count > 0)
                {
                    // getJobByDataRow turns the dashboard columns into a Job; the aliases chosen
                    // in the final SELECT are the column names it receives.
                    return getJobByDataRow(dt.Rows[0]);
                }
                // No row means the job id matched no tbl_job row joined to an_vat.
                return null;
            }
        }

        /// <summary>
        /// Turns every #name# token whose name is a dictionary key into the Npgsql named
        /// placeholder :name, leaving values out of the SQL text. Tokens with no matching key stay
        /// in the text as written.
        /// </summary>
        private static string toParameterPlaceholders(string query, Dictionary<string, object> parameters)
        {
            // A null dictionary leaves the text unchanged; getDashboardByJobIDFiltered then binds
            // no parameters either.
            if (parameters == null)
            {
                return query;
            }
            foreach (string key in parameters.Keys)
            {
                // Accepts keys written either as "date_from" or "#date_from#". Trim strips '#'
                // from both ends only, so any inner '#' stays part of the name.
                string name = key.Trim('#');
                // Replace rewrites every occurrence, so one entry serves all repeats, such as the
                // many #value# uses. Example: key "date_to" turns each "#date_to#" into
                // ":date_to". A key that appears nowhere leaves the query as it is but is still
                // bound as a parameter by the caller.
                query = query.Replace("#" + name + "#", ":" + name);
            }
            // The returned text is the only version used for the command; the input string is left
            // as passed in.
            return query;
        }

        /// <summary>
        /// Returns every user flagged usr_associate, one row each. user_id is paired with first,
        /// second and third: each is the upper-cased surname followed by a different fixed label.
        /// Callers can read them as three display captions per associate.
        /// </summary>
        private static DataTable getAllAssociateUsers(NpgsqlConnection connection)
        {
            // The query takes no parameters, so it is run as written with no placeholder rewriting
            // or binding.
            string query = @"SELECT usr_id AS user_id, 
                                                                  upper(usr_surname) || ' - Da prelevare' AS first,
                                                                  upper(usr_surname) || ' - Prelevato' AS second,
                                                                  upper(usr_surname) || ' - Residuo' AS third
                                                           FROM an_user 
                                                           WHERE usr_associate = TRUE ";

            // Same adapter pattern as the dashboard query, minus parameters. The adapter is
            // disposed, while the connection is left to the caller.
            using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(query, connection))
            {
                DataTable dt = new DataTable();
                // Fill creates the four columns from the result. With no associates, the returned
                // table has those columns and zero rows, not null.
                da.Fill(dt);
                return dt;
            }
        }
    }
}
