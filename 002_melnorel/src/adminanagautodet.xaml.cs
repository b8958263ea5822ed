/*
 * A dialog that edits one auto record or creates a new one. Callers set dr and isNew before
 * showing it, because Window_Loaded reads them to fill the controls. On save it checks that the
 * name is filled, builds a parameter dictionary for Utils.saveAuto and closes when that succeeds.
 * The toModify flag, set by the save and undo buttons, decides whether closing reloads the
 * adminAnagAuto page held in UtilsSession.m_cp.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminAnagAutoDet.xaml
    /// </summary>
    public partial class adminAnagAutoDet : Window
    {
        public DataRow dr;
        public bool isNew;
        public bool toModify;

        public adminAnagAutoDet()
        {
            InitializeComponent();
        }

        void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            setFields();

            //setLabels
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];

            // Save is disabled when the user's "btnAdminAuto" resource is read-only, so the record
            // can still be viewed but not stored.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnAdminAuto").IsReadonly;
        }

        private void setFields()
        {
            if (!isNew)
            {
               
                // DBNull values become empty text or an unchecked box, so a row with null notes
                // shows blanks instead of reaching Convert.
                auto_name.Text = dr["auto_name"] is DBNull ? "" : Convert.ToString(dr["auto_name"]);
                auto_notes.Text = dr["auto_notes"] is DBNull ? "" : Convert.ToString(dr["auto_notes"]);
                auto_is_active.IsChecked = dr["auto_is_active"] is DBNull ? false : Convert.ToBoolean(dr["auto_is_active"]);
                auto_iscompany.IsChecked = dr["auto_iscompany"] is DBNull ? false : Convert.ToBoolean(dr["auto_iscompany"]);
            }
        }


        /// <summary>
        /// Errors are added to one message, and an empty string means the data is valid; the method
        /// is passed as a delegate to UtilsMisc.checkSavedData, whose result gates saving.
        /// </summary>
        private string checkData()
        {
            string message = "";

            //per verificare lointegrita' dei dati
            if (auto_name.Text == "")
            {
                message += "Descrizione auto: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            return message;
        }

        private void proceedToSave()
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();

            if (!isNew)
            {
                // Only existing rows send auto_id; a new record is saved without one.
                parms.Add("auto_id", dr["auto_id"]);
            }

            parms.Add("auto_name", auto_name.Text);
            parms.Add("auto_notes", auto_notes.Text);
            // IsChecked is a nullable bool, so these two values go into the dictionary as bool?.
            parms.Add("auto_is_active", auto_is_active.IsChecked);
            parms.Add("auto_iscompany", auto_iscompany.IsChecked);
            parms.Add("trcoper_user", Utils.user.Id);

            

            if (Utils.saveAuto(parms, isNew))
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
            // The flag is set before validation, so if the check or the save fails, a later close
            // through imgClose still reloads the list.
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
                // The cast requires the current content pane to be an adminAnagAuto page;
                // updateData reloads its grid so the change shows.
                adminAnagAuto adminAnagAutoCp = (adminAnagAuto)UtilsSession.m_cp.Content;

                adminAnagAutoCp.updateData();
            }
        }
    }
}
