/*
 * Lets a user create or edit one customer, a person or a company, in a modal window. Before
 * ShowDialog the caller sets dr, isNew and dt, the customer table of the list. setFields copies
 * every column of dr into the controls through getText. checkData rejects an empty name or code,
 * and a code already used by another row of dt. proceedToSave builds one parameter per column for
 * Utils.saveCustomer and closes on success, and Window_Closing reloads the customer list in
 * UtilsSession.m_cp when toModify is true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    /// Detail dialog of a customer, person or company.
    /// </summary>
    public partial class adminCustomerDet : Window
    {
        /// <summary>
        /// Customer row being edited. checkData compares its cust_id, so it must be set whenever
        /// isNew is false.
        /// </summary>
        public DataRow dr;
        /// <summary>
        /// The customer table shown by the list, used to reject a code already given to another
        /// customer.
        /// </summary>
        public DataTable dt;
        public bool isNew;
        /// <summary>
        /// True after Save is pressed, whether or not the save went through, and false after Undo.
        /// Only when it is true does closing reload the list.
        /// </summary>
        public bool toModify;

        public adminCustomerDet()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            setFields();
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            lblName.Content = Utils.phrases[(long)Utils.Phr.NAME];
            lblSurname.Content = Utils.phrases[(long)Utils.Phr.SURNAME];
            lblCode.Content = Utils.phrases[(long)Utils.Phr.CODE];
            lblIsCompany.Content = Utils.phrases[(long)Utils.Phr.ISCOMPANY];
            lblVat.Content = Utils.phrases[(long)Utils.Phr.VATNUMBER];
            lblCity.Content = Utils.phrases[(long)Utils.Phr.CITY];
            lblEmail.Content = Utils.phrases[(long)Utils.Phr.EMAIL];
            lblPhone.Content = Utils.phrases[(long)Utils.Phr.PHONE];
            lblMobile.Content = Utils.phrases[(long)Utils.Phr.MOBIL];
            // Save is disabled when the user's btnAdminCustomer resource is read-only.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnAdminCustomer").IsReadonly;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Turns a DBNull column into an empty string, so every text box receives a string.
        /// </summary>
        private string getText(string column)
        {
            return dr[column] is DBNull ? "" : Convert.ToString(dr[column]);
        }

        private void setFields()
        {
            // For a new customer the list has already put the next free code in cust_code.
            if (!isNew)
            {
                cust_name.Text = getText("cust_name");
                cust_surname.Text = getText("cust_surname");
                cust_code.Text = getText("cust_code");
                cust_rif.Text = getText("cust_rif");
                cust_vat.Text = getText("cust_vat");
                cust_cf.Text = getText("cust_cf");
                cust_address.Text = getText("cust_address");
                cust_city.Text = getText("cust_city");
                cust_cap.Text = getText("cust_cap");
                cust_prov.Text = getText("cust_prov");
                cust_country.Text = getText("cust_country");
                cust_country_code.Text = getText("cust_country_code");
                cust_ship_address.Text = getText("cust_ship_address");
                cust_email.Text = getText("cust_email");
                cust_phone.Text = getText("cust_phone");
                cust_mobile.Text = getText("cust_mobile");
                cust_fax.Text = getText("cust_fax");
                cust_birthcity.Text = getText("cust_birthcity");
                // A null birth date leaves the picker empty, and proceedToSave then sends a null
                // date back.
                if (!(dr["cust_birthdate"] is DBNull)) cust_birthdate.SelectedDate = Convert.ToDateTime(dr["cust_birthdate"]);
                // A null flag shows as unchecked and is saved back as false.
                cust_iscompany.IsChecked = !(dr["cust_iscompany"] is DBNull) && Convert.ToBoolean(dr["cust_iscompany"]);
                cust_is_public.IsChecked = !(dr["cust_is_public"] is DBNull) && Convert.ToBoolean(dr["cust_is_public"]);
            }
        }

        private string checkData()
        {
            string msg = "";
            if (cust_name.Text == "") msg += Utils.phrases[(long)Utils.Phr.NAME] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            if (cust_code.Text == "") msg += Utils.phrases[(long)Utils.Phr.CODE] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            // Every row of dt is scanned. The comparison is exact and case-sensitive, so "c010"
            // does not clash with "C010".
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Example: when editing the customer with cust_id 5 and code C010, the row with id
                // 5 is skipped, while another row with id 7 and code C010 adds the message. For a
                // new customer, no row is skipped.
                DataRow row = dt.Rows[i];
                // The customer being edited may keep its own code.
                if ((isNew || !row["cust_id"].Equals(dr["cust_id"])) && Convert.ToString(row["cust_code"]) == cust_code.Text)
                {
                    msg += Utils.phrases[(long)Utils.Phr.CODE] + ": " + cust_code.Text + " già assegnato\r\n";
                    // Stops at the first clash, so at most one duplicate message is added.
                    break;
                }
            }
            return msg;
        }

        private void proceedToSave()
        {
            Dictionary<string, object> par = new Dictionary<string, object>();
            // The id is sent only for an existing customer; isNew tells saveCustomer whether to
            // insert or update. Every column is sent, because the statements name them all.
            if (!isNew) par.Add("cust_id", dr["cust_id"]);
            par.Add("cust_name", cust_name.Text);
            par.Add("cust_surname", cust_surname.Text);
            par.Add("cust_code", cust_code.Text);
            par.Add("cust_rif", cust_rif.Text);
            par.Add("cust_vat", cust_vat.Text);
            par.Add("cust_cf", cust_cf.Text);
            par.Add("cust_address", cust_address.Text);
            par.Add("cust_city", cust_city.Text);
            par.Add("cust_cap", cust_cap.Text);
            par.Add("cust_prov", cust_prov.Text);
            par.Add("cust_country", cust_country.Text);
            par.Add("cust_country_code", cust_country_code.Text);
            par.Add("cust_ship_address", cust_ship_address.Text);
            par.Add("cust_email", cust_email.Text);
            par.Add("cust_phone", cust_phone.Text);
            par.Add("cust_mobile", cust_mobile.Text);
            par.Add("cust_fax", cust_fax.Text);
            // SelectedDate is a nullable DateTime, so an empty picker sends null.
            par.Add("cust_birthdate", cust_birthdate.SelectedDate);
            par.Add("cust_birthcity", cust_birthcity.Text);
            // IsChecked is a nullable bool; comparing it with true saves an indeterminate box as
            // false.
            par.Add("cust_iscompany", cust_iscompany.IsChecked == true);
            par.Add("cust_is_public", cust_is_public.IsChecked == true);
            par.Add("trcoper_user", Utils.user.Id);

            if (Utils.saveCustomer(par, isNew))
                Close();
        }

        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            toModify = true;
            // proceedToSave runs only when UtilsMisc.checkSavedData returns true for checkData.
            if (UtilsMisc.checkSavedData(checkData))
                proceedToSave();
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
                // Assumes the current content pane holds the customer list.
                adminCustomer list = (adminCustomer)UtilsSession.m_cp.Content;
                list.updateData();
            }
        }
    }
}
