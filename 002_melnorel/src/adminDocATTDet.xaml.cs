/*
 * Lets a user create or edit one ATT record. Its fields are kept as a serialized dictionary in the
 * docg_content column, not in separate columns. Window_Loaded binds the user list first and then
 * fills the fields, so the responsible combo can be selected by usr_id. Saving checks code, name
 * and responsible, serializes the fields back into docg_content and passes them with the id and
 * type to Utils.saveGeneralDoc. On closing, toModify decides whether the ATT list in
 * UtilsSession.m_cp reloads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminDocATTDet.xaml: detail of a secondary equipment record (ATT).
    /// </summary>
    public partial class adminDocATTDet : Window
    {
        public DataRow dr;
        public bool isNew;
        public bool toModify;

        public adminDocATTDet()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            setData();
            setFields();
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            // Save is disabled when the user's btnDocATT resource is read-only.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnDocATT").IsReadonly;
        }

        private void setData()
        {
            // Reloads Utils.users before binding, so the combo lists users by surname and yields
            // usr_id as its value.
            Utils.getUsers();
            docg_resp.ItemsSource = Utils.users.DefaultView;
            docg_resp.DisplayMemberPath = "usr_surname";
            docg_resp.SelectedValuePath = "usr_id";
        }

        private void setFields()
        {
            if (!isNew)
            {
                Dictionary<string, object> dt = new Dictionary<string, object>();
                // A null content leaves the dictionary empty, so every field below takes its
                // default.
                if (!(dr["docg_content"] is DBNull))
                {
                    dt = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(dr["docg_content"]));
                }
                docg_code.Text = UtilsMisc.GetValueDict(dt, "docg_code", "");
                docg_name.Text = UtilsMisc.GetValueDict(dt, "docg_name", "");
                docg_forn.Text = UtilsMisc.GetValueDict(dt, "docg_forn", "");
                // A missing docg_resp gives "0". This selects nothing unless some user has id 0,
                // and checkData then asks for a responsible.
                docg_resp.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(dt, "docg_resp", "0"));
            }
        }

        private string checkData()
        {
            string msg = "";
            if (docg_code.Text == "") { msg += "Codice: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n"; }
            if (docg_name.Text == "") { msg += "Denominazione: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n"; }
            // The list shows the responsible person's surname, so every record needs one.
            if (docg_resp.SelectedItem == null) { msg += "Responsabile: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n"; }
            return msg;
        }

        private void proceedToSave()
        {
            Dictionary<string, object> pars = new Dictionary<string, object>();
            Dictionary<string, object> doc = new Dictionary<string, object>();
            // saveGeneralDoc takes no isNew flag, so a new record is marked by a docg_id of -1.
            if (!isNew) { pars.Add("docg_id", dr["docg_id"]); }
            else { pars.Add("docg_id", -1); }
            // docg_type keeps ATT records apart from VDR records, which go through the same save
            // call.
            pars.Add("docg_type", "ATT");

            doc["docg_code"] = docg_code.Text;
            doc["docg_name"] = docg_name.Text;
            doc["docg_forn"] = docg_forn.Text;
            // The selected usr_id is stored as it is, and setFields reads it back through
            // Convert.ToInt32.
            doc["docg_resp"] = docg_resp.SelectedValue;
            pars.Add("docg_content", MySerializer.Serialize<Dictionary<string, object>>(doc));

            pars.Add("trcoper_user", Utils.user.Id);
            if (Utils.saveGeneralDoc(pars))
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
                // Assumes the current content pane holds an adminDocATT.
                adminDocATT user = (adminDocATT)UtilsSession.m_cp.Content;
                user.updateData();
            }
        }
    }
}
