/*
 * Lists customers in a grid pane and drives adding, editing and deleting them. The pane keeps the
 * table fetched by Utils.getCustomers in the customers field. updateData replaces that table,
 * editItem and addItem hand it to the adminCustomerDet dialog, and GetMaxCode scans it to propose
 * the next code for a new customer. Setup runs once on the first Loaded event, guarded by a
 * session flag. removeItem asks for confirmation with a yes/no dialog before calling
 * Utils.deleteCustomer and reloading.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminCustomer.xaml
    /// </summary>
    public partial class adminCustomer
    {
        /// <summary>
        /// Holds the table last loaded by updateData and stays null until initData has run, so
        /// GetMaxCode and addItem depend on the pane having loaded first.
        /// </summary>
        private DataTable customers;

        public adminCustomer()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Setup, including subscribing the double-click handler, happens only while the
            // session holds no loaded flag for this pane key.
            if (!UtilsSession.existPaneLoaded("cpAnagCustomer" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        private void initData()
        {
            lblTitle.Content = Utils.phrases[(long)Utils.Phr.CUSTOMERS];
            updateData();

            dgrData.MouseDoubleClick += dgrData_MouseDoubleClick;
            setFields();
            UtilsSession.setCpLoaded("cpAnagCustomer" + UtilsMisc.m_separator, true);
        }

        private void dgrData_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            editItem();
        }

        /// <summary>
        /// Edits the item.
        /// </summary>
        public void editItem()
        {
            DataRow row = UtilsMisc.getSelectedRow(dgrData);
            if (row != null)
            {
                var det = new adminCustomerDet();
                // The dialog receives both the whole table and the selected row, and isNew false
                // marks the call as an edit.
                det.dt = customers;
                det.isNew = false;
                det.dr = row;
                det.ShowDialog();
            }
        }

        /// <summary>
        /// Removes the item.
        /// </summary>
        public void removeItem()
        {
            // With no selected row, a notice is shown instead of the confirmation dialog.
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                var msg = new winMsgYesNo();
                msg.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                msg.ShowDialog();
                // m_yes is read after ShowDialog returns, so the delete goes ahead only after an
                // explicit yes.
                if (msg.m_yes)
                {
                    DataRow selectedRow = UtilsMisc.getSelectedRow(dgrData);
                    var parameters = new Dictionary<string, object>();
                    parameters.Add("cust_id", selectedRow["cust_id"]);
                    // The current user's id travels with the delete request as trcoper_user.
                    parameters.Add("trcoper_user", Utils.user.Id);
                    // The grid is reloaded only when the delete reports success; otherwise it is
                    // left as it was.
                    if (Utils.deleteCustomer(parameters))
                    {
                        updateData();
                    }
                }
            }
            else
            {
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
            }
        }

        /// <summary>
        /// Gets the next free code after the maximum one.
        /// </summary>
        public string GetMaxCode()
        {
            // Takes the largest integer among the non-null cust_code values and adds one. For
            // codes "00012", "ABC" and "00007" the result is 12 + 1, formatted as "00013"; an
            // empty table yields "00001".
            int max = 0;
            for (int i = 0; i < customers.Rows.Count; i++)
            {
                if (customers.Rows[i]["cust_code"] != null &&
                    customers.Rows[i]["cust_code"] != DBNull.Value)
                {
                    string code = Convert.ToString(customers.Rows[i]["cust_code"]);
                    int codeTmp = 0;
                    // A code that is not a whole number throws FormatException, which is
                    // swallowed, so that code counts as 0 and cannot raise the maximum.
                    try
                    {
                        codeTmp = Convert.ToInt32(code);
                    }
                    catch (FormatException) { }
                    if (codeTmp >= max)
                        max = codeTmp;
                }
            }
            max += 1;
            // The 00000 custom format zero-pads to five digits; larger values come out longer, so
            // 123456 stays "123456".
            return String.Format("{0:00000}", max);
        }

        /// <summary>
        /// Adds the item.
        /// </summary>
        public void addItem()
        {
            var det = new adminCustomerDet();
            // The proposed code is written into the dialog's code field before it is shown, and
            // isNew true puts the dialog in create mode.
            det.cust_code.Text = GetMaxCode();
            det.dt = customers;
            det.isNew = true;
            det.ShowDialog();
        }

        /// <summary>
        /// Updates the data.
        /// </summary>
        public void updateData()
        {
            dgrData.DataSource = null;
            // The fetched table replaces the field, so later GetMaxCode calls and dialogs see the
            // reloaded data.
            customers = Utils.getCustomers();
            dgrData.DataSource = customers.DefaultView;
        }

        /// <summary>
        /// Sets up the grid columns.
        /// </summary>
        private void setFields()
        {
            // Twelve columns, among them the id, address, birth and shipping fields, stay in the
            // table but are hidden. The rest take captions from Utils.phrases, except cust_cf,
            // which gets the fixed caption C.F.
            UtilsMisc.hideColumns(dgrData, "cust_id");
            UtilsMisc.hideColumns(dgrData, "cust_address");
            UtilsMisc.hideColumns(dgrData, "cust_cap");
            UtilsMisc.hideColumns(dgrData, "cust_fax");
            UtilsMisc.hideColumns(dgrData, "cust_birthdate");
            UtilsMisc.hideColumns(dgrData, "cust_country");
            UtilsMisc.hideColumns(dgrData, "cust_birthcity");
            UtilsMisc.hideColumns(dgrData, "cust_rif");
            UtilsMisc.hideColumns(dgrData, "cust_prov");
            UtilsMisc.hideColumns(dgrData, "cust_is_public");
            UtilsMisc.hideColumns(dgrData, "cust_country_code");
            UtilsMisc.hideColumns(dgrData, "cust_ship_address");
            UtilsMisc.setLabel(dgrData, "cust_name", Utils.phrases[(long)Utils.Phr.NAME]);
            UtilsMisc.setLabel(dgrData, "cust_surname", Utils.phrases[(long)Utils.Phr.SURNAME]);
            UtilsMisc.setLabel(dgrData, "cust_city", Utils.phrases[(long)Utils.Phr.CITY]);
            UtilsMisc.setLabel(dgrData, "cust_vat", Utils.phrases[(long)Utils.Phr.VATNUMBER]);
            UtilsMisc.setLabel(dgrData, "cust_mobile", Utils.phrases[(long)Utils.Phr.MOBIL]);
            UtilsMisc.setLabel(dgrData, "cust_phone", Utils.phrases[(long)Utils.Phr.PHONE]);
            UtilsMisc.setLabel(dgrData, "cust_email", Utils.phrases[(long)Utils.Phr.EMAIL]);
            UtilsMisc.setLabel(dgrData, "cust_code", Utils.phrases[(long)Utils.Phr.CODE]);
            UtilsMisc.setLabel(dgrData, "cust_iscompany", Utils.phrases[(long)Utils.Phr.ISCOMPANY]);
            UtilsMisc.setLabel(dgrData, "cust_cf", "C.F.");
            dgrData.UpdateLayout();
        }

        public void setFlatTable()
        {
            UtilsMisc.setFlatTable(dgrData);
        }

        public void setFreeGroup()
        {
            UtilsMisc.setFreeGroup(dgrData);
        }

        public void exportExcel()
        {
            UtilsMisc.exportExcel(dgrData);
        }

        public void setFitMode()
        {
            UtilsMisc.setFitMode(dgrData);
        }

        private void usr_BorderDetails1_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        private void user1_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Handling Unloaded here keeps the routed event from reaching parent elements.
            e.Handled = true;
        }
    }
}
