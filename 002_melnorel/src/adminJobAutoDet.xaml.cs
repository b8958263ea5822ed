/*
 * Runs the modal form that creates or edits one vehicle trip record: the auto, the job, the user,
 * the start and end km, the destination, the notes and the charge date. Window_Loaded fills the
 * three combos through setData and only then copies the row's values in through setFields, because
 * the selected values need the lists to be bound first. Saving validates through checkData and
 * then builds the parameter set in proceedToSave for Utils.saveJobAuto. The toModify flag links
 * the buttons to Window_Closing, which reloads the adminJobAuto list shown in the session pane.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;



namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminJobAutoDet.xaml
    /// </summary>
    public partial class adminJobAutoDet : Window
    {

        /// <summary>
        /// The caller sets these before ShowDialog. dr is the edited row and is read only when
        /// isNew is false. dtj holds the job table and is shared with the job picker dialog.
        /// </summary>
        public DataRow dr;
        public bool isNew, toModify;
        public DataTable dtj;

        public adminJobAutoDet()
        {
            InitializeComponent();
        }

        void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            /* carico le combo */
            setData();
            setFields();
            // The captions come from the shared phrase table. Save stays disabled when the user's
            // "btnJobAuto" resource is read-only.
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnJobAuto").IsReadonly;
        }

        private void setData()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            param["usr_id"] = Utils.user.Id;
            // isNew is passed as the only_active filter, so the job list for a new entry can
            // differ from the list used when editing.
            param["only_active"] = isNew;
            param["ignore_user"] = true;

            // Items must be empty before ItemsSource is assigned, or WPF throws. For a DataTable,
            // IListSource.GetList returns its DataView.
            autoch_job.Items.Clear();
            this.dtj = Utils.getJob(param);
            autoch_job.ItemsSource = ((System.ComponentModel.IListSource)dtj).GetList();
            autoch_job.DisplayMemberPath = "job_label";
            autoch_job.SelectedValuePath = "job_id";

            autoch_user.Items.Clear();
            DataTable dt = Utils.getUsersWorker();
            autoch_user.ItemsSource = ((System.ComponentModel.IListSource)dt).GetList();
            autoch_user.DisplayMemberPath = "value";
            autoch_user.SelectedValuePath = "id";

            autoch_auto.Items.Clear();
            DataTable dt1 = Utils.getAuto();
            autoch_auto.ItemsSource = ((System.ComponentModel.IListSource)dt1).GetList();
            autoch_auto.DisplayMemberPath = "auto_name";
            autoch_auto.SelectedValuePath = "auto_id";

            /* se è nuovo imposto gli utenti di default */
            if (isNew)
            {
                autoch_user.SelectedValue = Utils.user.Id;
            }
        }

        private void setFields()
        {
            if (!isNew)
            {

                // A DBNull column falls back to a default: 0 for the auto, -1 for the job and the
                // user (which matches no item), 0 km, empty text, or today's date.
                autoch_auto.SelectedValue = dr["autoch_auto"] is System.DBNull ? 0 : Convert.ToInt32(dr["autoch_auto"]);
                autoch_job.SelectedValue = dr["autoch_job"] is System.DBNull ? -1 : Convert.ToInt32(dr["autoch_job"]);
                autoch_kmend.Value = dr["autoch_kmend"] is System.DBNull ? 0 : Convert.ToDouble(dr["autoch_kmend"]);
                autoch_kmstart.Value = dr["autoch_kmstart"] is System.DBNull ? 0 : Convert.ToDouble(dr["autoch_kmstart"]);
                autoch_notes.Text = dr["autoch_notes"] is System.DBNull ? "" : Convert.ToString(dr["autoch_notes"]);
                autoch_destination.Text = dr["autoch_destination"] is System.DBNull ? "" : Convert.ToString(dr["autoch_destination"]);
                autoch_user.SelectedValue = dr["autoch_user"] is System.DBNull ? -1 : Convert.ToInt32(dr["autoch_user"]);
                autoch_date_charge.SelectedDate = dr["autoch_date_charge"] is System.DBNull ? DateTime.Today : Convert.ToDateTime(dr["autoch_date_charge"]);

            }
            else
            {
                autoch_date_charge.SelectedDate = DateTime.Today;
            }
        }

        /// <summary>
        /// Collects one line per problem and returns an empty string when there are none. The
        /// method is passed as a delegate to UtilsMisc.checkSavedData, which decides whether saving
        /// goes ahead.
        /// </summary>
        private string checkData()
        {
            string message = "";
            if (this.autoch_user.SelectedItem == null)
            {
                message += "Utente: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            if (this.autoch_job.SelectedItem == null)
            {
                message += "Commessa: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            if (this.autoch_destination.Text == "")
            {
                message += "Destinazione: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            double? kmstart = this.autoch_kmstart.Value;
            double? kmend = this.autoch_kmend.Value;

            // Comparisons involving a null value are false, so the km rule applies only when both
            // values exist. Equal values are also reported: start 1200 with end 1200 adds the
            // message.
            if (kmstart >= kmend && (kmstart != null) && (kmend != null))
            {
                message += "I km di partenza non possono essere maggiori di quelli di arrivo\r\n";
            }

            return message;
        }

        private void proceedToSave()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            // An existing record is identified by its autoch_id. A new one is sent without it, and
            // isNew also goes to saveJobAuto.
            if (!isNew)
            {
                param.Add("autoch_id", dr["autoch_id"]);
            }

            param.Add("autoch_auto", autoch_auto.SelectedValue);
            param.Add("autoch_job", autoch_job.SelectedValue);
            param.Add("autoch_kmend", autoch_kmend.Value);
            param.Add("autoch_kmstart", autoch_kmstart.Value);
            param.Add("autoch_notes", autoch_notes.Text);
            param.Add("autoch_destination", autoch_destination.Text);
            param.Add("autoch_user", autoch_user.SelectedValue);
            param.Add("autoch_date_charge", autoch_date_charge.SelectedDate);
            // The distance is derived here. For example, end 1350 minus start 1200 gives 150, and
            // it becomes null if either field is empty.
            param.Add("autoch_km", ((autoch_kmend.Value != null) && (autoch_kmstart.Value != null))
                ? (double?)(autoch_kmend.Value - autoch_kmstart.Value)
                : (double?)null);

            param.Add("trcoper_user", Utils.user.Id);

            // A new record gets the current time as its registration time. An edited record keeps
            // the time already stored in its row.
            if (isNew)
            {
                param.Add("autoch_dateregister", DateTime.Now);
            }
            else
            {
                param.Add("autoch_dateregister", dr["autoch_dateregister"]);
            }
            if (Utils.saveJobAuto(param, isNew))
            {

                if (!isNew)
                {

                    // When editing, closing the window fires Window_Closing, and that reloads the
                    // list because btnSave_Click already set toModify.
                    this.Close();

                }
                else
                {

                    try
                    {
                        UtilsMisc.openMessageWindow("Salvataggio completato");
                        this.autoch_job.SelectedValue = null;
                        // After a new record is saved the form stays open for the next trip. The
                        // old end km becomes the new start, so 1350 carries over and the end
                        // resets to 0.
                        this.autoch_kmstart.Value = this.autoch_kmend.Value;
                        this.autoch_kmend.Value = 0;
                        this.autoch_notes.Text = "";
                        this.autoch_destination.Text = "";
                        this.autoch_user.SelectedValue = null;

                        // The list is found by casting the session pane's content to adminJobAuto.
                        // Any exception in this block is caught and ignored.
                        adminJobAuto adm = (adminJobAuto)UtilsSession.m_cp.Content;
                        adm.updateData();

                    }
                    catch (Exception)
                    {



                    }

                }
            }
        }

        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // toModify is set before validation, so closing the window later triggers the refresh
            // even if this save did not run.
            this.toModify = true;
            if (UtilsMisc.checkSavedData(this.checkData))
            {
                this.proceedToSave();
            }
        }

        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            this.toModify = false;
            this.Close();
        }

        /// <summary>
        /// Fires on every close path, including imgClose, which leaves toModify unchanged.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (toModify)
            {
                adminJobAuto adm = (adminJobAuto)UtilsSession.m_cp.Content;
                adm.updateData();
            }
        }

        private void btnSelectJob_Click(object sender, RoutedEventArgs e)
        {

            // The picker works on the same dtj table that feeds the combo, so a chosen job_id
            // always has a matching combo item.
            winSelectAccountVoice w = new winSelectAccountVoice();
            w.dt = this.dtj;
            w.ShowDialog();

            if (w.selectedRow != null)
            {

                this.autoch_job.SelectedValue = Convert.ToInt32(w.selectedRow["job_id"]);

            }



        }
    }
}
