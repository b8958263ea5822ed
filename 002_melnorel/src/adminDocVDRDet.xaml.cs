/*
 * Lets a user create or edit one VDR record, a meeting report whose job, date, author and note are
 * serialized into the docg_content column. setData binds the jobs to the combo and presets today's
 * date. For an existing record, setFields then overwrites both from the stored content. Saving
 * requires a job and a date, serializes the fields and passes them to Utils.saveGeneralDoc.
 * Closing reloads the VDR list in UtilsSession.m_cp when toModify is true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminDocVDRDet.xaml: detail of a meeting report (VDR).
    /// </summary>
    public partial class adminDocVDRDet : Window
    {
        public DataRow dr;
        public bool isNew;
        public bool toModify;

        public adminDocVDRDet()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            setData();
            setFields();
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            // Save is disabled when the user's btnDocVDR resource is read-only.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnDocVDR").IsReadonly;
        }

        private void setData()
        {
            // Default for a new report. setFields replaces it for an existing one, which is why
            // setData must run first.
            docg_date.SelectedDate = DateTime.Today;
            // All jobs, including ended ones, so an existing report always finds its job.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["usr_id"] = Utils.user.Id;
            parameters["only_active"] = false;
            parameters["ignore_user"] = true;
            DataTable jobs = Utils.getJob(parameters);
            // The DataTable is bound through its IListSource list, so the combo shows job_label
            // and returns job_id.
            docg_job.ItemsSource = ((System.ComponentModel.IListSource)jobs).GetList();
            docg_job.DisplayMemberPath = "job_label";
            docg_job.SelectedValuePath = "job_id";
        }

        private void setFields()
        {
            if (!isNew)
            {
                Dictionary<string, object> parm = new Dictionary<string, object>();
                // A null content leaves the dictionary empty and the fields at their defaults.
                if (!(dr["docg_content"] is DBNull))
                {
                    parm = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(dr["docg_content"]));
                }
                // A missing job gives 0, which selects no job unless one has id 0, and checkData
                // then asks for a job.
                docg_job.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(parm, "docg_job", "0"));
                docg_date.SelectedDate = Convert.ToDateTime(UtilsMisc.GetValueDict(parm, "docg_date"));
                docg_note.Text = UtilsMisc.GetValueDict(parm, "docg_note", "");
            }
        }

        private string checkData()
        {
            string error = "";
            // The list looks up the job and the date of every report, so both are required.
            if (docg_job.SelectedItem == null) error += "Commessa: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            if (docg_date.SelectedDate == null) error += "Data: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            return error;
        }

        private void proceedToSave()
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();
            Dictionary<string, object> parm = new Dictionary<string, object>();
            // An id of -1 tells saveGeneralDoc to insert a new record.
            if (!isNew) parms.Add("docg_id", dr["docg_id"]);
            else parms.Add("docg_id", -1);
            parms.Add("docg_type", "VDR");

            parm["docg_job"] = docg_job.SelectedValue;
            // The nullable date is stored as it is, and setFields reads it back with
            // Convert.ToDateTime.
            parm["docg_date"] = docg_date.SelectedDate;
            // docg_user is reset to the current user on every save, so an edit replaces the
            // earlier author.
            parm["docg_user"] = Utils.user.Id;
            parm["docg_note"] = docg_note.Text;
            parms.Add("docg_content", MySerializer.Serialize(parm));
            parms.Add("trcoper_user", Utils.user.Id);

            if (Utils.saveGeneralDoc(parms))
            {
                Close();
            }
        }

        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // toModify is set before validation, so the list reloads on close even when checkData
            // blocks the save.
            toModify = true;
            if (UtilsMisc.checkSavedData(checkData))
                proceedToSave();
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
                // Assumes the current content pane holds the VDR list.
                adminDocVDR list = (adminDocVDR)UtilsSession.m_cp.Content;
                list.updateData();
            }
        }
    }
}
