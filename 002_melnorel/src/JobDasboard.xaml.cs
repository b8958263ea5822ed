using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CydaBex.Struct.JobsMgr;

namespace melnorel
{
    /// <summary>
    /// Dashboard of one job: its totals and the employee, associate and bill prospectuses. The
    /// job is the one adminAnagJob.openDashboard stored in UtilsSession.idJob before opening the
    /// pane; it is kept here so that later dashboards do not change it.
    /// </summary>
    public partial class JobDasboard : UserControl
    {
        int idJob;
        string jobName;

        public JobDasboard()
        {
            InitializeComponent();
            idJob = UtilsSession.idJob;
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            if (!UtilsSession.existPaneLoaded("cpJobDashboard" + UtilsMisc.m_separator + idJob))
            {
                updateData();
                UtilsSession.setCpLoaded("cpJobDashboard" + UtilsMisc.m_separator + idJob, true);
            }
        }

        public void updateData()
        {
            Job job = Utils.getJobDashboard(idJob);
            // getJobDashboard has already reported the error when it returns null.
            if (job == null) return;

            jobName = job.Job_name;
            lblTitle.Content = "Dashboard " + jobName;
            dgrTotals.ItemsSource = job.convertToDictionary();
            dgrEmployees.DataSource = null;
            dgrEmployees.DataSource = job.Employees_prospectus.DefaultView;
            dgrAssociates.DataSource = null;
            dgrAssociates.DataSource = job.Associate_prospectus.DefaultView;
            dgrBills.DataSource = null;
            dgrBills.DataSource = job.Bills.DefaultView;
        }

        /// <summary>
        /// Opens the job report (reportViewer type 2) in a new pane.
        /// </summary>
        public void printItem()
        {
            Dictionary<string, object> dicP = new Dictionary<string, object>();
            dicP.Add("id", idJob);
            dicP.Add("type", 2);
            dicP.Add("remote", false);
            dicP.Add("title", "Dashboard " + jobName);

            UtilsSession.m_site = idJob;

            UtilsMisc.createContentPane("cpReportViewerPrint", "Dashboard " + jobName, UtilsSession.cpCont, true, true, Convert.ToString(idJob), dicP);
        }

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }
    }
}
