/*
 * Shows the vehicle rows returned by Utils.getAuto in the grid dgrData, and gives its host public
 * actions to add, edit, delete, export and change the grid layout. The first Loaded event of a
 * session runs initData, which binds the data, wires double-click to editing, relabels the columns
 * and then records the pane as loaded. Add and edit open adminAnagAutoDet as a modal dialog,
 * passing it the selected DataRow when editing. Delete asks for confirmation, calls
 * Utils.deletAuto with the row key and the current user id, and reloads the grid only on success.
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
    public partial class adminAnagAuto : UserControl
    {
        public adminAnagAuto()
        {
            this.InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag is written at the end of initData under the same key. A later Loaded event
            // then skips setup, so the double-click handler is not attached a second time.
            if (UtilsSession.existPaneLoaded("cpAnAuto" + UtilsMisc.m_separator) == false)  
                initData();
        }

        private void initData()
        {
          
            this.lblTitle.Content = "Parco mezzi";
            
            updateData();

            dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);

            setFields();

            // This is set only after binding, the event hookup and the column setup have all run.
            UtilsSession.setCpLoaded("cpAnAuto" + UtilsMisc.m_separator, true);
        }

        private void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.editItem();
        }

        public void editItem()
        {
            // This yields null when no data row is selected, so a double-click on an empty area
            // does nothing.
            DataRow dr1 = UtilsMisc.getSelectedRow(dgrData);

            if (dr1 != null)
            {
                //--apertura finestra di editing           
                adminAnagAutoDet det = new adminAnagAutoDet();
                det.isNew = false;
                det.dr = dr1;
                // The dialog blocks until it is closed, and this method does not reload the grid
                // afterwards.
                det.ShowDialog();
            }
        }

        public void removeItem()
        {
            // The active record is checked before asking for confirmation. The row is read again
            // afterwards and can still be null, in which case nothing is deleted.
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
                    lxParams.Add("auto_id", dr1["auto_id"]);
                    lxParams.Add("trcoper_user", Utils.user.Id);
                    // On a failed delete the grid keeps showing the old rows.
                    if (Utils.deletAuto(lxParams))
                        updateData();
                }
            }
            else
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
        }

        public void addItem()
        {
            adminAnagAutoDet det = new adminAnagAutoDet();
            det.isNew = true;
            det.ShowDialog();
        }

        public void updateData()
        {
            // Clearing the source first makes the grid drop its records before it binds to the
            // freshly loaded view.
            dgrData.DataSource = null;
            dgrData.DataSource = Utils.getAuto().DefaultView;
        }

        private void setFields()
        {
            // auto_id is hidden but stays in each row, because removeItem reads it as the delete
            // key.
            UtilsMisc.hideColumns(dgrData, "auto_id");
            UtilsMisc.setLabel(dgrData, "auto_name", "Nome");
            UtilsMisc.setLabel(dgrData, "auto_notes", "Note");
            UtilsMisc.setLabel(dgrData, "auto_is_active", "Attiva?");
            UtilsMisc.setLabel(dgrData, "auto_iscompany", "Auto aziendale?");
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
            // Marking Unloaded as handled leaves the session loaded flag untouched.
            e.Handled = true;
        }
    }
}
