/*
 * Provides the edit window for a single bank record tied to a company, creating a new one or
 * changing the DataRow passed in. The caller sets dr and isNew before the window loads. On load
 * the company list is filled, the fields are copied from the row and the labels are localized.
 * Save validates, builds a parameter dictionary and closes only when Utils.saveBank reports
 * success. Closing after a save attempt tells the hosting adminAnagBank list to reload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    public partial class adminAnagBankDet : Window
    {
        /// <summary>
        /// Source row for an existing bank, read for its values and for bank_id when saving; it is
        /// not used when isNew is true.
        /// </summary>
        public DataRow dr;
        public Boolean isNew;
        /// <summary>
        /// Set on a save attempt and cleared on undo; Window_Closing reads it to decide whether the
        /// parent list must reload.
        /// </summary>
        public Boolean toModify;

        public adminAnagBankDet()
        {
            InitializeComponent();
        }

        void Window_Loaded(Object sender, RoutedEventArgs e)
        {
            // The company lookup is loaded before setFields so that setting SelectedValue from the
            // row can match an item in the list.
            loadLut();
            setFields();
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            lblName.Content = Utils.phrases[438];
            lbl1.Content = Utils.phrases[439];
            lbl2.Content = Utils.phrases[440];
            lbl3.Content = Utils.phrases[441];
            lbl4.Content = Utils.phrases[442];
            lbl5.Content = Utils.phrases[443];
            lbl6.Content = Utils.phrases[444];
            lblcomp.Content = Utils.phrases[42];
            // Users whose btnAdminBank resource is read-only can view the record but cannot save
            // it.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnAdminBank").IsReadonly;
        }

        public void loadLut()
        {
            bank_company.Items.Clear();
            // Refreshes Utils.companies, which is then bound as the source of the combo.
            Utils.getCompanies(); // carica le societa
            bank_company.ItemsSource = Utils.companies.DefaultView;
            bank_company.DisplayMemberPath = "cmp_name";
            bank_company.SelectedValuePath = "cmp_id";
        }

        void setFields()
        {
            if (!isNew)
            {
                // Each text field shows an empty string when the stored column is DBNull.
                bank_name.Text = dr["bank_name"] is System.DBNull ? "" : Convert.ToString(dr["bank_name"]);
                bank_code_nation.Text = dr["bank_code_nation"] is System.DBNull ? "" : Convert.ToString(dr["bank_code_nation"]);
                bank_code_control.Text = dr["bank_code_control"] is System.DBNull ? "" : Convert.ToString(dr["bank_code_control"]);
                bank_code_cin.Text = dr["bank_code_cin"] is System.DBNull ? "" : Convert.ToString(dr["bank_code_cin"]);
                bank_code_abi.Text = dr["bank_code_abi"] is System.DBNull ? "" : Convert.ToString(dr["bank_code_abi"]);
                bank_code_cab.Text = dr["bank_code_cab"] is System.DBNull ? "" : Convert.ToString(dr["bank_code_cab"]);
                bank_code_number.Text = dr["bank_code_number"] is System.DBNull ? "" : Convert.ToString(dr["bank_code_number"]);
                bank_company.SelectedValue = Convert.ToInt32(dr["bank_company"]);
            }
        }
        /// <summary>
        /// Returns an empty string when the data is valid, otherwise one line ending in "\r\n" per
        /// missing field; with no company and no name the message has two lines.
        /// </summary>
        String checkData()
        {
            String msg = "";
            if (bank_company.Text == "") msg += Utils.phrases[42] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            if (bank_name.Text == "") msg += Utils.phrases[438] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            return msg;
        }

        void proceedToSave()
        {
            Dictionary<String, Object> p = new Dictionary<String, Object>();
            // Only an existing record carries its id, and isNew is passed to saveBank along with
            // the values.
            if (!isNew) p.Add("bank_id", dr["bank_id"]);

            p.Add("bank_name", bank_name.Text);
            p.Add("bank_code_nation", bank_code_nation.Text);
            p.Add("bank_code_control", bank_code_control.Text);
            p.Add("bank_code_cin", bank_code_cin.Text);
            p.Add("bank_code_abi", bank_code_abi.Text);
            p.Add("bank_code_cab", bank_code_cab.Text);
            p.Add("bank_code_number", bank_code_number.Text);
            // Sends the selected cmp_id, because SelectedValuePath is cmp_id.
            p.Add("bank_company", bank_company.SelectedValue);
            p.Add("trcoper_user", Utils.user.Id);

            // If the save fails the window stays open, so the entered data is kept.
            if (Utils.saveBank(p, isNew))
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
            // This is set before validation, so a save attempt that fails validation still
            // triggers the parent reload when the window closes.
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
                // The hosting content control must hold an adminAnagBank; any other content makes
                // the cast throw.
                System.Windows.Controls.ContentControl cc = UtilsSession.m_cp;
                melnorel.adminAnagBank parentList = (melnorel.adminAnagBank)cc.Content;
                parentList.updateData();
            }
        }

        void Window_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
