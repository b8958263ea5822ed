/*
 * Lists the user groups from Utils.getGroups in a grid and opens adminAnagGroupDet as a modal
 * dialog to add a group, or to edit the selected row on double-click or editItem. removeItem asks
 * for confirmation, passes the group id to Utils.deleteGroup and reloads the grid only when that
 * call succeeds. The public methods forward the grid commands to UtilsMisc.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    /// Screen listing the user groups in a grid, with add, edit, delete and Excel export.
    /// </summary>
    public partial class adminAnagGroup : UserControl
    {
        public adminAnagGroup()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag is keyed by the pane name with an empty id. createContentPane clears its
            // pane's flag when it builds a new pane, so a reopened screen runs initData again,
            // while a repeated Loaded on the same pane does not.
            if (!UtilsSession.existPaneLoaded("cpGroup" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        private void initData()
        {
            lblTitle.Content = "Gestione Gruppi";
            updateData();
            // initData runs only while the flag is unset, so this handler is attached once per
            // screen.
            this.dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);
            // The grid needs a bound source before FieldLayouts[0] exists, which setLabel and
            // hideColumns index.
            this.setFields();
            UtilsSession.setCpLoaded("cpGroup" + UtilsMisc.m_separator, true);
        }

        private void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.editItem();
        }

        public void editItem()
        {
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);

            if (dr != null)
            {
                adminAnagGroupDet det = new adminAnagGroupDet();
                det.isNew = false;
                det.dr = dr;
                det.ShowDialog();
            }
        }

        public void removeItem()
        {
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                winMsgYesNo w = new winMsgYesNo();
                w.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                w.ShowDialog();

                if (w.m_yes)
                {
                    // The row is read again after the modal dialog closes.
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);

                    Dictionary<string, object> data = new Dictionary<string, object>();
                    data.Add("group_id", dr["group_id"]);
                    // The id of the user who deletes the group goes along with the group id.
                    data.Add("trcoper_user", Utils.user.Id);
                    if (Utils.deleteGroup(data))
                    {
                        this.updateData();
                    }
                }
            }
            else
            {
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
            }
        }

        public void addItem()
        {
            adminAnagGroupDet det = new adminAnagGroupDet();
            det.isNew = true;
            det.ShowDialog();
        }

        public void updateData()
        {
            // The source is cleared first so the grid binds again to the newly fetched table.
            dgrData.DataSource = null;
            dgrData.DataSource = Utils.getGroups().DefaultView;
        }

        private void setFields()
        {
            UtilsMisc.hideColumns(dgrData, "group_id");
            UtilsMisc.setLabel(dgrData, "group_name", "Nome gruppo");
            this.dgrData.UpdateLayout();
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

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }
    }
}
