/*
 * Runs read-only PostgreSQL queries through Npgsql for job dashboards, supplier and sale bills,
 * master-data lists, role resources, agenda items and login checks. Nearly every query goes
 * through fillTable, which returns a DataTable, or through countRows for the COUNT(*) checks.
 * Values taken from a caller's dictionary are wrapped by getParameter, so a null becomes a
 * database NULL. Some results are reshaped afterwards: dashboard rows become Job objects, the
 * login row becomes a User with its role resources, a bill becomes a dictionary carrying its
 * voices, and agenda link rows become ArrayLists through Utils. No method here opens or disposes
 * the connection it is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Npgsql;
using CydaBex.Utility;
using CydaBex.Struct.JobsMgr;
using CydaBex.Struct.ResourceInfo;
using CydaBex.Struct.UserInfo;

namespace CydaBex.Operations.Category.Select
{
    public partial class SelectOperations
    {
        // JOB

        /// <summary>
        /// Crea un Job dalla riga del dashboard (gli alias della query sono i nomi delle proprietà); DBNull diventa null.
        /// </summary>
        private static Job getJobByDataRow(DataRow dr)
        {
            Job job = new Job();
            // The DataRow indexer throws if the dashboard query lacks any of these column names,
            // so renaming an alias in that query breaks this mapping. A NULL job name stays null
            // instead of becoming an empty string.
            job.Job_name = dr["job_name"] is DBNull ? null : dr["job_name"].ToString();
            // Each amount goes through getNullableDecimal, so a NULL column yields a null property
            // rather than zero, and callers can tell a missing figure from a real 0.
            job.Job_amount = getNullableDecimal(dr["job_amount"]);
            job.Job_cash_previdential = getNullableDecimal(dr["job_cash_previdential"]);
            job.Job_cash_previdential_value = getNullableDecimal(dr["job_cash_previdential_value"]);
            job.Job_external_amount = getNullableDecimal(dr["job_external_amount"]);
            job.Job_general_payrate = getNullableDecimal(dr["job_general_payrate"]);
            job.Vat_value = getNullableDecimal(dr["vat_value"]);
            job.Vat_taxable = getNullableDecimal(dr["vat_taxable"]);
            job.Job_cash_previdential_external = getNullableDecimal(dr["job_cash_previdential_external"]);
            job.Job_cash_previdential_external_value = getNullableDecimal(dr["job_cash_previdential_external_value"]);
            job.Taxable_job_card = getNullableDecimal(dr["taxable_job_card"]);
            job.Vat_receipt = getNullableDecimal(dr["vat_receipt"]);
            job.Total_bill = getNullableDecimal(dr["total_bill"]);
            job.Deduction = getNullableDecimal(dr["deduction"]);
            job.Associates_charge = getNullableDecimal(dr["associates_charge"]);
            job.Tot_employees_costs = getNullableDecimal(dr["tot_employees_costs"]);
            job.Sea_auto_charge = getNullableDecimal(dr["sea_auto_charge"]);
            job.Total_charge = getNullableDecimal(dr["total_charge"]);
            job.Associate_available_amount = getNullableDecimal(dr["associate_available_amount"]);
            job.Acquisition_charge_associates = getNullableDecimal(dr["acquisition_charge_associates"]);
            job.Acquisition_dravirio = getNullableDecimal(dr["acquisition_dravirio"]);
            job.Sum_work_hours = getNullableDecimal(dr["sum_work_hours"]);
            job.Avg_hour_remuneration = getNullableDecimal(dr["avg_hour_remuneration"]);
            job.Residual_management = getNullableDecimal(dr["residual_management"]);
            job.Cost_auto_company = getNullableDecimal(dr["cost_auto_company"]);
            job.Cost_auto_private = getNullableDecimal(dr["cost_auto_private"]);
            return job;
        }

        /// <summary>
        /// Maps DBNull to null and sends anything else through Convert.ToDecimal. A numeric 12.5
        /// from the database becomes 12.5m and an integer 7 becomes 7m. A value that cannot be
        /// converted throws rather than being skipped.
        /// </summary>
        private static decimal? getNullableDecimal(object value)
        {
            return value is DBNull ? (decimal?)null : Convert.ToDecimal(value);
        }

        /// <summary>
        /// Esegue la query con i parametri dati e ne restituisce le righe
        /// </summary>
        private static DataTable fillTable(NpgsqlConnection connection, string query, params NpgsqlParameter[] parameters)
        {
            // Fill opens the connection if it is closed and closes it again afterwards, so this
            // helper works whether the caller's connection is open or not.
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(query, connection))
            {
                // Parameters must be attached before Fill runs. Queries without placeholders pass
                // an empty params array, which adds nothing.
                adapter.SelectCommand.Parameters.AddRange(parameters);
                DataTable dt = new DataTable();
                // Fill builds the columns from the result schema even when no row comes back;
                // getSaleBillVoiceEmptyDataTable relies on this to return an empty but shaped
                // table.
                adapter.Fill(dt);
                return dt;
            }
        }

        /// <summary>
        /// Esegue la query COUNT(*) con i parametri dati e ne restituisce il valore
        /// </summary>
        private static long countRows(NpgsqlConnection connection, string query, params NpgsqlParameter[] parameters)
        {
            // Unlike fillTable, ExecuteScalar does not open the connection, so callers of
            // countRows must pass one that is already open.
            using (NpgsqlCommand cmd = new NpgsqlCommand(query, connection))
            {
                cmd.Parameters.AddRange(parameters);
                // COUNT(*) comes back as a PostgreSQL bigint, hence the conversion to long.
                // Callers only compare the result with zero.
                return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Parametro con il valore della chiave name (null diventa DBNull)
        /// </summary>
        private static NpgsqlParameter getParameter(Dictionary<string, object> parameters, string name)
        {
            // The dictionary indexer throws KeyNotFoundException if the key is absent, so callers
            // must supply every key the query uses, even with a null value. The parameter takes
            // the key as its name, so the key must match the @placeholder in the SQL.
            return new NpgsqlParameter(name, parameters[name] ?? DBNull.Value);
        }

        /// <summary>
        /// Restituisce il dashboard del job con i prospetti di soci e collaboratori e le sue fatture
        /// </summary>
        internal static Job getJobByID(NpgsqlConnection connection, int job_id)
        {
            // The dashboard is loaded first because it creates the Job object. The three lists
            // that follow are separate queries attached to that object, so one call costs four
            // round trips.
            Job job = getDashboardByJobID(connection, job_id);
            job.Associate_prospectus = getAssociatesProspectusByJobID(connection, job_id);
            job.Employees_prospectus = getEmployeesProspectusByJobID(connection, job_id);
            // The bills are attached last. A failure in any of these queries propagates, and no
            // partly filled Job is returned.
            job.Bills = getBillsByJobID(connection, job_id);
            return job;
        }

        internal static Job getJobByIDFiltered(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            // Unlike getJobByID, no prospectus or bill list is attached here; the result is
            // exactly what getDashboardByJobIDFiltered returns.
            return getDashboardByJobIDFiltered(connection, parameters);
        }

        internal static DataTable getJobSupplierBill(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            // Returns supplier bills dated between date_from and date_to inclusive, newest first.
            // The inner join drops bills without a matching job, while the left join keeps bills
            // without a matching supplier and gives them a NULL jobsup_supplier_dummy. In
            // PostgreSQL, || with NULL gives NULL, so a NULL job_code blanks the whole job label.
            string query = @"SELECT sup_name AS jobsup_supplier_dummy,
                                    '(' || job_code || ') ' || job_name AS jobsup_job_dummy,
                                    jobsup_timebill,
                                    jobsup_bill_description,
                                    jobsup_amount,
                                    jobsup_id,
                                    jobsup_job,
                                    jobsup_supplier
                             FROM tbl_job_supplier_bill
                             JOIN tbl_job ON job_id = jobsup_job
                             LEFT JOIN an_supplier ON sup_id = jobsup_supplier
                             WHERE jobsup_timebill BETWEEN @date_from AND @date_to AND
                                   (CAST(@jobsup_job AS integer) IS NULL OR jobsup_job = @jobsup_job)
                             ORDER BY jobsup_timebill DESC";

            // A null jobsup_job becomes a NULL parameter, so the CAST ... IS NULL test is true and
            // bills of every job are returned. An integer value limits the rows to that job. The
            // cast gives the parameter a definite type for the NULL test.
            return fillTable(connection, query, getParameter(parameters, "date_from"),
                             getParameter(parameters, "date_to"),
                             getParameter(parameters, "jobsup_job"));
        }

        // SALE BILL

        /// <summary>
        /// Restituisce le voci di una fattura
        /// </summary>
        internal static DataTable getSaleBillVoiceByBillID(NpgsqlConnection connection, int bill_id)
        {
            // Returns the voices of one bill ordered by their id. A bill with no voices yields an
            // empty table, not an error.
            string query = @"SELECT billvoice_id,
                                    billvoice_description,
                                    billvoice_price
                             FROM tbl_sale_bill_voice
                             WHERE billvoice_bill = @bill_id
                             ORDER BY billvoice_id";

            // getSaleBillByID calls this to attach the voices under its bill_voice key.
            return fillTable(connection, query, new NpgsqlParameter("bill_id", bill_id));
        }

        /// <summary>
        /// Restituisce la tabella delle voci di fattura, senza righe
        /// </summary>
        internal static DataTable getSaleBillVoiceEmptyDataTable(NpgsqlConnection connection)
        {
            // WHERE FALSE returns no rows but the same three columns as getSaleBillVoiceByBillID,
            // so a new bill can start from a table shaped like an existing bill's voices.
            string query = @"SELECT billvoice_id,
                                    billvoice_description,
                                    billvoice_price
                             FROM tbl_sale_bill_voice
                             WHERE FALSE";

            return fillTable(connection, query);
        }

        /// <summary>
        /// Restituisce le fatture dei tipi in inclause (es. "0,2") emesse tra date_from e date_to
        /// </summary>
        internal static DataTable getAllSaleBill(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            // Every character other than digits, commas and whitespace is removed before the list
            // is pasted into the SQL. For example, "0,2" is kept as is, while "0,2);" becomes
            // "0,2". A null value converts to an empty string and leaves an empty IN list.
            string inclause = Regex.Replace(Convert.ToString(parameters["inclause"]), @"[^0-9,\s]", "");

            // A NULL paid flag counts as unpaid. For an unpaid bill, a due date of today or later
            // makes it is_due, an earlier one makes it is_overdue, and a NULL due date makes both
            // false. Type 1 is labelled proforma, 2 credit note, and any other value an invoice.
            // total_payed is nonzero only for paid bills: totalvat 1220 with payed_perc 50 gives
            // 610.00, and a NULL percentage gives 0.
            string query = @"SELECT salebill_number,
                                    (NOT COALESCE(salebill_payed, FALSE) AND COALESCE(salebill_duetime >= current_date, FALSE)) AS is_due,
                                    (NOT COALESCE(salebill_payed, FALSE) AND COALESCE(salebill_duetime < current_date, FALSE)) AS is_overdue,
                                    COALESCE(salebill_payed, FALSE) AS is_payed,
                                    salebill_timebill,
                                    salebill_duetime,
                                    salebill_timepayed,
                                    (CASE salebill_type WHEN 1 THEN 'Proforma'
                                                        WHEN 2 THEN 'Nota di credito'
                                                        ELSE 'Fattura'
                                     END) AS salebill_type_bill,
                                    (CASE WHEN cust_iscompany
                                          THEN cust_surname
                                          ELSE cust_surname || ' ' || COALESCE(cust_name, '')
                                     END) AS salebill_customer_dummy,
                                    salebill_total,
                                    salebill_totalvat,
                                    round((CASE WHEN salebill_payed
                                                THEN salebill_totalvat * COALESCE(salebill_payed_perc, 0) / 100
                                                ELSE 0
                                           END), 2) AS total_payed,
                                    '(' || job_code || ') ' || job_name AS salebill_job_dummy,
                                    salebill_id,
                                    salebill_customer,
                                    salebill_job,
                                    salebill_notes,
                                    salebill_cash_previdential_value,
                                    salebill_cash_previdential,
                                    salebill_type,
                                    salebill_payed_perc,
                                    salebill_rif_fattura
                             FROM tbl_sale_bill
                             LEFT JOIN an_customer ON cust_id = salebill_customer
                             LEFT JOIN tbl_job ON job_id = salebill_job
                             WHERE salebill_type IN (inclause) AND
                                   salebill_timebill BETWEEN @date_from AND @date_to
                             ORDER BY salebill_timebill DESC, salebill_id DESC";

            // String.Replace swaps every occurrence of the word inclause, and no column or table
            // name in this query contains it, so only the IN placeholder changes.
            query = query.Replace("inclause", inclause);

            // Only the two dates are bound as parameters; the type list is already part of the
            // query text.
            return fillTable(connection, query, getParameter(parameters, "date_from"),
                             getParameter(parameters, "date_to"));
        }

        /// <summary>
        /// Restituisce la fattura con le sue voci (chiave bill_voice)
        /// </summary>
        internal static Dictionary<string, object> getSaleBillByID(NpgsqlConnection connection, int bill_id)
        {
            // SELECT * returns every column of the bill row, and those column names become the
            // keys of the returned dictionary.
            string query = "SELECT * FROM tbl_sale_bill WHERE salebill_id = @bill_id";

            using (DataTable dt = fillTable(connection, query, new NpgsqlParameter("bill_id", bill_id)))
            {
                // Requires the bill to exist: if no row matches, the converted list has no element
                // 0 to take. Only the first row is used.
                Dictionary<string, object> row = (Dictionary<string, object>)Utils.convertDataTableToListDictionary(dt)[0];
                // The voices are fetched with a second query and stored under bill_voice as a
                // DataTable. Dictionary.Add throws if tbl_sale_bill ever has a column with that
                // name.
                row.Add("bill_voice", getSaleBillVoiceByBillID(connection, bill_id));
                return row;
            }
        }

        // ANAGRAFICHE

        internal static DataTable getAllBankAccount(NpgsqlConnection connection)
        {
            // The left join keeps accounts whose company is missing, giving them a NULL
            // bank_company_dummy. Rows are sorted by account name.
            string query = @"SELECT bank_id,
                                    bank_company,
                                    bank_name,
                                    bank_code_nation,
                                    bank_code_control,
                                    bank_code_cin,
                                    bank_code_abi,
                                    bank_code_cab,
                                    bank_code_number,
                                    cmp_name AS bank_company_dummy
                             FROM an_bank_account
                             LEFT JOIN an_company ON cmp_id = bank_company
                             ORDER BY bank_name ASC";

            return fillTable(connection, query);
        }

        internal static DataTable getAllCompanies(NpgsqlConnection connection)
        {
            // Companies sorted by name; only these listed columns reach the caller.
            string query = @"SELECT cmp_id,
                                    cmp_name,
                                    cmp_address,
                                    cmp_city,
                                    cmp_cap,
                                    cmp_vat,
                                    cmp_phone,
                                    cmp_email,
                                    cmp_fax
                             FROM an_company
                             ORDER BY cmp_name ASC";

            return fillTable(connection, query);
        }

        internal static DataTable getAllCustomers(NpgsqlConnection connection)
        {
            // A customer is sorted by surname and then by name; companies keep their name in
            // cust_surname, as the CASE in getCustomersAsLut shows.
            string query = @"SELECT cust_id,
                                    cust_code,
                                    cust_surname,
                                    cust_name,
                                    cust_iscompany,
                                    cust_vat,
                                    cust_cf,
                                    cust_city,
                                    cust_phone,
                                    cust_mobile,
                                    cust_email,
                                    cust_address,
                                    cust_cap,
                                    cust_prov,
                                    cust_country,
                                    cust_country_code,
                                    cust_fax,
                                    cust_birthdate,
                                    cust_birthcity,
                                    cust_rif,
                                    cust_is_public,
                                    cust_ship_address
                             FROM an_customer
                             ORDER BY cust_surname ASC, cust_name ASC";

            return fillTable(connection, query);
        }

        internal static DataTable getCustomer(NpgsqlConnection connection, int cust_id)
        {
            // An unknown cust_id returns an empty table rather than throwing, so callers must
            // check the row count.
            string query = "SELECT * FROM an_customer WHERE cust_id = @cust_id";

            return fillTable(connection, query, new NpgsqlParameter("cust_id", cust_id));
        }

        internal static DataTable getCustomersAsLut(NpgsqlConnection connection)
        {
            // Builds id/name pairs. A company shows its surname only. A person shows the surname,
            // a space and the name, and the COALESCE keeps a NULL name from blanking the result: a
            // surname X with no name gives X followed by a space. PostgreSQL allows ORDER BY on
            // the customer_name alias.
            string query = @"SELECT cust_id AS customer_id,
                                    (CASE WHEN cust_iscompany
                                          THEN cust_surname
                                          ELSE cust_surname || ' ' || COALESCE(cust_name, '')
                                     END) AS customer_name
                             FROM an_customer
                             ORDER BY customer_name ASC";

            return fillTable(connection, query);
        }

        internal static DataTable getAllPayDue(NpgsqlConnection connection)
        {
            // Sorting by paydue_days lists the shortest payment term first.
            string query = @"SELECT paydue_id,
                                    paydue_description,
                                    paydue_days
                             FROM an_paydue
                             ORDER BY paydue_days ASC";

            return fillTable(connection, query);
        }

        internal static DataTable getAllPaymentMode(NpgsqlConnection connection)
        {
            string query = @"SELECT paymode_id,
                                    paymode_name,
                                    paymode_desc
                             FROM an_paymode
                             ORDER BY paymode_name ASC";

            return fillTable(connection, query);
        }

        internal static DataTable getAllSuppliers(NpgsqlConnection connection)
        {
            string query = @"SELECT sup_id,
                                    sup_code,
                                    sup_name,
                                    sup_address,
                                    sup_city,
                                    sup_cap,
                                    sup_vat,
                                    sup_cf,
                                    sup_phone,
                                    sup_email,
                                    sup_fax,
                                    sup_fields
                             FROM an_supplier
                             ORDER BY sup_name ASC";

            return fillTable(connection, query);
        }

        internal static DataTable getAllVAT(NpgsqlConnection connection)
        {
            // Rates are listed from the lowest vat_value up.
            string query = @"SELECT vat_id,
                                    vat_description,
                                    vat_value
                             FROM an_vat
                             ORDER BY vat_value ASC";

            return fillTable(connection, query);
        }

        internal static DataTable getAllConstants(NpgsqlConnection connection)
        {
            // Returns every constant with its stored value and description, sorted by name.
            string query = @"SELECT cnst_id,
                                    cnst_name,
                                    cnst_value,
                                    cnst_description
                             FROM trc_constant
                             ORDER BY cnst_name ASC";

            return fillTable(connection, query);
        }

        // ROLES

        /// <summary>
        /// Restituisce tutte le risorse, non abilitate, per un nuovo ruolo
        /// </summary>
        internal static DataTable getRoleBaseResource(NpgsqlConnection connection)
        {
            // Gives one row per resource with both flags false, as the starting grid for a role
            // that has no stored values yet.
            string query = @"SELECT roleres_id AS resource_id,
                                    roleres_description AS resource_description,
                                    FALSE AS is_enabled,
                                    FALSE AS is_readonly
                             FROM an_role_resource
                             ORDER BY roleres_description ASC";

            return fillTable(connection, query);
        }

        /// <summary>
        /// Restituisce tutte le risorse con i valori assegnati al ruolo
        /// </summary>
        internal static DataTable getRoleResourcesByRoleID(NpgsqlConnection connection, int role_id)
        {
            // The role filter sits in the join condition rather than in WHERE, so every resource
            // appears even when the role has no value for it, and the missing flags become false.
            // Moving the filter to WHERE would drop those resources.
            string query = @"SELECT roleres_id AS resource_id,
                                    roleres_description AS resource_description,
                                    COALESCE(roleval_enabled, FALSE) AS is_enabled,
                                    COALESCE(roleval_readonly, FALSE) AS is_readonly
                             FROM an_role_resource
                             LEFT JOIN an_role_values ON roleval_resource = roleres_id AND roleval_role = @role_id
                             ORDER BY roleres_description ASC";

            return fillTable(connection, query, new NpgsqlParameter("role_id", role_id));
        }

        internal static DataTable getAllRoleResources(NpgsqlConnection connection)
        {
            // Unlike the role views, this returns the internal roleres_name along with the
            // description, sorted by name.
            string query = @"SELECT roleres_id,
                                    roleres_name,
                                    roleres_description
                             FROM an_role_resource
                             ORDER BY roleres_name ASC";

            return fillTable(connection, query);
        }

        internal static DataTable getRolesAsLut(NpgsqlConnection connection)
        {
            // Returns id/name pairs for role pickers, sorted by name.
            string query = @"SELECT role_id,
                                    role_name
                             FROM an_role
                             ORDER BY role_name ASC";

            return fillTable(connection, query);
        }

        // AGENDA

        private const string AGENDA_COLUMNS = @"SELECT ag_id,
                                                       ag_user,
                                                       usr_name || ' ' || usr_surname AS ag_user_dummy,
                                                       ag_title,
                                                       ag_notes,
                                                       ag_timefrom,
                                                       ag_timeto,
                                                       ag_type,
                                                       ag_isallday,
                                                       ag_importance,
                                                       ag_marker,
                                                       ag_recurrence
                                                FROM tbl_agenda
                                                LEFT JOIN an_user ON usr_id = ag_user ";

        /// <summary>
        /// Restituisce le prenotazioni delle auto
        /// </summary>
        internal static ArrayList getAgendaAuto(NpgsqlConnection connection)
        {
            // AGENDA_COLUMNS ends with a space so that the appended WHERE stays a separate word.
            // This selects every item that has at least one car booking, for any user and any
            // date, earliest first. ag_user_dummy is NULL when the user or either name part is
            // missing. getAgendaItems shapes the rows.
            return getAgendaItems(connection, AGENDA_COLUMNS + @"WHERE EXISTS (SELECT 1 FROM tbl_agenda_auto WHERE agauto_agenda = ag_id)
                                                                 ORDER BY ag_timefrom ASC");
        }

        /// <summary>
        /// Restituisce gli appuntamenti dell'utente (creati da lui o a lui assegnati) tra date_from e date_to;
        /// quelli ricorrenti se iniziano entro date_to. Le prenotazioni auto stanno solo nell'agenda auto.
        /// </summary>
        internal static ArrayList getAgendaByUserID(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            // An item must not be a car booking, must belong to the user as creator or as a linked
            // user, and must overlap the range. For example, an item on days 3 to 5 with a range
            // of days 5 to 10 passes, because 3 ≤ 10 and 5 ≥ 5. Recurring items skip the end test,
            // so any that start by date_to are returned. @user_id is bound once and used twice.
            return getAgendaItems(connection, AGENDA_COLUMNS + @"WHERE NOT EXISTS (SELECT 1 FROM tbl_agenda_auto WHERE agauto_agenda = ag_id) AND
                                                                       (ag_user = @user_id OR
                                                                        EXISTS (SELECT 1 FROM tbl_agenda_users WHERE agusr_agenda = ag_id AND agusr_user = @user_id)) AND
                                                                       ag_timefrom::date <= @date_to AND
                                                                       (ag_timeto::date >= @date_from OR ag_recurrence IS NOT NULL)
                                                                 ORDER BY ag_timefrom ASC",
                                  getParameter(parameters, "user_id"),
                                  getParameter(parameters, "date_from"),
                                  getParameter(parameters, "date_to"));
        }

        internal static DataTable getAgendaTypes(NpgsqlConnection connection)
        {
            // Agenda types with their colours, sorted by name.
            string query = @"SELECT agtype_id,
                                    agtype_name,
                                    agtype_color
                             FROM tbl_agenda_type
                             ORDER BY agtype_name ASC";

            return fillTable(connection, query);
        }

        /// <summary>
        /// Users linked to one agenda item, returned as dictionaries through getAgendaRows.
        /// </summary>
        private static ArrayList getAgendaUserByAgendaID(NpgsqlConnection connection, long agenda_id)
        {
            return getAgendaRows(connection, @"SELECT agusr_agenda, agusr_user
                                               FROM tbl_agenda_users
                                               WHERE agusr_agenda = @agenda_id", agenda_id);
        }

        /// <summary>
        /// Jobs linked to one agenda item, returned in the same dictionary form as the user links.
        /// </summary>
        private static ArrayList getAgendaJobByAgendaID(NpgsqlConnection connection, long agenda_id)
        {
            return getAgendaRows(connection, @"SELECT agjob_agenda, agjob_job
                                               FROM tbl_agenda_job
                                               WHERE agjob_agenda = @agenda_id", agenda_id);
        }

        private static ArrayList getAgendaAutoByAgendaID(NpgsqlConnection connection, long agenda_id)
        {
            // The left join keeps a booking whose car row is missing and gives it a NULL
            // agauto_auto_dummy.
            return getAgendaRows(connection, @"SELECT agauto_agenda, agauto_auto, auto_name AS agauto_auto_dummy
                                               FROM tbl_agenda_auto
                                               LEFT JOIN tbl_auto ON auto_id = agauto_auto
                                               WHERE agauto_agenda = @agenda_id", agenda_id);
        }

        private static ArrayList getAgendaRows(NpgsqlConnection connection, string query, long agenda_id)
        {
            using (DataTable dt = fillTable(connection, query, new NpgsqlParameter("agenda_id", agenda_id)))
            {
                return Utils.convertDataTableToListDictionary(dt);
            }
        }

        // LOGIN

        /// <summary>
        /// Restituisce true se la login (usr_username) è già usata
        /// </summary>
        internal static bool existsLogin(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            string query = "SELECT COUNT(*) FROM an_user WHERE usr_username = @usr_username";

            // A null username becomes NULL, and usr_username = NULL is never true in SQL, so the
            // result is false.
            return countRows(connection, query, getParameter(parameters, "usr_username")) > 0;
        }

        /// <summary>
        /// Restituisce true se esiste un utente con login e password (MD5)
        /// </summary>
        internal static bool isValidCredentials(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            // Both values are compared with the stored columns exactly as given; nothing is hashed
            // here, so the caller must pass the password in the same form that usr_pwd holds.
            string query = "SELECT COUNT(*) FROM an_user WHERE usr_username = @login AND usr_pwd = @password";

            // Returns true when at least one user matches, so duplicates also count as valid.
            return countRows(connection, query, getParameter(parameters, "login"),
                             getParameter(parameters, "password")) > 0;
        }

        /// <summary>
        /// Restituisce l'utente con login e password (MD5) e le risorse del suo ruolo; null se le credenziali non sono valide
        /// </summary>
        internal static User getUserByCredentials(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            // Uses the same filter as isValidCredentials but reads the row. The COALESCE turns a
            // NULL associate flag into false.
            string query = @"SELECT usr_id,
                                    usr_name,
                                    usr_surname,
                                    usr_email,
                                    COALESCE(usr_associate, FALSE) AS usr_associate,
                                    usr_role
                             FROM an_user
                             WHERE usr_username = @login AND usr_pwd = @password";

            using (DataTable dt = fillTable(connection, query, getParameter(parameters, "login"),
                                            getParameter(parameters, "password")))
            {
                // Wrong credentials return null instead of throwing; callers must check for null
                // before using the user.
                if (dt.Rows.Count == 0)
                {
                    return null;
                }

                // If several users share the login and password, only the first row returned is
                // used.
                DataRow dr = dt.Rows[0];
                // The text fields keep NULL as null. Convert.ToBoolean would throw on DBNull,
                // which the COALESCE in the query prevents. The resources come from a second query
                // that uses the raw usr_role value.
                return new User(Convert.ToInt32(dr["usr_id"]),
                                dr["usr_name"] is DBNull ? null : dr["usr_name"].ToString(),
                                dr["usr_surname"] is DBNull ? null : dr["usr_surname"].ToString(),
                                dr["usr_email"] is DBNull ? null : dr["usr_email"].ToString(),
                                Convert.ToBoolean(dr["usr_associate"]),
                                getResourcesByRoleID(connection, dr["usr_role"]));
            }
        }

        /// <summary>
        /// role_id is passed as the raw column value. A NULL role matches no role value, so every
        /// resource then comes back disabled and read-only.
        /// </summary>
        private static List<Resource> getResourcesByRoleID(NpgsqlConnection connection, object role_id)
        {
            // The defaults differ from getRoleResourcesByRoleID: here a resource with no stored
            // value is read-only and not enabled, whereas the role editor shows it as not
            // read-only. There is no ORDER BY, so the list order is whatever PostgreSQL returns.
            string query = @"SELECT roleres_id,
                                    roleres_name,
                                    COALESCE(roleval_enabled, FALSE) AS roleval_enabled,
                                    COALESCE(roleval_readonly, TRUE) AS roleval_readonly
                             FROM an_role_resource
                             LEFT JOIN an_role_values ON roleval_resource = roleres_id AND roleval_role = @role_id";

            List<Resource> resources = new List<Resource>();

            using (DataTable dt = fillTable(connection, query, new NpgsqlParameter("role_id", role_id)))
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // A NULL roleres_name becomes an empty string, because DBNull.ToString returns
                    // String.Empty. The two flags cannot be NULL because of the COALESCE.
                    resources.Add(new Resource(Convert.ToInt32(dr["roleres_id"]),
                                               dr["roleres_name"].ToString(),
                                               Convert.ToBoolean(dr["roleval_enabled"]),
                                               Convert.ToBoolean(dr["roleval_readonly"])));
                }
            }

            // Returns an empty list when the resource table has no rows, never null.
            return resources;
        }
    }
}
