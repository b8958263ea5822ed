using Npgsql;
using System.Collections;
using System;
using System.Collections.Generic;
using CydaBex.Constants;
using CydaBex.Utility;
using CydaBex.Exceptions;
using CydaBex.Operations.Category.Select;
using CydaBex.Operations.Category.Update;
using CydaBex.Operations.Category.Delete;

namespace CydaBex.Operations.Category.Insert
{
    public class InsertOperations
    {
        public static void save_Group(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("save_Group");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                /* gestisco l'operazione*/
                Int32 operation_code = OpConstants.INSERT_USER_GROUP_CODE;

                /* controllo se ho un gruppo da aggiornare o uno nuovo */
                Int32 group_id = Convert.ToInt32(parameters["group_id"].ToString());
                if (group_id < 0)
                {
                    group_id = Convert.ToInt32(SelectOperations.getNextval(connection, "an_group_group_id_seq"));
                    parameters["group_id"]  = group_id;
                    insert_Group(connection, parameters);
                }
                else
                {
                    /* cancello gli utentei nel gruppo */
                    DeleteOperations.delete_GroupUsers(connection, group_id);

                    /* modifico il gruppo */
                    UpdateOperations.update_Group(connection, parameters);

                    /* modifico l'operazione */
                    operation_code = OpConstants.UPDATE_USER_GROUP_CODE;
                }

                /* inserisco gli aementi nel gruppo, non controllo se j'utente esiste, gia' fatto */
                ArrayList __users = (ArrayList)parameters["users"];
                for (int i = 0; i < __users.Count; i++)
                {
                    Dictionary<string, object> __userInfo = (Dictionary<string, object>)__users[i];
                    __userInfo.Add("grpusr_group", group_id);

                    insert_GroupUser(connection, __userInfo);
                }
                
                /* inserisco l'operazione */
                insert_Operation(connection, parameters, operation_code);

                
                /* eseguo il commit */
                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("save_Group", e.Message); 
            }
            finally
            {
                Utils.closeConnection(connection);
            }   
        }

