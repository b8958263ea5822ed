/*
 * Lists active jobs in a grid and opens a job's detail dialog or its work-plan pane. updateData
 * asks Utils.getJob for the jobs using filter flags and binds the result. On first load, initData
 * binds the data, attaches the double-click handler, sets up the columns and records the pane as
 * loaded in UtilsSession. printItem stores the selected job id in UtilsSession and then opens a
 * new content pane for that job.
 */
using Infragistics.Windows.DataPresenter.Events;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminDocPLC.xaml
    /// </summary>
    public partial class adminDocPLC : UserControl
    {

        /// <summary>
        /// Job table bound to the grid. editItem passes it to the detail dialog alongside the
        /// selected row.
        /// </summary>
        private DataTable dtjobs=null;

        public adminDocPLC()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // Uses its own session key, separate from other panes, so setup runs only once for
            // this pane.
            if (!UtilsSession.existPaneLoaded("cpDocPLC" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        private void initData()
        {
            this.lblTitle.Content = "Piano Lavoro Commessa";
            updateData();
            dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);
            setFields();
            UtilsSession.setCpLoaded("cpDocPLC" + UtilsMisc.m_separator, true);
        }

        void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            editItem();
        }

        public void editItem()
        {
            DataRow rowdet = UtilsMisc.getSelectedRow(dgrData);
            if (rowdet != null)
            {
                adminAnagJobDet objFrm = new adminAnagJobDet();
                objFrm.isNew = false;
                objFrm.rowdet = rowdet;
                // The dialog gets both the selected row and the whole job table.
                objFrm.dtjobs = dtjobs;
                objFrm.ShowDialog();
            }
        }

        public void updateData()
        {
            Dictionary<string, object> m_parms = new Dictionary<string, object>();
            // These parameters go to getJob: the current user's id, with only_active and
            // ignore_user both set to true on every refresh.
            m_parms["usr_id"] = Utils.user.Id;
            m_parms["only_active"] = true;
            m_parms["ignore_user"] = true;
            dtjobs = Utils.getJob(m_parms);            

            // The grid drops its old binding before the new view is assigned.
            this.dgrData.DataSource = null;
            this.dgrData.DataSource = dtjobs.DefaultView;
        }

        private void setFields()
        {
            // Hides id, label, start time and raw content. Only the descriptive job columns stay
            // visible.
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

            // "C2" is the .NET currency format with two decimals, so 1500 shows as 1,500.00 with
            // the current culture's currency symbol.
            UtilsMisc.setFieldType(dgrData, "job_amount", "C2");

            dgrData.UpdateLayout();
        }

        public void setFlatTable()
        {
            UtilsMisc.setFlatTable(dgrData);
        }

        public void setFreeGroup()
        {
            UtilsMisc.setFreeGroup(dgrData);
        }

        public void exportExcel()
        {
            UtilsMisc.exportExcel(dgrData);
        }

        public void setFitMode()
        {
            UtilsMisc.setFitMode(dgrData);
        }

        public void printItem()
        {
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                DataRow rowdet = UtilsMisc.getSelectedRow(dgrData);
                // The job id is stored in the session before the pane is created.
                UtilsSession.idJob = Convert.ToInt32(rowdet["job_id"]);

                // The pane title joins name and code with no space before the parenthesis. For
                // example, job_name "Ponte" with job_code "12" gives "PLC - Ponte(12)". The last
                // argument is the job id as a string.
                UtilsMisc.createContentPane("cpDocPLCDett"
                    , "PLC - " + Convert.ToString(rowdet["job_name"]) + "("
                    + Convert.ToString(rowdet["job_code"]) + ")"
                    , UtilsSession.cpCont
                    , true
                    , true 
                    ,Convert.ToString(rowdet["job_id"]));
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
            // Marks Unloaded as handled, as in the other admin panes.
            e.Handled = true;
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
