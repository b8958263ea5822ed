/*
 * A modal window that creates or edits one record of minutes a user spent on a job. The caller
 * sets isNew and, for an edit, dr before showing it. On load, setData fills the user and job
 * combos, and then setFields copies the row into the controls, splitting the stored minutes into
 * hours and minutes. Save validates through checkData, then proceedToSave builds a parameter
 * dictionary and calls two Utils checks before Utils.saveJobHours. When toModify is set, closing
 * the window refreshes the adminJobHours pane found in UtilsSession.m_cp.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Data;

namespace melnorel
{
    /// <summary>
    /// Logica di interazione per adminJobHoursDet.xaml
    /// </summary>
    public partial class adminJobHoursDet : Window
    {
        /// <summary>
        /// Row being edited; setFields and proceedToSave read it only when isNew is false, so it
        /// must be set before an edit is shown.
        /// </summary>
        public System.Data.DataRow dr;
        public Boolean isNew;
        /// <summary>
        /// Set by every Save click and cleared by Undo; Window_Closing refreshes the job-hours list
        /// only while it is true.
        /// </summary>
        public Boolean toModify;
        /// <summary>
        /// Job table filled by setData; it feeds the job combo and is handed to the job picker
        /// dialog.
        /// </summary>
        public System.Data.DataTable dtj;

        #region init
        /// <summary>
        /// init
        /// </summary>
        public adminJobHoursDet()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Lets the user move the window by pressing the left mouse button anywhere on it that
            // does not handle the press itself.
            DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // setData must run first, because the SelectedValue assignments in setFields can only
            // match items that are already in the combos.
            setData();
            setFields();
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            // Save is disabled when the user's btnJobHours resource is read-only.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnJobHours").IsReadonly;
        }

        private void setData()
        {
            Dictionary<string, object> par = new Dictionary<string, object>();
            par["usr_id"] = Utils.user.Id;
            // The job list is requested with only_active equal to isNew: true when adding, false
            // when editing.
            par["only_active"] = isNew;
            par["ignore_user"] = false;
            jobhour_job.Items.Clear();            
            dtj = Utils.getJob(par);
            // A DataTable implements IListSource, and GetList returns its default view, so the
            // combo items are rows and the two path properties name table columns.
            jobhour_job.ItemsSource = ((System.ComponentModel.IListSource)dtj).GetList();
            jobhour_job.DisplayMemberPath = "job_label";
            jobhour_job.SelectedValuePath = "job_id";

            jobhour_user.Items.Clear();
            DataTable dt = Utils.getUsersWorker();
            jobhour_user.ItemsSource = ((System.ComponentModel.IListSource)dt).GetList();
            jobhour_user.DisplayMemberPath = "value";
            jobhour_user.SelectedValuePath = "id";

            if (isNew)
            {
                // A new entry starts with the current user preselected.
                jobhour_user.SelectedValue = Utils.user.Id;
            }
        }

        /// <summary>
        /// Open details
        /// </summary>
        private void setFields()
        {
            if (!isNew)
            {
                jobhour_notes.Text = (dr["jobhour_notes"] is System.DBNull ? "" : Convert.ToString(dr["jobhour_notes"]));
                // A null user or job becomes -1, which leaves the combo without a selection unless
                // some item has that id.
                jobhour_user.SelectedValue = (dr["jobhour_user"] is System.DBNull ? -1 : Convert.ToInt32(dr["jobhour_user"]));
                jobhour_job.SelectedValue = (dr["jobhour_job"] is System.DBNull ? -1 : Convert.ToInt32(dr["jobhour_job"]));
                // Convert.ToInt32 on a double rounds to the nearest integer, so a stored 89.6
                // becomes 90.
                int tmpMinutes = Convert.ToInt32(Convert.ToDouble(dr["jobhour_minutes"]));//questo perchè probabilmente il campo minuti sta a double
                jobhour_datehour.SelectedDate = dr["jobhour_datehour"] is DBNull ? (DateTime?)null : Convert.ToDateTime(dr["jobhour_datehour"]);
                // tmpMinutes / 60 is integer division before the double conversion, so for 135
                // minutes the value is 2, Floor keeps 2 hours, and 135 % 60 leaves 15 minutes.
                double value = tmpMinutes / 60;
                // Now get the number of whole hours
                double hours = Math.Floor(value);
                // and subtract the number of hours from the total amount of minutes
                tmpMinutes = tmpMinutes % 60;
                jobhour_datehour_hour.Value = hours;
                jobhour_datehour_minutes.Value = tmpMinutes;
            }
            else
            {
                // A new entry defaults its date to today, with no time part.
                jobhour_datehour.SelectedDate = DateTime.Today;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Check that the input data are valid for saving
        /// </summary>
        /// <returns></returns>
        private string checkData()
        {
            // Returns "" when everything is valid; each missing field appends its own line, and
            // the caller shows the lines together.
            string err = "";

            if (jobhour_user.SelectedItem == null)
            {
                err = err + "Utente: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }
            // This fails only when both hours and minutes are zero or less, so 0 hours 30 minutes
            // passes.
            if ((jobhour_datehour_hour.Value <= 0) && (jobhour_datehour_minutes.Value <= 0))
            {
                err = err + "Ora e minuti: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }
            if (jobhour_job.SelectedItem == null)
            {
                err = err + "Commessa: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }
            
                        
            return err;
        }

        /// <summary>
        /// procede to careful save
        /// </summary>
        private void proceedToSave()
        {
            Dictionary<string, object> par = new Dictionary<string, object>();
            if (!isNew)
                par.Add("jobhour_id", dr["jobhour_id"]);
            par.Add("jobhour_user", jobhour_user.SelectedValue);
            par.Add("jobhour_job", jobhour_job.SelectedValue);
            par.Add("jobhour_datehour", jobhour_datehour.SelectedDate);
            // The insert timestamp is set to the current time on every save, including edits.
            par.Add("jobhour_dateinsert", DateTime.Now);
            par.Add("jobhour_notes", jobhour_notes.Text);
            // Hours and minutes are recombined into total minutes, so 2 hours 15 minutes are saved
            // as 135.
            par.Add("jobhour_minutes", Convert.ToInt32((jobhour_datehour_hour.Value * 60) + jobhour_datehour_minutes.Value));
            par.Add("trcoper_user", Utils.user.Id);

            // If the first Utils check fails, the message says insertion for this job is blocked;
            // if the second fails, it reports that the same hours were already entered for this
            // job on this day.
            if (Utils.checkIfCanInsert(par))
            {
                if (Utils.checkIfCanInsertForDupli(par))
                {
                    if (Utils.saveJobHours(par, isNew))
                    {
                        // An edit closes the window, and Window_Closing then refreshes the list. A
                        // new entry keeps the window open for further input, shows a completion
                        // message and refreshes the pane directly.
                        if (!isNew)
                            Close();
                        else
                        {
                            try
                            {
                                UtilsMisc.openMessageWindow("Salvataggio completato");
                                // If the current pane's content is not an adminJobHours, the cast
                                // throws and the exception is swallowed, so the refresh is
                                // skipped.
                                adminJobHours tmp = (adminJobHours)UtilsSession.m_cp.Content;
                                tmp.updateData();
                            }
                            catch (Exception) { }
                        }
                    }
                }
                else
                {
                    UtilsMisc.openMessageWindow("Errore nell'inserimento dati. Hai già inserito le stesse ore per questa commessa in questo giorno");
                }
            }
            else
            {
                UtilsMisc.openMessageWindow("L'inserimento delle ore per questa commessa è stato bloccato per inutilizzo prolungato. Rivolgersi al responsabile per ottenere lo sblocco.");
            }
        }
        #endregion

        private void imgClose_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Close();
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before validation, so after any Save click, closing with the close
            // image still refreshes the list; only Undo clears it.
            toModify = true;
            if (UtilsMisc.checkSavedData(checkData) == true)
            {
                proceedToSave();
            }
        }

        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            toModify = false;
            Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (toModify)
            {
                // The pane held in UtilsSession.m_cp is cast to adminJobHours before updateData is
                // called on it.
                adminJobHours tmp = (adminJobHours)UtilsSession.m_cp.Content;
                tmp.updateData();
            }
        }

        private void btnSelectJob_Click(object sender, RoutedEventArgs e)
        {            
            winSelectAccountVoice win = new winSelectAccountVoice();
            // The picker receives the same job table as the combo; when a row is chosen, its
            // job_id becomes the combo's selected value.
            win.dt = dtj;
            win.ShowDialog();
            if (win.selectedRow != null)
            {
                jobhour_job.SelectedValue = Convert.ToInt32(win.selectedRow["job_id"]);
            }
        }
    }
}
