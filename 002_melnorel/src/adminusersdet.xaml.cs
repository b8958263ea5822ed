/*
 * A WPF dialog for creating or editing one user record. The caller sets dr, isNew and type before
 * showing it. On load it fills the role list, copies the row's values into the inputs and
 * translates the labels. Save runs checkData through UtilsMisc.checkSavedData, then proceedToSave
 * packs the inputs into a dictionary for Utils.saveUser. On closing, the adminUsers page shown in
 * UtilsSession.m_cp is refreshed when toModify is set and type is 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    public partial class adminUsersDet : Window
    {
        /// <summary>
        /// Row of the user being edited; it is read only when isNew is false, and it must then hold
        /// usr_id and every column read in setFields.
        /// </summary>
        public DataRow dr;
        public bool isNew;
        /// <summary>
        /// Set to true by Save and false by Undo, and read by Window_Closing to decide whether to
        /// refresh the list; closing with the close image keeps whatever value it already has.
        /// </summary>
        public bool toModify;
        /// <summary>
        /// A value of 1 hides the role and associate controls; 0 makes closing refresh the
        /// adminUsers page.
        /// </summary>
        public int type;
        
        public adminUsersDet()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // loadLut must come before setFields, because setting usr_role.SelectedValue only
            // selects an item once ItemsSource holds the rows with matching role_id values.
            loadLut();
            setFields();
            
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            lblName.Content = Utils.phrases[(long)Utils.Phr.NAME];
            lblSurname.Content = Utils.phrases[(long)Utils.Phr.SURNAME];
            lblUsername.Content = Utils.phrases[317];
            lblPassword.Content = Utils.phrases[318];
            lblRole.Content = Utils.phrases[319];
            lbltitle.Content = Utils.phrases[397];

            //hide role for users
            if (type == 1)
            {
                lblRole.Visibility = System.Windows.Visibility.Hidden;
                usr_role.Visibility = System.Windows.Visibility.Hidden;
                label1.Visibility= System.Windows.Visibility.Hidden;
                usr_associate.Visibility = System.Windows.Visibility.Hidden;
            }
            // Save stays disabled when the current user's "btnAdminUser" resource is read-only;
            // Undo and close still work.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnAdminUser").IsReadonly;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void loadLut()
        {
            
            //roles
            usr_role.Items.Clear();
            Utils.getRoles();
            // Binds the combo to the rows of Utils.role, which Utils.getRoles fills just before,
            // and shows role_name while storing role_id.
            usr_role.ItemsSource = ((System.ComponentModel.IListSource)Utils.role).GetList();
            usr_role.DisplayMemberPath = "role_name";
            usr_role.SelectedValuePath = "role_id";  
        }
        
        private void setFields()
        {
            if (!isNew)
            {
                usr_name.Text = dr["usr_name"] is System.DBNull ? "" : Convert.ToString(dr["usr_name"]);
                usr_surname.Text = dr["usr_surname"] is System.DBNull ? "" : Convert.ToString(dr["usr_surname"]);
                usr_username.Text = dr["usr_username"] is System.DBNull ? "" : Convert.ToString(dr["usr_username"]);
                usr_pwdclear.Password = dr["usr_pwdclear"] is System.DBNull ? "" : Convert.ToString(dr["usr_pwdclear"]);
                // A null role becomes -1, which selects nothing unless a role has that id.
                usr_role.SelectedValue = dr["usr_role"] is System.DBNull ? -1 : Convert.ToInt32(dr["usr_role"]);
                usr_title.Text = dr["usr_title"] is System.DBNull ? "" : Convert.ToString(dr["usr_title"]);
                usr_email.Text = dr["usr_email"] is System.DBNull ? "" : Convert.ToString(dr["usr_email"]);
                usr_associate.IsChecked = dr["usr_associate"] is System.DBNull ? false : Convert.ToBoolean(dr["usr_associate"]);
                usr_abbreviation.Text = dr["usr_abbreviation"] is System.DBNull ? "" : Convert.ToString(dr["usr_abbreviation"]);
            }

        }
        
        /// <summary>
        /// Returns one line per missing required field, ending in "\r\n", and an empty string when
        /// all are filled; for example, an empty name and an empty e-mail give two lines.
        /// </summary>
        private string checkData()
        {
            string msg = "";

            if (usr_name.Text == "")
            {
                msg = msg + Utils.phrases[(long)Utils.Phr.NAME] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            if (usr_username.Text == "")
            {
                msg = msg + Utils.phrases[317] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            // Only the hash is stored, so an existing user's box starts empty; left empty, the
            // stored password is kept.
            if (isNew && usr_pwdclear.Password == "")
            {
                msg = msg + Utils.phrases[318] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            // Checks the combo's displayed text, so a role must be chosen even when the control is
            // hidden for type 1.
            if (usr_role.Text == "")
            {
                msg = msg + Utils.phrases[319] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            if (usr_email.Text == "")
            {
                msg = msg + "E-mail: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            return msg;
        }

        private void proceedToSave()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();

            
            // fields
            if (!isNew) //fields for update
            {
                // usr_id is sent only for updates; Utils.saveUser gets isNew to tell insert from
                // update.
                data.Add("usr_id", this.dr["usr_id"]);
            }
            data.Add("usr_name", usr_name.Text);
            data.Add("usr_surname", usr_surname.Text);
            data.Add("usr_username", usr_username.Text);
            data.Add("usr_email", usr_email.Text);
            data.Add("usr_pwdclear", usr_pwdclear.Password);
            data.Add("usr_role", usr_role.SelectedValue);
            data.Add("usr_associate", usr_associate.IsChecked);
            // Records the logged-in user's Id as the one making the change.
            data.Add("trcoper_user", Utils.user.Id);
            data.Add("usr_title", usr_title.Text);
            data.Add("usr_abbreviation", usr_abbreviation.Text);
            // The window closes only when the save reports success, so a failed save keeps the
            // dialog open with the entered values.
            if (Utils.saveUser(data, isNew))
            {
                this.Close();
            }
        }

        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            toModify = true;
            if (UtilsMisc.checkSavedData(checkData))
            {
                this.proceedToSave();
            }
        }

        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            toModify = false;
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (toModify && type == 0)
            {
                // Assumes the main content control currently shows an adminUsers page whenever
                // type is 0; any other content makes this cast throw.
                melnorel.adminUsers user = (melnorel.adminUsers)UtilsSession.m_cp.Content;
                user.updateData();                
            }
        }

    }
}
