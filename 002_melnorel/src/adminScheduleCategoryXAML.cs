using Infragistics.Windows.DataPresenter;
using Microsoft.Reporting.WinForms;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminScheduleCategory.xaml
    /// </summary>
    public partial class adminScheduleCategory : UserControl
    {
        public adminScheduleCategory()
        {
            InitializeComponent();
        }

        #region EVENTS

        /// <summary>
        /// loading frame
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // check if there is an istance already saved
            if (!UtilsSession.existPaneLoaded("cpScheduleCategory" + UtilsMisc.m_separator))
                this.initData();
        }

        /// <summary>
        /// initializing data
        /// </summary>
        private void initData()
        {
            // initializing data
            lblTitle.Content = Utils.phrases[152];
            // Grid data is loaded before hiding columns and setting labels, because setFields
            // works on the fields of the bound source.
            updateData();

            // Attached only here, and initData runs once per session pane, so the handler is not
            // added twice.
            dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);

            setFields();
            // saving as loaded pane
            UtilsSession.setCpLoaded("cpScheduleCategory" + UtilsMisc.m_separator, true);
        }

        /// <summary>
        /// double click on grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            editItem();
        }
        #endregion

        #region METHODS

        #region CRUD

        /// <summary>
        /// edit item
        /// </summary>
        public void editItem()
        {
            // check if there is a record selected
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);

            // Nothing happens when no row is selected; removeItem shows a message in that case.
            if (dr != null)
            {
                adminScheduleCategoryDet win = new adminScheduleCategoryDet();
                win.isNew = false;
                win.dr = dr;
                // The dialog is modal; the grid is refreshed from the dialog's Closing handler,
                // not here.
                win.ShowDialog();
            }
        }

        /// <summary>
        /// remove item
        /// </summary>
        public void removeItem()
        {
            // Checks the grid's active record; the row that is deleted is read from the selection
            // after confirmation.
            if (this.dgrData.ActiveRecord != null)
            {
                winMsgYesNo winMsg = new winMsgYesNo();
                winMsg.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                winMsg.ShowDialog();

                if (winMsg.m_yes)
                {
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                    if (dr == null)
                    {
                        UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
                        return;
                    }

                    // set data for store procedure
                    Dictionary<string, object> delData = new Dictionary<string, object>();
                    // Only the key and the operating user are passed; the data layer deletes by
                    // agtype_id.
                    delData.Add("agtype_id", dr["agtype_id"]);
                    delData.Add("trcoper_user", Utils.user.Id);

                    if (Utils.deleteScheduleCategory(delData))
                    {
                        // The grid is reloaded only when the delete succeeds, so a failed delete
                        // leaves the displayed rows unchanged.
                        this.updateData();
                    }
                }
            }
            else
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
        }
        /// <summary>
        /// add new item
        /// </summary>
        public void addItem()
        {
            adminScheduleCategoryDet win = new adminScheduleCategoryDet();
            win.isNew = true;
            // No row is passed for a new item; the dialog must not read dr when isNew is true.
            win.ShowDialog();
        }

        /// <summary>
        /// update data
        /// </summary>
        public void updateData()
        {
            // set to null grid
            dgrData.DataSource = null;
            // Refreshes the shared Utils.scheduleCategory table, which is then bound through its
            // default view.
            Utils.getScheduleCategory();        // getting data

            // Clearing DataSource first and then assigning the view again makes the grid rebind
            // even though the table object may be the same.
            dgrData.DataSource = Utils.scheduleCategory.DefaultView;

        }

        /// <summary>
        /// set fields
        /// </summary>
        private void setFields()
        {
            // Id and color columns are kept in the data, since editItem and removeItem read
            // agtype_id from the row, but are hidden from the user.
            UtilsMisc.hideColumns(dgrData, "agtype_id");
            UtilsMisc.hideColumns(dgrData, "agtype_color");

            UtilsMisc.setLabel(dgrData, "agtype_name", Utils.phrases[153]);

            dgrData.UpdateLayout();
        }

        #endregion

        #region DATAGRID

        /// <summary>
        /// set flat table
        /// </summary>
        public void setFlatTable()
        {
            UtilsMisc.setFlatTable(dgrData);
        }

        /// <summary>
        /// set free group
        /// </summary>
        public void setFreeGroup()
        {
            UtilsMisc.setFreeGroup(dgrData);
        }

        /// <summary>
        /// expport to excell
        /// </summary>
        public void exportExcel()
        {
            UtilsMisc.exportExcel(dgrData);
        }

        /// <summary>
        /// set fit of header
        /// </summary>
        public void setFitMode()
        {
            UtilsMisc.setFitMode(dgrData);
        }

        #endregion

        #endregion


        private void usr_BorderDetails1_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            // Marks the Unloaded event as handled so it does not route further.
            e.Handled = true;
        }
    }
}
