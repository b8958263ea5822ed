/*
 * Shows the payment-term list, where each row has a number of days and a description, in a grid
 * with add, edit and delete. Initialization runs once per session pane key, following the same
 * Loaded-then-flag pattern used by the other admin panes. Editing and adding open adminPayDueDet
 * as a modal window. Deleting asks for confirmation, calls Utils.deletePayDue and reloads. The
 * data lives in the shared Utils.paydue table, which Utils.getPayDue refreshes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;


namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminPayDue.xaml
    /// </summary>
    public partial class adminPayDue : UserControl
    {
        public adminPayDue()
        {
            this.InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // The session key makes a later Loaded event skip initData, so the double-click
            // handler is attached only once.
            if (!UtilsSession.existPaneLoaded("cpAnPayDue" + UtilsMisc.m_separator))
            {
                initData();
            }

        }

        private void initData()
        {

            this.lblTitle.Content = "Scadenze pagamento";

            updateData();

            this.dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);
            setFields();
            UtilsSession.setCpLoaded("cpAnPayDue" + UtilsMisc.m_separator, true);
        }

        void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.editItem();
        }

        public void editItem()
        {

            System.Data.DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            if (dr != null)
            {
                adminPayDueDet det = new adminPayDueDet();
                det.isNew = false;
                det.dr = dr;
                det.ShowDialog();
            }
        }

        public void removeItem()
        {
            // Any selected row can be deleted. There is no owner check here.
            if (UtilsMisc.getSelectedRow(this.dgrData) != null)
            {
                winMsgYesNo w = new winMsgYesNo();
                w.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                w.ShowDialog();
                if (w.m_yes)
                {
                    // The row is read again after the dialog closes, and its paydue_id identifies
                    // what to delete.
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("paydue_id", dr["paydue_id"]);
                    param.Add("trcoper_user", Utils.user.Id);
                    if (Utils.deletePayDue(param))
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

        public void addItem()
        {
            adminPayDueDet det = new adminPayDueDet();
            det.isNew = true;
            det.ShowDialog();
        }

        public void updateData()
        {
            // The grid is unbound first. Utils.getPayDue must then run before Utils.paydue is
            // read, because it fills that shared table and returns nothing used here.
            this.dgrData.DataSource = null;
            Utils.getPayDue();
            this.dgrData.DataSource = Utils.paydue.DefaultView;
        }


        private void setFields()
        {
            UtilsMisc.hideColumns(dgrData, "paydue_id");

            UtilsMisc.setLabel(dgrData, "paydue_days", "Numero giorni");
            UtilsMisc.setLabel(dgrData, "paydue_description", Utils.phrases[(long)Utils.Phr.DESCRIPTION]);

            // The day count is shown with the N2 number format.
            UtilsMisc.setFieldType(dgrData, "paydue_days", "N2");
           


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

            e.Handled = true;

        }
    }
}
