/*
 * Shows the expense category list in a grid and lets the user edit, add or delete entries. The
 * Loaded handler runs the one-time setup only when the session has no pane recorded under this
 * control's key, and that setup then records the key so later loads skip it. Edit and add open a
 * detail window as a modal dialog. Delete asks for confirmation, sends the row id and current user
 * id to the delete routine, and reloads the grid when the routine reports success.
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

    public partial class adminAnagCharge : System.Windows.Controls.UserControl {
        
        public adminAnagCharge() {
            InitializeComponent();
        }
        
        #region Init Data
        void admin_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            // The key is the pane name joined with the shared separator. initData must mark the
            // same string as loaded, or setup would rerun on every load.
            if (!UtilsSession.existPaneLoaded("cpAnCharge" + UtilsMisc.m_separator)) {
                initData();
            }
        }

        private void initData() {
            lblTitle.Content = "Categorie spesa";
            updateData();
            // The handler is attached inside the guarded setup, so a reload of the control does
            // not add it a second time.
            this.dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);
            setFields();
            UtilsSession.setCpLoaded("cpAnCharge" + UtilsMisc.m_separator, true);
        }
        #endregion
        
        private void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            editItem();
        }
        
        #region Basic methods
        public void editItem() {

            // Returns null when no row is selected, so a double-click or an edit request with no
            // selection does nothing.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            if (dr != null) {
                adminAnagChargeDet det = new adminAnagChargeDet();
                // isNew false together with the row tells the detail window it is editing an
                // existing record. ShowDialog blocks until the window closes.
                det.isNew = false;
                det.dr = dr;
                det.ShowDialog();
            }
        }
        public void removeItem() {
            if (UtilsMisc.getSelectedRow(dgrData) != null) {
                winMsgYesNo yesNo = new winMsgYesNo();
                yesNo.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                yesNo.ShowDialog();
                // The selection is read again after the dialog closes rather than reused from the
                // check above.
                if (yesNo.m_yes) {
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                    Dictionary<string, object> dati = new Dictionary<string, object>();
                    // The delete payload holds the category id from the selected row plus the
                    // current user's id.
                    dati.Add("chreason_id", dr["chreason_id"]);
                    dati.Add("trcoper_user", Utils.user.Id);

                    bool result = Utils.deletChargeReason(dati);
                    // When the delete reports failure, the grid keeps showing its current rows.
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
            adminAnagChargeDet det = new adminAnagChargeDet();
            // A new entry gets only the isNew flag and no row.
            det.isNew = true;
            det.ShowDialog();
        }
        public void updateData() {
            // The source is cleared first, so the grid drops the old view before it binds the
            // freshly fetched table.
            dgrData.DataSource = null;
            dgrData.DataSource = Utils.getChargeReason().DefaultView;
        }
        #endregion

        #region Set functions
        private void setFields() {
            // The id column stays in the data for editing and deletion but is hidden from view.
            UtilsMisc.hideColumns(dgrData, "chreason_id");
            UtilsMisc.setLabel(dgrData, "chreason_name", "Nome");
            // Forces a layout pass so the hidden column and new label show at once.
            dgrData.UpdateLayout();
        }
        #endregion

        #region Layout functions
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
