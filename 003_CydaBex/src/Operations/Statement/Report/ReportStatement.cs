/*
 * Holds the PostgreSQL text for report data: a job's bill list, the cost prospectus of a job's
 * associates and of its employees, and one sale bill's header and line items. Each query takes a
 * single id through the token #value#, and every occurrence must be replaced by that same id
 * before the text reaches the database. The two prospectus queries share one chain of CTEs: hourly
 * cost periods, worked hours and costs per user, km and charges, then job-level totals. The bill
 * header query and the bill line query read the same tbl_sale_bill_voice rows, so their totals
 * agree.
 */
namespace CydaBex.Operations.Statement.Report
{
    /// <summary>
    /// Has no state or methods, only string constants. Callers pick a constant and supply the id
    /// for #value#. The job queries expect a job id and the bill queries expect a sale bill id. If
    /// the token is left in place, the SQL cannot run.
    /// </summary>
    class ReportStatement
    {
        /// <summary>
        /// Lists every bill of one job except those with salebill_type 1, oldest salebill_timebill
        /// first. Rows with type 2 are shown negated and get 'N.C. ' in front of the number. For
        /// example, type 2 number 15 with total 100 and totalvat 122 gives number 'N.C. 15',
        /// taxable -100 and total -122. The payed column reads 'Si al ' plus salebill_payed_perc
        /// plus '%' only when salebill_payed is true; a false or NULL flag falls to 'No'. NULL
        /// types are dropped as well, because NULL &lt;&gt; 1 is not true.
        /// </summary>
        public const string SELECT_BILLS_BY_JOB_ID = @"SELECT (CASE WHEN salebill_type = 2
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
                                                       ORDER BY salebill_timebill ASC";

        /// <summary>
        /// Cost periods: every user on the job (tbl_job_cost_hours) gets rows from an_user_cost,
        /// both the general rows (usercost_job NULL) and those for this job. The earliest start is
        /// pulled back 10 years, and each period ends one second before the next start, or 10 years
        /// after its own start. With starts A and B, the periods are [A-10y, B-1s] and [B,
        /// B+10y-1s]. A user with no cost rows gets a single period of now±10y at cost 0. Hours are
        /// matched to a period by jobhour_datehour. Hours that fall in no period add 0 to tot_cost.
        /// </summary>
        public const string SELECT_ASSOCIATES_PROSPECTUS_JOB_ID = @"WITH user_job_cost AS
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
                                                                    FROM associates_prospectus_extended ";

        /// <summary>
        /// Builds the same CTE chain as the associates query, but the rows come from
        /// employees_prospectus, which holds only users with usr_associate FALSE. tot_km is
        /// returned unrounded here. For each employee: miscellaneous costs are summed from
        /// tbl_job_charge; km counts only cars with auto_iscompany FALSE, priced at the job's
        /// job_km_colleague; hours are summed minutes divided by 60, costed at the rate of the
        /// matching period. For example, 120 km at 0.3 plus 50 in charges gives total_cost 86. Then
        /// 600 minutes at 25 gives total_remuneration 250, and summary_costs is 336. hour_cost
        /// lists each period's rate as '€ ' followed by the amount rounded to 2 places, joined by
        /// ', '. Periods after the first also carry ' dal ' and their start date.
        /// </summary>
        public const string SELECT_EMPLOYEES_PROSPECTUS_JOB_ID = @"WITH user_job_cost AS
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
                                                                   FROM employees_prospectus ";

        /// <summary>
        /// Returns the description and price of every line of one sale bill, given its id. The
        /// query has no ORDER BY, so the database decides the row order.
        /// SELECT_SALE_BILL_PARAMETERS_BY_ID sums these same billvoice_price values into
        /// bill_taxable, so the header totals always match the lines that are listed.
        /// </summary>
        public const string SELECT_SALE_BILL_VOICE_BY_BILL_ID = @"SELECT billvoice_description AS description, 
                                                                         billvoice_price AS price 
                                                                  FROM tbl_sale_bill_voice
                                                                  WHERE billvoice_bill = #value#";

        public const string SELECT_SALE_BILL_PARAMETERS_BY_ID = @"SELECT tab_d.*, 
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
                                                                    ) AS tab_d";
    }
}
