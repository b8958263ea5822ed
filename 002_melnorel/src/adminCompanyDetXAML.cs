/*
 * Detail dialog for a single company record. When the record is not new, setFields copies the
 * row's columns into the text boxes. Save sets toModify and runs checkData through
 * UtilsMisc.checkSavedData; proceedToSave then sends a column-to-value dictionary to
 * Utils.saveCompany and closes the window on success. On closing, if toModify is set, the
 * adminCompany list held in UtilsSession.m_cp reloads through its updateData. Callers must set dr
 * and isNew before the window loads, because Window_Loaded reads them.
 */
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
    /// Interaction logic for adminCompanyDet.xaml
    /// </summary>
    public partial class adminCompanyDet : Window
    {
        /// <summary>
        /// The row being edited; it is read for display and for its cmp_id when saving, and is not
        /// touched when isNew is true.
        /// </summary>
        public DataRow dr;
        /// <summary>
        /// When true, the fields start empty, no cmp_id is sent, and the flag is also passed on to
        /// saveCompany.
        /// </summary>
        public bool isNew;
        /// <summary>
        /// Set by save and cleared by undo; Window_Closing reads it to decide whether the parent
        /// list reloads.
        /// </summary>
        public bool toModify;

        public adminCompanyDet()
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
            // Lets the user move the window by holding the left button anywhere on it.
            DragMove();
        }

        /// <summary>
        /// loaded window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            setFields();

            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];

            lblAddress.Content = Utils.phrases[4];
            lblCap.Content = Utils.phrases[6];
            lblCity.Content = Utils.phrases[(long)Utils.Phr.CITY];
            lblEmail.Content = Utils.phrases[(long)Utils.Phr.EMAIL];
            lblFax.Content = Utils.phrases[10];
            lblName.Content = Utils.phrases[3];
            lblPhone.Content = Utils.phrases[(long)Utils.Phr.PHONE];
            lblVat.Content = Utils.phrases[(long)Utils.Phr.VATNUMBER];

            // Save is enabled only when the user's btnAdminCompany resource is not read-only.
            btnSave.IsEnabled = (!Utils.user.getResourceByName("btnAdminCompany").IsReadonly);
        }

        /// <summary>
        /// set fields for current object
        /// </summary>
        private void setFields()
        {
            if (!isNew)
            {
                // Each column falls back to an empty string when it holds DBNull.
                cmp_name.Text = dr["cmp_name"] is DBNull ? "" : Convert.ToString(dr["cmp_name"]);
                cmp_cap.Text = dr["cmp_cap"] is DBNull ? "" : Convert.ToString(dr["cmp_cap"]);
                cmp_address.Text = dr["cmp_address"] is DBNull ? "" : Convert.ToString(dr["cmp_address"]);
                cmp_city.Text = dr["cmp_city"] is DBNull ? "" : Convert.ToString(dr["cmp_city"]);
                cmp_email.Text = dr["cmp_email"] is DBNull ? "" : Convert.ToString(dr["cmp_email"]);
                cmp_fax.Text = dr["cmp_fax"] is DBNull ? "" : Convert.ToString(dr["cmp_fax"]);
                cmp_phone.Text = dr["cmp_phone"] is DBNull ? "" : Convert.ToString(dr["cmp_phone"]);
                cmp_vat.Text = dr["cmp_vat"] is DBNull ? "" : Convert.ToString(dr["cmp_vat"]);
            }
        }

        /// <summary>
        /// check if all fields are filled
        /// </summary>
        /// <returns></returns>
        private string checkData()
        {
            string errMsg = "";

            // Only cmp_name is required; an empty return means the data is valid, otherwise each
            // message line ends with \r\n.
            if (cmp_name.Text == "") errMsg += Utils.phrases[3] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";

            return errMsg;
        }

        /// <summary>
        /// proceed to save data
        /// </summary>
        /// 
        private void proceedToSave()
        {
            Dictionary<string, object> dicData = new Dictionary<string, object>();
            // cmp_id is added only for existing rows, so a new record sends the eight field keys
            // plus trcoper_user.
            if (!isNew) dicData.Add("cmp_id", dr["cmp_id"]);
            dicData.Add("cmp_name", cmp_name.Text);
            dicData.Add("cmp_cap", cmp_cap.Text);
            dicData.Add("cmp_address", cmp_address.Text);
            dicData.Add("cmp_city", cmp_city.Text);
            dicData.Add("cmp_email", cmp_email.Text);
            dicData.Add("cmp_fax", cmp_fax.Text);
            dicData.Add("cmp_phone", cmp_phone.Text);
            dicData.Add("cmp_vat", cmp_vat.Text);

            dicData.Add("trcoper_user", Utils.user.Id);

            // If saveCompany returns false the window stays open with the entered values.
            if (Utils.saveCompany(dicData, isNew))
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
            // toModify stays true even when the check fails, so a later close from the close image
            // still reloads the parent list.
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
            // Clearing the flag before Close keeps Window_Closing from reloading the parent list.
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
                adminCompany cpManager = (adminCompany)((ContentControl)(UtilsSession.m_cp)).Content;
                // The cast requires the content of m_cp to be an adminCompany; any other content
                // throws InvalidCastException.
                cpManager.updateData();

            }
        }

        #endregion
    }
}
