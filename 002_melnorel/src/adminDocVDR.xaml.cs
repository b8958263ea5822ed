using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using Infragistics.Windows.DataPresenter;
using System.Printing;
using Infragistics.Documents.Excel;
using OfficeOpenXml;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminDocVDR.xaml
    /// </summary>

    public partial class adminDocVDR : UserControl
    {
        public adminDocVDR()
        {
            InitializeComponent();
        }

        //Load the datagrid and the data
        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            //If has already been loaded dont do it again (for example when pressing a button in the menu bar)
            if (UtilsSession.existPaneLoaded("cpDocVDR" + UtilsMisc.m_separator))
                return;

            initData();
        }

        //Init the data presenter through dataset with all data
        private void initData()
        {
            lblTitle.Content = "Verbale di riunione (VDR)";

            //Fill the datarpesenter
            updateData();

            //Show details of double clicked item
            dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);

            //Show the labels humanized
            setFields();

            //Set as loaded
            UtilsSession.setCpLoaded("cpDocVDR" + UtilsMisc.m_separator, true);
        }

        //Print functionality: print the selected item
        public void printItem()
        {
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                DataRow dr = UtilsMisc.getSelectedRow(dgrData); //the current row that contains data binded
                UtilsMisc.PrintVDR(dr);
            }
            else
                UtilsMisc.openMessageWindow("Selezionare un elemento");
        }

        //Double click show detailes
        void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            editItem();
        }

        //Edit functionality: open details for editing
        public void editItem()
        {
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);

            if (dr != null)
            {
                adminDocVDRDet wdet = new adminDocVDRDet();
                wdet.isNew = false;
                wdet.dr = dr;
                wdet.ShowDialog();
            }
        }

        //Delete functionality: delete the selected item
        public void removeItem()
        {
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                winMsgYesNo win = new winMsgYesNo();
                win.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                win.ShowDialog();

                // Only an explicit yes deletes; closing the confirmation window counts as no.
                if (win.m_yes == true)
                {
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData); //the current row that contains data binded

                    Dictionary<string, object> dictWhere = new Dictionary<string, object>();
                    dictWhere.Add("docg_id", dr["docg_id"]);
                    // The delete is also filtered by the current user id, so it can match nothing
                    // for a document written by someone else; the list is refreshed only when the
                    // call reports success.
                    dictWhere.Add("trcoper_user", Utils.user.Id);

                    if (Utils.deleteGeneralDocument(dictWhere))
                        updateData();
                }
            }
            else
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
        }

        //New functionality: add a new item
        public void addItem()
        {
            adminDocVDRDet wdet = new adminDocVDRDet();
            wdet.isNew = true;
            // The list is not refreshed after the dialog closes, so a new entry appears only after
            // updateData runs again.
            wdet.ShowDialog();
        }

        //Fill the datarpesenter
        public void updateData()
        {
            //Get all the general documents (VDR type)
            DataTable dt = Utils.getGeneralDocuments("VDR");
            // The display columns are added after the query, so they exist only in this table and
            // are filled from the deserialized content below.
            dt.Columns.Add("docg_job", typeof(string));
            dt.Columns.Add("docg_date", typeof(DateTime));
            dt.Columns.Add("docg_user", typeof(string));

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                Dictionary<string, object> dict = new Dictionary<string, object>();
                // A null content leaves the dictionary empty, which then falls into the lookup
                // failures described below.
                if (!(dr["docg_content"] is DBNull))
                    dict = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(dr["docg_content"]));

                // Job and author are stored only inside the serialized docg_content, so they are
                // looked up here per row; a missing key leaves the field blank.
                string jobVal = UtilsMisc.GetValueDict(dict, "docg_job", "");
                if (jobVal != "")
                {
                    dr["docg_job"] = Convert.ToString(Utils.getJobDetails(Convert.ToInt32(jobVal))["job_name"]);
                }
                // Keeps only the date part, so grouping by date puts all documents of the same day
                // together regardless of time.
                dr["docg_date"] = Convert.ToDateTime(UtilsMisc.GetValueDict(dict, "docg_date")).Date;
                // Takes the surname from the first returned user row; an unknown user id yields no
                // rows and leaves the field blank.
                string userVal = UtilsMisc.GetValueDict(dict, "docg_user", "");
                if (userVal != "")
                {
                    var usr = Utils.getUser(Convert.ToInt32(userVal));
                    if (usr.Rows.Count > 0) { dr["docg_user"] = Convert.ToString(usr.Rows[0]["usr_surname"]); }
                }
            }

            // Clearing the source before reassigning forces the grid to rebind; assigning a new
            // view directly over the old one leaves the displayed rows stale.
            dgrData.DataSource = null; //first sets as null to refresh the datagrid (otherwise doesnt refresh the data)
            dgrData.DataSource = dt.DefaultView;
        }

        //Show the labels humanized and set the behaviour
        private void setFields()
        {
            UtilsMisc.hideColumns(dgrData, "docg_id");
            UtilsMisc.hideColumns(dgrData, "docg_content");
            UtilsMisc.hideColumns(dgrData, "docg_type");

            UtilsMisc.setLabel(dgrData, "docg_job", "Commessa");
            UtilsMisc.setLabel(dgrData, "docg_date", "Data");
            UtilsMisc.setLabel(dgrData, "docg_user", "Redatto da");

            dgrData.UpdateLayout();
        }

        //Set the ui in flat mode, without groups
        public void setFlatTable()
        {
            UtilsMisc.setFlatTable(dgrData);
        }

        //Set the ui in groups mode (free)
        public void setFreeGroup()
        {
            UtilsMisc.setFreeGroup(dgrData);
        }

        //Export to excel the data in datapresenter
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
            // Marks the event handled so it does not bubble further when the control is removed
            // from the view.
            e.Handled = true;
        }
    }
}
