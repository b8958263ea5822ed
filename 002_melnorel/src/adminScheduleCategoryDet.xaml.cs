/*
 * Lets a user create or edit one appointment category, a name and a colour, in a modal window.
 * Window_Loaded fills the two text boxes from dr unless isNew is set. Saving checks both through
 * checkData, sends the values to Utils.saveScheduleCategory and closes on success. On closing,
 * toModify decides whether the category list in UtilsSession.m_cp reloads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace melnorel
{
    /// <summary>
    /// Detail dialog of an appointment category: name and colour.
    /// </summary>
    public partial class adminScheduleCategoryDet : Window
    {
        /// <summary>
        /// Category row being edited; it is read only when isNew is false.
        /// </summary>
        public DataRow dr;
        public Boolean isNew;
        /// <summary>
        /// True after Save, even when validation blocks the save, and false after Undo.
        /// </summary>
        public Boolean toModify;

        public adminScheduleCategoryDet()
        {
            InitializeComponent();
        }

        void Window_Loaded(Object sender, RoutedEventArgs e)
        {
            setFields();
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            lblName.Content = Utils.phrases[153];
            lblDesc.Content = "Colore";
        }

        void Window_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        void setFields()
        {
            if (!isNew)
            {
                agtype_name.Text = dr["agtype_name"] is System.DBNull ? "" : Convert.ToString(dr["agtype_name"]);
                // A DBNull colour becomes an empty string, which checkData then rejects as an
                // invalid colour.
                agtype_color.Text = dr["agtype_color"] is System.DBNull ? "" : Convert.ToString(dr["agtype_color"]);
            }
        }

        String checkData()
        {
            String msg = "";
            if (agtype_name.Text == "") msg += Utils.phrases[153] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            // The schedulers paint each category with ColorConverter, so the colour must be a
            // name or a code it accepts, such as "Red" or "#FF0000".
            bool validColor = false;
            try
            {
                // Example: "Red" or "#FF0000" converts and passes. "rosso" or an empty box leaves
                // validColor false, either through the exception caught below or through a null
                // result.
                validColor = ColorConverter.ConvertFromString(agtype_color.Text) != null;
            }
            catch (Exception) { }
            // An invalid colour is reported with the missing-field phrase even when the box holds
            // text.
            if (!validColor) msg += "Colore: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            return msg;
        }

        void proceedToSave()
        {
            Dictionary<String, Object> p = new Dictionary<String, Object>();
            // The id is sent only for an existing record, so saveScheduleCategory updates instead
            // of inserting.
            if (!isNew) p.Add("agtype_id", dr["agtype_id"]);
            p.Add("agtype_name", agtype_name.Text);
            p.Add("agtype_color", agtype_color.Text);
            // The current user id travels with every save, whether it inserts or updates.
            p.Add("trcoper_user", Utils.user.Id);

            if (Utils.saveScheduleCategory(p, isNew))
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
            // proceedToSave runs only when UtilsMisc.checkSavedData returns true for checkData.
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
                // The cast assumes the main content area still shows the category list.
                adminScheduleCategory parentList = (adminScheduleCategory)UtilsSession.m_cp.Content;
                parentList.updateData();
            }
        }
    }
}
