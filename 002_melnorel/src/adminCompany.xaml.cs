/*
 * Lists companies in a grid and lets the user edit, add or delete them, with every column label
 * taken from the shared phrase table. Setup runs from the Loaded handler only while the session
 * has no pane recorded under this control's key. Setup then marks that key, so the title, grid
 * binding, double-click handler and labels are applied once. Editing and adding open the company
 * detail window modally. Deleting needs a selected row and a yes in the confirmation dialog, then
 * calls the delete routine with the company id and current user id and reloads the list on
 * success.
 */
namespace melnorel {
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using Infragistics.Windows.DataPresenter;
    using Infragistics.Windows.DataPresenter.Events;
    using Infragistics.Windows.Controls;
    using Infragistics.Windows.Editors;
    using Infragistics.Windows.Menus;
    using Infragistics.Windows.Ribbon.Events;
    using Infragistics.Windows.Ribbon.Internal;
    using System.Data;
    using System.Collections.Generic;
    using Microsoft.Win32;

    public partial class adminCompany : System.Windows.Controls.UserControl {
        
        public adminCompany() {
            InitializeComponent();
        }
        
        #region Init Data
        void admin_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            // This key string must match the one marked in initData. Otherwise the guard never
            // trips and setup repeats on each load.
            if (!UtilsSession.existPaneLoaded("cpCompany" + UtilsMisc.m_separator)) {
                initData();
            }
        }

        private void initData() {
            // The title comes from the phrase table by index, like several of the labels in
            // setFields.
            lblTitle.Content = Utils.phrases[16];
            updateData();
            // The handler is subscribed only inside the guarded setup, which keeps one
            // subscription per session key.
            this.dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);
            setFields();
            UtilsSession.setCpLoaded("cpCompany" + UtilsMisc.m_separator, true);
        }
        #endregion
        
        private void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            editItem();
        }
        
        #region Basic methods
        public void editItem() {

            // A null result means nothing is selected, and the method silently does nothing.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            if (dr != null) {
                adminCompanyDet det = new adminCompanyDet();
                // An existing record is signalled by isNew false plus the row itself. ShowDialog
                // does not return until the detail window closes.
                det.isNew = false;
                det.dr = dr;
                det.ShowDialog();
            }
        }
        public void removeItem() {
            // With no selected row, the user gets the no-item message instead of a confirmation
            // prompt.
            if (UtilsMisc.getSelectedRow(dgrData) != null) {
                winMsgYesNo yesNo = new winMsgYesNo();
                yesNo.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                yesNo.ShowDialog();
                // m_yes is read after ShowDialog returns, so it reflects the user's choice in the
                // closed dialog.
                if (yesNo.m_yes) {
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                    Dictionary<string, object> dati = new Dictionary<string, object>();
                    // The delete routine receives the company id from the row and the id of the
                    // logged-in user.
                    dati.Add("cmp_id", dr["cmp_id"]);
                    dati.Add("trcoper_user", Utils.user.Id);

                    bool result = Utils.deleteCompany(dati);
                    // A failed delete leaves the grid unchanged.
                    if (result) {
                        updateData();
                    }

                }

            }
            else {
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
            }
        }
        public void addItem() {
            adminCompanyDet det = new adminCompanyDet();
            // No row is handed over for a new company, only isNew true.
            det.isNew = true;
            det.ShowDialog();
        }
        public void updateData() {
            dgrData.DataSource = null;
            // getCompanies is called for its effect on the shared Utils.companies table. It must
            // run before the next line reads that table, or the grid would bind to the previous
            // contents.
            Utils.getCompanies();
            dgrData.DataSource = Utils.companies.DefaultView;
        }
        #endregion

        #region Set functions
        private void setFields() {
            // The id stays available for edit and delete but is not displayed.
            UtilsMisc.hideColumns(dgrData, "cmp_id");
            // Each setLabel call pairs a column name with a caption from the phrase table, some by
            // numeric index and some by enum value.
            UtilsMisc.setLabel(dgrData, "cmp_name", Utils.phrases[3]);
            UtilsMisc.setLabel(dgrData, "cmp_address", Utils.phrases[4]);
            UtilsMisc.setLabel(dgrData, "cmp_city", Utils.phrases[(long)Utils.Phr.CITY]);
            UtilsMisc.setLabel(dgrData, "cmp_cap", Utils.phrases[6]);
            UtilsMisc.setLabel(dgrData, "cmp_vat", Utils.phrases[(long)Utils.Phr.VATNUMBER]);
            UtilsMisc.setLabel(dgrData, "cmp_phone", Utils.phrases[(long)Utils.Phr.PHONE]);
            UtilsMisc.setLabel(dgrData, "cmp_email", Utils.phrases[(long)Utils.Phr.EMAIL]);
            UtilsMisc.setLabel(dgrData, "cmp_fax", Utils.phrases[10]);
            // Forces a layout pass so the renamed and hidden columns show immediately.
            dgrData.UpdateLayout();
        }
        #endregion

        #region Layout functions
        /// <summary>
        /// The layout and export actions each pass this control's grid to the shared helper of the
        /// same name.
        /// </summary>
        public void setFlatTable() {
            UtilsMisc.setFlatTable(dgrData);
        }
        public void setFreeGroup() {
            UtilsMisc.setFreeGroup(dgrData);
        }
        public void exportExcel() {
            UtilsMisc.exportExcel(dgrData);
        }
        public void setFitMode() {
            UtilsMisc.setFitMode(dgrData);
        }
        #endregion
        
        private void usr_BorderDetails1_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

    }
}
