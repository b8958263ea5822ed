/*
 * Dialog that creates or edits one user cost record. On load it fills the job and worker combos,
 * then copies the values of dr into the controls unless isNew is set. Saving is enabled only when
 * the user's resource is not read-only. Save validates through UtilsMisc.checkSavedData, sends the
 * values to Utils.saveUserCost and closes on success. Closing after a save attempt asks the
 * adminAnagUserCost page shown in UtilsSession.m_cp to reload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    public partial class adminAnagUserCostDet : Window
    {
        /// <summary>
        /// Row being edited, read by setFields and by proceedToSave for usercost_id; the caller
        /// must set it before the window loads whenever isNew is false.
        /// </summary>
        public System.Data.DataRow dr = null;
        /// <summary>
        /// True for a new record: nothing is read from dr, the start date defaults to today, and
        /// usercost_id is not sent on save.
        /// </summary>
        public bool isNew = false;
        /// <summary>
        /// Set by the save and undo buttons and read in Window_Closing to decide whether the parent
        /// list is reloaded.
        /// </summary>
        public bool toModify = false;

        public adminAnagUserCostDet()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // setFields selects items by id in the lists that setData fills, so the lists are
            // loaded first.
            setData();
            setFields();
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            // The save button stays visible but is disabled for users whose btnAdminUserCost
            // resource is read-only.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnAdminUserCost").IsReadonly;
        }

        /// <summary>
        /// Sets the data of the form.
        /// </summary>
        private void setData()
        {
            Dictionary<string, object> filter = new Dictionary<string, object>();
            filter["usr_id"] = Utils.user.Id;
            // The only_active flag passed to Utils.getJob is true just for a new record, so
            // editing an existing cost does not ask for active jobs only.
            filter["only_active"] = isNew;
            filter["ignore_user"] = true;
            // WPF refuses to set ItemsSource while the Items collection holds entries, so it is
            // emptied first.
            usercost_job.Items.Clear();
            System.Data.DataTable dt_Job = Utils.getJob(filter);
            // The DataTable is bound through IListSource.GetList; the combo shows job_label and
            // its SelectedValue is job_id.
            usercost_job.ItemsSource = ((IListSource)dt_Job).GetList();
            usercost_job.DisplayMemberPath = "job_label";
            usercost_job.SelectedValuePath = "job_id";
            usercost_user.Items.Clear();
            System.Data.DataTable dt_worker = Utils.getUsersWorker();
            usercost_user.ItemsSource = ((IListSource)dt_worker).GetList();
            usercost_user.DisplayMemberPath = "value";
            usercost_user.SelectedValuePath = "id";
        }

        /// <summary>
        /// Sets the fields on the form.
        /// </summary>
        private void setFields()
        {
            if(!isNew)
            {
		// A null cost shows as 0. A null user or job becomes -1, which leaves the combo with no
		// selection unless some item has id -1.
		usercost_cost.Value = dr["usercost_cost"] is DBNull ? 0 : Convert.ToDouble(dr["usercost_cost"]);      
                usercost_company_cost.Value = dr["usercost_company_cost"] is DBNull ? 0 : Convert.ToDouble(dr["usercost_company_cost"]);
		usercost_user.SelectedValue = dr["usercost_user"] is DBNull ? -1 : Convert.ToInt32(dr["usercost_user"]);
                // A stored cost without a start date leaves the date picker empty.
                usercost_datestart.SelectedDate = dr["usercost_datestart"] is DBNull ? (DateTime?)null : Convert.ToDateTime(dr["usercost_datestart"]);
                usercost_job.SelectedValue = dr["usercost_job"] is DBNull ? -1 : Convert.ToInt32(dr["usercost_job"]);
            }
            else usercost_datestart.SelectedDate = DateTime.Today;
        }

        /// <summary>
        /// Checks data in the form.
        /// </summary>
        /// <returns>Any error</returns>
        private string checkData()
        {
            // An empty string means the data is valid. Only the worker is required; job, date and
            // both costs may be left empty.
            string errors = "";

		if (usercost_user.SelectedItem == null)
		    errors += "Collaboratore: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";  
	
            return errors;
        }

        /// <summary>
        /// The procedure to save the data.
        /// </summary>
        private void proceedToSave()
        {
            Dictionary<string, object> actions = new Dictionary<string, object>();
            // usercost_id is sent only for an existing record, so Utils.saveUserCost receives the
            // isNew flag to tell the two cases apart.
            if (!isNew)
                actions.Add("usercost_id", dr["usercost_id"]);
            actions.Add("usercost_user", usercost_user.SelectedValue);
            actions.Add("usercost_cost", usercost_cost.Value);  
            actions.Add("usercost_company_cost", usercost_company_cost.Value);              
            // SelectedDate and the job's SelectedValue are null when nothing is chosen, and are
            // passed on as null.
            actions.Add("usercost_datestart", usercost_datestart.SelectedDate);
            actions.Add("usercost_job", usercost_job.SelectedValue);
            actions.Add("trcoper_user", Utils.user.Id);
                   
            
            // The window closes only when saving succeeds, so after a failure the entered values
            // stay on screen.
            if (Utils.saveUserCost(actions, isNew))
                Close();       
        }

        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before validation, so closing through imgClose after a failed check
            // still reloads the parent list.
            toModify = true;
            if (UtilsMisc.checkSavedData(checkData))
                proceedToSave();
        }

        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            toModify = false;
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (toModify)
            {
                // The cast assumes UtilsSession.m_cp currently shows an adminAnagUserCost page;
                // any other content throws InvalidCastException.
                adminAnagUserCost page = (adminAnagUserCost)UtilsSession.m_cp.Content;
                page.updateData();
            }
        }
    }
}
