/*
 * Shows the user roles in a grid inside the main content pane, with add, edit, delete, reload,
 * grouping, fit mode and Excel export. The Loaded handler initialises the pane only while its key
 * is not yet registered in UtilsSession. Editing and adding open adminRolesDet as a modal dialog.
 * Deleting asks for confirmation, calls Utils.deleteRole and reloads the grid on success.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    /// Screen listing the user roles in a grid, with add, edit, delete and Excel export.
    /// </summary>
    public partial class adminRoles : UserControl
    {
        public adminRoles()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // Without this check, every new Loaded would attach another double-click handler, and
            // one double click would open the dialog several times.
            if (!UtilsSession.existPaneLoaded("cpRoles" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        private void initData()
        {
            lblTitle.Content = Utils.phrases[25];
            updateData();
            this.dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);
            this.setFields();
            // Registering the key after setup keeps initData from running again for this pane.
            UtilsSession.setCpLoaded("cpRoles" + UtilsMisc.m_separator, true);
        }

        private void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.editItem();
        }

        public void editItem()
        {
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);

            // A double click with no row selected does nothing.
            if (dr != null)
            {
                adminRolesDet det = new adminRolesDet();
                det.isNew = false;
                det.dr = dr;
                det.ShowDialog();
            }
        }

        public void removeItem()
        {
            // When nothing is selected, a message is shown instead of the confirmation.
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                winMsgYesNo w = new winMsgYesNo();
                w.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                w.ShowDialog();

                if (w.m_yes)
                {
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);

                    Dictionary<string, object> data = new Dictionary<string, object>();
                    // The delete sends only the role id and the current user id.
                    data.Add("role_id", dr["role_id"]);
                    data.Add("trcoper_user", Utils.user.Id);
                    if (Utils.deleteRole(data))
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
            adminRolesDet det = new adminRolesDet();
            det.isNew = true;
            det.ShowDialog();
        }

        public void updateData()
        {
            // The data source is cleared before Utils.getRoles refreshes Utils.role, so the grid
            // binds anew to the reloaded table.
            dgrData.DataSource = null;
            Utils.getRoles();
            dgrData.DataSource = Utils.role.DefaultView;
        }

        private void setFields()
        {
            // role_id stays in each row for editing and deleting but is hidden from view.
            UtilsMisc.hideColumns(dgrData, "role_id");
            UtilsMisc.setLabel(dgrData, "role_name", Utils.phrases[353]);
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
