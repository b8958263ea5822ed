/*
 * A user-administration panel that fills a grid from the user table, hides internal columns and
 * opens dialogs to add, edit or delete users. Setup runs from the Loaded event and is skipped when
 * a session flag keyed by "cpUsers" plus a separator is already set. Setup binds the data, hooks
 * double-click to editing, configures columns and then sets that flag. Deleting reloads the grid
 * when the delete call reports success, while adding and editing only show the detail dialog.
 * Layout and export actions hand the grid to shared helpers.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;

namespace melnorel
{
    public partial class adminUsers : UserControl
    {

        public adminUsers()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {

            if (!UtilsSession.existPaneLoaded("cpUsers" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        private void initData()
        {
            lblTitle.Content = Utils.phrases[24];
            updateData();
            // Attaching the handler inside the flag-guarded setup stops repeated Loaded events
            // from stacking handlers, which would open the editor more than once per double-click.
            this.dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);
            this.setFields();
            UtilsSession.setCpLoaded("cpUsers" + UtilsMisc.m_separator, true);
        }

        private void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.editItem();
        }      

        public void viewUsersLock()
        {
            winUsersLock w1 = new winUsersLock();
            w1.ShowDialog();
        }

        public void editItem()
        {
            
            // A null result means nothing is selected, so editing then does nothing and shows no
            // message.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            

            if (dr != null)
            {
                adminUsersDet det = new adminUsersDet();
                det.isNew = false;
                // The dialog gets the grid's own row rather than a copy of its values.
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
                     // The selection is read again after the modal confirmation closes.
                     DataRow dr = UtilsMisc.getSelectedRow(dgrData);

                    Dictionary<string, object> data = new Dictionary<string, object>();
                    // The key comes from the hidden usr_id column, which stays in the row even
                    // though setFields hides it.
                    data.Add("usr_id", dr["usr_id"]);
                    // The current user's id is sent with the key.
                    data.Add("trcoper_user", Utils.user.Id);
                    if (Utils.deleteUser(data))
                    {
                        this.updateData();
                    }
                }
            }
            else {
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
            }
        }

        public void addItem()
        {
            adminUsersDet det = new adminUsersDet();
            det.isNew = true;
            det.ShowDialog();
        }

         public void updateData()
        {
            // Detaching the grid first means it is not bound while getUsers refills Utils.users.
            dgrData.DataSource = null;
            Utils.getUsers();
            dgrData.DataSource = Utils.users.DefaultView;
        }


         private void setFields()
         {
              // Hiding only affects display, so editItem and removeItem can still read these
              // fields from the row.
              UtilsMisc.hideColumns(dgrData, "usr_id");
              UtilsMisc.hideColumns(dgrData, "usr_pwdclear");
              UtilsMisc.hideColumns(dgrData, "usr_role");
              UtilsMisc.hideColumns(dgrData, "usr_pwd");
              UtilsMisc.hideColumns(dgrData, "usr_title");
              UtilsMisc.hideColumns(dgrData, "usr_associate");
              UtilsMisc.hideColumns(dgrData, "usr_abbreviation");     
              
              UtilsMisc.setLabel(dgrData, "usr_name", Utils.phrases[(long)Utils.Phr.NAME]);
              UtilsMisc.setLabel(dgrData, "usr_email", "E-mail");
              UtilsMisc.setLabel(dgrData, "usr_surname", Utils.phrases[(long)Utils.Phr.SURNAME]);
              UtilsMisc.setLabel(dgrData, "usr_username", Utils.phrases[317]);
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

        private void usr_BorderDetails1_Loaded(object sender, RoutedEventArgs e)
        {


        }

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            // Marks the routed Unloaded event as handled so it stops routing past this control.
            e.Handled = true;


        }

    }
}
