/*
 * Lets a user create or edit one payment method in a modal window. The caller sets dr and isNew
 * before ShowDialog. Window_Loaded then fills the two text boxes from the row and sets the labels
 * and the save permission. Saving passes checkData to UtilsMisc.checkSavedData; when that returns
 * true, it sends the values to Utils.savePayMode and closes on success. On closing, toModify
 * decides whether the payment method list in UtilsSession.m_cp reloads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    /// Detail dialog of a payment method: name and description.
    /// </summary>
    public partial class adminAnagPayModeDet : Window
    {
        /// <summary>
        /// Row of the payment method being edited. It is read only when isNew is false, so it may
        /// stay null for a new record.
        /// </summary>
        public DataRow dr;
        public Boolean isNew;
        /// <summary>
        /// Save sets this to true even when validation then blocks the save, and Undo sets it to
        /// false. The close box leaves it as it is, so closing there after a rejected save still
        /// reloads the list.
        /// </summary>
        public Boolean toModify;

        public adminAnagPayModeDet()
        {
            InitializeComponent();
        }

        void Window_Loaded(Object sender, RoutedEventArgs e)
        {
            setFields();
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            lblName.Content = Utils.phrases[446];
            lblDesc.Content = "Descrizione";
            // The save button follows the read-only flag of the user's btnAdminPayMode resource;
            // the fields stay editable either way.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnAdminPayMode").IsReadonly;
        }

        void Window_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        void setFields()
        {
            if (!isNew)
            {
                // A DBNull column becomes an empty string, so the text box never holds null and
                // checkData can compare it with "".
                paymode_name.Text = dr["paymode_name"] is System.DBNull ? "" : Convert.ToString(dr["paymode_name"]);
                paymode_desc.Text = dr["paymode_desc"] is System.DBNull ? "" : Convert.ToString(dr["paymode_desc"]);
            }
        }

        String checkData()
        {
            String msg = "";
            // Only the name is required; an empty description is saved as an empty string.
            if (paymode_name.Text == "") msg += Utils.phrases[446] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            return msg;
        }

        void proceedToSave()
        {
            Dictionary<String, Object> p = new Dictionary<String, Object>();
            // The id is sent only for an existing record, so savePayMode updates instead of
            // inserting.
            if (!isNew) p.Add("paymode_id", dr["paymode_id"]);
            p.Add("paymode_name", paymode_name.Text);
            p.Add("paymode_desc", paymode_desc.Text);
            p.Add("trcoper_user", Utils.user.Id);

            if (Utils.savePayMode(p, isNew))
            {
                Close();
            }
        }

        void imgClose_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        void btnSave_Click(Object sender, RoutedEventArgs e)
        {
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
                // The cast assumes the main content area still shows the payment methods list.
                adminAnagPayMode parentList = (adminAnagPayMode)UtilsSession.m_cp.Content;
                parentList.updateData();
            }
        }
    }
}
