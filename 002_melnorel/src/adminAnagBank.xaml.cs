/*
 * User control that lists bank records in a grid and lets the user add, edit or delete them
 * through dialogs. On load it runs its setup once per session key, binding the grid to Utils.bank,
 * hooking double-click to editing and relabelling the columns. Deletion goes through
 * Utils.deleteBank and reloads the grid only when that call reports success. Its public methods
 * also expose grid layout and export actions to callers outside the control.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Infragistics.Windows.DataPresenter;
using System.Data;
using Telerik.Windows.Controls.GridView;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminAnagBank.xaml
    /// </summary>
    public partial class adminAnagBank : System.Windows.Controls.UserControl
    {
        public adminAnagBank()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // initData ends by recording this same key with setCpLoaded, so later Loaded events
            // skip setup and the double-click handler is not attached a second time.
            if (!UtilsSession.existPaneLoaded("cpAnagBankAccount" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        private void initData()
        {
            lblTitle.Content = Utils.phrases[437];
            updateData();
            // The handler is attached here rather than in the constructor, so it falls under the
            // same run-once guard.
            dgrData.MouseDoubleClick +=new MouseButtonEventHandler(dgrData_MouseDoubleClick);
            setFields();
            UtilsSession.setCpLoaded("cpAnagBankAccount" + UtilsMisc.m_separator, true);
        }

        void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            editItem();
        }

        public void editItem()
        {
            // With no selected row, nothing opens and no message is shown, unlike removeItem.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            if (dr != null)
            {
                adminAnagBankDet adminAnagBankDet = new adminAnagBankDet();
                adminAnagBankDet.isNew = false;
                // The detail dialog receives the selected DataRow itself, with isNew false marking
                // it as an edit.
                adminAnagBankDet.dr = dr;
                adminAnagBankDet.ShowDialog();
            }
        }

        public void removeItem()
        {
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                winMsgYesNo yesno = new winMsgYesNo();
                yesno.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                yesno.ShowDialog();
                if (yesno.m_yes)
                {
                    // The row is read again after the confirmation dialog closes, and only its
                    // bank_id plus the current user's Id are sent to Utils.deleteBank.
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("bank_id", dr["bank_id"]);
                    dic.Add("trcoper_user", Utils.user.Id);
                    // If deleteBank returns false, the grid is left as it was.
                    if (Utils.deleteBank(dic))
                        updateData();
                }
            }
            else
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
        }

        public void addItem()
        {
            {
                adminAnagBankDet adminAnagBankDet = new adminAnagBankDet();
                adminAnagBankDet.isNew = true;
                // No row is passed, and isNew true marks the dialog as a new entry.
                adminAnagBankDet.ShowDialog();
            }
        }

        public void updateData()
        {
            // The grid is unbound before Utils.getBank runs and then rebound to the DefaultView of
            // Utils.bank, so it shows that table as it stands after the call.
            dgrData.DataSource = null;
            Utils.getBank();
            dgrData.DataSource = Utils.bank.DefaultView;
        }

        private void setFields()
        {
            // Called after updateData in initData, so the grid is already bound when these columns
            // are hidden and relabelled.
            UtilsMisc.hideColumns(dgrData, "bank_id");
            UtilsMisc.hideColumns(dgrData, "bank_company");
            UtilsMisc.setLabel(dgrData, "bank_name", Utils.phrases[438]);
            UtilsMisc.setLabel(dgrData, "bank_code_nation", Utils.phrases[439]);
            UtilsMisc.setLabel(dgrData, "bank_code_control", Utils.phrases[440]);
            UtilsMisc.setLabel(dgrData, "bank_code_cin", Utils.phrases[441]);
            UtilsMisc.setLabel(dgrData, "bank_code_abi", Utils.phrases[442]);
            UtilsMisc.setLabel(dgrData, "bank_code_cab", Utils.phrases[443]);
            UtilsMisc.setLabel(dgrData, "bank_code_number", Utils.phrases[444]);
            UtilsMisc.setLabel(dgrData, "bank_company_dummy", Utils.phrases[42]);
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

        private void usr_BorderDetails1_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            // Marking the routed Unloaded event handled stops it from reaching handlers further up
            // the tree that do not ask for handled events.
            e.Handled = true;
        }

    }
}
