/*
 * Lists job-linked supplier bills from Utils.getJobSupplier in a grid, filtered by the range
 * chosen in two date pickers, with edit, delete, add and reload actions. On the first Loaded
 * event, initData presets the range from January 1 of the current year through today. It then
 * loads and binds rows, attaches the double-click handler, configures columns and records the pane
 * key. updateData reads the pickers each time it runs, so the submit button reloads with whatever
 * range is currently selected; delete reloads only after a successful call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace melnorel
{
    /// <summary>
    /// Logica di interazione per adminJobSupplier.xaml
    /// </summary>
    public partial class adminJobSupplier : UserControl
    {
        public adminJobSupplier()
        {
            InitializeComponent();
        }

        ///--------------------------------------------------------------------
        /// <summary>
        ///     Gestisce l'evento apertura della pagina
        /// </summary>
        ///--------------------------------------------------------------------
        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // The key must match the one initData stores, or every Loaded event would reset the
            // date range and add another double-click handler.
            if (!UtilsSession.existPaneLoaded("cpJobSupplier" + UtilsMisc.m_separator))
            {
                initData();
            }
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Carica dati 
        /// </summary>
        ///--------------------------------------------------------------------
        private void initData()
        {
            // The pickers must be set before updateData, which reads them as the filter; for
            // example, on any day of a year the range starts on January 1 of that year and ends
            // today, with no time part.
            timefrom.SelectedDate = new DateTime(DateTime.Now.Year, 1, 1);
            timeto.SelectedDate = DateTime.Today;
            lblTitle.Content = "Fatture fornitori";
            updateData();

            // Subscribed once, inside the one-time initialization guarded by the session key.
            dgrData.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(dgrData_MouseDoubleClick);

            setFields();
            UtilsSession.setCpLoaded("cpJobSupplier" + UtilsMisc.m_separator, true);
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Gestisce l'evento doppio click sulla riga
        /// </summary>
        ///--------------------------------------------------------------------
        private void dgrData_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            editItem();
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Edita la riga selezionata nella griglia
        /// </summary>
        ///--------------------------------------------------------------------
        public void editItem()
        {
            // With nothing selected nothing happens; otherwise adminJobSupplierDet gets the grid's
            // DataRow with isNew cleared.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            if (dr != null)
            {
                adminJobSupplierDet det = new adminJobSupplierDet();
                det.isNew = false;
                det.dr = dr;
                det.ShowDialog();
            }
        }

        ///--------------------------------------------------------------------
        /// <summary>
        ///     Cancella elemento
        /// </summary>
        ///--------------------------------------------------------------------
        public void removeItem()
        {
            // The presence check uses the grid's ActiveRecord, while the row itself is read later
            // through getSelectedRow; if that returns null after confirmation, the method returns
            // without deleting.
            if (dgrData.ActiveRecord != null)
            {
                // chiedi conferma
                winMsgYesNo win = new winMsgYesNo();
                win.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                win.ShowDialog();
                if (win.m_yes)
                {
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                    if (dr == null)
                        return;
                    Dictionary<string, Object> param = new Dictionary<string, Object>();
                    param.Add("jobsup_id", dr["jobsup_id"]);
                    param.Add("trcoper_user", Utils.user.Id);
                    // The record is deleted by jobsup_id together with the current user id, and
                    // the grid is reloaded only when the call reports success.
                    if (Utils.deleteJobSupplier(param))
                        updateData();
                }
            }
            else
            {
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]); // selezionare un elemento
            }
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Aggiunge un nuovo elemento
        /// </summary>
        ///--------------------------------------------------------------------
        public void addItem()
        {
            // The dialog opens with isNew set and no row assigned.
            adminJobSupplierDet det = new adminJobSupplierDet();
            det.isNew = true;

            det.ShowDialog();
        }        
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Gestisce l'evento di caricamento righe
        /// </summary>
        ///--------------------------------------------------------------------
        public void updateData()
        {
            Dictionary<string, Object> param = new Dictionary<string, Object>();
            // Both SelectedDate values are DateTime? and are passed as they are, so a cleared
            // picker sends null; jobsup_job is set explicitly to null.
            param["user_id"] = Utils.user.Id;
            param["is_associate"] = true;
            param["date_from"] = timefrom.SelectedDate;
            param["date_to"] = timeto.SelectedDate;
            param["jobsup_job"] = null;
            // cancella elenco righe
            dgrData.DataSource = null;
            // fai il binding
            dgrData.DataSource = Utils.getJobSupplier(param).DefaultView;
        }

        ///--------------------------------------------------------------------
        /// <summary>
        ///     Setta i campi della griglia
        /// </summary>
        ///--------------------------------------------------------------------
        private void setFields()
        {
            // Identifier columns are hidden, and the labels go on the *_dummy columns and the bill
            // fields.
            UtilsMisc.hideColumns(dgrData, "jobsup_id");
            UtilsMisc.hideColumns(dgrData, "jobsup_job");
            UtilsMisc.hideColumns(dgrData, "jobsup_supplier");

            UtilsMisc.setLabel(dgrData, "jobsup_supplier_dummy", "Fornitore");
            UtilsMisc.setLabel(dgrData, "jobsup_job_dummy", "Commessa");
            UtilsMisc.setLabel(dgrData, "jobsup_timebill", "Data fattura");
            UtilsMisc.setLabel(dgrData, "jobsup_bill_description", "Descrizione");
            UtilsMisc.setLabel(dgrData, "jobsup_amount", "Importo");

            // set format field
            UtilsMisc.setFieldType(dgrData, "jobsup_amount", "C2");

            // Applies the labels and the C2 currency format, two decimals, set on jobsup_amount
            // above.
            dgrData.UpdateLayout();
            
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Setta tabella piatta
        /// </summary>
        ///--------------------------------------------------------------------
        public void setFlatTable()
        {
            UtilsMisc.setFlatTable(dgrData);
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Consente raggruppamento libero
        /// </summary>
        ///--------------------------------------------------------------------
        public void setFreeGroup()
        {
            UtilsMisc.setFreeGroup(dgrData);
        }

        ///--------------------------------------------------------------------
        /// <summary>
        ///     Esporta su Excel
        /// </summary>
        ///--------------------------------------------------------------------
        public void exportExcel()
        {
            UtilsMisc.exportExcel(dgrData);
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Setta Fit Mode
        /// </summary>
        ///--------------------------------------------------------------------
        public void setFitMode()
        {
            UtilsMisc.setFitMode(dgrData);
        }

        private void usr_BorderDetails1_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            // Marking the routed Unloaded event as handled stops it from reaching handlers further
            // along its route.
            e.Handled = true;
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Reloads with the current picker range; the column setup from setFields is not run
            // again.
            updateData();
        }
    }
}
