/*
 * Gives the screens one static gateway to the CydaBex data layer. Most methods forward their
 * arguments to SelectOperations, InsertOperations, UpdateOperations or DeleteOperations, and most
 * pass any failure to UtilsMisc.manageException before turning it into a return value. Lookup
 * loaders such as getVat, getBank or getUsers store their result in a shared static field. The
 * other readers hand back a DataTable, dictionary or object, or null on failure. Most savers
 * choose insert or update from isNew and show phrases[13] on a DBException, while most deleters
 * show phrases[38]. Both kinds return true or false. Because those error paths index phrases, set
 * lang and call getPhrases before any save or delete can fail.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using CydaBex.Operations.Category.Select;
using CydaBex.Operations.Category.Insert;
using CydaBex.Operations.Category.Update;
using CydaBex.Operations.Category.Delete;

using CydaBex.Struct.UserInfo;

using CydaBex.Exceptions;
using System.Data;
using CydaBex.Struct.Translator;
using CydaBex.Struct.Alert;

namespace melnorel
{
    /// <summary>
    /// Every member is static, so all screens read and replace the same cached tables, the same
    /// logged-in user and the same phrase set. Calling a loader again simply swaps the field for
    /// the newly returned table, and any screen still holding the old reference keeps the old data.
    /// </summary>
    class Utils
    {
        #region components member
        /// <summary>
        /// Phrase texts for the current language, keyed by phrase number and filled by getPhrases.
        /// The save and delete error paths read keys 13 and 38 from it inside their catch blocks.
        /// Until a load succeeds it is null, and an error path that reads it then throws instead of
        /// reporting.
        /// </summary>
        public static Dictionary<long, String> phrases = null;
        /// <summary>
        /// Replaced by a new Translator on every getPhrases call, even when the phrase query that
        /// follows then fails.
        /// </summary>
        public static Translator trans = null;
        /// <summary>
        /// Language number sent, cast to long, to getAllPhraseByLanguage. Changing it does not
        /// reload anything by itself, so call getPhrases again afterwards or phrases stays in the
        /// previous language.
        /// </summary>
        public static int lang = 0;
        /// <summary>
        /// Set by getUserInfo from a login and password pair. When that lookup throws, it keeps
        /// whatever it held before, which may be the user of an earlier successful lookup or null.
        /// </summary>
        public static CydaBex.Struct.UserInfo.User user;
        /// <summary>
        /// Filled by getCompanies. A failed query leaves the previous table, or null, in place.
        /// </summary>
        public static System.Data.DataTable companies = null;
        #endregion

        /// <summary>
        /// Phrase numbers by name, as some screens read them; each is the number the other
        /// screens read for the same text.
        /// </summary>
        public enum FR
        {
            /// <summary>
            /// The values are the keys of phrases. Because phrases is keyed by long, a member needs
            /// an explicit cast to index it, for example phrases[(long)FR.SAVE] reads key 31.
            /// </summary>
            SUP_NAME = 3, SUP_ADDRESS = 4, SUP_CITY = 5, SUP_CAP = 6, SUP_VAT = 7, SUP_PHONE = 8, SUP_EMAIL = 9, SUP_FAX = 10,
            SUPPLIER = 17, SAVE = 31, UNDO = 32, MSG_DELETE = 36, MSG_SELECT_RECORD_TO_DELETE = 37, LBL_DETAILS = 39
        }

        /// <summary>
        /// Phrase numbers by name, as FR. MOBIL, CODE, ISCOMPANY and VALUE have no counterpart on
        /// the other screens and take the next free numbers.
        /// </summary>
        public enum Phr
        {
            /// <summary>
            /// Members are plain int values, so phrases[(long)Phr.NAME] reads key 41. A number that
            /// the loaded language does not contain makes the Dictionary indexer throw
            /// KeyNotFoundException rather than return null.
            /// </summary>
            CITY = 5, VATNUMBER = 7, PHONE = 8, EMAIL = 9, SAVE = 31, UNDO = 32, DELETETHEITEM = 36, NOITEMSELECTED = 37,
            CARDDETAIL = 39, NAME = 41, DESCRIPTION = 310, SURNAME = 316, CUSTOMERS = 404,
            MOBIL = 470, CODE = 471, ISCOMPANY = 472, VALUE = 473
        }

        /// <summary>
        /// Builds a fresh Translator and replaces phrases with the whole set for lang in one call.
        /// On any exception the error goes to manageException and phrases keeps its previous value,
        /// which is null if no load has ever succeeded.
        /// </summary>
        public static void getPhrases()
        {
            try
            {
                trans = new Translator();
                phrases = trans.getAllPhraseByLanguage((long)lang);
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
            }
        }


        #region admin member

        /// <summary>
        /// These admin tables start as null and no method in Utils loads them. Whatever code
        /// assigns them decides what they hold and when they are refreshed.
        /// </summary>
        public static System.Data.DataTable fal = null;
        public static System.Data.DataTable sites = null;
        public static System.Data.DataTable template_physics = null;
        public static System.Data.DataTable template_budget = null;
        public static System.Data.DataTable um = null;
        public static System.Data.DataTable resource = null;
        public static ArrayList suppliersArr = null;
        #endregion

        #region fal components member
        /// <summary>
        /// Filled by getSuppliers. The other tables in this group start as null and have no loader
        /// in Utils.
        /// </summary>
        public static System.Data.DataTable suppliers = null;
        public static System.Data.DataTable questions = null;
        public static System.Data.DataTable activities = null;
        public static System.Data.DataTable physics = null;
        public static System.Data.DataTable templateQuestions = null;
        public static System.Data.DataTable lutQuestions = null;
        public static System.Data.DataTable physicsTemplate = null;
        public static System.Data.DataTable siteBudgetResponse = null;
        public static System.Data.DataTable scheduleCategory = null;
        /// <summary>
        /// Filled by getSchedule with the ArrayList that getAgendaByUserID returns. It is replaced
        /// whole on each successful call and left as it was when the call fails.
        /// </summary>
        public static ArrayList schedule = null;
        #endregion

        #region schedule components member
        /// <summary>
        /// Filled by getScheduleAuto and kept unchanged when that query throws a DBException.
        /// </summary>
        public static ArrayList scheduleAuto = null;
        #endregion

        #region fal components member
        public static System.Data.DataTable falExtended = null;
        #endregion

        #region timesheet components member
        public static System.Data.DataTable phase = null;
        public static System.Data.DataTable activityList = null;
        public static System.Data.DataTable job = null;
        #endregion

        #region utility components member
        /// <summary>
        /// Filled by getUsers. getUsersList runs the same getAllUsers query but returns the table
        /// without touching this field.
        /// </summary>
        public static System.Data.DataTable users = null;
        /// <summary>
        /// Filled by getRoles with the lookup form of the roles from getRolesAsLut.
        /// </summary>
        public static System.Data.DataTable role = null;
        #endregion


        #region invoice
        /// <summary>
        /// Filled by getVat. saveVat and deleteVat do not touch it, so after either one call getVat
        /// again for the field to show the change.
        /// </summary>
        public static System.Data.DataTable vat = null;
        public static System.Data.DataTable templateSal = null;
        /// <summary>
        /// Filled by getBank. saveBank and deleteBank leave it as it was until getBank runs again.
        /// </summary>
        public static System.Data.DataTable bank = null;
        /// <summary>
        /// Filled by getPayMode. savePayMode and deletePayMode do not refresh it.
        /// </summary>
        public static System.Data.DataTable paymode = null;
        /// <summary>
        /// Filled by getPayDue. saveAnPayDue and deletePayDue leave the cached table unchanged.
        /// </summary>
        public static System.Data.DataTable paydue = null;
        /// <summary>
        /// Filled by getCvKeys. saveCvKeys and deleteCvKeys do not reload it.
        /// </summary>
        public static System.Data.DataTable cv_keys = null;
        public static ArrayList suppliersResource = null;
        public static System.Data.DataTable physicType = null;
        #endregion


        #region jobs components member

        
        /// <summary>
        /// ottiene tutti i livelli di pagamento
        /// </summary>
        public static void getPayDue()
        {
            // The result arrives only through the paydue field. On any exception the field keeps
            // its earlier table, or null, and the error is passed to manageException, so readers
            // of paydue cannot tell a failed refresh from a successful one.
            try
            {
                paydue = SelectOperations.getAllPayDue();
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
            }
        }


        /// <summary>
        /// verifica se si puo inserire una categoria di costo
        /// </summary>
        /// <param name="rec">elenco dei campi della nuova categoria</param>
        /// <returns>true se va bene o accade un errore, false se è una doppiogna</returns>
        public static bool checkIfCanInsert(Dictionary<string, object> rec)
        {
            // Catches every exception type, not only DBException, so no failure of the check ever
            // reaches the caller. After reporting it, the caller sees true and goes on as if the
            // record were not a duplicate.
            try
            {
                return SelectOperations.checkIfCanInsert(rec);            
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
                return true;
            }
        }


        /// <summary>
        /// verifica se si puo inserire una categoria di costo per aggiornamento
        /// </summary>
        /// <param name="rec">elenco dei campi della nuova categoria</param>
        /// <returns>true se va bene o accade un errore, false se è una doppiogna</returns>
        public static bool checkIfCanInsertForDupli(Dictionary<string, object> rec)
        {
            // Same shape as checkIfCanInsert but asks checkIfCanInsertForDupli, which is meant for
            // a record being updated. Every exception is again reported and turned into true.
            try
            {
                return SelectOperations.checkIfCanInsertForDupli(rec);
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
                return true;
            }
        }

        /// <summary>
        /// ottiene gli utenti bloccati
        /// </summary>
        /// <returns>tabella</returns>
        public static System.Data.DataTable getUsersLocked()
        {
            // Any exception is reported and null is returned instead of a table, so a caller has
            // to test for null before binding or iterating.
            try
            {
                return SelectOperations.getUsersLocked();
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }


        /// <summary>
        /// idjob is forwarded unchanged to getPLCJob. Any exception type is reported and null comes
        /// back in place of the table.
        /// </summary>
        public static System.Data.DataTable getPLCJob(int idjob)
        {
            try
            {
                return SelectOperations.getPLCJob(idjob);
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }

        /// <summary>
        /// metodo che sblocca l'utente
        /// </summary>
        /// <param name="rec">utente da sbloccare</param>
        public static void unlockUser(Dictionary<string, object> rec)
        {
            // The unlock is carried out by UpdateOperations.update_MailAlert with the given
            // record. Nothing is returned, so the only sign of a failure is the manageException
            // call.
            try
            {
                UpdateOperations.update_MailAlert(rec);
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
            }
        }

        #endregion

        #region charge reason member
        /// <summary>
        /// ottiene gli addebiti
        /// </summary>
        /// <returns>tabella</returns>
        public static System.Data.DataTable getChargeReason()
        {
            // Catches all exception types. null means the query failed, not that there are no
            // charge reasons.
            try
            {
                return SelectOperations.getAllChargeReason();
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }
        #endregion

        #region auto member

        /// <summary>
        /// ottiene tutti gli automezzi
        /// </summary>
        /// <returns>tabbella gli automezzi</returns>
        public static System.Data.DataTable getAuto()
        {
            // null signals a failed query. An empty result would arrive as whatever table
            // getAllAuto returns.
            try
            {
                return SelectOperations.getAllAuto();
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }

        #endregion


        #region User Cost member


        /// <summary>
        /// ottiene tutti i costi utenti
        /// </summary>
        /// <returns>tabbella i costi utenti</returns>
        public static System.Data.DataTable getUserCost()
        {
            // Catches every exception, reports it and returns null, which callers must tell apart
            // from a table with no rows.
            try
            {
                return SelectOperations.getAllUserCost();
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }

        #endregion

        #region customer
        public static void getBank()
        {
            // bank is replaced only when getAllBankAccount returns. An exception leaves the
            // previous table in place and goes to manageException.
            try
            {
                bank = SelectOperations.getAllBankAccount();
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
            }
        }

        /// <summary>
        /// ottiene tutti i fornitori
        /// </summary>
        public static void getSuppliers()
        {
            // suppliers keeps its old table when getAllSuppliers throws, because the assignment
            // never happens.
            try
            {
                suppliers = SelectOperations.getAllSuppliers();
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
            }
        }

        /// <summary>
        /// recupera tutte le aziende clienti
        /// </summary>
        /// <returns>tabella clienti</returns>
        public static System.Data.DataTable getCustomers()
        {
            // Any exception type is caught, so callers receive either the table from
            // getAllCustomers or null.
            try
            {
                return SelectOperations.getAllCustomers();
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }

        /// <summary>
        /// metodo per ottenere un cliente
        /// </summary>
        /// <param name="cust_id">business_client_id</param>
        /// <returns>ele stesso cliente</returns>
        public static System.Data.DataTable getCustomer(int cust_id)
        {
            // cust_id goes straight to getCustomer. The result is a DataTable rather than a single
            // record, or null after any exception.
            try
            {
                return SelectOperations.getCustomer(cust_id);
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }

        /// <summary>
        /// metodo per ottenere tutti i clienti solo chiave valore
        /// </summary>
        /// <returns>tabella clienti tutti in vista ridotta</returns>
        public static System.Data.DataTable getCustomersSimply()
        {
            // Reads the lookup form of the customers from getCustomersAsLut. Failures of any type
            // come back as null.
            try
            {
                return SelectOperations.getCustomersAsLut();
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }

        
        #endregion

        #region utilities

        /// <summary>
        /// dati credenziali recupera utente 
        /// </summary>
        /// <param name="login">login</param>
        /// <param name="password">password</param>
        public static void getUserInfo(String login, String password)
        {
            // Only DBException is caught here, so any other exception from the lookup reaches the
            // caller. In either failure case user keeps whatever it held before, possibly the user
            // of an earlier login.
            try
            {
                
                user = SelectOperations.getUserByCredentials(login, password);
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);        
            }
        }

        /// <summary>
        /// ottiene i ruoli
        /// </summary>
        public static void getRoles()
        {
            // Catches every exception type. role is left unchanged when getRolesAsLut fails.
            try
            {
                role = SelectOperations.getRolesAsLut();
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
            }
        }

        #endregion

        #region company

        /// <summary>
        /// ottiene tutte le aziende
        /// </summary>
        public static void getCompanies()
        {
            try
            {
                // Only DBException is handled. Other exception types propagate to the caller, and
                // in every failure case companies keeps its previous value.
                companies = SelectOperations.getAllCompanies();
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
            }
        }
        #endregion

        #region group

        /// <summary>
        /// metodo che ottiene per id dettaglio il gruppo dell'utente
        /// </summary>
        /// <param name="group_id">id del gruppo</param>
        /// <returns>dictionary</returns>
        public static Dictionary<String,Object> getGroupById(int group_id)
        {
            try
            {
                // Returns the group as a field dictionary built by getGroupDetails, or null after
                // a DBException. Other exception types are not caught.
                return SelectOperations.getGroupDetails(group_id);
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }

        #endregion

        #region schedule
        #region utilites

        /// <summary>
        /// ottiete le categorie di pianificazione
        /// </summary>
        public static void getScheduleCategory()
        {
            try
            {
                // scheduleCategory is replaced with the agenda types. A DBException leaves the old
                // table and is passed to manageException.
                scheduleCategory = SelectOperations.getAgendaTypes();
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
            }
        }

        /// <summary>
        /// The whole param dictionary is forwarded to getAgendaByUserID. Its ArrayList result
        /// replaces schedule only when the call returns normally, and only a DBException is caught.
        /// </summary>
        public static void getSchedule(Dictionary<String,Object> param)
        {
            try
            {
                schedule = SelectOperations.getAgendaByUserID(param);
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
            }
        }

        /// <summary>
        /// scheduleAuto is overwritten only on success. A DBException leaves the previous list, and
        /// any other exception reaches the caller.
        /// </summary>
        public static void getScheduleAuto()
        {
            try
            {
                scheduleAuto = SelectOperations.getAgendaAuto();
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
            }
        }
        #endregion
        #endregion

        #region user

        /// <summary>
        /// ottenere tutti gli utenti
        /// </summary>
        public static void getUsers()
        {
            // users is replaced on success. A DBException is reported and leaves the previous
            // table.
            try
            {
                users = SelectOperations.getAllUsers();
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
            }
        }

        /// <summary>
        /// ottiene un utente
        /// </summary>
        /// <param name="user_id">business_user_info_id</param>
        public static System.Data.DataTable getUser(int user_id)
        {
            // user_id is forwarded to getUser, which returns a DataTable. null is returned after a
            // DBException.
            try
            {
                return SelectOperations.getUser(user_id);
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }
        
        /// <summary>
        /// ottiene la tabella di utenti in vista ridotta
        /// </summary>
        public static System.Data.DataTable getUsersList()
        {
            // Runs the same getAllUsers query as getUsers but hands the table back instead of
            // storing it in users, so the shared field is not refreshed by this call.
            try
            {
                return SelectOperations.getAllUsers();
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }

        #endregion

        #region constant

        /// <summary>
        /// ottiene la tabella delle costanti utilizzatein riepilogo
        /// </summary>
        public static System.Data.DataTable getConstant()
        {
            // Returns the table from getAllConstants, or null after a DBException. Other
            // exceptions propagate.
            try
            {
                return SelectOperations.getAllConstants();
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }
        #endregion




        #region joblist member

        /// <summary>
        /// rec is passed whole to getJobList as its filter set. A DBException yields null.
        /// </summary>
        public static System.Data.DataTable getJob(Dictionary<String,Object> rec)
        {
            try
            {
                return SelectOperations.getJobList(rec);
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }
        #endregion

        #region Job Quote

        /// <summary>
        /// Takes no arguments and returns getJobQuote's table, or null when a DBException is
        /// caught.
        /// </summary>
        public static System.Data.DataTable getJobQuote()
        {
            try
            {
                return SelectOperations.getJobQuote();
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }
        #endregion
        #region group

        /// <summary>
        /// recupera tutti i dettagli gruppi
        /// </summary>
        /// <returns>tabella gruppi</returns>
		public static System.Data.DataTable getGroups()
        {
            // null after a DBException. Other exception types are not caught and reach the caller.
            try
            {
                return SelectOperations.getAllGroup();
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }
        #endregion

        #region job plc member


        public static System.Data.DataTable getPLCAllJob()
        {
            try
            {
               // Returns every row from getPLCAllJob, unlike getPLCJob which asks for one job id.
               // null is returned on a DBException.
               return SelectOperations.getPLCAllJob();
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }
        #endregion


        #region plc doc

        public static System.Data.DataTable getDocCat(String type)
        {
            // type is forwarded as it is to getDocCat. A DBException turns into a null result.
            try
            {
                return SelectOperations.getDocCat(type);
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }

        public static System.Data.DataTable getDocuments()
        {
            // Returns the getDocuments table, or null after a DBException.
            try
            {
                return SelectOperations.getDocuments();
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }


        /// <summary>
        /// 29/07/2011
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static System.Data.DataTable getGeneralDocuments(String type)
        {
            // type goes unchanged to getGeneralDocuments, and a DBException yields null.
            try
            {
                return SelectOperations.getGeneralDocuments(type);
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }

        /// <summary>
        /// 29/07/2011
        /// </summary>
        /// <returns></returns>
        public static System.Data.DataTable getDocGroup()
        {
            // Returns the getDocGroup table, or null after a DBException has been reported.
            try
            {
                return SelectOperations.getDocGroup();
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }

        #endregion



        #region jobs quote member



        /// <summary>
        /// report offerta di lavoro 20/09/2011
        /// </summary>
        /// <returns></returns>
        public static System.Data.DataTable getJobQuoteReport(Dictionary<String, Object> rec)
        {
            // The rec filters are handed to getJobsProspectusForAssociatesFiltered, whose table is
            // returned. A DBException yields null.
            try
            {
                return SelectOperations.getJobsProspectusForAssociatesFiltered(rec);
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }
        #endregion

        public static void CheckAlarm()
        {
            // Has no try block, unlike the other members here, so any exception thrown by
            // MailAlert.startJobHoursCheck reaches the caller.
            MailAlert.startJobHoursCheck();
        }

         #region cv_keys

        /// <summary>
        /// ottiene la lista delle chiavi per upload file 
        /// </summary>
        public static void getCvKeys()
        {
            try
            {
                // cv_keys is replaced on success and left as it was when a DBException is caught.
                cv_keys = SelectOperations.getAllCvKeys();
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
            }
        }
         #endregion

       #region jobs components member

        /// <summary>
        /// ottiene id job dato il codice
        /// </summary>
        /// <param name="job_id">id del job</param>
        /// <returns>dettaglio codice</returns>
        public static Dictionary<String,Object> getJobDetails (int job_id)
        {
            try
            {
                // Looks the job up by id with getJobDetailsById and returns its fields as a
                // dictionary, or null after a DBException.
                return SelectOperations.getJobDetailsById (job_id);
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }

       #endregion

        #region job charge member

        /// <summary>
        /// get tutti gli addebiti di un job
        /// </summary>
        /// <param name="rec"></param>
        /// <returns></returns>
        public static System.Data.DataTable getJobCharge(Dictionary<String,Object> rec)
        {
            try
            {
               // rec is passed whole to getJobCharge. A DBException is reported and null returned.
               return SelectOperations.getJobCharge(rec);                
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }
        #endregion

        #region job user member

        public static System.Data.DataTable getJobHours(Dictionary<String, Object> rec)
        {
            try
            {
                // Forwards rec to getJobHours and returns its table, or null after a DBException.
                return SelectOperations.getJobHours(rec);
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }
        #endregion



        #region job auto member

        /// <summary>
        /// get
        /// </summary>
        /// <param name="rec"></param>
        /// <returns></returns>
        public static System.Data.DataTable getJobAuto(Dictionary<String,Object> rec)
        {
            try
            {
                // The job auto rows come from SelectOperations.getAutoCharge, the same data that
                // saveJobAuto and deleteJobAuto write through insert_AutoCharge, update_AutoCharge
                // and delete_AutoCharge.
                return SelectOperations.getAutoCharge(rec);
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }


        #endregion


        #region CustomerManagement


        #region User Management

        /// <summary>
        /// gestisce la tabella degli utenti worker
        /// </summary>
        /// <returns></returns>
        public static System.Data.DataTable getUsersWorker()
        {
            try
            {
                // Returns the worker lookup table from getLutUserWorker, or null after a
                // DBException.
                System.Data.DataTable ud = SelectOperations.getLutUserWorker();
                return ud;
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }
        #endregion


        #region procurer


        /// <summary>
        /// recupera tutti i rate
        /// </summary>
        /// <returns></returns>
		public static System.Data.DataTable getProcurerRates()
        {
            try
            {
                // Returns all rates from getAllProcurerRates. A DBException is reported and turned
                // into null.
                System.Data.DataTable rates = SelectOperations.getAllProcurerRates();
                return rates;
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }

        /// <summary>
        /// metodo che recupera la disponibilita dell'utente su un determinato job
        /// </summary>
        /// <param name="job_id"></param>
        /// <param name="associate_id"></param>
        /// <returns></returns>
        public static double getAssociateAmount(int job_id, int associate_id)
        {
            try
            {

                double amount = Convert.ToDouble(SelectOperations.getJobRemainingQuoteForUser(job_id, associate_id));
                return amount;

            }
            catch (DBException)
            {
                return 0;
            }
        }

        public static System.Data.DataTable getUserListForJob(Dictionary<String,Object> rec)
        {
            try
            {
                // rec goes unchanged to getUserListForJob, and its table is returned. null is
                // returned after a DBException.
                System.Data.DataTable rates = SelectOperations.getUserListForJob(rec);
                return rates;
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }
        #endregion

        #region job supplier

        public static System.Data.DataTable getJobSupplier(Dictionary<String,Object> rec)
        {
            try
            {
                // Job supplier rows come from getJobSupplierBill. Its writers are saveJobSupplier
                // and deleteJobSupplier, which use the JobSupplierBill operations.
                return SelectOperations.getJobSupplierBill(rec);
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }
        #endregion

        #region Jobs Dashboard

        #region jobs quote member



        /// <summary>
        /// ottiene il job dato l'id
        /// </summary>
        /// <returns>job</returns>
        public static CydaBex.Struct.JobsMgr.Job getJobDashboard(int job_id)
        {
            try
            {
                // Returns a Job object from getJobByID rather than a table, or null after a
                // DBException.
                return SelectOperations.getJobByID(job_id);
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }
        #endregion


        #region payment mode

        /// <summary>
        /// ottiene le modalita di pagamento
        /// </summary>
        public static void getPayMode()
        {
            try
            {
                // paymode keeps its previous table when getAllPaymentMode throws a DBException.
                paymode = SelectOperations.getAllPaymentMode();
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
            }
        }

        #endregion

        #endregion

        #region AdminJobRole member

        /// <summary>
        /// recupera tutte le risorse di base
        /// </summary>
        /// <returns></returns>
        public static System.Data.DataTable getBaseResource()
        {
            try
            {
                // Returns the base resources from getRoleBaseResource, or null after a
                // DBException.
                return SelectOperations.getRoleBaseResource();
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }


        #endregion

        #region AdminJobRoleLinker member

        /// <summary>
        /// returns resource by role id
        /// </summary>
        /// <param name="role_id">the role id</param>
        /// <returns>datatable</returns>
        public static System.Data.DataTable getResourceByRole(int role_id)
        {
            try
            {
                // role_id is forwarded to getRoleResourcesByRoleID. null is returned on a
                // DBException, and other exceptions propagate.
                System.Data.DataTable d = SelectOperations.getRoleResourcesByRoleID(role_id);
                return d;
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }
        #endregion

        #endregion


        #region admin

        /// <summary>
        /// Utilities
        /// </summary>
        #region user

        /// <summary>
        /// metodo che salva o aggiorna un utente
        /// </summary>
        /// <param name="rec">rec da salvare o aggiornare</param>
        /// <param name="isNew">true se è un inserimento</param>
        /// <returns>true o false a secondo del risultato</returns>
        public static bool saveUser(Dictionary <String,Object> rec, bool isNew)
        {
            // isNew true sends rec to insert_User and false sends it to update_User. true is
            // returned only when that call finished without throwing.
            try
            {
                //manda a video se corretto o meno
                if (isNew)
                {
                    InsertOperations.insert_User (rec);
                }
                else
                {
                    UpdateOperations.update_User(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                // phrases is read inside the catch block. If getPhrases has not loaded it, or key
                // 13 is missing, this line throws, so manageException is never reached and no
                // false is returned.
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #region user

        /// <summary>
        /// method to save or update an constant object
        /// </summary>
        /// <param name="rec">constant object to save or update</param>
        /// <param name="isNew">true if is a new insert</param>
        /// <returns>true or false depending on the result</returns>
        public static bool saveCostant(Dictionary<String, Object> rec, bool isNew)
        {
            // Same insert-or-update choice as saveUser, using the constant operations. Only
            // DBException is caught.
            try
            {
                //manda a video se corretto o meno
                if (isNew)
                {
                    InsertOperations.insert_Constant(rec);
                }
                else
                {
                    UpdateOperations.update_Constant(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion



        #region charge reason

        /// <summary>
        /// metodo che salva o aggiorna un tipo di addebito
        /// </summary>
        /// <param name="rec">chargereason da salvare o aggiornare</param>
        /// <param name="isNew">true se è un inserimento</param>
        /// <returns>true o false a secondo del risultato</returns>
        public static bool saveChargeReason(Dictionary<String, Object> rec, bool isNew)
        {
            // isNew picks insert_ChargeReason or update_ChargeReason. A DBException shows
            // phrases[13], is reported and gives false.
            try
            {
                //manda a video se corretto o meno
                if (isNew)
                {
                    InsertOperations.insert_ChargeReason(rec);
                }
                else
                {
                    UpdateOperations.update_ChargeReason(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }

        /// <summary>
        /// metodo che cancella un tipo di addebito
        /// </summary>
        /// <param name="rec"></param>
        /// <returns></returns>
        public static bool deletChargeReason(Dictionary<String, Object> rec)
        {
            // Any DBException from delete_ChargeReason shows phrases[38], is reported and returns
            // false. Other exception types are not caught.
            try
            {
                DeleteOperations.delete_ChargeReason(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }

        #endregion

        #region cv_keys

        /// <summary>
        /// Deletes the cv key described by rec. On a DBException it shows phrases[38], reports the
        /// error and returns false.
        /// </summary>
        public static bool deleteCvKeys(Dictionary<String, Object> rec)
        {
            try
            {
                DeleteOperations.delete_CvKeys(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }


        public static bool saveCvKeys(Dictionary<String, Object> rec, bool isNew)
        {
            // isNew true calls insert_CvKeys and false calls update_CvKeys. cv_keys is not
            // refreshed afterwards.
            try
            {
                //manda a video se corretto o meno
                if (isNew)
                {
                    InsertOperations.insert_CvKeys(rec);
                }
                else
                {
                    UpdateOperations.update_CvKeys (rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #region jobs

        public static bool saveJob(Dictionary<String,Object> rec)
        {
            // There is no isNew flag here: every record goes to save_Job. true means the call
            // returned without a DBException.
            try
            {
                InsertOperations.save_Job(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }


        public static bool deletJob(Dictionary<String,Object> rec)
        {
            // Removes the job described by rec. A DBException shows phrases[38] and returns false.
            try
            {
                DeleteOperations.delete_Job(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }



        /// <summary>
        /// 28/05
        /// </summary>
        /// <param name="rec"></param>
        /// <returns></returns>
        public static bool deletJobHours(Dictionary<String, Object> rec)
        {
            // Passes rec to delete_JobHours. A DBException shows phrases[38], is reported and
            // yields false.
            try
            {
                DeleteOperations.delete_JobHours(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }

        public static bool saveJobHours(Dictionary<String, Object> rec, bool isNew)
        {
            // Unlike the other savers, a failure here shows no phrases[13] message. The
            // DBException goes only to manageException and false is returned, so this path does
            // not need phrases loaded.
            try
            {
                //manda a video se corretto o meno
                if (isNew)
                {
                    InsertOperations.insert_JobHours(rec);
                }
                else
                {
                    UpdateOperations.update_JobHours(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return false;
            }
        }

        #endregion

        #region group

        public static bool saveGroup(Dictionary<String,Object> rec)
        {
            // Every group record goes to save_Group with no isNew choice. A DBException shows
            // phrases[13] and gives false.
            try
            {
                InsertOperations.save_Group(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #region plc doc

        public static bool saveDocCat (Dictionary<String,Object> rec)
        {
            // Sends rec to saveDocCat with no isNew flag. On a DBException it shows phrases[13],
            // reports the error and returns false.
            try
            {
                InsertOperations.saveDocCat(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }

        public static bool saveDoc(Dictionary<String,Object> rec)
        {
            // Passes rec to saveDoc. A DBException shows phrases[13] and turns into false.
            try
            {
                InsertOperations.saveDoc(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }


        /// <summary>
        /// 29/07/2011
        /// </summary>
        /// <param name="rec"></param>
        /// <returns></returns>
        public static bool saveGeneralDoc(Dictionary<String, Object> rec)
        {
            // Saves through saveGeneralDoc, the writer for the rows that getGeneralDocuments
            // reads. A DBException gives false.
            try
            {
                InsertOperations.saveGeneralDoc(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow (phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #region charge

        #region procurer rates

        public static bool saveProcurerRates(Dictionary<String, Object> rec, bool isNew)
        {
            // isNew picks insert_ProcurerRate or update_ProcurerRate. true means the chosen call
            // returned normally.
            try
            {
                //manda a video se corretto o meno
                if (isNew)
                {
                    InsertOperations.insert_ProcurerRate(rec);
                }
                else
                {
                    UpdateOperations.update_ProcurerRate(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion


        #region Job charge


        public static bool saveJobCharge(Dictionary<String, Object> rec, bool isNew)
        {
            // isNew true inserts the job charge and false updates it. A DBException shows
            // phrases[13] and gives false.
            try
            {
                //manda a video se corretto o meno
                if (isNew)
                {
                    InsertOperations.insert_JobCharge (rec);
                }
                else
                {
                    UpdateOperations.update_JobCharge(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }


        public static bool deleteJobCharge(Dictionary<String,Object> rec)
        {
            // Passes rec to delete_JobCharge. On a DBException it shows phrases[38] and returns
            // false.
            try
            {
                DeleteOperations.delete_JobCharge (rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #region procurer rates


        public static bool deletProcurerRates(Dictionary<String, Object> rec)
        {
            // Deletes the procurer rate in rec. On a DBException it shows phrases[38], reports the
            // error and returns false.
            try
            {
                DeleteOperations.delete_ProcurerRate(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion


        #endregion


        #region auto

        public static bool saveAuto(Dictionary<String, Object> rec, bool isNew)
        {
            // isNew chooses insert_Auto or update_Auto for the vehicle record. Failure returns
            // false after the phrases[13] message.
            try
            {
                //manda a video se corretto o meno
                if (isNew)
                {
                    InsertOperations.insert_Auto(rec);
                }
                else
                {

                    UpdateOperations.update_Auto(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }


        public static bool saveJobAuto(Dictionary<String, Object> rec, bool isNew)
        {
            // Writes job auto rows through the AutoCharge operations, inserting when isNew is true
            // and updating otherwise.
            try
            {
                //manda a video se corretto o meno
                if (isNew)
                {
                    InsertOperations.insert_AutoCharge(rec);
                }
                else
                {
                    UpdateOperations.update_AutoCharge(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }


        public static bool deletAuto(Dictionary<String,Object> rec)
        {
            // Deletes the vehicle in rec through delete_Auto. A DBException shows phrases[38] and
            // returns false.
            try
            {
                DeleteOperations.delete_Auto(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #region job supplier

        

        public static bool saveJobSupplier (Dictionary<String,Object> rec, bool isNew)
        {
            // isNew picks insert_JobSupplierBill or update_JobSupplierBill. Only DBException is
            // caught.
            try
            {
                //manda a video se corretto o meno
                if (isNew)
                {
                    InsertOperations.insert_JobSupplierBill (rec);
                }
                else
                {
                    UpdateOperations.update_JobSupplierBill(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }


        public static bool deleteJobSupplier(Dictionary<String,Object> rec)
        {
            // Removes the job supplier bill in rec. A DBException shows phrases[38] and gives
            // false.
            try
            {
                DeleteOperations.delete_JobSupplierBill (rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #region job auto


        public static bool deleteJobAuto (Dictionary<String,Object> rec)
        {
            // Deletes through delete_AutoCharge, the same rows that saveJobAuto writes.
            try
            {
                DeleteOperations.delete_AutoCharge(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #region user cost

        public static bool saveUserCost(Dictionary<String, Object> rec, bool isNew)
        {
            // isNew true inserts the user cost and false updates it. A DBException shows
            // phrases[13] and returns false.
            try
            {
                //manda a video se corretto o meno
                if (isNew)
                {
                    InsertOperations.insert_UserCost(rec);
                }
                else
                {
                    UpdateOperations.update_UserCost(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }


        public static bool deleteUserCost(Dictionary<String,Object> rec)
        {
            // Deletes the user cost in rec. On a DBException it shows phrases[38], reports the
            // error and returns false.
            try
            {
                DeleteOperations.delete_UserCost(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }


        #endregion

        #region group
        public static bool deleteGroup(Dictionary<String,Object> rec)
        {
            // Passes rec to delete_Group. A DBException shows phrases[38] and turns into false.
            try
            {
                DeleteOperations.delete_Group(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #region plc doc

        public static bool deleteCategory(Dictionary<String, Object> rec)
        {
            // Deletes the document category in rec through deleteCategory. A DBException shows
            // phrases[38] and returns false.
            try
            {
                DeleteOperations.deleteCategory(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }

        public static bool deleteDocument(Dictionary<String,Object> rec)
        {
            // Deletes through deleteDocument. Other exception types than DBException reach the
            // caller.
            try
            {
                DeleteOperations.deleteDocument(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }


        /// <summary>
        /// 29/07/2011
        /// </summary>
        /// <param name="rec"></param>
        /// <returns></returns>
        public static bool deleteGeneralDocument(Dictionary<String, Object> rec)
        {
            // Removes a general document through deleteGeneralDocument. A DBException gives false
            // after the phrases[38] message.
            try
            {
                DeleteOperations.deleteGeneralDocument (rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #region user
        public static bool deleteUser(Dictionary<String,Object> rec)
        {
            // Deletes the user in rec. users is not refreshed afterwards, so call getUsers to drop
            // the row from the cached table.
            try
            {
                DeleteOperations.delete_User(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }

        #endregion

        #region customer

        public static bool saveBank(Dictionary<String, Object> rec, bool isNew)
        {
            // isNew chooses insert_BankAccount or update_BankAccount. bank is not reloaded by this
            // call.
            try
            {
                //manda a video se corretto o meno
                if (isNew)
                {
                    InsertOperations.insert_BankAccount(rec);
                }
                else
                {
                    UpdateOperations.update_BankAccount(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }


        public static bool deleteBank (Dictionary<String,Object> rec)
        {
            // Deletes the bank account in rec. A DBException shows phrases[38] and returns false.
            try
            {
                DeleteOperations.delete_BankAccount (rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #region role

        public static bool saveRole(Dictionary<String,Object> rec)
        {
            // Every role record goes to save_Role with no isNew choice. role is not refreshed
            // afterwards.
            try
            {
                InsertOperations.save_Role(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }


        public static bool deleteRole(Dictionary<String,Object> rec)
        {
            // Passes rec to delete_Role. On a DBException it shows phrases[38], reports the error
            // and returns false.
            try
            {
                DeleteOperations.delete_Role (rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #endregion

        #region vat



        /// <summary>
        /// get tutti gli scaglioni IVA
        /// </summary>
        public static void getVat()
        {
            // vat keeps its previous table when getAllVAT throws a DBException.
            try
            {
                vat = SelectOperations.getAllVAT();
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
            }
        }
        #endregion

        #region vat saver
        public static bool saveVat(Dictionary<String, Object> rec, bool isNew)
        {
            try
            {
                // isNew true inserts the VAT rate and false updates it. The cached vat table stays
                // as it was either way.
                if (isNew)
                {
                    InsertOperations.insert_VAT(rec);
                }
                else
                {
                    UpdateOperations.update_VAT(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }


        public static bool deleteVat(Dictionary<String, Object> rec)
        {
            // Deletes the VAT rate in rec. A DBException shows phrases[38] and gives false.
            try
            {
                DeleteOperations.delete_VAT(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }

        #endregion

        #region customer saver
        public static bool saveCustomer(Dictionary<String, Object> rec, bool isNew)
        {
            try
            {
                // isNew picks insert_Customer or update_Customer. A DBException shows phrases[13]
                // and returns false.
                if (isNew)
                {
                    InsertOperations.insert_Customer(rec);
                    
                }
                else
                {
                    UpdateOperations.update_Customer(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }


        public static bool deleteCustomer (Dictionary<String,Object> rec)
        {
            // Deletes the customer in rec. A DBException shows phrases[38], is reported and turns
            // into false.
            try
            {
                DeleteOperations.delete_Customer(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }

        }
        #endregion

        #region company member     


        /// <summary>
        /// metodo che salva o aggiorna un azienda 
        /// </summary>
        /// <param name="rec">rec da salvare o aggiornare</param>
        /// <param name="isNew">true se è un inserimento</param>
        /// <returns>true o false a secondo del risultato</returns>
        public static bool saveCompany(Dictionary<String, Object> rec, bool isNew)
        {
            try
            {
                // isNew picks insert_Company or update_Company. companies is not reloaded, so
                // getCompanies must run again to see the change.
                if (isNew)
                {
                    InsertOperations.insert_Company(rec);
                }
                else
                {
                    UpdateOperations.update_Company(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }


        /// <summary>
        /// cancella una compagnia in base al rec passato
        /// </summary>
        /// <param name="rec">l'id dell azienda da cancellare</param>
        /// <returns>true or false</returns>
        public static bool deleteCompany(Dictionary<String,Object> rec)
        {
            try
            {

                // rec is passed whole to delete_Company. A DBException shows phrases[38] and
                // returns false.
                DeleteOperations.delete_Company(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }

        }
        #endregion

        #region payment mode

        public static bool savePayMode(Dictionary<String, Object> rec, bool isNew)
        {
            // isNew true inserts the payment mode and false updates it. paymode is not refreshed.
            try
            {
                //manda a video se corretto o meno
                if (isNew)
                {
                    InsertOperations.insert_PaymentMode(rec);
                }
                else
                {
                    UpdateOperations.update_PaymentMode(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #region Job Quote
        public static bool saveJobQuote(Dictionary<String, Object> rec, bool isNew)
        {
            // isNew chooses insert_JobQuote or update_JobQuote. true means the chosen call
            // returned without a DBException.
            try
            {
                //manda a video se corretto o meno
                if (isNew)
                {
                    InsertOperations.insert_JobQuote(rec);
                }
                else
                {
                    UpdateOperations.update_JobQuote(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }


        public static bool deleteJobQuote(Dictionary<String, Object> rec)
        {
            // Deletes the job quote in rec. A DBException shows phrases[38] and gives false.
            try
            {
                DeleteOperations.delete_JobQuote(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #region payment mode

        public static bool deletePayMode(Dictionary<String, Object> rec)
        {
            // Deletes the payment mode in rec. On a DBException it shows phrases[38], reports the
            // error and returns false.
            try
            {
                DeleteOperations.delete_PaymentMode(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #region outsource


        public static bool saveSupplier(Dictionary<String,Object> rec, bool isNew)
        {
            // isNew true inserts the supplier and false updates it. suppliers keeps its old table
            // until getSuppliers runs.
            try
            {
                //manda a video se corretto o meno
                if (isNew)
                {
                    InsertOperations.insert_Supplier(rec);
                }
                else
                {
                    UpdateOperations.update_Supplier(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[13]);
                UtilsMisc.manageException(e);
                return false;
            }
        }



        /// <summary>
        /// metodo che cancella un fornitore
        /// </summary>
        /// <param name="rec"></param>
        /// <returns></returns>
        public static bool deleteSupplier(Dictionary<String,Object> rec)
        {
            try
            {
                // Passes rec to delete_Supplier. A DBException shows phrases[38] and returns
                // false.
                DeleteOperations.delete_Supplier(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #region pay due

        public static bool saveAnPayDue(Dictionary<String, Object> rec, bool isNew)
        {
            // The error goes to manageException before the phrases[13] message opens, the reverse
            // of most savers here. So even if reading phrases then throws, the DBException has
            // already been reported.
            try
            {
                if (isNew)
                {
                    InsertOperations.insert_PayDue(rec);
                }
                else
                {
                    UpdateOperations.update_PayDue(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                UtilsMisc.openMessageWindow(phrases[13]);
                return false;
            }
        }


        public static bool deletePayDue(Dictionary<String, Object> rec)
        {
            // Deletes the pay due level in rec. A DBException shows phrases[38] and gives false.
            try
            {
                DeleteOperations.delete_PayDue(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }
        #endregion

        #region schedule



        #region utilities
        /// <summary>
        /// save a new category or update an existing one
        /// </summary>
        /// <param name="rec">category to add or update</param>
        /// <param name="isNew">true if is a new category</param>
        /// <returns>true or false if successfully</returns>
        public static bool saveScheduleCategory(Dictionary<String, Object> rec, bool isNew)
        {
            try
            {
                // As in saveAnPayDue, manageException runs before the phrases[13] message, so the
                // error is reported even when phrases cannot be read.
                if (isNew)
                {
                    InsertOperations.insert_AgendaType (rec);
                }
                else
                {
                    UpdateOperations.update_AgendaType(rec);
                }

                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                UtilsMisc.openMessageWindow(phrases[13]);
                return false;
            }
        }


        /// <summary>
        /// delete a category agenda
        /// </summary>
        /// <param name="rec">category to delete</param>
        /// <returns></returns>
        public static bool deleteScheduleCategory(Dictionary<String, Object> rec)
        {
            try
            {
                // Deletes the agenda type in rec. scheduleCategory is not refreshed afterwards.
                DeleteOperations.delete_AgendaType(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }
        }

        public static long saveSchedule(Dictionary<String,Object> rec)
        {
            // Returns the id that save_Agenda gives back for the stored record. After a
            // DBException it returns -1, so callers must treat -1 as failure rather than as an id.
            try
            {
                long record_id = InsertOperations.save_Agenda(rec);
                return record_id;
            }
            catch (DBException e)
            {
                // Reports first and then shows phrases[13], in the same order as saveAnPayDue.
                UtilsMisc.manageException(e);
                UtilsMisc.openMessageWindow(phrases[13]);
                return -1;
            }


        }

        public static bool dologin(String login, String password)
        {
            // Answers only whether the pair is valid and, unlike getUserInfo, leaves user
            // untouched. A DBException is reported and counted as invalid, so a database failure
            // reaches the caller the same way as a wrong password.
            try
            {
                bool isvalid = SelectOperations.isValidCredentials(login, password);
                return isvalid;
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return false;
            }


        }

        public static bool deleteSchedule(Dictionary<String, Object> rec)
        {
            // Deletes the agenda entry in rec. On a DBException it shows phrases[38], reports the
            // error and returns false.
            try
            {
                DeleteOperations.delete_Agenda(rec);
                return true;
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);
                return false;
            }

        }
        #endregion


        #endregion

        #region sale bill
           
        /// <summary>
        /// Returns nothing, so the caller cannot learn whether delete_SaleBill succeeded. On a
        /// DBException it shows phrases[38] and reports the error.
        /// </summary>
        public static void deleteSaleBill(Dictionary<String,Object> rec)
        {
            try
            {
                DeleteOperations.delete_SaleBill (rec);
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases[38]);
                UtilsMisc.manageException(e);                
            }
        }


        /// <summary>
        /// verifica se il campo fattura è nel corretto formato o meno
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool formatSaleNumberValid(String val)
        {
            // Only a null val can throw in this block, from val.Contains. The catch turns that
            // into false.
            try
            {
                //se non contiene il / errore
                if (!val.Contains("/"))
                {
                    return false;
                }

                // number only receives the parsed values and is overwritten by the second parse.
                // The method keeps only whether each part parses.
                int number = 0;
                //vado a prendere il numero prima dello /
                String count_str = val.Substring(0, val.IndexOf("/"));
                //try e error se è un numero in Int32
                bool correct = Int32.TryParse(count_str, out number);
                // Int32.TryParse with its default style accepts surrounding spaces and a leading
                // sign, so " -3/2011" passes this check. A count above 2147483647 or an empty
                // part, as in "/2011", fails.
                if (!correct)
                {
                    return false;
                }

                // Everything after the first slash must parse as one Int32. So "12/2011" passes,
                // "12/20/11" fails because "20/11" is not a number, and "12/" fails on the empty
                // tail.
                String year_str = val.Substring(val.IndexOf("/") + 1);
                correct = Int32.TryParse(year_str, out number);
                if (!correct)
                {
                    return false;
                }

                // Reaching here means both sides parsed. No range is checked, so "0/0" is accepted
                // as well.
                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        public static String getNextBillNumber(String inclause)
        {
             // inclause goes unchanged to getBillProgressiveNumber. Any exception type is caught
             // and an empty string is returned in place of a number, so callers must check for it
             // before using the result.
             try
            {
                return SelectOperations.getBillProgressiveNumber (inclause);
            }
            catch (Exception e)
            {
                UtilsMisc.manageException(e);
                return "";
            }
        }


        public static Dictionary<String,Object> getSaleBillById(int idBill)
        {
            // Looks the bill up by idBill and returns its fields as a dictionary, or null after a
            // DBException.
            try
            {
                return SelectOperations.getSaleBillByID(idBill);
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }

        public static DataTable getSaleBill(Dictionary<String,Object> rec)
        {
            // rec is passed whole to getAllSaleBill as its filter set. A DBException yields null.
            try
            {
                return SelectOperations.getAllSaleBill (rec);
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }        
        }

        public static void saveSaleBill(Dictionary<String,Object> rec)
        {
            // Unlike the other savers it has no isNew flag and returns nothing. A failed save is
            // visible only through the phrases[13] message and manageException.
            try
            {
                 InsertOperations.save_SaleBill  (rec);                
            }
            catch (DBException e)
            {
                UtilsMisc.openMessageWindow(phrases [13]);
                UtilsMisc.manageException(e);                
            }
        }

        public static DataTable getEmptyVoiceDataTable()
        {
            // Returns the empty sale bill voice table from getSaleBillVoiceEmptyDataTable, or null
            // after a DBException, so check for null before adding rows.
            try
            {
                return SelectOperations.getSaleBillVoiceEmptyDataTable();
            }
            catch (DBException e)
            {
                UtilsMisc.manageException(e);
                return null;
            }
        }

        #endregion






    }
}
