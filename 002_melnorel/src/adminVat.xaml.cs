/*
 * Shows the VAT rates in a grid inside the main content pane, with the shared UtilsMisc grid
 * actions: flat or grouped view, fit mode and Excel export. initData runs only while the key
 * "cpVat" plus the separator is not yet registered in UtilsSession, so the title, data,
 * double-click handler and column setup happen once per pane. Editing and adding open adminVatDet
 * modally. Deleting asks for confirmation, calls Utils.deleteVat and reloads the grid on success.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    /// Screen listing the VAT rates in a grid, with add, edit, delete and Excel export.
    /// </summary>
    public partial class adminVat : UserControl
    {
        public adminVat()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            if (!UtilsSession.existPaneLoaded("cpVat" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        private void initData()
        {
            lblTitle.Content = Utils.phrases[321];
            updateData();
            // The handler is attached only here, inside the once-only initData, so a repeated
            // Loaded does not add a second one.
            this.dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);
            this.setFields();
            UtilsSession.setCpLoaded("cpVat" + UtilsMisc.m_separator, true);
        }

        private void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.editItem();
        }

        public void editItem()
        {
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);

            // A double click with no row selected opens nothing.
            if (dr != null)
            {
                adminVatDet det = new adminVatDet();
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
                    // The row is read again after the confirmation dialog closes, taking whatever
                    // row is still selected in the grid.
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);

                    Dictionary<string, object> data = new Dictionary<string, object>();
                    // Only vat_id and the current user id are sent for the delete.
                    data.Add("vat_id", dr["vat_id"]);
                    data.Add("trcoper_user", Utils.user.Id);
                    if (Utils.deleteVat(data))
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
            adminVatDet det = new adminVatDet();
            det.isNew = true;
            det.ShowDialog();
        }

        public void updateData()
        {
            // Clearing the source before Utils.getVat refreshes Utils.vat makes the grid bind
            // again to the reloaded table.
            dgrData.DataSource = null;
            Utils.getVat();
            dgrData.DataSource = Utils.vat.DefaultView;
        }

        private void setFields()
        {
            // vat_id stays in each row for editing and deleting but is not shown.
            UtilsMisc.hideColumns(dgrData, "vat_id");
            // Labels are looked up in Utils.phrases, so the headers follow the loaded phrase
            // table.
            UtilsMisc.setLabel(dgrData, "vat_value", Utils.phrases[(long)Utils.Phr.VALUE]);
            UtilsMisc.setLabel(dgrData, "vat_description", Utils.phrases[(long)Utils.Phr.DESCRIPTION]);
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
