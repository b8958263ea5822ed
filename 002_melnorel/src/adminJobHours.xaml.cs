/*
 * Shows the hours sheet as a grid of hour entries filtered by a date range, and lets the user add,
 * edit and delete entries. The first Loaded event for the pane key runs initData: it sets the
 * default range, binds the data, hooks the double-click, formats the columns and then marks the
 * key in UtilsSession so later Loaded events skip it. Adding and editing open adminJobHoursDet as
 * a modal window. Deleting goes through Utils.deletJobHours and reloads the grid. The public
 * grid-view and export methods pass dgrData to UtilsMisc.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;



namespace melnorel
{
	/// <summary>
	/// Interaction logic for adminJobHours.xaml
	/// </summary>
	public partial class adminJobHours : UserControl
	{
        public adminJobHours()
		{
			this.InitializeComponent();
		}

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the tree. The session flag stops a
            // repeat initialization from resetting the dates and attaching the double-click
            // handler twice.
            if (!UtilsSession.existPaneLoaded("cpJobHours" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        private void initData()
        {

            // The default range runs from 1 January of the current year to today.
            timefrom.SelectedDate = new DateTime(DateTime.Now.Year, 1, 1);
            timeto.SelectedDate = DateTime.Today;

            this.lblTitle.Content = "Foglio ore";

            // The data is bound before setFields, because hiding, relabelling and formatting
            // columns act on the grid once it has its source.
            updateData();

            this.dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);
            setFields();
            UtilsSession.setCpLoaded("cpJobHours" + UtilsMisc.m_separator, true);


        }

        void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.editItem();
        }

        /// <summary>
        /// The detail window is given the live row. This method does not reload the grid itself.
        /// </summary>
        public void editItem()
        {

            System.Data.DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            if (dr != null)
            {
                adminJobHoursDet det = new adminJobHoursDet();
                det.isNew = false;
                det.dr = dr;
                det.ShowDialog();
            }
        }

        public void removeItem()
        {
            if (this.dgrData.ActiveRecord != null)
            {
                DataRow dr = UtilsMisc.getSelectedRow(dgrData);

                // Only entries whose jobhour_user equals the logged-in user's Id can be deleted.
                // Any other entry shows a message and stops before the confirmation.
                if (Convert.ToInt32(dr["jobhour_user"]) != Utils.user.Id)
                {
                    UtilsMisc.openMessageWindow("Non è possibile cancellare le ore inserite da un altro utente");
                    return;
                }

                winMsgYesNo w = new winMsgYesNo();
                w.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                w.ShowDialog();
                if (w.m_yes)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("jobhour_id", dr["jobhour_id"]);
                    param.Add("trcoper_user", Utils.user.Id);
                    if (Utils.deletJobHours(param))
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
            adminJobHoursDet det = new adminJobHoursDet();
            det.isNew = true;
            det.ShowDialog();
        }

        public void updateData()
        {

            Dictionary<string, object> param = new Dictionary<string, object>();
            param["user_id"] = Utils.user.Id;
            param["is_associate"] = Utils.user.Is_associate;
            param["date_from"] = this.timefrom.SelectedDate;
            param["date_to"] = this.timeto.SelectedDate;
            param["jobhour_job"] = null;


            // Clearing DataSource first forces the grid to rebind even when the new view has the
            // same shape.
            this.dgrData.DataSource = null;
            // The filter uses the user's Id and associate flag together with the selected dates.
            // jobhour_job is sent as null.
            this.dgrData.DataSource = Utils.getJobHours(param).DefaultView;
            
        }


        private void setFields()
        {
            // The id columns stay hidden. Users see the *_dummy columns, which get readable
            // labels.
            UtilsMisc.hideColumns(dgrData, "jobhour_id");
            UtilsMisc.hideColumns(dgrData, "jobhour_user");
            UtilsMisc.hideColumns(dgrData, "jobhour_job");
            UtilsMisc.hideColumns(dgrData, "jobhour_minutes");
            

            UtilsMisc.setLabel(dgrData, "jobhour_user_dummy", "Utente");
            UtilsMisc.setLabel(dgrData, "jobhour_job_dummy", "Commessa");
            UtilsMisc.setLabel(dgrData, "jobhour_datehour", "Data");
            UtilsMisc.setLabel(dgrData, "jobhour_hours", "Ore");
            UtilsMisc.setLabel(dgrData, "jobhour_notes", "Note");
            

            // Hours are shown with the N2 number format.
            UtilsMisc.setFieldType(dgrData, "jobhour_hours", "N2");

 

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

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            this.updateData();
        }
    }
}
