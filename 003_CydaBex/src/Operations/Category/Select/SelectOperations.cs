/*
 * Exposes the database read operations as static methods, most of which open their own connection
 * with Utils.getConnection, pass it to an overload that takes an open NpgsqlConnection, and close
 * it in a finally block whether the call succeeds or fails. Any exception from the inner call is
 * rethrown as a DBException built from an operation label and the original message, so callers
 * handle one exception type. The internal overloads shown build SQL text and load the result into
 * a DataTable through NpgsqlDataAdapter, and taking the connection as a parameter lets several
 * queries share one connection, as getJobDetailsById does. getUsersToAlert differs: it works
 * inside a transaction from Utils.createTransaction, inserting one mail-alert row per returned
 * user and committing only after every row is handled.
 */
using System;
using System.Data;
using Npgsql;
using CydaBex.Utility;
using System.Collections.Generic;
using CydaBex.Exceptions;
using CydaBex.Struct.JobsMgr;
using CydaBex.Struct.UserInfo;
using CydaBex.Operations.Category.Insert;
using System.Collections;

namespace CydaBex.Operations.Category.Select
{

    public partial class SelectOperations
    {

       
        /// <summary>
        /// Restituisce il dettagli di un gruppo intero
        /// </summary>
        /// <param name="group_id"></param>
        public static Dictionary<string, object> getGroupDetails(int group_id)
        {
            // Each public wrapper opens its own connection here, so no connection is shared
            // between wrapper calls and every call pays for one open and one close.
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {

                // The overload taking the connection does the actual query; the wrapper only adds
                // connection lifetime and exception translation around it.
                return getGroupDetails(connection, group_id);

            }
            catch (Exception e)
            {
                // Only the label and e.Message go into the DBException, so callers see the
                // original message text under a known operation name rather than the original
                // exception type.
                throw new DBException("getGroupDetails", e.Message);
            }
            finally
            {
                // Runs after the return value has been computed, so the result is fully loaded
                // before the connection is closed; it also runs when the inner call throws.
                Utils.closeConnection(connection);
            }
        }


