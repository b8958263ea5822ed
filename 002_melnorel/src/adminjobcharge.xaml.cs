/*
 * WPF user control that lists job expense records ("Spese commesse") for a date range, defaulting
 * to 1 January of the current year through today. On the first Loaded event without a session flag
 * for this pane, initData sets the dates, loads the grid through updateData, wires double-click
 * editing, configures the columns and then stores the flag in UtilsSession. Add and edit open
 * adminJobChargeDet modally. Delete requires a selected row owned by the current user, then a
 * confirmation, and reloads the grid only when Utils.deleteJobCharge succeeds. The remaining
 * public methods pass the grid to UtilsMisc layout and export helpers.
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
    /// Logica di interazione per adminJobCharge.xaml
    /// </summary>
    public partial class adminJobCharge : UserControl
    {
        #region init

        public adminJobCharge()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // initData sets this same key as its last step, so the control is set up only once and
            // the double-click handler is not added twice.
            if (!UtilsSession.existPaneLoaded("cpJobCharge" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        private void initData()
        {
            timefrom.SelectedDate = new DateTime(DateTime.Now.Year, 1, 1);
            timeto.SelectedDate = DateTime.Today;
            lblTitle.Content = "Spese commesse";

            // The date pickers are filled first because updateData reads them.
            updateData();

            this.dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);

            // Columns are hidden and labelled by field name, so this runs after the table is
            // bound.
            setFields();

            UtilsSession.setCpLoaded("cpJobCharge" + UtilsMisc.m_separator, true);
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
            // A null row means nothing is selected, and the double-click is ignored.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);

            if (dr != null)
            {
                adminJobChargeDet obj = new adminJobChargeDet();
                obj.isNew = false;
                obj.dr = dr;
                obj.ShowDialog();
            }
        }

        public void removeItem()
        {

            // Deletion passes three checks in order: an active record, a data row behind it and
            // ownership by the current user. Each failure shows a message and returns without
            // deleting.
            if (dgrData.ActiveRecord != null)
            {
                DataRow dr = UtilsMisc.getSelectedRow(dgrData);

                if (dr == null)
                {
                    UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
                    return;
                }

                // The charge's owner id is compared with the logged-in user, so only the user who
                // recorded a charge can delete it.
                if (Convert.ToInt32(dr["jobcharge_user"]) != Utils.user.Id)
                {
                    UtilsMisc.openMessageWindow("Non è possibile cancellare una spesa di un altro utente");
                    return;
                }

                winMsgYesNo winremove = new winMsgYesNo();
                winremove.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                winremove.ShowDialog();

                // The delete call runs only if the user answered yes in the confirmation window.
                if (winremove.m_yes)
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("jobcharge_id", dr["jobcharge_id"]);
                    dic.Add("trcoper_user", Utils.user.Id);

                    // The grid is refreshed only on a true result; on failure the old rows remain.
                    if (Utils.deleteJobCharge(dic))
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
            adminJobChargeDet obj = new adminJobChargeDet();
            obj.isNew = true;
            obj.ShowDialog();
        }

        #endregion

        #region update
        /// <summary>
        /// Filters by current user and date range; jobcharge_job is sent as an explicit null entry.
        /// </summary>
        public void updateData()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["user_id"] = Utils.user.Id;
            dic["is_associate"] = true;
            dic["date_from"] = timefrom.SelectedDate;
            dic["date_to"] = timeto.SelectedDate;
            dic["jobcharge_job"] = null;

            // Setting the source to null first makes the grid release the previous view before
            // binding the new one.
            dgrData.DataSource = null;
            dgrData.DataSource = Utils.getJobCharge(dic).DefaultView;
        }

        #endregion

        #region setfields
        private void setFields()
        {
            //spese
            UtilsMisc.hideColumns(dgrData, "jobcharge_id");
            UtilsMisc.hideColumns(dgrData, "jobcharge_job");
            UtilsMisc.hideColumns(dgrData, "jobcharge_user");
            // Notes and the raw reason id are hidden, and the reason is shown through
            // jobcharge_reason_dummy as "Categoria spesa".
            UtilsMisc.hideColumns(dgrData, "jobcharge_notes");
            UtilsMisc.hideColumns(dgrData, "jobcharge_reason");

            UtilsMisc.setLabel(dgrData, "jobcharge_user_dummy", "Utente");
            UtilsMisc.setLabel(dgrData, "jobcharge_job_dummy", "Commessa");
            UtilsMisc.setLabel(dgrData, "jobcharge_charge", "Importo");
            UtilsMisc.setLabel(dgrData, "jobcharge_description", "Descrizione spesa");
            UtilsMisc.setLabel(dgrData, "jobcharge_datecharge", "Data spesa");
            UtilsMisc.setLabel(dgrData, "jobcharge_rifbill", "Rif. fattura");
            UtilsMisc.setLabel(dgrData, "jobcharge_reason_dummy", "Categoria spesa");

            // "C2" is the standard .NET currency format with two decimals in the current culture,
            // e.g. 12.5 shows as €12.50 under an Italian culture.
            UtilsMisc.setFieldType(dgrData, "jobcharge_charge", "C2");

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
            // Handling Unloaded here stops the routed event from reaching parent elements.
            e.Handled = true;
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the charges using the dates currently selected.
            updateData();
        }
    }
}
