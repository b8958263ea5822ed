/*
 * Lists payment modes in the grid dgrData and gives its host public actions to add, edit, delete,
 * export and re-layout them. On the first Loaded event of a session, initData sets the title from
 * phrase table entry 446, binds the data, hooks double-click to editing, relabels the columns and
 * marks the pane key as loaded. Editing and adding open adminAnagPayModeDet modally. Deleting asks
 * for confirmation, sends paymode_id and the current user id to Utils.deletePayMode, and reloads
 * the grid only when that call returns true.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using Microsoft.SqlServer.Server;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace melnorel
{
    public partial class adminAnagPayMode : UserControl
    {
        public adminAnagPayMode()
        {
            this.InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // initData sets this flag only at its end. A repeated Loaded event therefore does not
            // attach the double-click handler again.
            if (UtilsSession.existPaneLoaded("cpAnagPayMode" + UtilsMisc.m_separator) == false)  
                initData();
        }

        private void initData()
        {
          
            this.lblTitle.Content = Utils.phrases[446];
            
            updateData();

            dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);

            setFields();

            UtilsSession.setCpLoaded("cpAnagPayMode" + UtilsMisc.m_separator, true);
        }

        private void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.editItem();
        }

        public void editItem()
        {
            // This is null when nothing is selected, and then the double-click is ignored.
            DataRow dr1 = UtilsMisc.getSelectedRow(dgrData);

            if (dr1 != null)
            {
                //--apertura finestra di editing           
                adminAnagPayModeDet det = new adminAnagPayModeDet();
                det.isNew = false;
                det.dr = dr1;
                // The grid is not reloaded here after the dialog closes.
                det.ShowDialog();
            }
        }

        public void removeItem()
        {
            // The active record is checked before the confirmation. The row is fetched again
            // afterwards and can be null, which ends the method without deleting.
            if (dgrData.ActiveRecord != null)
            {
                //--finestra di conferma
                winMsgYesNo lWin = new winMsgYesNo();
                lWin.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                lWin.ShowDialog();

                if (lWin.m_yes)
                {
                    DataRow dr1 = UtilsMisc.getSelectedRow(dgrData);
                    if (dr1 == null)
                        return;
                    Dictionary<string, object> lxParams = new Dictionary<string, object>();
                    lxParams.Add("paymode_id", dr1["paymode_id"]);
                    lxParams.Add("trcoper_user", Utils.user.Id);
                    // When the delete reports failure, the grid keeps its current rows.
                    if (Utils.deletePayMode(lxParams))
                        updateData();
                }
            }
            else
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
        }

        public void addItem()
        {
            adminAnagPayModeDet det = new adminAnagPayModeDet();
            det.isNew = true;
            det.ShowDialog();
        }

        public void updateData()
        {
            dgrData.DataSource = null;
            // This call fills the shared Utils.paymode table rather than returning one, so it must
            // run before the next line reads that table.
            Utils.getPayMode();
            dgrData.DataSource = Utils.paymode.DefaultView;
        }

        private void setFields()
        {
            // paymode_id is only hidden. It stays in each row because removeItem reads it as the
            // key to delete.
            UtilsMisc.hideColumns(dgrData, "paymode_id");
            // The name column reuses the phrase entry that initData shows as the title.
            UtilsMisc.setLabel(dgrData, "paymode_name", Utils.phrases[446]);
            UtilsMisc.setLabel(dgrData, "paymode_desc", "Descrizione");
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
            // Nothing else runs on unload, so the session loaded flag stays set.
            e.Handled = true;
        }
    }
}
