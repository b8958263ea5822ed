/*
 * Deletes rows from a PostgreSQL database through Npgsql, with one public entry point for each
 * kind of record. Each public method takes a parameter dictionary and opens a connection and
 * transaction through Utils.createTransaction. It then runs one or more internal helpers that each
 * issue a single DELETE on that connection, usually records the action through
 * InsertOperations.insert_Operation, and commits. Any exception inside the try block rolls the
 * transaction back and is rethrown as a DBException carrying a label and the original message, and
 * the finally block closes the connection. Where a record owns child rows, the children are
 * deleted before the parent inside the same transaction, so either all of them go or none do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;
using NpgsqlTypes;
using CydaBex.Constants;
using CydaBex.Utility;
using CydaBex.Exceptions;
using CydaBex.Operations.Category.Insert;

namespace CydaBex.Operations.Category.Delete
{
    /// <summary>
    /// All members are static, so the class keeps no per-instance state. The only thing shared
    /// within a call is the connection and transaction pair that the public method obtains first
    /// and hands down to the internal helpers.
    /// </summary>
    public class DeleteOperations
    {
        /// <summary>
        /// Removes a user group together with its memberships. The id comes from
        /// parameters["group_id"] as text and is parsed to int, so "7" becomes 7. A missing key, a
        /// null value or non-numeric text throws inside the try, which rolls the transaction back
        /// and raises a DBException.
        /// </summary>
        public static void delete_Group(Dictionary<string, object> parameters)
        {
            // The returned dictionary must hold the open transaction under "transaction" and its
            // connection under "connection". These lines run before the try, so a failure here is
            // not wrapped in DBException and is not followed by closeConnection.
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_Group");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                int group_id = Convert.ToInt32(parameters["group_id"].ToString());
                // Membership rows in an_group_user are deleted before the an_group row, so no
                // membership is left pointing at a removed group. Both statements run on the
                // connection the transaction was opened on, and PostgreSQL transactions belong to
                // the session, so they commit or roll back together.
                delete_GroupUsers(connection, group_id);
                delete_Group(connection, group_id);
                
                // The operation record is written on the same connection before the commit, so it
                // survives only if the deletes do. The whole parameters dictionary is passed on,
                // not just the parsed id.
                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_USER_GROUP_CODE);
                // Affected-row counts from ExecuteNonQuery are never checked. An id that matches
                // no group still commits and still writes the operation record.
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                // Exceptions from parsing, SQL and logging all end up here. After the rollback
                // only the message text goes into the DBException, so the original exception type
                // and stack trace are not part of what the caller receives.
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_Group", ex.Message);
            }
            finally
            {
                // Runs after either commit or rollback, so each call that reaches the try releases
                // its connection exactly once.
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one an_cv_keys row whose id is parsed from parameters["cvkey_id"] and logs it
        /// with DELETE_CV_KEYS_CODE. It uses the same parse, rollback and close sequence as
        /// delete_Group.
        /// </summary>
        public static void delete_CvKeys(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_CvKeys");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                int cv_keys_id = Convert.ToInt32(parameters["cvkey_id"].ToString());
                delete_CvKeys(connection, cv_keys_id);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_CV_KEYS_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_CvKeys", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one tbl_job_quote_associate row whose quot_id matches parameters["quot_id"] and
        /// logs it with DELETE_JOB_QUOTE_CODE. Only that table is touched.
        /// </summary>
        public static void delete_JobQuote(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_JobQuote");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                int quot_id = Convert.ToInt32(parameters["quot_id"].ToString());
                delete_JobQuote(connection, quot_id);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_JOB_QUOTE_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_JobQuote", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes a sale bill together with its lines. The bill id is parsed from
        /// parameters["salebill_id"].
        /// </summary>
        public static void delete_SaleBill(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_SaleBill");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                int bill_id = Convert.ToInt32(parameters["salebill_id"].ToString());
                // The tbl_sale_bill_voice rows whose billvoice_bill equals the bill id go first,
                // then the tbl_sale_bill row. The bill is therefore never removed while its lines
                // remain, and a failure in either step undoes both.
                delete_SaleBillVoice(connection, bill_id);
                delete_SaleBill(connection, bill_id);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_SALE_BILL_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_SaleBill", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes a single tbl_job_supplier_bill row selected by jobsup_id, taken from
        /// parameters["jobsup_id"]. The by-job and by-supplier helpers further down remove whole
        /// sets of such rows instead.
        /// </summary>
        public static void delete_JobSupplierBill(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_JobSupplierBill");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                int job_supplier_bill_id = Convert.ToInt32(parameters["jobsup_id"].ToString());
                delete_JobSupplierBill(connection, job_supplier_bill_id);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_JOB_SUPPLIER_BILL_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_JobSupplierBill", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one doc_items row by parameters["doc_id"]. No operation record is written, so
        /// the transaction holds only this single DELETE.
        /// </summary>
        public static void deleteDocument(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("deleteCategory");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                int doc_id = Convert.ToInt32(parameters["doc_id"].ToString());
                deleteDocument(connection, doc_id);

                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_BankAccount", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one doc_general row by parameters["docg_id"], again without an operation record.
        /// </summary>
        public static void deleteGeneralDocument(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("deleteGeneralDocument");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                int docg_id = Convert.ToInt32(parameters["docg_id"].ToString());
                deleteGeneralDocument(connection, docg_id);

                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("deleteGeneralDocument", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one doc_category row by parameters["doct_id"], without an operation record. Rows
        /// in the other document tables are not touched by this method.
        /// </summary>
        public static void deleteCategory(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("deleteCategory");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                int doct_id = Convert.ToInt32(parameters["doct_id"].ToString());
                deleteCategory(connection, doct_id);

                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_BankAccount", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one an_bank_account row whose id is parsed from parameters["bank_id"] and logs
        /// it with DELETE_BANK_ACCOUNT_CODE.
        /// </summary>
        public static void delete_BankAccount(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_BankAccount");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                int bank_id = Convert.ToInt32(parameters["bank_id"].ToString());
                delete_BankAccount(connection, bank_id);

                 InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_BANK_ACCOUNT_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_BankAccount", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// No id is parsed here. The whole dictionary goes to the helper, which binds
        /// parameters["cmp_id"] unchanged as an Npgsql parameter. A missing key therefore throws
        /// inside the helper, still within the try, and rolls back.
        /// </summary>
        public static void delete_Company(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_Company");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                delete_Company(connection, parameters);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_COMPANY_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_Company", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Follows the same dictionary-passing pattern as delete_Company, keyed by "cust_id", and
        /// logs it with DELETE_CUSTOMER_CODE.
        /// </summary>
        public static void delete_Customer(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_Customer");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                delete_Customer(connection, parameters);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_CUSTOMER_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_Customer", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one an_paydue row whose id is parsed to int from parameters["paydue_id"] and
        /// logs it with DELETE_PAYDUE_CODE.
        /// </summary>
        public static void delete_PayDue(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_PayDue");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                int paydue_id = Convert.ToInt32(parameters["paydue_id"].ToString());
                delete_PayDue(connection, paydue_id);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_PAYDUE_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_PayDue", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one an_paymode row whose id is parsed to int from parameters["paymode_id"] and
        /// logs it with DELETE_PAYMENT_MODE_CODE.
        /// </summary>
        public static void delete_PaymentMode(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_PaymentMode");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                int paymode_id = Convert.ToInt32(parameters["paymode_id"].ToString());
                delete_PaymentMode(connection, paymode_id);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_PAYMENT_MODE_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_PaymentMode", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// role_id is parsed to int for the child delete, but delete_Role receives the raw
        /// dictionary. The same id therefore reaches the database twice: once as the parsed int in
        /// the command text, and once as the original object in a bound parameter.
        /// </summary>
        public static void delete_Role(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_Role");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                int role_id = Convert.ToInt32(parameters["role_id"].ToString());
                // The role's an_role_values rows are cleared before the an_role row, and both
                // steps share one transaction.
                delete_RoleValues(connection, role_id);
                delete_Role(connection, parameters);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_ROLE_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_Role", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one an_role_resource row by parameters["roleres_id"]. Roles and role values are
        /// left in place.
        /// </summary>
        public static void delete_RoleResource(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_RoleResource");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                delete_RoleResource(connection, parameters);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_ROLE_RESOURCE_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_RoleResource", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Only the an_supplier row matched by parameters["sup_id"] is deleted on this path, and
        /// the action is logged with DELETE_SUPPLIER_CODE.
        /// </summary>
        public static void delete_Supplier(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_Supplier");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                delete_Supplier(connection, parameters);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_SUPPLIER_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_Supplier", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one an_user row by parameters["usr_id"] through a bound parameter and logs it
        /// with DELETE_USER_CODE.
        /// </summary>
        public static void delete_User(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_User");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                delete_User(connection, parameters);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_USER_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_User", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one an_vat row by parameters["vat_id"] through a bound parameter and logs it
        /// with DELETE_VAT_CODE.
        /// </summary>
        public static void delete_VAT(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_VAT");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                delete_VAT(connection, parameters);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_VAT_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_VAT", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes an agenda and all its link rows in one transaction, logged with
        /// DELETE_AGENDA_CODE.
        /// </summary>
        public static void delete_Agenda(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_Agenda");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                // Agenda ids are parsed with Convert.ToInt64. An id such as "3000000000", beyond
                // the int range, is accepted here, whereas the int-based entry points would throw
                // an OverflowException for it.
                long agenda_id = Convert.ToInt64(parameters["ag_id"].ToString());
                // The agenda's job, user and auto link rows are cleared before the tbl_agenda row,
                // so none of them outlive the agenda.
                delete_AgendaItems(connection, agenda_id);
                delete_Agenda(connection, agenda_id);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_AGENDA_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_Agenda", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one tbl_agenda_type row whose id is parsed to int from parameters["agtype_id"]
        /// and logs it with DELETE_AGENDA_TYPE_CODE. Agendas are not touched.
        /// </summary>
        public static void delete_AgendaType(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_AgendaType");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                int agenda_type_id = Convert.ToInt32(parameters["agtype_id"].ToString());
                delete_AgendaType(connection, agenda_type_id);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_AGENDA_TYPE_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_AgendaType", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one trc_constant row by parameters["cnst_id"] and logs it with
        /// DELETE_CONSTANTS_CODE.
        /// </summary>
        public static void delete_Constant(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_Constant");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                delete_Constant(connection, parameters);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_CONSTANTS_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_Constant", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one an_procurer_rates row by parameters["prorate_id"] and logs it with
        /// DELETE_PROCURER_RATE_CODE.
        /// </summary>
        public static void delete_ProcurerRate(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_ProcurerRate");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                delete_ProcurerRate(connection, parameters);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_PROCURER_RATE_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_ProcurerRate", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one an_charge_reason row by parameters["chreason_id"] and logs it with
        /// DELETE_CHARGE_REASON_CODE.
        /// </summary>
        public static void delete_ChargeReason(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_ChargeReason");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                delete_ChargeReason(connection, parameters);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_CHARGE_REASON_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_ChargeReason", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one an_user_cost row by parameters["usercost_id"] and logs it with
        /// DELETE_USER_COST_CODE.
        /// </summary>
        public static void delete_UserCost(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_UserCost");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                delete_UserCost(connection, parameters);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_USER_COST_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_UserCost", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one tbl_auto row by parameters["auto_id"]. tbl_auto_charge rows are not cleared
        /// on this path; delete_AutoCharge removes them one at a time.
        /// </summary>
        public static void delete_Auto(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_Auto");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                delete_Auto(connection, parameters);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_AUTO_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_Auto", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one tbl_auto_charge row by parameters["autoch_id"] and logs it with
        /// DELETE_AUTO_CHARGE_CODE.
        /// </summary>
        public static void delete_AutoCharge(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_AutoCharge");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                delete_AutoCharge(connection, parameters);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_AUTO_CHARGE_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_AutoCharge", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes one tbl_job_charge row by parameters["jobcharge_id"]. delete_JobChargeByJobID is
        /// the variant that clears every charge of a job.
        /// </summary>
        public static void delete_JobCharge(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_JobCharge");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                delete_JobCharge(connection, parameters);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_JOB_CHARGE_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_JobCharge", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Takes no parameters. It purges every mail-alert row sent before today in its own
        /// transaction and writes no operation record.
        /// </summary>
        public static void DeletePreviousAlert()
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_JobCharge");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                delete_PreviousAlert(connection);
                
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_JobCharge", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }
        /// <summary>
        /// Deletes a job. Its cv keys, cost-hour rows, charges, hour rows and supplier bills are
        /// removed first, then the tbl_job row, all in one transaction.
        /// </summary>
        public static void delete_Job(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_Job");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                // Each child helper matches on its own job column (jobcv_job, jobcosth_job,
                // jobcharge_job, jobhour_job, jobsup_job). A job with none of these rows just gets
                // zero-row deletes before tbl_job is removed.
                int job_id = Convert.ToInt32(parameters["job_id"].ToString());
                delete_JobCvKeysByJobID(connection, job_id);
                delete_JobUsersByJobID(connection, job_id);
                delete_JobChargeByJobID(connection, job_id);
                delete_JobHoursByJobID(connection, job_id);
                delete_JobSupplierBillByJobID(connection, job_id);
                delete_Job(connection, job_id);

                // A single DELETE_JOB_CODE record is written for the whole job, not one per child
                // delete.
                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_JOB_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_Job", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Deletes a single tbl_job_hours row by parameters["jobhour_id"]. delete_JobHoursByJobID
        /// instead clears all hour rows of a job.
        /// </summary>
        public static void delete_JobHours(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> conn_trans = Utils.createTransaction("delete_JobHours");
            NpgsqlTransaction transaction = (NpgsqlTransaction)conn_trans["transaction"];
            NpgsqlConnection connection = (NpgsqlConnection)conn_trans["connection"];
            try
            {
                delete_JobHours(connection, parameters);

                InsertOperations.insert_Operation(connection, parameters, OpConstants.DELETE_JOB_HOURS_CODE);
                Utils.commitTransaction(transaction);
            }
            catch (Exception ex)
            {
                Utils.roolbackTransaction(transaction);
                throw new DBException("delete_JobHours", ex.Message);
            }
            finally
            {
                Utils.closeConnection(connection);
            }
        }

        /// <summary>
        /// Builds the command text from the template and the id with Utils.setQueryParameters and
        /// attaches no Npgsql parameter. The command is not given a transaction explicitly; it
        /// joins the caller's transaction because it runs on the same session where that
        /// transaction was begun.
        /// </summary>
        internal static void delete_Group(NpgsqlConnection connection, int group_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM an_group WHERE group_id = #value#", group_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Clears every an_group_user row whose grpusr_group is the group id. Zero matching rows is
        /// not an error.
        /// </summary>
        internal static void delete_GroupUsers(NpgsqlConnection connection, int group_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM an_group_user WHERE grpusr_group = #value#", group_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the an_cv_keys row whose cvkey_id equals the given id.
        /// </summary>
        internal static void delete_CvKeys(NpgsqlConnection connection, int cv_keys_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM an_cv_keys WHERE cvkey_id = #value#", cv_keys_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the tbl_job_quote_associate row whose quot_id equals the given id.
        /// </summary>
        internal static void delete_JobQuote(NpgsqlConnection connection, int job_quote_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM tbl_job_quote_associate WHERE quot_id = #value#", job_quote_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the tbl_sale_bill header row. Callers clear its tbl_sale_bill_voice lines first.
        /// </summary>
        internal static void delete_SaleBill(NpgsqlConnection connection, int bill_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM tbl_sale_bill WHERE salebill_id = #value#", bill_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes every tbl_sale_bill_voice line whose billvoice_bill equals the bill id.
        /// </summary>
        internal static void delete_SaleBillVoice(NpgsqlConnection connection, int bill_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM tbl_sale_bill_voice WHERE billvoice_bill = #value#", bill_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes every supplier bill of one supplier, matched on jobsup_supplier, inside the
        /// caller's connection and transaction.
        /// </summary>
        internal static void delete_JobSupplierBillBySupplierID(NpgsqlConnection connection, int supplier_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM tbl_job_supplier_bill WHERE jobsup_supplier = #value#", supplier_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes every supplier bill attached to one job, matched on jobsup_job. delete_Job calls
        /// it before the tbl_job row is removed.
        /// </summary>
        internal static void delete_JobSupplierBillByJobID(NpgsqlConnection connection, int job_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM tbl_job_supplier_bill WHERE jobsup_job = #value#", job_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes a single supplier bill by its own jobsup_id.
        /// </summary>
        internal static void delete_JobSupplierBill(NpgsqlConnection connection, int job_supplier_bill_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM tbl_job_supplier_bill WHERE jobsup_id = #value#", job_supplier_bill_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the an_bank_account row whose bank_id equals the given id.
        /// </summary>
        internal static void delete_BankAccount(NpgsqlConnection connection, int bank_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM an_bank_account WHERE bank_id = #value#", bank_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the doc_category row whose doct_id equals the given id.
        /// </summary>
        internal static void deleteCategory(NpgsqlConnection connection, int doct_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM doc_category WHERE doct_id = #value#", doct_id);
            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Removes the doc_items row whose doc_id equals the given id.
        /// </summary>
        internal static void deleteDocument(NpgsqlConnection connection, int doc_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM doc_items WHERE doc_id = #value#", doc_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the doc_general row whose docg_id equals the given id.
        /// </summary>
        internal static void deleteGeneralDocument(NpgsqlConnection connection, int docg_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM doc_general WHERE docg_id = #value#", docg_id);
            cmd.ExecuteNonQuery();
        }

        internal static void delete_Company(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = "DELETE FROM an_company WHERE cmp_id = @cmp_id";
            cmd.Parameters.AddWithValue("@cmp_id", parameters["cmp_id"]);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Binds parameters["cust_id"] unchanged, in the same way as delete_Company.
        /// </summary>
        internal static void delete_Customer(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = "DELETE FROM an_customer WHERE cust_id = @cust_id";
            cmd.Parameters.AddWithValue("@cust_id", parameters["cust_id"]);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the an_paydue row whose paydue_id equals the given id.
        /// </summary>
        internal static void delete_PayDue(NpgsqlConnection connection, int paydue_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM an_paydue WHERE paydue_id = #value#", paydue_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the an_paymode row whose paymode_id equals the given id.
        /// </summary>
        internal static void delete_PaymentMode(NpgsqlConnection connection, int paymode_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM an_paymode WHERE paymode_id = #value#", paymode_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the an_role row. The id is bound from parameters["role_id"] as the caller's
        /// object, not the int parsed in the public method.
        /// </summary>
        internal static void delete_Role(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = "DELETE FROM an_role WHERE role_id = @role_id";
            cmd.Parameters.AddWithValue("@role_id", parameters["role_id"]);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Clears every an_role_values row whose roleval_role is the role id. Which overload runs
        /// depends on whether an int or a dictionary is passed.
        /// </summary>
        internal static void delete_RoleValues(NpgsqlConnection connection, int role_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM an_role_values WHERE roleval_role = #value#", role_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// This overload removes a single an_role_values row by parameters["roleval_id"], instead
        /// of all rows of a role.
        /// </summary>
        internal static void delete_RoleValues(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = "DELETE FROM an_role_values WHERE roleval_id = @roleval_id";
            cmd.Parameters.AddWithValue("@roleval_id", parameters["roleval_id"]);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes one an_role_resource row by the bound parameters["roleres_id"]. The trailing
        /// space in the SQL has no effect.
        /// </summary>
        internal static void delete_RoleResource(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = "DELETE FROM an_role_resource WHERE roleres_id = @roleres_id ";
            cmd.Parameters.AddWithValue("@roleres_id", parameters["roleres_id"]);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the an_supplier row by the bound parameters["sup_id"].
        /// </summary>
        internal static void delete_Supplier(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = "DELETE FROM an_supplier WHERE sup_id = @sup_id";
            cmd.Parameters.AddWithValue("@sup_id", parameters["sup_id"]);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the an_user row by the bound parameters["usr_id"].
        /// </summary>
        internal static void delete_User(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = "DELETE FROM an_user WHERE usr_id = @usr_id";
            cmd.Parameters.AddWithValue("@usr_id", parameters["usr_id"]);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the an_vat row by the bound parameters["vat_id"].
        /// </summary>
        internal static void delete_VAT(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = "DELETE FROM an_vat WHERE vat_id = @vat_id";
            cmd.Parameters.AddWithValue("@vat_id", parameters["vat_id"]);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the tbl_agenda row with a long id. delete_Agenda runs it only after
        /// delete_AgendaItems has cleared the link tables.
        /// </summary>
        internal static void delete_Agenda(NpgsqlConnection connection, long agenda_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM tbl_agenda WHERE ag_id = #value#", agenda_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the three kinds of agenda link rows in the order job links, users, autos. All
        /// three are keyed on the agenda id as a long and run on the caller's connection, so a
        /// failure in any one rolls back all of them.
        /// </summary>
        internal static void delete_AgendaItems(NpgsqlConnection connection, long agenda_id)
        {
            delete_AgendaSiteByAgendaID(connection, agenda_id);
            delete_AgendaUserByAgendaID(connection, agenda_id);
            delete_AgendaAutoByAgendaID(connection, agenda_id);
        }

        /// <summary>
        /// Removes the tbl_agenda_type row whose agtype_id equals the given id.
        /// </summary>
        internal static void delete_AgendaType(NpgsqlConnection connection, int agenda_type_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM tbl_agenda_type WHERE agtype_id = #value#", agenda_type_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the trc_constant row by the bound parameters["cnst_id"].
        /// </summary>
        internal static void delete_Constant(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = "DELETE FROM trc_constant WHERE cnst_id = @cnst_id";
            cmd.Parameters.AddWithValue("@cnst_id", parameters["cnst_id"]);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the an_procurer_rates row by the bound parameters["prorate_id"].
        /// </summary>
        internal static void delete_ProcurerRate(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = "DELETE FROM an_procurer_rates WHERE prorate_id = @prorate_id";
            cmd.Parameters.AddWithValue("@prorate_id", parameters["prorate_id"]);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the an_charge_reason row by the bound parameters["chreason_id"].
        /// </summary>
        internal static void delete_ChargeReason(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = "DELETE FROM an_charge_reason WHERE chreason_id = @chreason_id";
            cmd.Parameters.AddWithValue("@chreason_id", parameters["chreason_id"]);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the an_user_cost row by the bound parameters["usercost_id"].
        /// </summary>
        internal static void delete_UserCost(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = "DELETE FROM an_user_cost WHERE usercost_id = @usercost_id";
            cmd.Parameters.AddWithValue("@usercost_id", parameters["usercost_id"]);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the tbl_auto row by the bound parameters["auto_id"].
        /// </summary>
        internal static void delete_Auto(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = "DELETE FROM tbl_auto WHERE auto_id = @auto_id";
            cmd.Parameters.AddWithValue("@auto_id", parameters["auto_id"]);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the tbl_auto_charge row by the bound parameters["autoch_id"].
        /// </summary>
        internal static void delete_AutoCharge(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = "DELETE FROM tbl_auto_charge WHERE autoch_id = @autoch_id";
            cmd.Parameters.AddWithValue("@autoch_id", parameters["autoch_id"]);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the tbl_job_charge row by the bound parameters["jobcharge_id"].
        /// </summary>
        internal static void delete_JobCharge(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = "DELETE FROM tbl_job_charge WHERE jobcharge_id = @jobcharge_id";
            cmd.Parameters.AddWithValue("@jobcharge_id", parameters["jobcharge_id"]);
            cmd.ExecuteNonQuery();
        }
        /// <summary>
        /// date() drops the time part, and PostgreSQL's now() is the start time of the current
        /// transaction, so the cutoff is the start of the server's current day. An alert sent at
        /// 23:59 yesterday is deleted, one sent at 00:01 today is kept, and rows with a null
        /// trcmail_timesend never satisfy the comparison and stay.
        /// </summary>
        internal static void delete_PreviousAlert(NpgsqlConnection connection)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = " DELETE  from trc_mail_alert where date(trcmail_timesend) < date(now()) ";
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Clears every tbl_job_charge row whose jobcharge_job is the job id.
        /// </summary>
        internal static void delete_JobChargeByJobID(NpgsqlConnection connection, int job_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM tbl_job_charge WHERE jobcharge_job = #value#", job_id);
            cmd.ExecuteNonQuery();
        }

        
        /// <summary>
        /// Clears every tbl_job_cv_keys row whose jobcv_job is the job id.
        /// </summary>
        internal static void delete_JobCvKeysByJobID(NpgsqlConnection connection, int job_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM tbl_job_cv_keys WHERE jobcv_job = #value#", job_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Clears every tbl_job_cost_hours row whose jobcosth_job is the job id.
        /// </summary>
        internal static void delete_JobUsersByJobID(NpgsqlConnection connection, int job_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM tbl_job_cost_hours WHERE jobcosth_job = #value#", job_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the tbl_job row itself. delete_Job calls it last, after all the job's child rows
        /// are gone.
        /// </summary>
        internal static void delete_Job(NpgsqlConnection connection, int job_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM tbl_job WHERE job_id = #value#", job_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes one tbl_job_hours row by the bound parameters["jobhour_id"].
        /// </summary>
        internal static void delete_JobHours(NpgsqlConnection connection, Dictionary<string, object> parameters)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = "DELETE FROM tbl_job_hours WHERE jobhour_id = @jobhour_id";
            cmd.Parameters.AddWithValue("@jobhour_id", parameters["jobhour_id"]);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Clears every tbl_job_hours row whose jobhour_job is the job id.
        /// </summary>
        internal static void delete_JobHoursByJobID(NpgsqlConnection connection, int job_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM tbl_job_hours WHERE jobhour_job = #value#", job_id);
            cmd.ExecuteNonQuery();
        }

        #region PRIVATE_FUNCTIONS
        /// <summary>
        /// Clears the tbl_agenda_auto rows of one agenda, matched on agauto_agenda. In this class
        /// it is reached only through delete_AgendaItems.
        /// </summary>
        private static void delete_AgendaAutoByAgendaID(NpgsqlConnection connection, long agenda_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM tbl_agenda_auto WHERE agauto_agenda = #value#", agenda_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Clears the tbl_agenda_users rows of one agenda, matched on agusr_agenda. In this class
        /// it is reached only through delete_AgendaItems.
        /// </summary>
        private static void delete_AgendaUserByAgendaID(NpgsqlConnection connection, long agenda_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM tbl_agenda_users WHERE agusr_agenda = #value#", agenda_id);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Clears the tbl_agenda_job rows of one agenda, matched on agjob_agenda. It is the first
        /// link table emptied by delete_AgendaItems.
        /// </summary>
        private static void delete_AgendaSiteByAgendaID(NpgsqlConnection connection, long agenda_id)
        {
            NpgsqlCommand cmd = connection.CreateCommand();
            cmd.CommandText = Utils.setQueryParameters("DELETE FROM tbl_agenda_job WHERE agjob_agenda = #value#", agenda_id);
            cmd.ExecuteNonQuery();
        }
        #endregion
    }
}