        public static void saveDocCat(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("save_Group");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                /* controllo se ho una categoria da aggiornare o una nuova */
                Int32 docId = Convert.ToInt32(parameters["doct_id"].ToString());
                if (docId < 0)
                {
                    docId = Convert.ToInt32(SelectOperations.getNextval(connection, "doc_category_doct_id_seq"));
                    parameters["doct_id"]  = docId;
                    insert_DocCat(connection, parameters);
                }
                else
                {
                    /* modifico la categoria */
                    UpdateOperations.update_DocCat(connection, parameters);                    
                }               
                
                /* eseguo il commit */
                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("save_Group", e.Message); 
            }
            finally
            {
                Utils.closeConnection(connection);
            }   
        }

        public static void saveDoc(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("saveDoc");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                /* controllo se ho un documento da aggiornare o uno nuovo */
                Int32 docId = Convert.ToInt32(parameters["doc_id"].ToString());
                if (docId < 0)
                {
                    docId = Convert.ToInt32(SelectOperations.getNextval(connection, "doc_items_doc_id_seq"));
                    parameters["doc_id"]  = docId;
                    insert_Doc(connection, parameters);
                }
                else
                {
                    /* modifico il documento */
                    UpdateOperations.update_Doc(connection, parameters);                    
                }               
                
                /* eseguo il commit */
                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("save_Group", e.Message); 
            }
            finally
            {
                Utils.closeConnection(connection);
            }   
        }

        public static void saveGeneralDoc(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("saveGeneralDoc");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                /* controllo se ho un documento da aggiornare o uno nuovo */
                Int32 docId = Convert.ToInt32(parameters["docg_id"].ToString());
                if (docId < 0)
                {
                    docId = Convert.ToInt32(SelectOperations.getNextval(connection, "doc_general_docg_id_seq"));
                    parameters["docg_id"]  = docId;
                    insert_Doc_General(connection, parameters);
                }
                else
                {
                    /* modifico il documento */
                    UpdateOperations.update_Doc_General(connection, parameters);                    
                }               
                
                /* eseguo il commit */
                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("save_Group", e.Message); 
            }
            finally
            {
                Utils.closeConnection(connection);
            }   
        }

        public static void insert_CvKeys(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_CvKeys");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_CvKeys(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_CV_KEYS_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_CvKeys", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        public static void insert_JobQuote(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_JobQuote");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_JobQuote(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_JOB_QUOTE_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_JobQuote", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        public static void insert_MailAlert(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_MailAlert");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_MailAlert(connection, parameters);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_MailAlert", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per salvare le fatture emesse dall'utente */
        public static void save_SaleBill(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("save_SaleBill");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                /* gestisco l'operazione*/
                Int32 operation_code = OpConstants.INSERT_SALE_BILL_CODE;

                /* controllo se ho una fattura da aggiornare o una nuova */
                Int32 bill_id = Convert.ToInt32(parameters["salebill_id"].ToString());
                if (bill_id < 0)
                {
                    bill_id = Convert.ToInt32(SelectOperations.getNextval(connection, "tbl_sale_bill_salebill_id_seq"));
                    parameters["salebill_id"]  = bill_id;
                    insert_SaleBill(connection, parameters);
                }
                else
                {
                    /* cancello gli elementi della fatture */
                    DeleteOperations.delete_SaleBillVoice(connection, bill_id);

                    /* modifico la fattura */
                    UpdateOperations.update_SaleBill(connection, parameters);

                    /* modifico l'operazione */
                    operation_code = OpConstants.UPDATE_SALE_BILL_CODE;
                }

                /* inserisco gli elementi della fattura, */
                ArrayList __billVoices = (ArrayList)parameters["bill_voice"];
                for (int i = 0; i < __billVoices.Count; i++)
                {
                    Dictionary<string, object> __billVoice = (Dictionary<string, object>)__billVoices[i];
                    __billVoice.Add("billvoice_bill", bill_id);

                    insert_SaleBillVoice(connection, __billVoice);
                }

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, operation_code);


                /* eseguo il commit */
                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("save_SaleBill", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserire le fatture di fornitori */
        public static void insert_JobSupplierBill(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_JobSupplierBill");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_JobSupplierBill(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_JOB_SUPPLIER_BILL_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_JobSupplierBill", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo pre inserire un account bancario */
        public static void insert_BankAccount(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_BankAccount");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_BankAccount(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_BANK_ACCOUNT_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_BankAccount", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserire una sede aziendale */
        public static void insert_Company(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_Company");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_Company(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_COMPANY_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_Company", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserire un cliente */
        public static void insert_Customer(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_Customer");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_Customer(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_CUSTOMER_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_Customer", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserire le tipologie di pagamento */
        public static void insert_PayDue(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_PayDue");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_PayDue(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_PAYDUE_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_PayDue", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserire la modalità di pagamento */
        public static void insert_PaymentMode(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_PaymentMode");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_PaymentMode(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_PAYMENT_MODE_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_PaymentMode", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserire un ruolo e le risorse abiliatte */
        public static void save_Role(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("save_Role");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                /* gestisco l'operazione*/
                Int32 operation_code = OpConstants.INSERT_ROLE_CODE;

                /* controllo se ho un ruolo da aggiornare o uno nuovo */
                Int32 role_id = Convert.ToInt32(parameters["role_id"].ToString());
                if (role_id < 0)
                {
                    role_id = Convert.ToInt32(SelectOperations.getNextval(connection, "tbl_role_role_id_seq"));
                    parameters["role_id"]  = role_id;
                    insert_Role(connection, parameters);
                }
                else
                {
                    /*cancello le risorse del ruolo*/
                    DeleteOperations.delete_RoleValues(connection, role_id);

                    /* modifico il ruolo */
                    UpdateOperations.update_Role(connection, parameters);

                    /* modifico l'operazione */
                    operation_code = OpConstants.UPDATE_ROLE_CODE;
                }


                /* inserisco le risorse del ruolo, non controllo se esiste 
                 * suppongo che non possa essere un valore non valido */
                ArrayList __roleValues = (ArrayList)parameters["role_values"];
                for (int i = 0; i < __roleValues.Count; i++)
                {
                    Dictionary<string, object> __roleValue = (Dictionary<string, object>)__roleValues[i];
                    __roleValue.Add("roleval_role", role_id);

                    insert_RoleValues(connection, __roleValue);
                }

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, operation_code);


                /* eseguo il commit */
                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("save_Role", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserire una risorsa */
        public static void insert_RoleResource(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_RoleResource");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_RoleResource(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_ROLE_RESOURCE_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_RoleResource", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserire un fornitore */
        public static void insert_Supplier(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_Supplier");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_Supplier(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_SUPPLIER_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_Supplier", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /*metodo per inserire un utente*/
        public static void insert_User(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_User");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                /* controllo se esiste gia' il login */
                if (SelectOperations.existsLogin(connection, parameters))
                {
                    throw new Exception("Duplicate Login");
                }

                insert_User(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_USER_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_User", e.Message, "$$$phrase=2;[]");
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /*metodo per inserire un'aliquotaIVA*/
        public static void insert_VAT(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_VAT");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_VAT(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_VAT_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_VAT", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo che restituisce l'id dell'agenda inserita */
        public static long save_Agenda(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("save_Agenda");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                /* gestisco l'operazione*/
                Int32 operation_code = OpConstants.INSERT_AGENDA_CODE;

                /* controllo se ho una nota da aggiornare o uno nuovo */
                Int64 agenda_id = Convert.ToInt64(parameters["ag_id"].ToString());
                if (agenda_id < 0)
                {
                    agenda_id = Convert.ToInt64(SelectOperations.getNextval(connection, "tbl_agenda_ag_id_seq"));
                    parameters["ag_id"]  = agenda_id;
                    insert_Agenda(connection, parameters);
                }
                else
                {
                    /* cancello gli elementi dell'agenda */
                    DeleteOperations.delete_AgendaItems(connection, agenda_id);

                    /* modifico l'agenda e cancello le eventuali assegnazioni a utenti, job e automezzi */
                    UpdateOperations.update_Agenda(connection, parameters);

                    /* modifico l'operazione */
                    operation_code = OpConstants.UPDATE_AGENDA_CODE;
                }

                /* inserisco gli elementi nell'agenda, non controllo se esistono, non dovrebbero esistono */
                insert_AgendaItems(connection, parameters, agenda_id);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, operation_code);


                /* eseguo il commit */
                Utils.commitTransaction(transact);

                return agenda_id;
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("save_Agenda", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserie un tipo di agenda*/
        public static void insert_AgendaType(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_AgendaType");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_AgendaType(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_AGENDA_TYPE_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_AgendaType", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserie una constante*/
        public static void insert_Constant(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_Constant");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_Constant(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_CONSTANTS_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_Constant", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserire i rate del procacciatore */
        public static void insert_ProcurerRate(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_ProcurerRates");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_ProcurerRate(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_PROCURER_RATE_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_ProcurerRates", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserire la causale di un addebito o accredito */
        public static void insert_ChargeReason(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_ChargeReason");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_ChargeReason(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_CHARGE_REASON_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_ChargeReason", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserire il costo dell'utente */
        public static void insert_UserCost(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_UserCost");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_UserCost(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_USER_COST_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_UserCost", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserie un automezzo */
        public static void insert_Auto(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_Auto");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_Auto(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_AUTO_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_Auto", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserire il movimento dell'automezzo */
        public static void insert_AutoCharge(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_AutoCharge");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_AutoCharge(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_AUTO_CHARGE_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_AutoCharge", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per salvare le commesse */
        public static Int32 save_Job(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("save_Job");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                /* gestisco l'operazione*/
                Int32 operation_code = OpConstants.INSERT_JOB_CODE;

                /* controllo se ho commessa da aggiornare o una nuova */
                Int32 job_id = Convert.ToInt32(parameters["job_id"].ToString());
                if (job_id < 0)
                {
                    job_id = Convert.ToInt32(SelectOperations.getNextval(connection, "tbl_job_job_id_seq"));
                    parameters["job_id"]  = job_id;
                    insert_Job(connection, parameters);
                }
                else
                {
                    /*cancello le competenze CUG, gli associati e lavoratori*/
                    DeleteOperations.delete_JobCvKeysByJobID(connection, job_id);
                    /*cancello gli utenti con permessi sulla commessa */
                    DeleteOperations.delete_JobUsersByJobID(connection, job_id);
                    /* modifico la commessa */
                    UpdateOperations.update_Job(connection, parameters);

                    /* modifico l'operazione */
                    operation_code = OpConstants.UPDATE_JOB_CODE;
                }

                /* inserisco le CUG, non controllo se l'utente esiste 
                 * suppongo che non possa essere un valore non valido */
                ArrayList __cvKeys = (ArrayList)parameters["job_cv_keys"];
                for (int i = 0; i < __cvKeys.Count; i++)
                {
                    Dictionary<string, object> __cvKey = (Dictionary<string, object>)__cvKeys[i];
                    __cvKey.Add("jobcv_job", job_id);

                    insert_JobCvKey(connection, __cvKey);
                }

                /* inserisco le ore degli associati */
                ArrayList __members = (ArrayList)parameters["associate"];

                //aggiunte anche le ore del lavoratore
                __members.AddRange((ArrayList)parameters["worker"]);

                for (int i = 0; i < __members.Count; i++)
                {
                    Dictionary<string, object> __member = (Dictionary<string, object>)__members[i];
                    __member.Add("jobcosth_job", job_id);

                    insert_JobCostHours(connection, __member);
                }

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, operation_code);

                /* eseguo il commit */
                Utils.commitTransaction(transact);

                return job_id;
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("save_Job", e.Message); 
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserire un addebito o accredito*/
        public static void insert_JobCharge(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_JobCharge");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_JobCharge(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_JOB_CHARGE_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_JobCharge", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodo per inserire nuove ore di job */
        public static void insert_JobHours(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("insert_JobHours");
            NpgsqlTransaction transact = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];

            try
            {
                insert_JobHours(connection, parameters);

                /* inserisco l'operazione */
                insert_Operation(connection, parameters, OpConstants.INSERT_JOB_HOURS_CODE);

                Utils.commitTransaction(transact);
            }
            catch (Exception e)
            {
                Utils.roolbackTransaction(transact);
                throw new DBException("insert_JobHours", e.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /* metodi INSERT singoli */
        internal static void insert_JobCvKey(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO tbl_job_cv_keys(jobcv_job, jobcv_key)
                                                   VALUES (#jobcv_job#, #jobcv_key#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_Group(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText =Utils.setQueryParameters(@"INSERT INTO an_group(group_id, group_name) 
                                             VALUES(#group_id#, #group_name#)",parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_DocCat(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO  doc_category(doct_id, doct_group, doct_name, doct_type) 
                                             VALUES(#doct_id#, #doct_group#, #doct_name#, #doct_type#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_Doc(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO  doc_items(doc_id, doc_category, doc_description, doc_path) 
                                             VALUES(#doc_id#, #doc_category#, #doc_description#, #doc_path#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_Doc_General(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO  doc_general(docg_id, docg_content, docg_type) 
                                             VALUES(#docg_id#, #docg_content#, #docg_type#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_GroupUser(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO an_group_user(grpusr_user, grpusr_group) 
                                                  VALUES(#grpusr_user#, #grpusr_group#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_CvKeys(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO an_cv_keys(cvkey_code, cvkey_description)
                                               VALUES(#cvkey_code#, #cvkey_description#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_JobQuote(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO tbl_job_quote_associate(quot_job, 
                                                                                     quot_dateoperation, 
                                                                                     quot_associate, 
                                                                                     quot_amount, 
                                                                                     quot_notes)
                                                 VALUES (#quot_job#, 
                                                         #quot_dateoperation#, 
                                                         #quot_associate#, 
                                                         #quot_amount#, 
                                                         #quot_notes#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_MailAlert(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO trc_mail_alert(trcmail_id, trcmail_user, trcmail_job, trcmail_timesend, trcmail_status)
                                                  VALUES (#trcmail_id#, #trcmail_user#, #trcmail_job#, now(), #trcmail_status#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_SaleBillVoice(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO tbl_sale_bill_voice(billvoice_bill, 
                                                                                       billvoice_description, 
                                                                                       billvoice_price)
                                                       VALUES (#billvoice_bill#, 
                                                               #billvoice_description#, 
                                                               #billvoice_price#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_SaleBill(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO tbl_sale_bill(salebill_id, 
                                                                           salebill_timebill, 
                                                                           salebill_payed, 
                                                                           salebill_number,                                                                            
                                                                           salebill_paymode, 
                                                                           salebill_duetime, 
                                                                           salebill_company,                                                                            
                                                                           salebill_bank,                                                                            
                                                                           salebill_total,
                                                                           salebill_totalvat,
                                                                           salebill_notes,
                                                                           salebill_customer,
                                                                           salebill_job,
                                                                           salebill_cash_previdential,
                                                                           salebill_cash_previdential_value,
                                                                           salebill_vat,
                                                                           salebill_show_shipping,
                                                                           salebill_rit,
                                                                           salebill_show_rit,
                                                                           salebill_timepayed,salebill_type,salebill_payed_perc,salebill_rif_fattura)
                                                 VALUES(#salebill_id#, 
                                                        #salebill_timebill#, 
                                                        #salebill_payed#, 
                                                        #salebill_number#,                                                         
                                                        #salebill_paymode#, 
                                                        #salebill_duetime#, 
                                                        #salebill_company#,                                                         
                                                        #salebill_bank#,                                                         
                                                        #salebill_total#,
                                                        #salebill_totalvat#,
                                                        #salebill_notes#,
                                                        #salebill_customer#,
                                                        #salebill_job#,
                                                        #salebill_cash_previdential#,
                                                        #salebill_cash_previdential_value#,
                                                        #salebill_vat#,
                                                        #salebill_show_shipping#,
                                                        #salebill_rit#,
                                                        #salebill_show_rit#,
                                                        #salebill_timepayed#,#salebill_type#,#salebill_payed_perc#,#salebill_rif_fattura#)"
           , parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_JobSupplierBill(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO tbl_job_supplier_bill(jobsup_job, 
                                                                                           jobsup_supplier, 
                                                                                           jobsup_timebill, 
                                                                                           jobsup_bill_description, 
                                                                                           jobsup_amount)
                                                         VALUES (#jobsup_job#, 
                                                                 #jobsup_supplier#, 
                                                                 #jobsup_timebill#, 
                                                                 #jobsup_bill_description#, 
                                                                 #jobsup_amount#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_BankAccount(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO an_bank_account(bank_name, 
                                                                                bank_code_nation, 
                                                                                bank_code_control, 
                                                                                bank_code_cin, 
                                                                                bank_code_abi, 
                                                                                bank_code_cab, 
                                                                                bank_code_number, 
                                                                                bank_company)
                                                    VALUES(#bank_name#, 
                                                           #bank_code_nation#, 
                                                           #bank_code_control#, 
                                                           #bank_code_cin#, 
                                                           #bank_code_abi#, 
                                                           #bank_code_cab#, 
                                                           #bank_code_number#, 
                                                           #bank_company#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_Company(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO an_company(cmp_name,
                                                                      cmp_address, 
                                                                      cmp_city, 
                                                                      cmp_cap, 
                                                                      cmp_phone,
                                                                      cmp_vat, 
                                                                      cmp_email, 
                                                                      cmp_fax) 
                                               VALUES(#cmp_name#, 
                                                      #cmp_address#,
                                                      #cmp_city#, 
                                                      #cmp_cap#, 
                                                      #cmp_phone#,
                                                      #cmp_vat#, 
                                                      #cmp_email#,
                                                      #cmp_fax#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_Customer(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO an_customer(cust_name, 
                                                                        cust_surname, 
                                                                        cust_code, 
                                                                        cust_rif,
                                                                        cust_vat, 
                                                                        cust_city, 
                                                                        cust_address, 
                                                                        cust_cap, 
                                                                        cust_email, 
                                                                        cust_mobile, 
                                                                        cust_fax, 
                                                                        cust_phone, 
                                                                        cust_birthdate, 
                                                                        cust_birthcity, 
                                                                        cust_iscompany,
                                                                        cust_country,
                                                                        cust_prov,
                                                                        cust_country_code,
                                                                        cust_is_public,
                                                                        cust_cf,
                                                                        cust_ship_address)
                                                VALUES (#cust_name#, 
                                                        #cust_surname#, 
                                                        #cust_code#, 
                                                        #cust_rif#,
                                                        #cust_vat#, 
                                                        #cust_city#, 
                                                        #cust_address#, 
                                                        #cust_cap#, 
                                                        #cust_email#, 
                                                        #cust_mobile#, 
                                                        #cust_fax#, 
                                                        #cust_phone#, 
                                                        #cust_birthdate#, 
                                                        #cust_birthcity#, 
                                                        #cust_iscompany#,
                                                        #cust_country#,
                                                        #cust_prov#,
                                                        upper(#cust_country_code#),
                                                        #cust_is_public#,
                                                        #cust_cf#,
                                                        #cust_ship_address#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_PayDue(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO an_paydue(paydue_description, paydue_days) 
                                               VALUES(#paydue_description#, #paydue_days#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_PaymentMode(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO an_paymode(paymode_name, paymode_desc)
                                                    VALUES(#paymode_name#, #paymode_desc#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_Role(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO an_role(role_id, role_name)
                                            VALUES(#role_id#, #role_name#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_RoleValues(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO an_role_values(roleval_resource,
                                                                              roleval_role, 
                                                                              roleval_enabled, 
                                                                              roleval_readonly)
                                                   VALUES(#roleval_resource#, 
                                                          #roleval_role#, 
                                                          #roleval_enabled#, 
                                                          #roleval_readonly#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_RoleResource(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO an_role_resource(roleres_name, roleres_description) 
                                                     VALUES (#roleres_name#, #roleres_description#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_Supplier(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO an_supplier(sup_name,
                                                                        sup_address,
                                                                        sup_city, 
                                                                        sup_cap, 
                                                                        sup_phone, 
                                                                        sup_vat, 
                                                                        sup_email, 
                                                                        sup_fax,
                                                                        sup_code,
                                                                        sup_cf, sup_fields)
                                                VALUES(#sup_name#, 
                                                       #sup_address#,
                                                       #sup_city#, 
                                                       #sup_cap#, 
                                                       #sup_phone#, 
                                                       #sup_vat#, 
                                                       #sup_email#, 
                                                       #sup_fax#,
                                                       #sup_code#,
                                                       #sup_cf#, #sup_fields#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_User(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO an_user(usr_name, 
                                                                usr_surname, 
                                                                usr_username, 
                                                                usr_pwd, 
                                                                usr_pwdclear, 
                                                                usr_role, 
                                                                usr_title,
                                                                usr_associate,
                                                                usr_email,
                                                                usr_abbreviation) 
                                            VALUES(#usr_name#, 
                                                   #usr_surname#, 
                                                   #usr_username#, 
                                                   MD5(#usr_pwdclear#), 
                                                   NULL, 
                                                   #usr_role#, 
                                                   #usr_title#,
                                                   #usr_associate#,
                                                   #usr_email#,
                                                   #usr_abbreviation#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_VAT(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO an_vat(vat_value, vat_description) 
                                           VALUES(#vat_value#, #vat_description#)", parameters);
            cmd.ExecuteNonQuery();
        }

        /* metodo per gestire gli elementi dell'agenda */

        internal static void insert_Agenda(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            /* imzostoati i campi da estendere in caso di evento di un giorno */
            Utils.manageExtendedDateTime(parameters);
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO tbl_agenda(ag_id, 
                                                                     ag_user, 
                                                                     ag_title, 
                                                                     ag_notes, 
                                                                     ag_timefrom, 
                                                                     ag_timeto, 
                                                                     ag_type, 
                                                                     ag_isallday, 
                                                                     ag_importance, 
                                                                     ag_marker, 
                                                                     ag_recurrence) 
                                              VALUES(#ag_id#, 
                                                     #ag_user#, 
                                                     #ag_title#, 
                                                     #ag_notes#, 
                                                     #ag_timefrom#, 
                                                     #ag_timeto#, 
                                                     #ag_type#, 
                                                     #ag_isallday#, 
                                                     #ag_importance#, 
                                                     #ag_marker#, 
                                                     #ag_recurrence#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_AgendaAuto(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO tbl_agenda_auto(agauto_agenda, 
                                                                               agauto_auto)
                                                   VALUES(#agauto_agenda#, 
                                                          #agauto_auto#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_AgendaUser(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO tbl_agenda_users(agusr_user, agusr_agenda) 
                                                   VALUES(#agusr_user#, #agusr_agenda#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_AgendaJob(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO tbl_agenda_job(agjob_job, agjob_agenda) 
                                                  VALUES(#agjob_job#, #agjob_agenda#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_AgendaType(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO tbl_agenda_type(agtype_name, agtype_color)
                                                   VALUES(#agtype_name#, #agtype_color#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_Constant(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO trc_constant(cnst_id, 
                                                                         cnst_name,
                                                                         cnst_value,
                                                                         cnst_description) 
                                                VALUES(#cnst_id#, 
                                                       #cnst_name#,
                                                       #cnst_value#,
                                                       #cnst_description#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_Operation(NpgsqlConnection connection, Dictionary<string, object> parameters, Int32 operation_code)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO trc_operation(trcoper_operation, 
                                                                           trcoper_param, 
                                                                           trcoper_notes, 
                                                                           trcoper_timecreation, 
                                                                           trcoper_user) 
                                                 VALUES(#trcoper_operation#, 
                                                        #trcoper_param#, 
                                                        #trcoper_notes#, 
                                                        #trcoper_timecreation#,
                                                        #trcoper_user#)", Utils.getDictionaryForTraceOperation(parameters, operation_code));
            cmd.ExecuteNonQuery();
        }

        internal static void insert_ProcurerRate(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO an_procurer_rates(prorate_range_min, 
                                                                                   prorate_range_max, 
                                                                                   prorate_rate)
                                                      VALUES(#prorate_range_min#, 
                                                             #prorate_range_max#, 
                                                             #prorate_rate#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_ChargeReason(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO an_charge_reason(chreason_name)
                                                     VALUES(#chreason_name#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_UserCost(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO an_user_cost(usercost_user,
                                                                          usercost_cost,
                                                                          usercost_datestart,
                                                                          usercost_company_cost,
                                                                          usercost_job)
                                                 VALUES(#usercost_user#,
                                                        #usercost_cost#,
                                                        #usercost_datestart#,
                                                        #usercost_company_cost#,
                                                        #usercost_job#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_Auto(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO tbl_auto(auto_name,
                                                                 auto_notes,
                                                                 auto_is_active,
                                                                 auto_iscompany)
                                            VALUES(#auto_name#,
                                                   #auto_notes#,
                                                   #auto_is_active#,
                                                   #auto_iscompany#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_AutoCharge(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO tbl_auto_charge(autoch_auto,
                                                                               autoch_user,
                                                                               autoch_job,
                                                                               autoch_kmstart,
                                                                               autoch_kmend,
                                                                               autoch_km,
                                                                               autoch_date_charge,
                                                                               autoch_notes,
                                                                               autoch_destination,
                                                                               autoch_dateregister)
                                                   VALUES(#autoch_auto#,
                                                          #autoch_user#,
                                                          #autoch_job#,
                                                          #autoch_kmstart#,
                                                          #autoch_kmend#,
                                                          #autoch_km#,
                                                          #autoch_date_charge#,
                                                          #autoch_notes#,
                                                          #autoch_destination#,
                                                          #autoch_dateregister#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_Job(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO tbl_job(job_id, 
                                                               job_name, 
                                                               job_description_bill,
                                                               job_ended, 
                                                               job_procurer, 
                                                               job_general_payrate, 
                                                               job_procurer_rate,
                                                               job_amount,
                                                               job_user_create, 
                                                               job_description_curriculum, 
                                                               job_state,
                                                               job_cig, 
                                                               job_user_reference, 
                                                               job_code,
                                                               job_object_curriculum, 
                                                               job_km_cost_auto_company,
                                                               job_km_colleague,
                                                               job_timestart,
                                                               job_timeend,
                                                               job_vat,
                                                               job_cash_previdential,
                                                               job_cash_previdential_supplier,
                                                               job_customer,
                                                               job_general_payrate_amount,
                                                               job_procurer_rate_amount,
                                                               job_associate_cost_auto,
                                                               job_timecreate,
                                                               job_cup,
                                                               job_standby,
                                                               job_cv_direttiva,
                                                               job_cv_amount_global,
                                                               job_cv_quote_rti,
                                                               job_cv_ia,
                                                               job_cv_ib,
                                                               job_cv_id,
                                                               job_cv_6a,
                                                               job_cv_6b,
                                                               job_cv_7a,
                                                               job_cv_certificate,
                                                               job_note_curriculum,
                                                               job_exclude_prospetto, job_content)
                                           VALUES(#job_id#, 
                                                  #job_name#, 
                                                  #job_description_bill#,
                                                  #job_ended#, 
                                                  #job_procurer#, 
                                                  #job_general_payrate#, 
                                                  #job_procurer_rate#,
                                                  #job_amount#,
                                                  #job_user_create#, 
                                                  #job_description_curriculum#, 
                                                  #job_state#,
                                                  #job_cig#, 
                                                  #job_user_reference#, 
                                                  #job_code#,
                                                  #job_object_curriculum#, 
                                                  #job_km_cost_auto_company#,
                                                  #job_km_colleague#,
                                                  #job_timestart#,
                                                  #job_timeend#,
                                                  #job_vat#,
                                                  #job_cash_previdential#,
                                                  #job_cash_previdential_supplier#,
                                                  #job_customer#,
                                                  #job_general_payrate_amount#,
                                                  #job_procurer_rate_amount#,
                                                  #job_associate_cost_auto#,
                                                  #job_timecreate#,
                                                  #job_cup#,
                                                  #job_standby#,
                                                  #job_cv_direttiva#,
                                                  #job_cv_amount_global#,
                                                  #job_cv_quote_rti#,
                                                  #job_cv_ia#,
                                                  #job_cv_ib#,
                                                  #job_cv_id#,
                                                  #job_cv_6a#,
                                                  #job_cv_6b#,
                                                  #job_cv_7a#,
                                                  #job_cv_certificate#,
                                                  #job_note_curriculum#,
                                                  #job_exclude_prospetto#,#job_content#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_JobCostHours(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO tbl_job_cost_hours(jobcosth_user,
                                                                                     jobcosth_percentage,
                                                                                     jobcosth_job)
                                                      VALUES (#jobcosth_user#,       
                                                              #jobcosth_percentage#,                                                           
                                                              #jobcosth_job#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_JobCharge(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO tbl_job_charge(jobcharge_job, 
                                                                             jobcharge_user, 
                                                                             jobcharge_charge, 
                                                                             jobcharge_description, 
                                                                             jobcharge_datecharge, 
                                                                             jobcharge_notes, 
                                                                             jobcharge_rifbill,
                                                                             jobcharge_reason)
                                                  VALUES (#jobcharge_job#, 
                                                          #jobcharge_user#, 
                                                          #jobcharge_charge#, 
                                                          #jobcharge_description#, 
                                                          #jobcharge_datecharge#, 
                                                          #jobcharge_notes#, 
                                                          #jobcharge_rifbill#,
                                                          #jobcharge_reason#)", parameters);
            cmd.ExecuteNonQuery();
        }

        internal static void insert_JobHours(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters(@"INSERT INTO tbl_job_hours(jobhour_user, 
                                                                           jobhour_job, 
                                                                           jobhour_datehour, 
                                                                           jobhour_minutes, 
                                                                           jobhour_dateinsert, 
                                                                           jobhour_notes)
                                                 VALUES (#jobhour_user#, 
                                                         #jobhour_job#, 
                                                         #jobhour_datehour#, 
                                                         #jobhour_minutes#, 
                                                         now() at time zone 'UTC',
                                                         #jobhour_notes#)", parameters);
            cmd.ExecuteNonQuery();
        }

        /* metodo che inserisce gi elementi addizionali dell'agenda per possibilita' di eliminazione singola di cui vi e' presenza in database */
        private static void insert_AgendaItems(NpgsqlConnection connection, Dictionary<string, object> parameters, Int64 agenda_id)
        {
            /* inserisco auto */
            ArrayList __autos = (ArrayList)parameters["agenda_auto"];
            for (int i = 0; i < __autos.Count; i++)
            {
                Dictionary<string, object> __auto = (Dictionary<string, object>)__autos[i];
                __auto.Add("agauto_agenda", agenda_id);

                insert_AgendaAuto(connection, __auto);
            }

            /* inserisco utente */
            ArrayList __users = (ArrayList)parameters["agenda_user"];
            for (int i = 0; i < __users.Count; i++)
            {
                Dictionary<string, object> __user = (Dictionary<string, object>)__users[i];
                __user.Add("agusr_agenda", agenda_id);

                insert_AgendaUser(connection, __user);
            }

            /* inserisco job */
            ArrayList __jobs = (ArrayList)parameters["agenda_job"];
            for (int i = 0; i < __jobs.Count; i++)
            {
                Dictionary<string, object> __job = (Dictionary<string, object>)__jobs[i];
                __job.Add("agjob_agenda", agenda_id);

                insert_AgendaJob(connection, __job);
            }
        }
    }
}
