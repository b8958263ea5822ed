/*
 * WPF user control for managing CVs on jobs ("Gestione Curriculum"). It loads every job, active or
 * not, into a grid and keeps that table in dtjobs. On the first load without a session flag,
 * initData fills the grid, wires double-click editing, configures the columns and marks the pane
 * in UtilsSession. Editing opens adminAnagJobDet in CV mode with both the selected row and the
 * whole job table. printItem opens the CV export window.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using Microsoft.Win32;
using Telerik.Windows;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminJobCurriculum.xaml
    /// </summary>
    public partial class adminJobCurriculum : UserControl
    {
        /// <summary>
        /// Holds the most recently loaded job table. updateData replaces it, and editItem passes it
        /// to the detail dialog, so the dialog sees the same table the grid shows.
        /// </summary>
        DataTable dtjobs;

        #region init

        public adminJobCurriculum()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // The same key is set at the end of initData, which keeps setup and the double-click
            // handler to a single run.
            if (!UtilsSession.existPaneLoaded("cpCurriculum" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        private void initData()
        {
            lblTitle.Content = "Gestione Curriculum";

            // Unlike the other panes, there is no date range; updateData loads all jobs.
            updateData();

            this.dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);

            setFields();

            UtilsSession.setCpLoaded("cpCurriculum" + UtilsMisc.m_separator, true);
        }

        #endregion

        #region events

        private void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            editItem();
        }

        #endregion

        #region actions

        public void editItem()
        {
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);

            if (dr != null)
            {
                adminAnagJobDet obj = new adminAnagJobDet();
                obj.isNew = false;
                // manage_cv switches the shared job detail dialog into CV handling; rowdet is the
                // selected job row and dtjobs is the full table.
                obj.manage_cv = true;
                obj.rowdet = dr;
                obj.dtjobs = dtjobs;
                obj.ShowDialog();
            }
        }

        public void printItem()
        {
            winCurriculumExport export = new winCurriculumExport();
            // Show is non-modal, so the export window stays open while the user keeps working in
            // this control.
            export.Show();

        }

        #endregion

        #region update
        public void updateData()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["usr_id"] = Utils.user.Id;
            // only_active false includes ended jobs, and ignore_user true is passed together with
            // the user id.
            dic["only_active"] = false;
            dic["ignore_user"] = true;

            dtjobs = Utils.getJob(dic);

            // The grid is cleared before binding so the old view is released first.
            dgrData.DataSource = null;
            dgrData.DataSource = dtjobs.DefaultView;
        }

        #endregion

        #region setfields
        private void setFields()
        {
            //job
            UtilsMisc.hideColumns(dgrData, "job_id");
            UtilsMisc.hideColumns(dgrData, "job_label");
            UtilsMisc.hideColumns(dgrData, "job_amount");
            UtilsMisc.hideColumns(dgrData, "job_timestart");

            UtilsMisc.setLabel(dgrData, "job_code", "Codice commessa");
            UtilsMisc.setLabel(dgrData, "job_code_year", "Anno");
            UtilsMisc.setLabel(dgrData, "job_name", "Nome commessa");
            UtilsMisc.setLabel(dgrData, "job_customer_dummy", "Committente");
            UtilsMisc.setLabel(dgrData, "job_user_reference_dummy", "Socio referente");
            UtilsMisc.setLabel(dgrData, "job_amount", "Imponibile");
            UtilsMisc.setLabel(dgrData, "job_user_create", "Creata da");
            UtilsMisc.setLabel(dgrData, "job_timecreate", "Data creazione");
            UtilsMisc.setLabel(dgrData, "job_ended", "Terminata?");

            // "C2" is the standard .NET currency format with two decimals in the current culture.
            UtilsMisc.setFieldType(dgrData, "job_amount", "C2");

            dgrData.UpdateLayout();
        }

        #endregion

        private void usr_BorderDetails1_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void user1_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Marks the routed Unloaded event handled so ancestors do not receive it.
            e.Handled = true;
        }

   

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
