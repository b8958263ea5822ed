/*
 * Shows one supplier record in a draggable window, edits it, and saves it. The caller sets dr,
 * isNew and toModify before the window loads. setFields copies the row's columns into text boxes
 * and unpacks the serialized "sup_fields" column into the fields dictionary. On save, checkData
 * gates proceedToSave, which builds a column-to-value map, serializes fields back into
 * "sup_fields" and passes it to Utils.saveSupplier. When the window closes after a save attempt,
 * Window_Closing refreshes whichever host view is showing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    public partial class adminSupplierDet : Window
    {
        /// <summary>
        /// Row being edited; it is read only when isNew is false, so it may be left unset for a new
        /// supplier.
        /// </summary>
        public DataRow dr;
        public bool isNew;
        /// <summary>
        /// Tells Window_Closing whether to refresh the host view. It is set by the save button and
        /// cleared by undo.
        /// </summary>
        public bool toModify;
        
        /// <summary>
        /// Extra supplier attributes kept as one serialized blob. The window reuses the loaded
        /// dictionary when saving, so keys it does not show are written back unchanged.
        /// </summary>
        Dictionary<string, object> fields = new Dictionary<string, object>();        

        public adminSupplierDet()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs first, so isNew and dr must already be assigned when the window is shown.
            setFields();
            //localization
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

            // Users whose resource is read-only can view the card but cannot save it.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnAdminSupplier").IsReadonly;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void setFields()
        {
            //seta campi
            if (!isNew)
            {
                // DBNull columns become empty text so the boxes never show "DBNull".
                cmp_name.Text = dr["sup_name"] is DBNull ? "" : Convert.ToString(dr["sup_name"]);
                cmp_cap.Text = dr["sup_cap"] is DBNull ? "" : Convert.ToString(dr["sup_cap"]);
                cmp_address.Text = dr["sup_address"] is DBNull ? "" : Convert.ToString(dr["sup_address"]);
                cmp_city.Text = dr["sup_city"] is DBNull ? "" : Convert.ToString(dr["sup_city"]);
                cmp_email.Text = dr["sup_email"] is DBNull ? "" : Convert.ToString(dr["sup_email"]);
                cmp_fax.Text = dr["sup_fax"] is DBNull ? "" : Convert.ToString(dr["sup_fax"]);
                cmp_phone.Text = dr["sup_phone"] is DBNull ? "" : Convert.ToString(dr["sup_phone"]);
                cmp_vat.Text = dr["sup_vat"] is DBNull ? "" : Convert.ToString(dr["sup_vat"]);
                sup_cf.Text = dr["sup_cf"] is DBNull ? "" : Convert.ToString(dr["sup_cf"]);
                sup_code.Text = dr["sup_code"] is DBNull ? "" : Convert.ToString(dr["sup_code"]);

                // A null blob leaves fields as the empty dictionary from its initializer, so none
                // of the lookups below match.
                if (!(dr["sup_fields"] is DBNull))
                {
                    fields = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(dr["sup_fields"]));
                }

                // Each key is optional; a missing key leaves the matching box at its XAML default.
                if (fields.ContainsKey("sup_website"))
                {
                    sup_website.Text = Convert.ToString(fields["sup_website"]);
                }

                if (fields.ContainsKey("sup_prod"))
                {
                    sup_prod.Text = Convert.ToString(fields["sup_prod"]);
                }

                if (fields.ContainsKey("sup_dip"))
                {
                    sup_dip.Text = Convert.ToString(fields["sup_dip"]);
                }

                if (fields.ContainsKey("sup_allegati"))
                {
                    sup_allegati.Text = Convert.ToString(fields["sup_allegati"]);
                }

                if (fields.ContainsKey("sup_know"))
                {
                    sup_know.Text = Convert.ToString(fields["sup_know"]);
                }

                if (fields.ContainsKey("sup_quality_service"))
                {
                    sup_quality_service.Text = Convert.ToString(fields["sup_quality_service"]);
                }

                if (fields.ContainsKey("sup_esp"))
                {
                    sup_esp.Text = Convert.ToString(fields["sup_esp"]);
                }

                if (fields.ContainsKey("sup_ad"))
                {
                    sup_ad.Text = Convert.ToString(fields["sup_ad"]);
                }

                if (fields.ContainsKey("sup_cert"))
                {
                    sup_cert.Text = Convert.ToString(fields["sup_cert"]);
                }

                if (fields.ContainsKey("sup_ref"))
                {
                    sup_ref.Text = Convert.ToString(fields["sup_ref"]);
                }

                if (fields.ContainsKey("sup_qu"))
                {
                    sup_qu.Text = Convert.ToString(fields["sup_qu"]);
                }

                if (fields.ContainsKey("sup_tipo_qu"))
                {
                    // The stored value is the name of the radio button to check. Any other value
                    // leaves every button as it was.
                    switch (Convert.ToString(fields["sup_tipo_qu"]))
                    {
                        case "rdb_q":
                            rdb_q.IsChecked = true;
                            break;
                        case "rdb_nq":
                            rdb_nq.IsChecked = true;
                            break;
                        case "rdb_riv":
                            rdb_riv.IsChecked = true;
                            break;
                    };
                }
            }
        }

        private string checkData()
        {
            // An empty result means the data is valid. Each missing field adds one localized line
            // ending in CRLF.
            string err = "";

            if (cmp_name.Text == "")
            {
                err += Utils.phrases[3] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            return err;
        }

        private void proceedToSave()
        {
            //vars
            Dictionary<string, object> values = new Dictionary<string, object>();

            // New suppliers omit the id key, so Utils.saveSupplier receives isNew to decide how to
            // write the row.
            if (!isNew)
            {
                values.Add("sup_id", dr["sup_id"]);
            }
            
            values.Add("sup_name", cmp_name.Text);
            values.Add("sup_cap", cmp_cap.Text);
            values.Add("sup_address", cmp_address.Text);
            values.Add("sup_city", cmp_city.Text);
            values.Add("sup_email", cmp_email.Text);
            values.Add("sup_fax", cmp_fax.Text);
            values.Add("sup_phone", cmp_phone.Text);
            values.Add("sup_vat", cmp_vat.Text);
            values.Add("sup_code", sup_code.Text);
            values.Add("sup_cf",    sup_cf.Text);
            // Records the current user's id next to the supplier columns.
            values.Add("trcoper_user", Utils.user.Id);

            //fields
            fields["sup_website"] = sup_website.Text;
            fields["sup_prod"] = sup_prod.Text;
            fields["sup_dip"] = sup_dip.Text;
            fields["sup_allegati"] = sup_allegati.Text;
            fields["sup_know"] = sup_know.Text;
            fields["sup_quality_service"] = sup_quality_service.Text;
            fields["sup_esp"] = sup_esp.Text;
            fields["sup_ad"] = sup_ad.Text;
            fields["sup_cert"] = sup_cert.Text;
            fields["sup_ref"] = sup_ref.Text;
            fields["sup_qu"] = sup_qu.Text;

            // IsChecked is a nullable bool, and Convert.ToBoolean treats null as false. The checks
            // run in order, so a later checked button overwrites an earlier one. If none is
            // checked, the previous sup_tipo_qu value, or its absence, is kept.
            if (Convert.ToBoolean(rdb_q.IsChecked))
            {
                fields["sup_tipo_qu"] = "rdb_q";
            }

            if (Convert.ToBoolean(rdb_nq.IsChecked))
            {
                fields["sup_tipo_qu"] = "rdb_nq";
            }

            if (Convert.ToBoolean(rdb_riv.IsChecked))
            {
                fields["sup_tipo_qu"] = "rdb_riv";
            }

            values.Add("sup_fields", MySerializer.Serialize(fields));

            // The window closes only when saveSupplier reports success; otherwise it stays open
            // with the user's edits.
            if (Utils.saveSupplier(values, isNew))
            {
                this.Close();
            }
        }

        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Set before validation, so it stays true even if checkData rejects the data and the
            // window is closed another way.
            toModify = true;
            // checkData is passed as a delegate, and saving runs only when checkSavedData returns
            // true.
            if (UtilsMisc.checkSavedData(checkData))
            {
                proceedToSave();
            }
        }

        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the flag makes Window_Closing skip the host refresh.
            this.toModify = false;
            this.Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (toModify)
            {
                try
                {
                    // The host content is a single control. Each cast is tried in turn, and the
                    // one that does not match throws and is ignored, so only the matching view
                    // calls updateData.
                    adminSupplier asupp = (adminSupplier)((ContentControl)UtilsSession.m_cp).Content;
                    asupp.updateData();
                }
                catch (Exception)
                { }

                try
                {
                    adminDocVQPF adVQPF = (adminDocVQPF)((ContentControl)UtilsSession.m_cp).Content;
                    adVQPF.updateData();
                }
                catch (Exception)
                { }
            }
        }
    }
}
