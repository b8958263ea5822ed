/*
 * Shows the jobs returned by Utils.getJob in a grid, formats the amount as currency, and lets the
 * user open a job's detail dialog or print the selected job. The first Loaded event runs initData,
 * which binds the rows, attaches the double-click handler, configures columns and records the pane
 * key; later Loaded events skip it. The table from the last updateData is kept in dtjobs and
 * handed to the detail dialog together with the selected row.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace melnorel
{
    /// <summary>
    /// Logica di interazione per adminDocPQC.xaml
    /// </summary>
    public partial class adminDocPQC : UserControl
    {
        /// <summary>
        /// Set by every updateData; editItem passes this table to the dialog alongside the row
        /// taken from it.
        /// </summary>
        private DataTable dtjobs = null;
        public adminDocPQC()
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
            // The key must match the one initData stores, or every Loaded event would reload the
            // jobs and add another double-click handler.
            if (!UtilsSession.existPaneLoaded("cpDocPQC" + UtilsMisc.m_separator))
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
            lblTitle.Content = "Piano Qualità Commesse";
            updateData();

            // Subscribed once, inside the one-time initialization guarded by the session key.
            dgrData.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(dgrData_MouseDoubleClick);

            setFields();
            UtilsSession.setCpLoaded("cpDocPQC" + UtilsMisc.m_separator, true);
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
            // With nothing selected nothing happens; otherwise adminAnagJobDet receives the
            // selected row as rowdet and the full loaded table as dtjobs, with isNew cleared.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            if (dr != null)
            {
                adminAnagJobDet det = new adminAnagJobDet();
                det.isNew = false;
                det.rowdet = dr;
                det.dtjobs = dtjobs;
                det.ShowDialog();
            }
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Gestisce l'evento di caricamento righe
        /// </summary>
        ///--------------------------------------------------------------------
        public void updateData()
        {
            // ottieni lista righe
            Dictionary<string, object> param = new Dictionary<string, object>();
            // The current user id is sent together with the only_active and ignore_user flags,
            // both set to true.
            param["usr_id"] = Utils.user.Id;
            param["only_active"] = true;
            param["ignore_user"] = true;
            // The returned table is both kept in dtjobs and bound below, so the dialog and the
            // grid refer to the same table.
            dtjobs = Utils.getJob(param);

            // cancella elenco righe
            dgrData.DataSource = null;
            // fai il binding
            dgrData.DataSource = dtjobs.DefaultView;
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Setta i campi Xamdatagrid
        /// </summary>
        ///--------------------------------------------------------------------
        private void setFields()
        {
            // Identifier, label, start time and raw content columns are hidden; readable labels go
            // on the remaining job fields.
            UtilsMisc.hideColumns(dgrData, "job_id");
            UtilsMisc.hideColumns(dgrData, "job_label");
            UtilsMisc.hideColumns(dgrData, "job_timestart");
            UtilsMisc.hideColumns(dgrData, "job_content");

            UtilsMisc.setLabel(dgrData, "job_code", "Codice commessa");
            UtilsMisc.setLabel(dgrData, "job_code_year", "Anno");
            UtilsMisc.setLabel(dgrData, "job_name", "Nome commessa");
            UtilsMisc.setLabel(dgrData, "job_customer_dummy", "Committente");
            UtilsMisc.setLabel(dgrData, "job_user_reference_dummy", "Socio referente");
            UtilsMisc.setLabel(dgrData, "job_amount", "Imponibile");
            UtilsMisc.setLabel(dgrData, "job_user_create", "Creata da");
            UtilsMisc.setLabel(dgrData, "job_timecreate", "Data creazione");
            UtilsMisc.setLabel(dgrData, "job_ended", "Terminata?");

            // set format field
            UtilsMisc.setFieldType(dgrData, "job_amount", "C2");

            // Applies the label changes and the C2 format set above; C2 is the .NET currency
            // format with two decimals, so 1234.5 shows as 1,234.50 with the current culture's
            // symbol and separators.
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
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Stampa elemento
        /// </summary>
        ///--------------------------------------------------------------------
        public void printItem()
        {
            // Without a selected row a message is shown; otherwise the selected job row goes to
            // PrintPQC.
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                UtilsMisc.PrintPQC(dr);
            }
            else
            {
                UtilsMisc.openMessageWindow("Selezionare un elemento");
            }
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
            

        }

    }
}
