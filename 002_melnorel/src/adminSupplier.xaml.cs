/*
 * Lists suppliers in a grid and lets the user add, edit, delete or print them, each through the
 * shared helpers in UtilsMisc and Utils. admin_Loaded runs initData only while the session flag
 * keyed "cpSupplier" plus the separator is unset. initData fills the grid, hooks double-click to
 * editItem, labels the columns and then sets that flag. updateData reloads Utils.suppliers and
 * rebinds the grid to it, and removeItem calls it after a successful delete. addItem prefills the
 * dialog's code from GetMaxCode, which scans the same Utils.suppliers table the grid shows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;

namespace melnorel
{
    /// <summary>
    /// Logica di interazione per adminSupplier.xaml
    /// </summary>

    public partial class adminSupplier : UserControl
    {
        public adminSupplier()
        {
            this.InitializeComponent();
        }

        #region base
        /// <summary>
        /// Inizializza i campi
        /// </summary>
        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // Once the flag is set, later Loaded events skip initData, so the double-click handler
            // is attached only once and the grid is not refilled.
            if (!UtilsSession.existPaneLoaded("cpSupplier" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        /// <summary>
        /// Inizializza e mostra la griglia dei fornitori
        /// </summary>
        private void initData()
        {
            lblTitle.Content = Utils.phrases[(int)Utils.FR.SUPPLIER];
            updateData();
            this.dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);
            setFields();

            // The flag is set only after the grid has been filled and its columns labelled.
            UtilsSession.setCpLoaded("cpSupplier" + UtilsMisc.m_separator, true);
        }

        private void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            editItem();
        }
        #endregion base

        #region Edit

        /// <summary>
        /// Apre la finestra di dettaglio per la modifica
        /// </summary>
        public void editItem()
        {
            // With no selected row nothing happens; unlike removeItem and printItem, no message is
            // shown.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            if (dr != null)
            {
                adminSupplierDet det = new adminSupplierDet();
                det.isNew = false;
                det.dr = dr;
                det.ShowDialog();
            }
        }
        #endregion Edit

        #region Remove
        /// <summary>
        /// Cancella in maniera logica l'elemento corrente
        /// </summary>
        public void removeItem()
        {
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                winMsgYesNo yesNo = new winMsgYesNo();
                yesNo.message = Utils.phrases[(int)Utils.FR.MSG_DELETE];
                yesNo.ShowDialog();

                // Only a yes answer deletes; if Utils.deleteSupplier returns false, the grid is
                // left as it was.
                if (yesNo.m_yes)
                {

                    // The delete is keyed on the selected row's sup_id.
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);

                    Dictionary<string, object> dicQueryParams = new Dictionary<string, object>();
                    dicQueryParams.Add("sup_id", dr["sup_id"]);
                    // The current user's Id is sent with the delete, as in the other save paths.
                    dicQueryParams.Add("trcoper_user", Utils.user.Id);//specifico lo user

                    if (Utils.deleteSupplier(dicQueryParams))
                    {
                        updateData();
                    }
                }
            }
            else
            {
                UtilsMisc.openMessageWindow(Utils.phrases[(int)Utils.FR.MSG_SELECT_RECORD_TO_DELETE]);
            }
        }
        #endregion Remove

        #region Print
        /// <summary>
        /// Stampa le informazioni del fornitore
        /// </summary>
        public void printItem()
        {
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                UtilsMisc.PrintVQPF(dr);
            }
            else
            {
                UtilsMisc.openMessageWindow("Selezionare un fornitore per stamparne la scheda");                
            }
        }
        #endregion Print


        #region LoadData

        /// <summary>
        /// Restituisce la massima parte numerica del codice fornitore
        /// </summary>
        /// <returns>Il massimo valore trovato</returns>
        public string GetMaxCode()
        {
            // Starts at 0, so an empty table or one with no numeric codes yields "00001".
            int maxValue = 0;
            for (int k = 0; k < Utils.suppliers.Rows.Count; k++)
            {
                // Both a null and a DBNull code are skipped, so such rows don't count toward the
                // maximum.
                if (Utils.suppliers.Rows[k]["sup_code"] != null && Utils.suppliers.Rows[k]["sup_code"] != DBNull.Value)
                {
                    string supCode = Convert.ToString(Utils.suppliers.Rows[k]["sup_code"]);
                    int supValue = 0;
                    // A code that is not a whole number throws FormatException, leaves supValue at
                    // 0 and so never raises the maximum; e.g. codes "00007", "00012" and "A1" give
                    // 7, 12 and 0.
                    try
                    {
                         supValue = Convert.ToInt32(supCode);
                    }
                    catch (FormatException)
                    {
                    }
                    if (supValue >= maxValue)
                        maxValue = supValue;
                }
            }
            // Continuing the example, the maximum 12 becomes 13, formatted as "00013". The format
            // pads to five digits but does not cut longer values, so 123456 stays "123456".
            maxValue++;
            return String.Format("{0:00000}", maxValue);
        }
        /// <summary>
        /// Ascia la finestra di dettaglio per l'inserimento
        /// </summary>
        public void addItem()
        {
            adminSupplierDet det = new adminSupplierDet();
            // The code is written into the dialog's field before ShowDialog, so the user sees the
            // proposed code and can still change it.
            det.sup_code.Text = GetMaxCode();
            det.isNew = true;
            det.ShowDialog();
        }

        /// <summary>
        /// Aggiorna la griglia dei fornitori
        /// </summary>
        public void updateData()
        {
            // The grid is unbound while Utils.getSuppliers reloads Utils.suppliers, then bound
            // again to that table's DefaultView.
            dgrData.DataSource = null;
            Utils.getSuppliers();
            dgrData.DataSource = Utils.suppliers.DefaultView;
        }
        #endregion LoadData

        /// <summary>
        /// Impostazione testata colonne datagrid
        /// </summary>
        private void setFields()
        {
            // sup_id is hidden from view but stays in the row, since removeItem reads it from the
            // selected row.
            UtilsMisc.hideColumns(dgrData, "sup_id");  
            UtilsMisc.hideColumns(dgrData, "sup_fields");            
            UtilsMisc.setLabel(dgrData, "sup_name", Utils.phrases[(int)Utils.FR.SUP_NAME]);
            UtilsMisc.setLabel(dgrData, "sup_address", Utils.phrases[(int)Utils.FR.SUP_ADDRESS]);
            UtilsMisc.setLabel(dgrData, "sup_city", Utils.phrases[(int)Utils.FR.SUP_CITY]);
            UtilsMisc.setLabel(dgrData, "sup_cap", Utils.phrases[(int)Utils.FR.SUP_CAP]);
            UtilsMisc.setLabel(dgrData, "sup_vat", Utils.phrases[(int)Utils.FR.SUP_VAT]);
            // These two labels are fixed Italian text instead of entries from Utils.phrases, so
            // they don't follow the phrase table.
            UtilsMisc.setLabel(dgrData, "sup_cf", "C.F.");
            UtilsMisc.setLabel(dgrData, "sup_phone", Utils.phrases[(int)Utils.FR.SUP_PHONE]);
            UtilsMisc.setLabel(dgrData, "sup_email", Utils.phrases[(int)Utils.FR.SUP_EMAIL]);
            UtilsMisc.setLabel(dgrData, "sup_fax", Utils.phrases[(int)Utils.FR.SUP_FAX]);
            UtilsMisc.setLabel(dgrData, "sup_code", "Codice fornitore");
            // Forces a layout pass so the hidden columns and new headers show at once.
            dgrData.UpdateLayout();
        }

        /// <summary>
        /// Richiama la funzione per eliminare i raggruppamenti nella griglia
        /// </summary>
        public void setFlatTable()
        {
            UtilsMisc.setFlatTable(dgrData);
        }

        /// <summary>
        /// Richiama la funzione per raggruppare nella griglia
        /// </summary>
        public void setFreeGroup()
        {
            UtilsMisc.setFreeGroup(dgrData);
        }

        /// <summary>
        /// Richiama la funzione di esportazione in excel
        /// </summary>
        public void exportExcel()
        {
            UtilsMisc.exportExcel(dgrData);
        }

        /// <summary>
        /// Imposta la vista full dei dati nella griglia
        /// </summary>
        public void setFitMode()
        {
            UtilsMisc.setFitMode(dgrData);
        }

        private void usr_BorderDetails1_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            // Marking the routed Unloaded event handled stops it from reaching handlers further
            // along its route.
            e.Handled = true;
        }
        
    }
}
