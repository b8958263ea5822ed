using Infragistics.Windows.DataPresenter;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminAnagConstDet.xaml
    /// </summary>
    public partial class adminAnagConstDet : Window
    {
        /// <summary>
        /// Row being edited; must be set by the caller before showing the dialog when isNew is
        /// false, and is read for cnst_name even when isNew is true.
        /// </summary>
        public DataRow dr;
        /// <summary>
        /// True for a new constant: fields start empty and no cnst_id is sent to the save.
        /// </summary>
        public bool isNew;
        /// <summary>
        /// Set by Save and cleared by Undo; when true, closing refreshes the parent panel's grid.
        /// </summary>
        public bool toModify;

        public adminAnagConstDet()
        {
            InitializeComponent();
        }

        #region EVENTS

        /// <summary>
        /// manage move of the window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// loaded window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Fields are filled before the labels are set; setFields reads dr only for an existing
            // row.
            setFields();

            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];

            // Save is disabled when the user's btnAdminConst resource is read-only, so such a user
            // can only view.
            btnSave.IsEnabled = (!Utils.user.getResourceByName("btnAdminConst").IsReadonly);
        }

        /// <summary>
        /// set fields for current object
        /// </summary>
        private void setFields()
        {
            if (!isNew)
            {
                // DBNull columns are shown as empty text so the text boxes never receive DBNull.
                cnst_value.Text = dr["cnst_value"] is DBNull ? "" : Convert.ToString(dr["cnst_value"]);
                cnst_description.Text = dr["cnst_description"] is DBNull ? "" : Convert.ToString(dr["cnst_description"]);
            }
        }

        /// <summary>
        /// check if all fields are filled
        /// </summary>
        /// <returns></returns>
        private string checkData()
        {
            string errMsg = "";

            // Only the value is required; an empty description is accepted.
            if (cnst_value.Text == "") errMsg += "Valore" + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";

            return errMsg;
        }

        /// <summary>
        /// proceed to save data
        /// </summary>
        /// 
        private void proceedToSave()
        {
            Dictionary<string, object> dicData = new Dictionary<string, object>();
            // cnst_id is sent only for an existing row, so the data layer can tell an update from
            // an insert.
            if (!isNew) dicData.Add("cnst_id", dr["cnst_id"]);
            dicData.Add("cnst_value", cnst_value.Text);
            dicData.Add("cnst_description", cnst_description.Text);
            // The name is not editable here and is copied unchanged from dr.
            dicData.Add("cnst_name", dr["cnst_name"]);

            dicData.Add("trcoper_user", Utils.user.Id);

            // The window closes only when the save reports success; on failure it stays open with
            // the user's input.
            if (Utils.saveCostant(dicData, isNew))
            {
                Close();
            }
            
        }

        /// <summary>
        /// close window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// save data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Set before validation, so a later close by the title image still refreshes the
            // parent even if validation failed.
            toModify = true;

            // check if all data are OK
            if (UtilsMisc.checkSavedData(this.checkData))
                proceedToSave();
        }

        /// <summary>
        /// close window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            toModify = false;
            Close();
        }

        /// <summary>
        /// closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // current window
            if (toModify)
            {
                // parent window
                adminAnagConst cpManager = (adminAnagConst)((ContentControl)(UtilsSession.m_cp)).Content;
                // The parent panel is reached through the session's current content pane, which
                // must hold an adminAnagConst when this dialog closes, or the cast throws.
                cpManager.updateData();

            }
        }

        #endregion
    }
}
