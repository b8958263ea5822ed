/*
 * WPF user control that lists car kilometre records for jobs ("Km auto commessa") within a date
 * range, defaulting to 1 January of the current year through today. On the first Loaded event that
 * finds no session flag for this pane, initData sets the dates, fills the grid through updateData,
 * attaches double-click editing, configures the columns and then records the flag in UtilsSession.
 * Adding and editing open adminJobAutoDet as a modal dialog. Deleting asks for confirmation, calls
 * Utils.deleteJobAuto and reloads the grid on success. The public layout and export methods hand
 * the grid to UtilsMisc helpers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using Microsoft.Win32;
using Telerik.Windows;

namespace melnorel
{
    /// <summary>
    /// Logica di interazione per adminJobAuto.xaml
    /// </summary>
    public partial class adminJobAuto : UserControl
    {
        #region init

        public adminJobAuto()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // The key built here matches the one initData sets as its last step, so later Loaded
            // events skip initialisation and the double-click handler is not attached a second
            // time.
            if (!UtilsSession.existPaneLoaded("cpJobAuto" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        private void initData()
        {
            // For example, opened on 15 March, the range runs from 1 January to 15 March of the
            // same year.
            timefrom.SelectedDate = new DateTime(DateTime.Now.Year, 1, 1);
            timeto.SelectedDate = DateTime.Today;
            lblTitle.Content = "Km auto commessa";

            // updateData reads timefrom and timeto, so the dates must be set before this call.
            updateData();

            this.dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);

            // setFields addresses columns by the field names of the loaded table, so it runs after
            // the grid has been filled.
            setFields();

            UtilsSession.setCpLoaded("cpJobAuto" + UtilsMisc.m_separator, true);
        }

        #endregion

        #region events

        private void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            editItem();
        }

        #endregion

        #region actions
        public void editItem()
        {
            // A null result means no row is selected, so a double-click with no selection does
            // nothing.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);

            if (dr != null)
            {
                adminJobAutoDet obj = new adminJobAutoDet();
                obj.isNew = false;
                // The detail window receives the grid's own DataRow, not a separate query result.
                obj.dr = dr;
                obj.ShowDialog();
            }
        }

        public void removeItem()
        {

            // The confirmation dialog is shown only when a row is selected; otherwise the user
            // gets the no-item message.
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                winMsgYesNo winremove = new winMsgYesNo();
                winremove.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                winremove.ShowDialog();

                if (winremove.m_yes)
                {
                    // The selected row is read again after the dialog closes, and its id is what
                    // gets deleted.
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);

                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("autoch_id", dr["autoch_id"]);
                    // The current user's id is sent with the record id under trcoper_user.
                    dic.Add("trcoper_user", Utils.user.Id);

                    // The grid is reloaded only when deleteJobAuto returns true; on false it stays
                    // unchanged.
                    if (Utils.deleteJobAuto(dic))
                    {
                        updateData();
                    }
                }
            }
            else
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
        }

        public void addItem()
        {
            adminJobAutoDet obj = new adminJobAutoDet();
            obj.isNew = true;
            obj.ShowDialog();
        }

        #endregion

        #region update
        /// <summary>
        /// Reloads the grid for the current user and the chosen dates; autoch_job is passed as an
        /// explicit null entry.
        /// </summary>
        public void updateData()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["user_id"] = Utils.user.Id;
            dic["is_associate"] = true;
            dic["date_from"] = timefrom.SelectedDate;
            dic["date_to"] = timeto.SelectedDate;
            dic["autoch_job"] = null;

            // Clearing the source first makes the grid drop the old view before the new one is
            // bound.
            dgrData.DataSource = null;
            dgrData.DataSource = Utils.getJobAuto(dic).DefaultView;
        }
        #endregion

        #region setfields
        private void setFields()
        {



            //jobauto
            UtilsMisc.hideColumns(dgrData, "autoch_id");
            UtilsMisc.hideColumns(dgrData, "autoch_auto");
            UtilsMisc.hideColumns(dgrData, "autoch_user");
            UtilsMisc.hideColumns(dgrData, "autoch_job");

            UtilsMisc.setLabel(dgrData, "autoch_auto_dummy", "Auto");
            UtilsMisc.setLabel(dgrData, "autoch_user_dummy", "Utente");
            UtilsMisc.setLabel(dgrData, "autoch_job_dummy", "Commessa");
            UtilsMisc.setLabel(dgrData, "autoch_kmstart", "Km iniziali");
            UtilsMisc.setLabel(dgrData, "autoch_destination", "Destinazione");
            UtilsMisc.setLabel(dgrData, "autoch_dateregister", "Data registr.");
            UtilsMisc.setLabel(dgrData, "autoch_kmend", "Km finali");
            UtilsMisc.setLabel(dgrData, "autoch_km", "Km percorsi");
            UtilsMisc.setLabel(dgrData, "autoch_date_charge", "Data");
            UtilsMisc.setLabel(dgrData, "autoch_notes", "Note");

            // "N2" is the standard .NET numeric format, giving two decimals, e.g. 1234.5 shows as
            // 1,234.50 in an English culture.
            UtilsMisc.setFieldType(dgrData, "autoch_kmstart", "N2");
            UtilsMisc.setFieldType(dgrData, "autoch_kmend", "N2");
            UtilsMisc.setFieldType(dgrData, "autoch_km", "N2");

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

        #endregion

        private void usr_BorderDetails1_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void user1_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Marks the routed Unloaded event handled so it goes no further up the tree.
            e.Handled = true;
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Re-runs the query with whatever dates are currently in the pickers.
            updateData();
        }
    }
}
