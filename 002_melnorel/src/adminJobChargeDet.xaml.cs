/*
 * Provides the edit window for a job expense: amount, description, notes, bill reference, date,
 * job, user and expense reason. The caller sets dr and isNew before loading. setData fills the
 * three lookup combos and keeps the job table in dtj, then setFields copies the row into the
 * controls. The users offered are limited to the associates and workers of the selected job
 * through DoFilterUsers, which runs on load and on job changes. Save validates, sends a parameter
 * dictionary to Utils.saveJobCharge and on success closes, and closing after a save attempt
 * reloads the hosting adminJobCharge list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    public partial class adminJobChargeDet : Window
    {
        /// <summary>
        /// Source row for an existing charge, read for its values and for jobcharge_id when saving.
        /// </summary>
        public DataRow dr;
        public Boolean isNew;
        public Boolean toModify;
        /// <summary>
        /// Job table from Utils.getJob, kept so btnSelectJob_Click can show the same rows in the
        /// selection dialog.
        /// </summary>
        DataTable dtj;

        public adminJobChargeDet()
        {
            InitializeComponent();
        }

        void Window_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        void Window_Loaded(Object sender, RoutedEventArgs e)
        {
            // The lookups must be bound before setFields so that the SelectedValue assignments
            // find their items.
            setData();
            setFields();
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnJobCharge").IsReadonly;
        }

        void setData()
        {
            Dictionary<String, Object> p = new Dictionary<String, Object>();
            p["usr_id"] = Utils.user.Id;
            // The only_active flag is true only when creating a charge, so an existing charge gets
            // the job list built with only_active false.
            p["only_active"] = isNew;
            p["ignore_user"] = true;

            jobcharge_job.Items.Clear();
            dtj = Utils.getJob(p);
            jobcharge_job.ItemsSource = dtj.DefaultView;
            jobcharge_job.DisplayMemberPath = "job_label";
            jobcharge_job.SelectedValuePath = "job_id";

            jobcharge_user.Items.Clear();
            DataTable uc = Utils.getUsersWorker();
            jobcharge_user.ItemsSource = uc.DefaultView;
            jobcharge_user.DisplayMemberPath = "value";
            jobcharge_user.SelectedValuePath = "id";

            jobcharge_reason.Items.Clear();
            DataTable dtcr = Utils.getChargeReason();
            jobcharge_reason.ItemsSource = dtcr.DefaultView;
            jobcharge_reason.DisplayMemberPath = "chreason_name";
            jobcharge_reason.SelectedValuePath = "chreason_id";

            // A new charge starts with the current user selected, out of the full worker list,
            // since no job has filtered it yet.
            if (isNew) jobcharge_user.SelectedValue = Utils.user.Id;
        }

        void setFields()
        {
            if (!isNew)
            {
                // Missing values become 0 for the amount and empty text for the text fields.
                jobcharge_charge.Value = dr["jobcharge_charge"] is System.DBNull ? 0 : Convert.ToDouble(dr["jobcharge_charge"]);
                jobcharge_description.Text = dr["jobcharge_description"] is System.DBNull ? "" : Convert.ToString(dr["jobcharge_description"]);
                jobcharge_notes.Text = dr["jobcharge_notes"] is System.DBNull ? "" : Convert.ToString(dr["jobcharge_notes"]);
                jobcharge_rifbill.Text = dr["jobcharge_rifbill"] is System.DBNull ? "" : Convert.ToString(dr["jobcharge_rifbill"]);
                // A stored charge without a date leaves the date picker empty.
                jobcharge_datecharge.SelectedDate = dr["jobcharge_datecharge"] is System.DBNull ? (DateTime?)null : Convert.ToDateTime(dr["jobcharge_datecharge"]);
                // A DBNull job becomes -1, which selects nothing unless some job has id -1.
                jobcharge_job.SelectedValue = (dr["jobcharge_job"] is DBNull) ? -1 : Convert.ToInt32(dr["jobcharge_job"]);
                // The user list is filtered for the job before the user is selected, so the stored
                // user is looked up in the job's own list.
                DoFilterUsers(); // esegue il filtraggio dell'utenza in funzione del job
                jobcharge_user.SelectedValue = (dr["jobcharge_user"] is DBNull) ? -1 : Convert.ToInt32(dr["jobcharge_user"]);
                jobcharge_reason.SelectedValue = (dr["jobcharge_reason"] is DBNull) ? -1 : Convert.ToInt32(dr["jobcharge_reason"]);
            }
            else
            {
                // A new charge defaults to today's date.
                jobcharge_datecharge.SelectedDate = System.DateTime.Today;
            }
        }

        String checkData()
        {
            String msg = "";

            // The field labels are literal Italian text rather than Utils.phrases entries; the
            // method returns an empty string when everything is present, otherwise one line per
            // missing field.
            if (jobcharge_user.SelectedItem == null) msg += "Utente: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            if (jobcharge_reason.SelectedItem == null) msg += "Categoria spesa: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            if (jobcharge_job.SelectedItem == null) msg += "Commessa: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            if (String.IsNullOrEmpty(jobcharge_description.Text)) msg += "Descrizione spesa: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";

            return msg;
        }

        void proceedToSave()
        {
            Dictionary<String, Object> p = new Dictionary<String, Object>();
            // Only an existing record sends its id, and isNew is passed to saveJobCharge with the
            // values.
            if (!isNew) p.Add("jobcharge_id", dr["jobcharge_id"]);
            p.Add("jobcharge_charge", jobcharge_charge.Value);
            p.Add("jobcharge_description", jobcharge_description.Text);
            p.Add("jobcharge_notes", jobcharge_notes.Text);
            p.Add("jobcharge_rifbill", jobcharge_rifbill.Text);
            p.Add("jobcharge_user", jobcharge_user.SelectedValue);
            p.Add("jobcharge_datecharge", jobcharge_datecharge.SelectedDate);
            p.Add("jobcharge_job", jobcharge_job.SelectedValue);
            p.Add("jobcharge_reason", jobcharge_reason.SelectedValue);
            p.Add("trcoper_user", Utils.user.Id);

            // Both branches close the window; for a new charge any exception thrown by Close,
            // including one from the parent refresh in Window_Closing, is swallowed.
            if (Utils.saveJobCharge(p, isNew))
            {
                if (!isNew) // se si sta modificando
                {
                    Close();
                }
                else
                {
                    try
                    {
                        Close();
                    }
                    catch (Exception) { }
                }
            }
        }

        void imgClose_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        void btnSave_Click(Object sender, RoutedEventArgs e)
        {
            // Set before validation, so even a rejected save attempt makes Window_Closing reload
            // the parent list.
            toModify = true;
            if (UtilsMisc.checkSavedData(this.checkData)) this.proceedToSave();
        }

        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            toModify = false;
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (toModify)
            {
                // The hosting content control must hold an adminJobCharge; otherwise the cast
                // throws.
                System.Windows.Controls.ContentControl cc = UtilsSession.m_cp;
                melnorel.adminJobCharge parentList = (melnorel.adminJobCharge)cc.Content;
                parentList.updateData();
            }
        }

        /// <summary>
        /// Keeps the rows of Utils.getUsersWorker whose id appears in the usr_id of the job's
        /// associate or worker table, in the original order and each at most once. For example,
        /// with users 1, 2 and 3, associates {2} and workers {2, 3}, the result is 2 and 3. With no
        /// job selected the user list is left unchanged.
        /// </summary>
        private void DoFilterUsers()
        {
            // esegue il filtro
            if (jobcharge_job.SelectedValue != null)
            {
                Dictionary<String, Object> jobDetails = Utils.getJobDetails(Convert.ToInt32(jobcharge_job.SelectedValue));
                DataTable associates = (DataTable)jobDetails["associate"];
                DataTable workers = (DataTable)jobDetails["worker"];
                DataTable dtUsers = Utils.getUsersWorker();
                // Clone copies only the schema, so the filtered table starts with no rows.
                DataTable dtfiltered = dtUsers.Clone();
                Boolean added = false;
                for (int i = 0; i < dtUsers.Rows.Count; i++)
                {
                    added = false;
                    for (int ii = 0; ii < associates.Rows.Count; ii++)
                    {
                        if (Convert.ToInt32(associates.Rows[ii]["usr_id"]) == Convert.ToInt32(dtUsers.Rows[i]["id"]))
                        {
                            // A user found among the associates is not checked against the
                            // workers, so a user in both tables is added once.
                            added = true;
                            DataRow newRow = dtfiltered.NewRow();
                            // Only id and value are copied, since those are the columns the combo
                            // displays and selects on.
                            newRow["id"] = dtUsers.Rows[i]["id"];
                            newRow["value"] = dtUsers.Rows[i]["value"];
                            dtfiltered.Rows.Add(newRow);
                            break;
                        }
                    }
                    if (!added)
                    {
                        for (int ii = 0; ii < workers.Rows.Count; ii++)
                        {
                            if (Convert.ToInt32(workers.Rows[ii]["usr_id"]) == Convert.ToInt32(dtUsers.Rows[i]["id"]))
                            {
                                added = true;
                                DataRow newRow = dtfiltered.NewRow();
                                newRow["id"] = dtUsers.Rows[i]["id"];
                                newRow["value"] = dtUsers.Rows[i]["value"];
                                dtfiltered.Rows.Add(newRow);
                                break;
                            }
                        }
                    }
                }

                // carica gli utenti
                jobcharge_user.ItemsSource = dtfiltered.DefaultView;
                jobcharge_user.DisplayMemberPath = "value";
                jobcharge_user.SelectedValuePath = "id";
            }
        }

        /// <summary>
        /// Any job change, from the user, setFields or the dialog, refilters the users.
        /// </summary>
        private void jobcharge_job_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DoFilterUsers();
        }

        private void btnSelectJob_Click(object sender, RoutedEventArgs e)
        {
            // Opens the dialog modally with the job table and applies its choice; a null
            // selectedRow means nothing was chosen and the job stays as it was.
            winSelectAccountVoice win = new winSelectAccountVoice();
            win.dt = this.dtj;
            win.ShowDialog();
            if (win.selectedRow != null)
            {
                // Setting the job here goes through the same selection change path that refilters
                // the users.
                jobcharge_job.SelectedValue = Convert.ToInt32(win.selectedRow["job_id"]);
            }
        }
    }
}
