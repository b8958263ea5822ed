/*
 * Lists the general documents of type OA in a grid. From each row's serialized content it derives
 * offer number, job name and id, supplier name, date, description and total. On the first Loaded
 * event it calls Utils.getUsers and Utils.getSuppliers before initData, because supplier names are
 * looked up in Utils.suppliers while rows are built. initData then binds the rows, attaches the
 * double-click handler, configures columns and records the pane key. The table built by updateData
 * is kept in dt and handed to the detail dialog when adding; edit, delete and print act on the
 * grid's selected row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace melnorel
{
    /// <summary>
    /// Logica di interazione per adminDocOA.xaml
    /// </summary>
    public partial class adminDocOA : UserControl
    {
        /// <summary>
        /// Holds the table most recently built and bound by updateData and is replaced on every
        /// reload; addItem passes this same instance to the dialog as dtt.
        /// </summary>
        private DataTable dt = null;
        public adminDocOA()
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
            // The key must match the one initData stores through setCpLoaded, or the pane would
            // reload and attach another double-click handler on each Loaded event.
            if (!UtilsSession.existPaneLoaded("cpDocOA" + UtilsMisc.m_separator))
            {
                Utils.getUsers();
                // Runs before initData because updateData, through getSupplier, scans
                // Utils.suppliers for each document.
                Utils.getSuppliers();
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
            lblTitle.Content = "Ordine di acquisto (OA)";
            updateData();

            // Subscribed once, inside the one-time initialization guarded by the session key.
            dgrData.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(dgrData_MouseDoubleClick);

            setFields();
            UtilsSession.setCpLoaded("cpDocOA" + UtilsMisc.m_separator, true);
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Stampa elemento
        /// </summary>
        ///--------------------------------------------------------------------
        public void printItem()
        {
            // Without a selected row a message is shown; otherwise the selected DataRow, with its
            // derived columns, goes to PrintOA.
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                UtilsMisc.PrintOA(dr);
            }
            else
            {
                UtilsMisc.openMessageWindow("Selezionare un elemento");
            }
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
            // When nothing is selected nothing happens; otherwise the dialog gets the grid's
            // DataRow with isNew cleared.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            if (dr != null)
            {
                adminDocOADet det = new adminDocOADet();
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
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                // chiedi conferma
                winMsgYesNo win = new winMsgYesNo();
                win.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                win.ShowDialog();
                // Only a Yes answer proceeds; the selection is read again after the dialog closes,
                // and its docg_id is sent with the current user id.
                if (win.m_yes)
                {
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                    Dictionary<string, Object> param = new Dictionary<string, Object>();
                    param.Add("docg_id", dr["docg_id"]);
                    param.Add("trcoper_user", Utils.user.Id);
                    // The grid is rebuilt only when the delete reports success.
                    if (Utils.deleteGeneralDocument(param))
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
            adminDocOADet det = new adminDocOADet();
            det.isNew = true;
            // A new item gets the whole current table rather than a row, so the dialog sees the
            // rows as last loaded.
            det.dtt = dt;
            det.ShowDialog();
        }       
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Gestisce l'evento di caricamento righe
        /// </summary>
        ///--------------------------------------------------------------------
        public void updateData()
        {

            // dt is replaced with the fetched table, and the seven derived columns are added to it
            // and filled row by row from docg_content.
            dt = Utils.getGeneralDocuments("OA");
            dt.Columns.Add("docg_num_offer", typeof(string) );
            dt.Columns.Add("docg_job", typeof(string));
            dt.Columns.Add("docg_supplier", typeof(string));
            dt.Columns.Add("docg_date", typeof(DateTime));
            dt.Columns.Add("docg_object", typeof(string));
            dt.Columns.Add("docg_total", typeof(double));
            dt.Columns.Add("docg_job_id", typeof(int));

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                Dictionary<string, Object> content = new Dictionary<string, Object>();

                // A DBNull content leaves the dictionary empty, so all lookups below use their
                // defaults.
                if (!(dr["docg_content"] is DBNull))
                {
                    content = MySerializer.Deserialize<Dictionary<string, Object>>(Convert.ToString(dr["docg_content"]));
                }
                // A missing or non-numeric supplier value yields an empty name instead of aborting
                // the load.
                try
                {
                    dr["docg_supplier"] = getSupplier(Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_supplier", "")));
                }
                catch (Exception)
                {
                    dr["docg_supplier"] = "";
                }
                // Unlike supplier, total and job, the date and text assignments are not wrapped in
                // try blocks, so an exception while converting them leaves updateData before the
                // grid is rebound; .Date drops the time of day.
                dr["docg_date"] = Convert.ToDateTime( UtilsMisc.GetValueDict(content, "docg_date") ).Date;
                dr["docg_num_offer"] = UtilsMisc.GetValueDict(content, "docg_num_offer", "");
                dr["docg_object"] = UtilsMisc.GetValueDict(content, "docg_object", "");
                try
                {
                    dr["docg_total"] = Convert.ToDouble( UtilsMisc.GetValueDict(content, "docg_total", "") );
                }
                catch (Exception) {
                    dr["docg_total"] = 0;
                }

                try
                {
                    // The job id from content is resolved to its job_name, and the numeric id is
                    // stored afterwards. If conversion or lookup throws, the catch leaves both
                    // docg_job and docg_job_id as DBNull for this row.
                    dr["docg_job"] = Convert.ToString(Utils.getJobDetails(Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_job", ""))) ["job_name"]);
                    dr["docg_job_id"] = Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_job", ""));
                }
                catch(Exception){
                }
                
                
            }

            // cancella elenco righe
            dgrData.DataSource = null;
            // fai il binding
            dgrData.DataSource = dt.DefaultView;
        }

        ///----------------------------------------------------------
        /// <summary>
        ///     Ottieni nome fornitore
        /// </summary>
        ///-----------------------------------------------------------
        private string getSupplier(int sup_id)
        {
            // Linear scan that returns the sup_name of the first row whose sup_id equals the
            // argument, or "" when none does. For example, with rows for ids 3 and 7, asking for 7
            // returns the second row's name and asking for 5 returns "". It runs once per
            // document, so its cost grows with suppliers times documents.
            for (int i = 0; i < Utils.suppliers.Rows.Count; i++)
            {
                DataRow dr = Utils.suppliers.Rows[i];
                if (Convert.ToInt32(dr["sup_id"]) == sup_id)
                {
                    return Convert.ToString(dr["sup_name"]);
                }
            }

            return "";
        }

        ///--------------------------------------------------------------------
        /// <summary>
        ///     Setta i campi della griglia
        /// </summary>
        ///--------------------------------------------------------------------
        private void setFields()
        {
            UtilsMisc.hideColumns(dgrData, "docg_id");
            UtilsMisc.hideColumns(dgrData, "docg_content");
            UtilsMisc.hideColumns(dgrData, "docg_type");
            // docg_job_id stays in the table next to the visible job name but is not shown.
            UtilsMisc.hideColumns(dgrData, "docg_job_id");

            UtilsMisc.setLabel(dgrData, "docg_num_offer", "Num.");
            UtilsMisc.setLabel(dgrData, "docg_supplier", "Fornitore");
            UtilsMisc.setLabel(dgrData, "docg_date", "Data");
            UtilsMisc.setLabel(dgrData, "docg_object", "Oggetto");
            UtilsMisc.setLabel(dgrData, "docg_total", "Importo");
            UtilsMisc.setLabel(dgrData, "docg_job", "Commessa");

            // Refreshes the grid after the column hiding and relabelling above.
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
    }
}
