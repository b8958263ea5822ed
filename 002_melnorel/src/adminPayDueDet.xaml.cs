/*
 * Provides the edit window for a payment due term, a number of days plus a description, either new
 * or changing the DataRow passed in. Loading fills the fields and labels, save sends the values to
 * Utils.saveAnPayDue and closes on success, and closing after a save attempt reloads the hosting
 * adminPayDue list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    public partial class adminPayDueDet : Window
    {
        /// <summary>
        /// Source row for an existing term, read for its values and for paydue_id when saving.
        /// </summary>
        public DataRow dr;
        public Boolean isNew;
        public Boolean toModify;

        public adminPayDueDet()
        {
            InitializeComponent();
        }

        void Window_Loaded(Object sender, RoutedEventArgs e)
        {
            setFields();
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            // This label is literal Italian text rather than a Utils.phrases entry.
            lblName.Content = "Numero giorni";
            lblDesc.Content = Utils.phrases[(long)Utils.Phr.DESCRIPTION];
            // A read-only btnAdminPayDue resource disables saving.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnAdminPayDue").IsReadonly;
        }
        void Window_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        void setFields()
        {
            if (!isNew)
            {
                // A DBNull day count shows as 0 and a DBNull description as empty text.
                paydue_days.Value = dr["paydue_days"] is System.DBNull ? 0 : Convert.ToDouble(dr["paydue_days"]);
                paydue_description.Text = dr["paydue_description"] is System.DBNull ? "" : Convert.ToString(dr["paydue_description"]);
            }
        }
        /// <summary>
        /// Always returns an empty string, so no field is required before saving.
        /// </summary>
        String checkData()
        {
            String msg = "";
            return msg;
        }

        void proceedToSave()
        {
            Dictionary<String, Object> p = new Dictionary<String, Object>();
            // Only an existing term sends its id, and isNew is passed to saveAnPayDue along with
            // the values.
            if (!isNew) p.Add("paydue_id", dr["paydue_id"]);
            p.Add("paydue_days", paydue_days.Value);
            p.Add("paydue_description", paydue_description.Text);
            p.Add("trcoper_user", Utils.user.Id);

            // On failure the window stays open with the entered values.
            if (Utils.saveAnPayDue(p, isNew))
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
            // Set before validation, so Window_Closing reloads the parent list after any save
            // attempt.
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
                // The hosting content control must hold an adminPayDue, or the cast throws.
                System.Windows.Controls.ContentControl cc = UtilsSession.m_cp;
                melnorel.adminPayDue parentList = (melnorel.adminPayDue)cc.Content;
                parentList.updateData();
            }
        }

        private void paydue_days_KeyDown(object sender, KeyEventArgs e)
        {
            // Key presses in the days field are passed on to UtilsMisc, and value changes below go
            // to its matching reset helper.
            UtilsMisc.setDotAsNumericDecimalSeparator(sender, e);
        }

        private void paydue_days_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            UtilsMisc.resetNumericDecimalSeparator(sender, e);
        }
    }
}
