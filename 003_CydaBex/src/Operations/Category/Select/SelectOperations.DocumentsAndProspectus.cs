/*
 * Loads document lists, CV keys and per-associate job prospectus figures from PostgreSQL, each
 * method filling and returning a new DataTable through an Npgsql data adapter. The two prospectus
 * methods load the associate users and the jobs, then widen the jobs table with three decimal
 * columns per user, named from that user's first, second and third fields. They then run one quote
 * query per job to fill those columns. The filtered variant passes a single parameters dictionary
 * to its helpers and rewrites its date_from, value and job_amount entries before each per-job
 * query, so the caller's dictionary holds the last job's values afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Npgsql;
using System.Collections;
using CydaBex.Utility;

namespace CydaBex.Operations.Category.Select
{
    public partial class SelectOperations
    {
        #region INFORMES

        #region PUBLICOS

        /// <summary>
        /// Obtiene documentación corporativa
        /// </summary>
        /// <returns>DataTable</returns>
        internal static DataTable getDocuments(NpgsqlConnection connection)
        {
            // Inner joins link each item to its category and each category to its group, so items
            // without a matching category or group are left out.
            string query = @" SELECT doct_id, doct_group, doc_id, doc_category,
                                                        doc_description, doct_name, docg_id, docg_name, doc_path
                                                 FROM doc_items JOIN doc_category ON doc_category = doct_id JOIN doc_group ON doct_group = docg_id ORDER BY doc_description  ";

            // Fill opens the connection if it is closed and closes it again afterwards, so callers
            // may pass an open or a closed connection.
            using (var adapter = new NpgsqlDataAdapter(query, connection))
            {
                var documents = new DataTable();
                adapter.Fill(documents);
                return documents;
            }
        }


        /// <summary>
        /// Obtiene documentación general (para asociados)
        /// </summary>
        /// <returns>DataTable</returns>
        internal static DataTable getGeneralDocuments(NpgsqlConnection connection, string type)
        {
            var query = "";

            // The :value placeholder is bound to the type argument below, and rows come back
            // newest id first.
            query = @" SELECT docg_id, docg_content, docg_type
                                                 FROM doc_general WHERE docg_type = :value ORDER BY docg_id desc  ";

            using (var adapter = new NpgsqlDataAdapter(query, connection))
            {
                adapter.SelectCommand.Parameters.AddWithValue("value", type);
                var documents = new DataTable();
                adapter.Fill(documents);
                return documents;
            }
        }

        /// <summary>
        /// Obtiene los grupos de documentos
        /// </summary>
        /// <returns>DataTable</returns>
        internal static DataTable getDocGroup(NpgsqlConnection connection)
        {
            string query = @"SELECT docg_id, docg_name 
                                                 FROM doc_group ORDER BY docg_name ";

            using (var adapter = new NpgsqlDataAdapter(query, connection))
            {
                var documents = new DataTable();
                adapter.Fill(documents);
                return documents;
            }
        }

        #endregion

        #region PRIVADOS

        #region ASOCIADOS

        /// <summary>
        /// Obtiene las claves de culículum en un DataTable
        /// </summary>
        /// <returns>DataTable</returns>
        internal static DataTable getAllCvKeys(NpgsqlConnection connection)
        {
            // PostgreSQL returns NULL from || when either operand is NULL, so cvkey_label is NULL
            // unless both code and description are set; code A1 with description Foo gives "A1
            // (Foo)".
            string query = @"SELECT cvkey_code, 
                                                          cvkey_description, 
                                                          cvkey_code || ' (' || cvkey_description || ')' AS cvkey_label,
                                                          cvkey_id  
                                                   FROM an_cv_keys";

            using (var adapter = new NpgsqlDataAdapter(query, connection))
            {
                var cvkeys = new DataTable();
                adapter.Fill(cvkeys);
                return cvkeys;
            }
        }

        #endregion

        #region INFORMES

        /// <summary>
        /// Obtiene los datos de trabajos y usuarios que han participado en ellas en un DataTable
        /// </summary>
        /// <param name="connection"></param>
        /// <returns>DataTable</returns>
        internal static DataTable getJobsProspectusForAssociates(NpgsqlConnection connection)
        {
            // Each user row must supply user_id plus the first, second and third labels that
            // become column names.
            DataTable userData = getAllAssociateUsers(connection);

            DataTable jobs = getAllJobForProspectus(connection);

            //Añadimos las columnas
            for (int i = 0; i < userData.Rows.Count; i++)
            {
                // Columns.Add throws DuplicateNameException if a label repeats across users or
                // matches an existing job column.
                jobs.Columns.Add(userData.Rows[i]["first"].ToString(), typeof(decimal));
                jobs.Columns.Add(userData.Rows[i]["second"].ToString(), typeof(decimal));
                jobs.Columns.Add(userData.Rows[i]["third"].ToString(), typeof(decimal));

            }

            //Recorremos los trabajos
            for (int y = 0; y < jobs.Rows.Count; y++)
            {
                // Going through ToString means a NULL job_id becomes an empty string and int.Parse
                // throws FormatException.
                int jobId = int.Parse(jobs.Rows[y]["job_id"].ToString());

                // One query runs per job, so the number of round trips grows with the job count.
                DataTable remainingQuotes = getJobRemainingQuoteForUserProspectus(connection, jobId);

                for (int x = 0; x < userData.Rows.Count; x++)
                {
                    int userId = int.Parse(userData.Rows[x]["user_id"].ToString());

                    // Field<int> throws if user_id is NULL in the quote rows, so that column must
                    // be a non-null integer.
                    IEnumerable<DataRow> userQuoteRows = from associates_prospectus in remainingQuotes.AsEnumerable()
                                                                  where associates_prospectus.Field<int>("user_id") == userId
                                                                  select associates_prospectus;

                    // CopyToDataTable throws on an empty sequence, so Clone supplies an empty
                    // table with the same schema instead.
                    DataTable userQuoteTable = userQuoteRows.Any() ? userQuoteRows.CopyToDataTable() : remainingQuotes.Clone();

                    // Only the first matching quote row is used; a user with no row keeps DBNull
                    // in all three of their columns for this job.
                    if (userQuoteTable.Rows.Count > 0)
                    {
                        // Due, withdrawn and remaining amounts go to the user's first, second and
                        // third columns, converted to the decimal column type.
                        jobs.Rows[y][userData.Rows[x]["first"].ToString()] = userQuoteTable.Rows[0]["amount_due"];
                        jobs.Rows[y][userData.Rows[x]["second"].ToString()] = userQuoteTable.Rows[0]["amount_withdrawn"];
                        jobs.Rows[y][userData.Rows[x]["third"].ToString()] = userQuoteTable.Rows[0]["amount_remaining"];
                    }
                }
            }

            return jobs;
        }

        /// <summary>
        /// Obtiene los datos de trabajos y usuarios que han participado en ellas en un DataTable (filtrados por parámetros)
        /// </summary>
        /// <param name="connection"></param>
        /// <returns>DataTable</returns>
        internal static DataTable getJobsProspectusForAssociatesFiltered(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            // The parameters dictionary must already hold date_from, since it is read by key
            // before the jobs query and a missing key throws KeyNotFoundException.
            DataTable userData = getAllAssociateUsers(connection);

            // getAllJobForProspectusFiltered rewrites date_from, so the caller's value is kept first.
            object callerDateFrom = parameters["date_from"];
            DataTable jobs = getAllJobForProspectusFiltered(connection, parameters);

            //Añadimos las columnas
            for (int i = 0; i < userData.Rows.Count; i++)
            {
                jobs.Columns.Add(userData.Rows[i]["first"].ToString(), typeof(decimal));
                jobs.Columns.Add(userData.Rows[i]["second"].ToString(), typeof(decimal));
                jobs.Columns.Add(userData.Rows[i]["third"].ToString(), typeof(decimal));

            }

            //Recorremos los trabajos
            for (int y = 0; y < jobs.Rows.Count; y++)
            {
                int jobId = int.Parse(jobs.Rows[y]["job_id"].ToString());

                // job_amount is parsed as text with the current culture, so its decimal separator
                // must match that culture.
                double jobAmount = double.Parse(jobs.Rows[y]["job_amount"].ToString());

                //Si la tarifa del trabajo en la que participan los usuarios tiene fecha inicial, la usamos para obtener los datos 
                DateTime fromDate = Convert.ToDateTime(callerDateFrom);
                // A job's own charge_date_from replaces the caller's date for that job only; when
                // it is NULL the caller's value is used, and Convert.ToDateTime turns a null
                // caller value into DateTime.MinValue.
                fromDate = jobs.Rows[y]["charge_date_from"] is DBNull ? fromDate : Convert.ToDateTime(jobs.Rows[y]["charge_date_from"]);

                // Removing and re-adding each key replaces the entry, so every per-job query sees
                // only the current job's date, id and amount.
                if (parameters.ContainsKey("date_from"))
                {
                    parameters.Remove("date_from");
                }
                parameters.Add("date_from", fromDate);

                if (parameters.ContainsKey("value"))
                {
                    parameters.Remove("value");
                }
                parameters.Add("value", jobId);

                if (parameters.ContainsKey("job_amount"))
                {
                    parameters.Remove("job_amount");
                }
                parameters.Add("job_amount", jobAmount);

                // The quote query reads date_from, value and job_amount from the dictionary just
                // rewritten.
                DataTable remainingQuotes = getJobRemainingQuoteForUserProspectusFiltered(connection, parameters);

                for (int x = 0; x < userData.Rows.Count; x++)
                {
                    int userId = int.Parse(userData.Rows[x]["user_id"].ToString());

                    IEnumerable<DataRow> userQuoteRows = from associates_prospectus in remainingQuotes.AsEnumerable()
                                                                  where associates_prospectus.Field<int>("user_id") == userId
                                                                  select associates_prospectus;

                    DataTable userQuoteTable = userQuoteRows.Any() ? userQuoteRows.CopyToDataTable() : remainingQuotes.Clone();

                    if (userQuoteTable.Rows.Count > 0)
                    {
                        jobs.Rows[y][userData.Rows[x]["first"].ToString()] = userQuoteTable.Rows[0]["amount_due"];
                        jobs.Rows[y][userData.Rows[x]["second"].ToString()] = userQuoteTable.Rows[0]["amount_withdrawn"];
                        jobs.Rows[y][userData.Rows[x]["third"].ToString()] = userQuoteTable.Rows[0]["amount_remaining"];
                    }
                }
            }

            // These two columns served only as inputs to the per-job query and are removed so the
            // returned table holds job data plus the per-user columns.
            jobs.Columns.Remove("job_amount");
            jobs.Columns.Remove("charge_date_from");

            return jobs;
        }

        #endregion

        #endregion

        #endregion
    }
}