        /// <summary>
        /// Restituisce un Datatable con tutti i gruppi
        /// </summary>
        public static DataTable getAllGroup()
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                // No parameters are needed, so the whole an_group table is returned, sorted by
                // group_name in the overload below.
                return getAllGroup(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getAllGroup", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }


        /// <summary>
        /// The type string is forwarded unchanged and becomes the doct_type filter in the overload
        /// below, so only categories of that one type come back.
        /// </summary>
        public static DataTable getDocCat(string type)
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                // The same connection is used for the single query; nothing is cached between
                // calls, so each call reflects the current table contents.
                return getDocCat(connection, type);
            }
            catch (Exception e)
            {
                throw new DBException("getDocCat", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }


        /// <summary>
        /// The integer job id is turned into a "PLC_" key by the overload below, so callers pass
        /// only the number, for example 42 rather than "PLC_42".
        /// </summary>
        public static DataTable getPLCJob(int idjob)
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getPLCJob(connection, idjob);
            }
            catch (Exception e)
            {
                throw new DBException("getDocCat", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }

        /// <summary>
        /// Returns every doc_general row whose type starts with the PLC prefix, across all jobs,
        /// newest id first.
        /// </summary>
        public static DataTable getPLCAllJob()
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getPLCAllJob(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getDocCat", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }

        public static DataTable getDocuments()
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getDocuments(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getDocuments", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }

        /// <summary>
        /// The type argument is passed through unchanged; any filtering on it happens in the
        /// connection overload.
        /// </summary>
        public static DataTable getGeneralDocuments(string type)
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getGeneralDocuments(connection, type);
            }
            catch (Exception e)
            {
                throw new DBException("getDocuments", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }


        /// <summary>
        /// Takes no input and returns whatever the connection overload selects, wrapped in the same
        /// open, call, close pattern.
        /// </summary>
        public static DataTable getDocGroup()
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getDocGroup(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getDocGroup", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }



        /// <summary>
        /// Restituisce tutte le chiavi del Cv
        /// </summary>
        public static DataTable getAllCvKeys()
        {
            // Returns the full set of CV keys; there is no filter, so the result size grows with
            // the table.
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAllCvKeys(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getAllCvKeys", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }


        /// <summary>
        /// Ottiene tutti i job attualmente nel prospectus ordinati per titolo ascendente
        /// </summary>
        public static DataTable getJobsProspectusForAssociates()
        {

            // Takes no filter; the ordering described in the summary is applied by the connection
            // overload, not here.
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getJobsProspectusForAssociates(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getJobsProspectusForAssociates", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Ottiene tutti i job attualmente nel prospectus ordinati per titolo ascendente
        /// </summary>
        public static DataTable getJobsProspectusForAssociatesFiltered(Dictionary<string, object> parameters)
        {

            // The parameters dictionary is handed over as is, so its keys must match what the
            // connection overload reads; this wrapper neither checks nor adds keys.
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getJobsProspectusForAssociatesFiltered(connection, parameters);
            }
            catch (Exception e)
            {
                throw new DBException("getJobsProspectusForAssociates", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Fornisce il preventivo rimanente assegnato all'utente
        /// </summary>
        public static decimal? getJobRemainingQuoteForUser(int job_id, int user_id)
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                // The lookup dictionary is built by Utils.getDictionaryForJobRemainingQuote from
                // the two ids inside the try, so a failure while building it is also reported as a
                // DBException.
                Dictionary<string, object> parameters = Utils.getDictionaryForJobRemainingQuote(job_id, user_id);
                // The nullable decimal from the overload is returned as is; this wrapper
                // substitutes no default when the value is null.
                return getJobRemainingQuoteForUser(connection, parameters);

            }
            catch (Exception e)
            {
                throw new DBException("getJobRemainingQuoteForUser", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Restituisce un Datatable con tutte le quote disponibili
        /// </summary>
        public static DataTable getJobQuote()
        {
            // Returns every quote row without filtering; an empty table means no quotes exist.
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getJobQuote(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getJobQuote", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }

        /// <summary>
        /// Restituisce il valore di una costante (valore di ritorno null se la costante non esiste)
        /// </summary>
        /// <param name="constant_name"></param>
        public static string getConstantValueByName(string constant_name)
        {
            // The constant name goes straight to the connection overload, and its string result,
            // null included, is passed back untouched.
            NpgsqlConnection connection = Utils.getConnection(true);


            try
            {
                return getConstantValueByName(connection, constant_name);
            }
            catch (Exception e)
            {
                throw new DBException("getConstantValueByName", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }


        /// <summary>
        /// Fornisce tutti gli utenti da allertare riguardo i job in scadenza di preventivo
        /// ed inserisce un nuovo record nella tabella trc_mail_alert
        /// </summary>
        public static DataTable getUsersToAlert()
        {

            // Unlike the other wrappers, this one needs a transaction because it writes rows while
            // reading; Utils.createTransaction hands back the connection and its transaction
            // together in one dictionary under the label given.
            Dictionary<string, object> conn_trans = Utils.createTransaction("getUsersToAlert");

            // The dictionary must hold these two keys with these types; both casts run before the
            // try, so they sit outside its rollback and close handling.
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                // The user query runs on the transaction's connection, and since a PostgreSQL
                // transaction spans the whole session, the read and the inserts below belong to
                // the same unit of work.
                DataTable data = getUsersToAlert(connection);
                // An empty result skips the loop entirely, so nothing is inserted, the empty
                // commit still runs and an empty table is returned.
                for (int i = 0; i < data.Rows.Count; i++)
                {                    
                    // Values go through ToString before Int32.Parse, so a value of 7 becomes "7"
                    // and then 7, while a DBNull becomes an empty string, makes Parse throw, and
                    // rolls back every insert done so far.
                    int job_id = Int32.Parse(data.Rows[i]["job_id"].ToString());                                        
                    int user_id = Int32.Parse(data.Rows[i]["usr_id"].ToString());

                   // A fresh alert id is drawn from the sequence before the insert so the same
                   // number can be stored in the new row and copied into the returned table;
                   // PostgreSQL does not hand sequence values back on rollback, so a failed run
                   // leaves gaps.
                   int alert_id = Convert.ToInt32(getNextval(connection, "trc_mail_alert_trcmail_id_seq"));
                   // One trc_mail_alert row is inserted per user and job pair, using the id just
                   // drawn, on the same connection so it stays inside the transaction.
                   InsertOperations.insert_MailAlert(connection, Utils.getDictionaryForMail(alert_id, job_id, user_id, 0));
                   // Writing the id back ties each returned row to its alert record, for example
                   // three rows get ids 101, 102 and 103; the table must already have a writable
                   // alert_id column, or this assignment throws and everything rolls back.
                   data.Rows[i]["alert_id"] = alert_id;

                }
                
                // The commit happens only after every row has its insert, so callers get either
                // all alert records or none.
                Utils.commitTransaction(transaction);

                // The returned table is the query result with each row's alert_id filled in by the
                // loop.
                return data;
            }
            catch (Exception e)
            {
                // Undoes every insert made in this call before the exception is rethrown with this
                // method's label.
                Utils.roolbackTransaction(transaction);
                // Raised after the rollback, so a caller that catches it can assume no alert rows
                // from this call remain.
                throw new DBException("getUsersToAlert", e.Message);
            }
            finally
            {
                // Closes the transaction's connection after commit or rollback, on both the
                // success and the failure path.
                Utils.closeConnection(connection);
            }



        }


        /// <summary>
        /// Restituisce un Bill spettante ad un utente
        /// </summary>
        /// <param name="bill_id"></param>
        public static DataTable getSaleBillVoiceByBillID(int bill_id)
        {
              NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                // The bill id is forwarded unchanged; the rows returned are those the connection
                // overload matches to that bill.
                return getSaleBillVoiceByBillID(connection, bill_id);
            }
            catch (Exception e)
            {
                throw new DBException("getSaleBillVoiceByBillID", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }
     

        /// <summary>
        /// Runs the connection overload to obtain the sale bill voice table shape; callers can fill
        /// the returned table themselves.
        /// </summary>
        public static DataTable getSaleBillVoiceEmptyDataTable()
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getSaleBillVoiceEmptyDataTable(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getSaleBillVoiceEmptyDataTable", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }
     

        /// <summary>
        /// Search criteria arrive as a dictionary and are passed through untouched, so key names
        /// are a contract with the connection overload.
        /// </summary>
        public static DataTable getAllSaleBill(Dictionary<string, object> parameters)
        {
                NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAllSaleBill(connection, parameters);
            }
            catch (Exception e)
            {
                throw new DBException("getAllSaleBill", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Returns a dictionary for a single bill rather than a DataTable; its keys come entirely
        /// from the connection overload.
        /// </summary>
        public static Dictionary<string, object> getSaleBillByID(int bill_id)
        {
             NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getSaleBillByID(connection, bill_id);
            }
            catch (Exception e)
            {
                throw new DBException("getSaleBillByID", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }


        /// <summary>
        /// The bill type selects which progressive number is read; the string result is returned
        /// without formatting here.
        /// </summary>
        public static string getBillProgressiveNumber(string bill_type)
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getBillProgressiveNumber(connection, bill_type);
            }
            catch (Exception e)
            {
                throw new DBException("getBillProgressiveNumber", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }


        /// <summary>
        /// Returns a Job object built by the connection overload for the given id.
        /// </summary>
        public static Job getJobByID(int job_id)
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getJobByID(connection, job_id);
            }
            catch (Exception e)
            {
                throw new DBException("getJobByID", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }


        /// <summary>
        /// Like getJobByID but driven by a parameter dictionary, which is passed through unchanged.
        /// </summary>
        public static Job getJobByIDFiltered(Dictionary<string, object> parameters)
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getJobByIDFiltered(connection, parameters);
            }
            catch (Exception e)
            {
                throw new DBException("getJobByID", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }


       


        /// <summary>
        /// Supplier bills for a job are selected by the dictionary's criteria; this wrapper adds
        /// only connection handling.
        /// </summary>
        public static DataTable getJobSupplierBill(Dictionary<string, object> parameters)
        {
             NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getJobSupplierBill(connection, parameters);
            }
            catch (Exception e)
            {
                throw new DBException("getJobSupplierBill", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }

        

        /// <summary>
        /// Returns all bank accounts with no filter.
        /// </summary>
        public static DataTable getAllBankAccount()
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAllBankAccount(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getAllBankAccount", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }


        }

        /// <summary>
        /// getAllCompanies
        /// </summary>
        public static DataTable getAllCompanies()
        {
            // Returns all companies with no filter.
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAllCompanies(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getAllCompanies", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }


        }

        /// <summary>
        /// Restituisce datatable con tutti i clienti
        /// </summary>
        /// <returns>datatable</returns>
        public static DataTable getAllCustomers()
        {
            // Returns every customer row; compare getCustomersAsLut, which the connection
            // overloads shape for lookup use.
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAllCustomers(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getAllCustomers", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }


        /// <summary>
        /// Restituisce il record del cliente
        /// </summary>
        /// <param name="cust_id"></param>
        public static DataTable getCustomer(int cust_id)
        {
            // Despite returning a DataTable, this asks for a single customer id, so the table
            // normally holds that customer's rows only.
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getCustomer(connection, cust_id);
            }
            catch (Exception e)
            {
                throw new DBException("getAllCustomers", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }


        /// <summary>
        /// Restituisce datatable con tutti i clienti
        /// </summary>
        /// <returns>datatable</returns>
        public static DataTable getCustomersAsLut()
        {
            // Returns customers in the shape produced by the lookup-table overload.
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getCustomersAsLut(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getCustomersAsLut", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }



        /// <summary>
        /// Returns all payment due entries with no filter.
        /// </summary>
        public static DataTable getAllPayDue()
        {
             NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAllPayDue(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getAllPayDue", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Returns all payment modes with no filter.
        /// </summary>
        public static DataTable getAllPaymentMode()
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAllPaymentMode(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getAllPaymentMode", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }


        /// <summary>
        /// Returns the base role resources as selected by the connection overload.
        /// </summary>
        public static DataTable getRoleBaseResource()
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getRoleBaseResource(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getRoleBaseResource", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }


        /// <summary>
        /// The role id is forwarded unchanged and restricts the result to that role's resources.
        /// </summary>
        public static DataTable getRoleResourcesByRoleID(int role_id)
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getRoleResourcesByRoleID(connection, role_id);
            }
            catch (Exception e)
            {
                throw new DBException("getRoleResourcesByRoleID", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }


        /// <summary>
        /// Returns resources for all roles, unlike getRoleResourcesByRoleID which limits to one.
        /// </summary>
        public static DataTable getAllRoleResources()
        {
           NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAllRoleResources(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getAllRoleResources", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }



        /// <summary>
        /// Restituisce tutte le username con i relativi ruoli assegnati
        /// </summary>
        public static DataTable getRolesAsLut()
        {
            // Returns the roles in the shape produced by the lookup-table overload.
            NpgsqlConnection connection = Utils.getConnection(true);


            try
            {
                return getRolesAsLut(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getRolesAsLut", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }
    


        /// <summary>
        /// Returns all suppliers with no filter.
        /// </summary>
        public static DataTable getAllSuppliers()
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAllSuppliers(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getAllSuppliers", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }


        /// <summary>
        /// Returns all VAT rows with no filter.
        /// </summary>
        public static DataTable getAllVAT()
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAllVAT(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getAllVAT", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }
        

        /// <summary>
        /// Returns an ArrayList rather than a DataTable; its element type is decided by the
        /// connection overload.
        /// </summary>
        public static ArrayList getAgendaAuto()
        {
           NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAgendaAuto(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getAgendaAuto", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// The parameter dictionary, passed through unchanged, decides which user's agenda entries
        /// are returned as an ArrayList.
        /// </summary>
        public static ArrayList getAgendaByUserID(Dictionary<string, object> parameters)
        {
             NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAgendaByUserID(connection, parameters);
            }
            catch (Exception e)
            {
                throw new DBException("getAgendaByUserID", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }


        /// <summary>
        /// Returns the agenda types with no filter.
        /// </summary>
        public static DataTable getAgendaTypes()
        {
             NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAgendaTypes(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getAgendaTypes", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }


        


        /// <summary>
        /// Returns every constant row; getConstantValueByName reads a single value instead.
        /// </summary>
        public static DataTable getAllConstants()
        {
             NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAllConstants(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getAllConstants", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }


        /// <summary>
        /// The result is the overload's bool unchanged; the dictionary's keys must match what that
        /// overload reads.
        /// </summary>
        public static bool existsLogin(Dictionary<string, object> parameters)
        {

            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return existsLogin(connection, parameters);
            }
            catch (Exception e)
            {
                throw new DBException("existsLogin", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }

        public static User getUserByCredentials(string login, string password)
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                // The credential dictionary is built by getDictionaryForUserCredentials inside the
                // try, so a failure while building it also becomes a DBException.
                Dictionary<string, object> parameters = getDictionaryForUserCredentials(login, password);
                // The User object, or whatever the overload returns when no match exists, is
                // passed back unchanged.
                return getUserByCredentials(connection, parameters); 
            }
            catch (Exception e)
            {
                throw new DBException("getUserByCredentials", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Restituisce true se le credenziali dell'utente sono valide
        /// </summary>
        /// <param name="login"></param>
        /// <param name="password"></param>
        public static bool isValidCredentials(string login, string password)
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                // A new dictionary is built on every call, so the two Add calls cannot hit a
                // duplicate key.
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("login", login);
                // The dictionary holds the result of Utils.getMD5 rather than the raw password, so
                // the connection overload compares against that digest.
                parameters.Add("password", Utils.getMD5(password));
                // The bool from the connection overload is returned unchanged.
                return isValidCredentials(connection, parameters);
            }
            catch (Exception e)
            {
                throw new DBException("isValidCredentials", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        

        /// <summary>
        /// Returns every user row with no filter.
        /// </summary>
        public static DataTable getAllUsers()
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {               
                 return getAllUsers(connection); 
            }
            catch (Exception e)
            {
                throw new DBException("getAllUsers", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

          
        }

        /// <summary>
        /// The user id is forwarded unchanged; the table holds that user's rows as selected by the
        /// connection overload.
        /// </summary>
        public static DataTable getUser(int usr_id)
        {
               NpgsqlConnection connection = Utils.getConnection(true);

            try
            {               
                 return getUser(connection, usr_id); 
            }
            catch (Exception e)
            {
                throw new DBException("getUser", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

          
        }

        /// <summary>
        /// Returns all procurer rates with no filter.
        /// </summary>
        public static DataTable getAllProcurerRates() {


            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {               
                 return getAllProcurerRates(connection); 
            }
            catch (Exception e)
            {
                throw new DBException("getAllProcurerRates", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        
        }

        /// <summary>
        /// The check query's rows are read only for their count; true means no row matched and the
        /// record may be inserted.
        /// </summary>
        public static bool checkIfCanInsert(Dictionary<string, object> rec)
        {
           
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                // Any row the connection overload returns counts as a conflicting record.
                DataTable data = checkIfCanInsert(connection, rec);

                // One or more matching rows give false, for example a single match returns false;
                // zero rows fall through to true.
                if (data.Rows.Count > 0)
                {
                    return false;
                }
                // Reached only when the check query found nothing.
                return true ;
            }
            catch (Exception e)
            {
                throw new DBException("getUsersLocked", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }


        /// <summary>
        /// Same rule as checkIfCanInsert, but it runs the duplication check query: any row found
        /// means the insert must not happen.
        /// </summary>
        public static bool checkIfCanInsertForDupli(Dictionary<string, object> rec)
        {

            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                // As above, only the row count matters; column values are not inspected.
                DataTable data = checkIfCanInsertForDupli(connection, rec);

                if (data.Rows.Count > 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                throw new DBException("getUsersLocked", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }


        /// <summary>
        /// Returns the locked users as selected by the connection overload.
        /// </summary>
        public static DataTable getUsersLocked()
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getUsersLocked(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getUsersLocked", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Returns all charge reasons with no filter.
        /// </summary>
        public static DataTable getAllChargeReason()
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAllChargeReason(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getAllChargeReason", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }



        /// <summary>
        /// getAllUserCost
        /// </summary>
        public static DataTable getAllUserCost()
        {
            // Returns all user cost rows with no filter.
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAllUserCost(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getAllUserCost", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Ottiene un datatable con tutte le automazioni inserite
        /// </summary>
        public static DataTable getAllAuto()
        {
           // Returns every automation row; getAutoCharge narrows the same data by search
           // parameters.
           NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAllAuto(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getAllAuto", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Restituisce un datatable con tutte le automazioni inserite
        /// in base ai parametri di ricerca passati
        /// </summary>
        /// <param name="parameters"></param>
        public static DataTable getAutoCharge(Dictionary<string, object> parameters)
        {
            // The search dictionary is passed through unchanged; empty or missing keys are
            // handled, if at all, by the connection overload.
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAutoCharge(connection, parameters);
            }
            catch (Exception e)
            {
                throw new DBException("getAutoCharge", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }
      
        /// <summary>
        /// Restituisce la codifica alfabetica di una lingua in 
        /// funzione del suo ID
        /// </summary>
        /// <param name="language_id"></param>
        public static string getLanguageCodeByID(int language_id)
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                // The string code for the given language id comes back unchanged from the
                // connection overload.
                return getLanguageCodeByID(connection, language_id);
            }
            catch (Exception e)
            {
                throw new DBException("getLanguageCodeByID", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Restituisce un datatable con tutte le labels in funzione della 
        /// lingua passata come parametro
        /// </summary>
        /// <param name="language"></param>
        public static DataTable getAllPhraseByLanguage(long language)
        {
            // The language is a long here, unlike the int id used by getLanguageCodeByID, and is
            // forwarded unchanged to select that language's labels.
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getAllPhraseByLanguage(connection, language);
            }
            catch (Exception e)
            {
                throw new DBException("getAllPhraseByLanguage", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

          
        }


        /// <summary>
        /// Returns one phrase string chosen by the dictionary's keys, passed through unchanged.
        /// </summary>
        public static string getPhrase(Dictionary<string, object> param)
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getPhrase(connection, param);
            }
            catch (Exception e)
            {
                throw new DBException("getPhrase", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }


        /// <summary>
        /// Returns one translated value chosen by the dictionary's keys, passed through unchanged.
        /// </summary>
        public static string getTranslationValue(Dictionary<string, object> param)
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getTranslationValue(connection, param);
            }
            catch (Exception e)
            {
                throw new DBException("getTranslationValue", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }

        }
        

    

    

        



        /// <summary>
        /// Restituisce un Datatable con tutti i lavoratori per il menu dropdown del lavoratore
        /// </summary>
        public static DataTable getLutUserWorker()
        {
            // Returns the worker list used to fill the worker dropdown, as selected by the
            // connection overload.
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getLutUserWorker(connection);
            }
            catch (Exception e)
            {
                throw new DBException("getLutUserWorker", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }


        }




       

       


        /// <summary>
        /// Restituisce un datatable con tutti i job in base ai parametri di ricerca
        /// </summary>
        /// <param name="parameters"></param>
        public static DataTable getJobList(Dictionary<string, object> parameters) 
        {
            // Search criteria are passed through unchanged; the connection overload decides which
            // keys filter the job list.
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getJobList(connection, parameters);
            }
            catch (Exception e)
            {
                throw new DBException("getJobList", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Restituisce un datatable con tutti i candidati per un job selezionato, in base ai parametri di ricerca
        /// </summary>
        /// <param name="parameters"></param>
        public static DataTable getUserListForJob(Dictionary<string, object> parameters)  
        {
            // Candidates for the chosen job are selected by the dictionary's criteria, which this
            // wrapper does not inspect.
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getUserListForJob(connection, parameters);
            }
            catch (Exception e)
            {
                throw new DBException("getUserListForJob", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }
        
        /// <summary>
        /// Restituisce un datatable con tutti gli utenti per un job 
        /// </summary>
        /// <param name="parameters"></param>
        public static DataTable getJobUserList(Dictionary<string, object> parameters)
        {
             // The dictionary must carry whatever the connection overload reads, such as job_id
             // and only_associate, as getJobDetailsById supplies.
             NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getJobUserList(connection,parameters);
            }
            catch (Exception e)
            {
                throw new DBException("getJobUserList", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Builds one dictionary describing a job by running four queries on a single connection:
        /// the job record, its associates, its workers and its CV keys, all closed together at the
        /// end.
        /// </summary>
        public static Dictionary<string, object> getJobDetailsById(int job_id)
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                // The job dictionary is extended in place, so it must not already contain the keys
                // associate, worker or job_cv_keys, or Dictionary.Add throws and the whole call
                // fails as a DBException.
                Dictionary<string, object> job_details = getJobById(connection, job_id);
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                // One parameter dictionary is reused for all three follow-up queries, with job_id
                // fixed and only_associate switched between calls.
                parameters.Add("job_id", job_id);
                parameters.Add("only_associate", true);
                // With only_associate set to true, the user list is stored under "associate".
                job_details.Add("associate", getJobUserList(connection, parameters));
                // Changing the flag in the shared dictionary affects every later call, so both the
                // worker list and the CV keys query receive only_associate set to false.
                parameters["only_associate"] = false;
                // The same query with the flag off is stored under "worker"; the call order
                // matters because the flag was changed just above.
                job_details.Add("worker", getJobUserList(connection, parameters));
                // The CV keys query receives the same dictionary, so it sees job_id and
                // only_associate set to false.
                job_details.Add("job_cv_keys", getJobCvKeysList(connection, parameters));
                return job_details;
            }
            catch (Exception e)
            {
                // A failure in any of the four queries discards the partly built dictionary and
                // reports the whole call as failed.
                throw new DBException("getJobDetailsById", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }


        }



        /// <summary>
        /// Restituisce un datatable con tutti i costi addedibiti ad uno, o a più jobs
        /// </summary>
        /// <param name="parameters"></param>
        public static DataTable getJobCharge(Dictionary<string, object> parameters) 
        {
             NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getJobCharge(connection, parameters);
            }
            catch (Exception e)
            {
                throw new DBException("getJobCharge", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }


        /// <summary>
        /// Restituisce un datatable con le ore addebitate ad uno o più jobs
        /// </summary>
        /// <param name="parameters"></param>
        public static DataTable getJobHours(Dictionary<string, object> parameters)
        {
            NpgsqlConnection connection = Utils.getConnection(true);

            try
            {
                return getJobHours(connection, parameters);
            }
            catch (Exception e)
            {
                throw new DBException("getJobHours", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }


        /// <summary>
        /// Expects an open or openable connection owned by the caller; this method never closes it.
        /// </summary>
        internal static DataTable getAllGroup(NpgsqlConnection connection)
        {
            // The query has no parameters and sorts by group_name, so the groups come back in name
            // order; an empty an_group gives a table with no rows rather than null.
            string query = @"SELECT group_name,
                                    group_id 
                             FROM an_group ORDER BY group_name ";

            // Disposing the adapter does not close the connection, which stays with the caller and
            // is closed by the wrapper's finally block.
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable data = new DataTable();
                // Fill loads the full result into memory at once; as a DbDataAdapter it also opens
                // a closed connection itself and puts it back to closed afterward.
                adapter.Fill(data);
                return data;
            }
        }


        /// <summary>
        /// Returns document categories of one doct_type, each paired with its group when it has
        /// one.
        /// </summary>
        internal static DataTable getDocCat(NpgsqlConnection connection, string type)
        {
            // Utils.setQueryParameters puts the type into the #value# placeholder before the text
            // is sent; the LEFT JOIN keeps categories with no group, and because || with NULL
            // yields NULL in PostgreSQL, such rows get a null label, while a category Invoice in
            // group Admin gets "Invoice [Admin]".
            string query = Utils.setQueryParameters(@"SELECT doct_id, doct_group,
                                    doct_name, docg_id, docg_name, doct_name ||  ' [' || docg_name || ']'  as label, doct_type
                             FROM doc_category LEFT JOIN doc_group ON doct_group = docg_id WHERE doct_type = #value# ORDER BY doct_name  ", type);

            // The adapter runs on the caller's connection, so this query can share a connection
            // with other overloads.
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable data = new DataTable();
                adapter.Fill(data);
                return data;
            }
        }


        /// <summary>
        /// Reads the doc_general entries stored for one job under a type key derived from the job
        /// id.
        /// </summary>
        internal static DataTable getPLCJob(NpgsqlConnection connection, int job)
        {
            // The key is the prefix plus the decimal job id, for example job 42 gives "PLC_42" and
            // -5 gives "PLC_-5".
            string type = "PLC_" + job;
            // An exact match on docg_type, sorted by docg_id descending, so the newest entry for
            // that job comes first.
            string query = Utils.setQueryParameters(@" SELECT docg_id, docg_content, docg_type
                             FROM doc_general WHERE docg_type = #value# ORDER BY docg_id desc  ", type);

            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable data = new DataTable();
                adapter.Fill(data);
                return data;
            }
        }


        /// <summary>
        /// Reads the PLC entries of all jobs at once, newest id first, with no parameter
        /// substitution.
        /// </summary>
        internal static DataTable getPLCAllJob(NpgsqlConnection connection)
        {
            // In LIKE an underscore matches any single character, so 'PLC_%' matches any type of
            // PLC followed by at least one more character, which covers every "PLC_" plus id key
            // built by getPLCJob.
            string query = @" SELECT docg_id, docg_content, docg_type
                             FROM doc_general WHERE docg_type  LIKE 'PLC_%' ORDER BY docg_id desc  ";

            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(query, connection))
            {
                DataTable data = new DataTable();
                adapter.Fill(data);
                return data;
            }
        }

    }
}
