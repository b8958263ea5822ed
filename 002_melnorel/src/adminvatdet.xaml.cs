using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminVatDet.xaml
    /// </summary>
    public partial class adminVatDet
    {
        public DataRow dr = null;
        public bool isNew = false;
        public bool toModify;

        public adminVatDet()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the Loaded event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            setFields();
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            lblName.Content = Utils.phrases[(long)Utils.Phr.VALUE];
            lblDesc.Content = Utils.phrases[(long)Utils.Phr.DESCRIPTION];
            // Save is disabled when the user's btnAdminVat resource is read-only; the dialog
            // itself still opens so the values can be viewed.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnAdminVat").IsReadonly;
        }

        /// <summary>
        /// Move the window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Sets the fields.
        /// </summary>
        private void setFields()
        {
            if (!isNew)
            {
                // NULL columns appear as 0 and an empty description, so a row with missing values
                // can still be opened.
                vat_value.Value = dr["vat_value"] is DBNull ? 0 : Convert.ToDouble(dr["vat_value"]);
                vat_description.Text = dr["vat_description"] is DBNull ? "" : Convert.ToString(dr["vat_description"]);
            }
        }

        /// <summary>
        /// Checks the data.
        /// </summary>
        private string checkData()
        {
            // An empty string means no validation errors, so checkSavedData lets the save go
            // ahead.
            return "";
        }

        /// <summary>
        /// Proceeds to save.
        /// </summary>
        private void proceedToSave()
        {
            var parameters = new Dictionary<string, object>();
            // The id is sent only when editing; saveVat is told by isNew whether to insert or
            // update.
            if (!isNew)
            {
                parameters.Add("vat_id", dr["vat_id"]);
            }
            parameters.Add("vat_value", vat_value.Value);
            parameters.Add("vat_description", vat_description.Text);
            parameters.Add("trcoper_user", Utils.user.Id);
            if (Utils.saveVat(parameters, isNew))
            {
                // The window closes only after a successful save; on failure it stays open with
                // the values the user entered.
                Close();
            }
        }
        
        /// <summary>
        /// Imgs the close_ mouse left button down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Handles the Click event of the btnSave control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before the save so the Closing handler refreshes the VAT list. It
            // stays set even if the save fails, and the list is still refreshed on close.
            toModify = true;
            if (UtilsMisc.checkSavedData(checkData))
                proceedToSave();
        }

        /// <summary>
        /// Handles the Click event of the btnUndo control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            toModify = false;
            Close();
        }

        /// <summary>
        /// Refresh grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The close image leaves toModify unchanged, so closing that way refreshes only if a
            // save was attempted earlier.
            if (toModify)
            {
                // This cast requires the current session pane to be an adminVat; the dialog must
                // be opened from that pane.
                var vatList = (adminVat)UtilsSession.m_cp.Content;
                vatList.updateData();
            }
        }
        
        /// <summary>
        /// Vats the value_ key down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
        private void vat_value_KeyDown(object sender, KeyEventArgs e)
        {
            // The key handler and the value-changed handler work as a pair, letting the dot be
            // entered as the decimal separator whatever the culture.
            UtilsMisc.setDotAsNumericDecimalSeparator(sender, e);
        }

        /// <summary>
        /// Vats the value_ value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs" /> instance containing the event data.</param>
        private void vat_value_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            UtilsMisc.resetNumericDecimalSeparator(sender, e);
        }
    }
}
