/*
 * A WPF window for editing one general document of type "LTD". On load it fills the customer combo
 * and builds a grid table holding one blank row. When isNew is false, it then loads the fields
 * from the serialized docg_content of dr. On save, checkData lists the missing required fields,
 * and proceedToSave packs the form into a dictionary, serializes it and hands it to
 * Utils.saveGeneralDoc. Callers must set dr and isNew before the window loads, and a close that
 * follows a save attempt refreshes the adminDocLTD view held in UtilsSession.m_cp.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminDocLTDDet.xaml
    /// </summary>
    public partial class adminDocLTDDet : Window
    {
        /// <summary>
        /// The row of the edited document, read only when isNew is false, for docg_content in
        /// setFields and docg_id in proceedToSave.
        /// </summary>
        public DataRow dr;
        public bool isNew;
        /// <summary>
        /// Set to true by Save and to false by Undo, and read in Window_Closing to decide whether
        /// the list window is refreshed.
        /// </summary>
        public bool toModify;
        /// <summary>
        /// Backs the grid: each row holds the four string cells of one entry, and all rows are
        /// written to and read from the docg_elabs value.
        /// </summary>
        public DataTable dtElab;

        public adminDocLTDDet()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // setData must run first because it creates dtElab, and setFields removes and adds
            // rows in that table.
            setData();
            setFields();

            btnSave.Content = Utils.phrases[(int)Enums.phrasesList.global_saveok];
            btnUndo.Content = Utils.phrases[(int)Enums.phrasesList.global_undo];
            lblDetails.Content = Utils.phrases[(int)Enums.phrasesList.admindoc_lblLTD];
            // Save stays disabled when the user's "btnDocLDT" resource is read-only.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnDocLDT").IsReadonly;
        }


        private void setData()
        {
            // Both dates default to today and are overwritten by setFields for an existing
            // document.
            docg_offer_contr_date.SelectedDate = DateTime.Today;
            docg_offer_date.SelectedDate = DateTime.Today;

            // Cliente
            docg_customer.Items.Clear();
            DataTable dt = Utils.getCustomersSimply();
            // The combo binds to the table's list: it shows customer_name, and SelectedValue gives
            // customer_id, which is what gets saved.
            docg_customer.ItemsSource = ((System.ComponentModel.IListSource)dt).GetList();
            docg_customer.DisplayMemberPath = "customer_name";
            docg_customer.SelectedValuePath = "customer_id";


            dtElab = new DataTable();
            dtElab.Columns.Add("num_elab", typeof(string));
            dtElab.Columns.Add("elab_title", typeof(string));
            dtElab.Columns.Add("sea_code", typeof(string));
            dtElab.Columns.Add("cust_code", typeof(string));

            // Adds a blank row so that a new document shows one editable line in the grid.
            DataRow nrw = dtElab.NewRow();

            nrw["num_elab"] = "";
            nrw["elab_title"] = "";
            nrw["sea_code"] = "";
            nrw["cust_code"] = "";

            dtElab.Rows.Add(nrw);

            dgrData.AutoGenerateColumns = false;
            dgrData.ItemsSource = dtElab.DefaultView;
        }


        private void setFields()
        {
            if (!isNew)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();

                // When the column is DBNull the dictionary stays empty, so every field takes its
                // default, with customer 0 and empty texts.
                if (!(dr["docg_content"] is DBNull))
                {
                    dict = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(dr["docg_content"]));
                }

                docg_customer.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(dict, "docg_customer", "0"));

                string rev = UtilsMisc.GetValueDict(dict, "docg_rif", "");
                if (rev == "rdbNs") rdbNs.IsChecked = true;
                if (rev == "rdbVs") rdbVs.IsChecked = true;

                docg_offer_num.Text = UtilsMisc.GetValueDict(dict, "docg_offer_num", "");
                docg_offer_date.SelectedDate = Convert.ToDateTime(UtilsMisc.GetValueDict(dict, "docg_offer_date"));
                docg_offer_contr_date.SelectedDate = Convert.ToDateTime(UtilsMisc.GetValueDict(dict, "docg_offer_contr_date"));
                docg_object.Text = UtilsMisc.GetValueDict(dict, "docg_object", "");
                docg_content.Text = UtilsMisc.GetValueDict(dict, "docg_content", "");
                docg_content2.Text = UtilsMisc.GetValueDict(dict, "docg_content2", "");



                string elabs = UtilsMisc.GetValueDict(dict, "docg_elabs", "");
                // Split always returns at least one element, since "" gives [""]. So the blank row
                // from setData is removed for every existing document, and empty pieces are
                // skipped below; an empty docg_elabs leaves the grid with no rows.
                string[] elab = elabs.Split('§');
                if (elab.Length > 0)
                {
                    dtElab.Rows.RemoveAt(0);
                }

                foreach (string elabTmp in elab)
                {
                    if (elabTmp != "")
                    {
                        // Each piece is a dictionary serialized by proceedToSave with exactly the
                        // four keys read below, and the indexer throws if one of them is absent.
                        Dictionary<string, object> dSery = MySerializer.Deserialize<Dictionary<string, object>>(elabTmp);

                        DataRow nrw = dtElab.NewRow();

                        nrw["num_elab"] = dSery["num_elab"];
                        nrw["elab_title"] = dSery["elab_title"];
                        nrw["sea_code"] = dSery["sea_code"];
                        nrw["cust_code"] = dSery["cust_code"];

                        dtElab.Rows.Add(nrw);
                    }
                }
            }
        }


        /// <summary>
        /// Check data to save.
        /// </summary>
        /// <returns></returns>
        private string checkData()
        {
            // An empty result means the data is valid; each missing field adds one line, so a form
            // with no customer and no object yields two lines.
            string result = "";

            if (docg_customer.SelectedItem == null) result += "Cliente: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            if (docg_offer_num.Text == "") result += "Rif. n°: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            if (docg_object.Text == "") result += "Oggetto: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";

            return result;
        }

        
        /// <summary>
        /// Proceed to save data.
        /// </summary>
        private void proceedToSave()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            Dictionary<string, object> mDict = new Dictionary<string, object>();
            
            if (!isNew)
            {
                // An existing document keeps its id, and a new one is sent with -1 because it has
                // no id yet.
                dic.Add("docg_id", dr["docg_id"]);
            }
            else // Nuova
            {
                dic.Add("docg_id", -1);
            }

            dic.Add("docg_type", "LTD");

            mDict["docg_customer"] = docg_customer.SelectedValue;
            // When neither radio button is checked, docg_rif is not stored, and setFields then
            // reads "" and checks neither.
            if (Convert.ToBoolean(rdbNs.IsChecked)) mDict["docg_rif"] = "rdbNs";
            if (Convert.ToBoolean(rdbVs.IsChecked)) mDict["docg_rif"] = "rdbVs";
            mDict["docg_offer_num"] = docg_offer_num.Text;
            mDict["docg_offer_date"] = docg_offer_date.SelectedDate;
            mDict["docg_offer_contr_date"] = docg_offer_contr_date.SelectedDate;
            mDict["docg_object"] = docg_object.Text;
            mDict["docg_content"] = docg_content.Text;
            mDict["docg_content2"] = docg_content2.Text;

            // Rows whose four cells are all empty or DBNull are skipped, since Convert.ToString
            // turns DBNull into "". The kept entries are joined with '§', added before each entry
            // but the first, so rows A, blank, B give "A§B".
            string elbsT = "";
            for (int i = 0; i < dtElab.Rows.Count; i++)
            {
                DataRow mRow = dtElab.Rows[i];

                if (
                        (mRow["num_elab"] != null && Convert.ToString(mRow["num_elab"]) != "")
                        || (mRow["elab_title"] != null && Convert.ToString(mRow["elab_title"]) != "")
                        || (mRow["sea_code"] != null && Convert.ToString(mRow["sea_code"]) != "")
                        || (mRow["cust_code"] != null && Convert.ToString(mRow["cust_code"]) != "")
                   )
                 {
                        if (elbsT != "") elbsT += "§";

                        Dictionary<string, object> dSery = new Dictionary<string, object>();
                        // DBNull is replaced by "" so the stored entry holds only strings for
                        // setFields to copy back.
                        dSery["num_elab"] = mRow["num_elab"] != null && mRow["num_elab"] != DBNull.Value ? mRow["num_elab"] : "";
                        dSery["elab_title"] = mRow["elab_title"] != null && mRow["elab_title"] != DBNull.Value ? mRow["elab_title"] : "";
                        dSery["sea_code"] = mRow["sea_code"] != null && mRow["sea_code"] != DBNull.Value ? mRow["sea_code"] : "";
                        dSery["cust_code"] = mRow["cust_code"] != null && mRow["cust_code"] != DBNull.Value ? mRow["cust_code"] : "";

                        elbsT += MySerializer.Serialize<Dictionary<string, object>>(dSery);
                 }
            }
            mDict["docg_elabs"] = elbsT;

            // The whole form travels as one serialized string under docg_content, the same column
            // that setFields deserializes.
            dic.Add("docg_content", MySerializer.Serialize<Dictionary<string, object>>(mDict));
            dic.Add("trcoper_user", Utils.user.Id);

            // The window closes only when the save reports success; otherwise it stays open with
            // toModify still true.
            if (Utils.saveGeneralDoc(dic))
            {
                Close();
            }
        }


        /// <summary>
        /// Close window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// Save modification.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            
            toModify = true;
            // toModify is set before validation, so closing later refreshes the list even if this
            // save does not go through. proceedToSave runs only when checkSavedData accepts the
            // result of checkData.
            if (UtilsMisc.checkSavedData<string>(checkData)) proceedToSave();
        }


        /// <summary>
        /// Close window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            toModify = false;
            this.Close();
        }


        /// <summary>
        /// Window_Closing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (toModify)
            {
                // The cast assumes the content of UtilsSession.m_cp is an adminDocLTD and throws
                // if it is any other type.
                adminDocLTD doc = (adminDocLTD)((ContentControl)UtilsSession.m_cp).Content;
                doc.updateData();
            }
        }

        private void btnAddVoice_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnRemoveVoice_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void radioButton2_Checked(object sender, RoutedEventArgs e)
        {
            // The check guards against the label not existing yet, since the Checked event can
            // fire while the XAML is still loading. It then hides the contract date together with
            // its label.
            if (lbl_contr != null)
            {
                lbl_contr.Visibility = Visibility.Hidden;
                docg_offer_contr_date.Visibility = Visibility.Hidden;
            }
        }

        private void radioButton1_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the contract date and its label again; the same null guard applies.
            if (lbl_contr != null)
            {
                lbl_contr.Visibility = Visibility.Visible;
                docg_offer_contr_date.Visibility = Visibility.Visible;
            }
        }

        
    }
}
