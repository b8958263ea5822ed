/*
 * List pane for VDA general documents. It loads them through Utils.getGeneralDocuments and expands
 * each row's serialized docg_content into job, date and author columns for display. It also
 * exposes edit, add, delete, print, export and grid-layout commands for outer code to call.
 * Initialization runs once per session pane key, guarded by UtilsSession.existPaneLoaded and
 * setCpLoaded. Adding hands the current table to adminDocVDADet, while deleting reloads the list
 * itself on success.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Data;
using System.Windows.Input;
using System.Windows;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminDocVDA.xaml
    /// </summary>
    public partial class adminDocVDA : UserControl
    {
        
        /// <summary>
        /// Latest table from updateData, replaced on every refresh and including the four display
        /// columns added there; handed to the detail form for new documents.
        /// </summary>
        private DataTable dt;

        public adminDocVDA()
        {
            InitializeComponent();

        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // initData marks the pane key as loaded when it finishes, so reloading the control in
            // the same session skips the fetch and does not attach the double-click handler a
            // second time.
            if (!UtilsSession.existPaneLoaded("cpDocVDA" + UtilsMisc.m_separator)) { initData(); }
        }

        private void initData()
        {
            lblTitle.Content = "Verbale di archiviazione (VDA)";
       
            // updateData runs before setFields so the columns it adds exist when setFields hides
            // and labels them.
            updateData(); 
            this.dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick); 
            setFields();
            UtilsSession.setCpLoaded("cpDocVDA" + UtilsMisc.m_separator, true);

        }

        public void printItem()
        {
            // With no selected row a message is shown instead of printing.
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                DataRow rw = UtilsMisc.getSelectedRow(dgrData);
                UtilsMisc.PrintVDA(rw);
            }
            else { UtilsMisc.openMessageWindow("Selezionare un elemento"); }
        }

        private void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e) 
        { 
            editItem();
        }

        public void editItem()
        {
            // With no selection nothing happens and no message is shown; otherwise the detail form
            // opens modally on the selected row with isNew false.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            if (dr != null)
            { 
                adminDocVDADet form = new adminDocVDADet();
                form.isNew = false;
                form.dr = dr;
                form.ShowDialog();  
            }
        }

        public void removeItem()
        {
            // ActiveRecord only gates the dialog; after confirmation the row is read again with
            // getSelectedRow, and the method returns quietly if that is null.
            if (dgrData.ActiveRecord != null)
            { 
                winMsgYesNo w = new winMsgYesNo();
                w.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                w.ShowDialog();
  
                if (w.m_yes)
                {
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                    if (dr == null) { return; }
                    Dictionary<string, object> pars = new Dictionary<string, object>();
                    pars.Add("docg_id", dr["docg_id"]);

                    pars.Add("trcoper_user", Utils.user.Id);
                    // Only docg_id and the user id are sent; the list is reloaded only when the
                    // deletion reports success.
                    if (Utils.deleteGeneralDocument(pars)) 
                    {
                        updateData();
                    }
                }
            }
            else { UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]); }
        }

        public void addItem()
        {
            adminDocVDADet det = new adminDocVDADet();
            det.isNew = true;
            // The form gets a reference to the current table, so it sees the same rows and added
            // columns.
            det.dt = dt;
            det.ShowDialog();
             
        }

        public void updateData()
        {
            dt = Utils.getGeneralDocuments("VDA");
            // sistemo la tabella in base ai valori di content
            dt.Columns.Add("docg_job", typeof(string)); dt.Columns.Add("docg_date", typeof(DateTime));
            dt.Columns.Add("docg_user", typeof(string)); dt.Columns.Add("docg_job_id", typeof(int));
           
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow r = dt.Rows[i];
                Dictionary<string, object> dom = new Dictionary<string, object>();
                if (!(r["docg_content"] is DBNull))
                {
                    dom = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(r["docg_content"]));
                }
                // A non-numeric docg_job or docg_user, or an invalid docg_date, makes the conversions
                // throw and stops the whole refresh.
                string jobVal = UtilsMisc.GetValueDict(dom, "docg_job", "");
                if (jobVal != "")
                {
                    r["docg_job_id"] = Convert.ToInt32(jobVal);
                    r["docg_job"] = Convert.ToString(Utils.getJobDetails(Convert.ToInt32(jobVal))["job_name"]);
                }
                // .Date drops the time of day before the value goes into the DateTime column.
                r["docg_date"] = Convert.ToDateTime(UtilsMisc.GetValueDict(dom, "docg_date")).Date;
                // Reads the first row of the user query; an unknown user id returns no rows and
                // leaves the field blank.
                string userVal = UtilsMisc.GetValueDict(dom, "docg_user", "");
                if (userVal != "")
                {
                    var usr = Utils.getUser(Convert.ToInt32(userVal));
                    if (usr.Rows.Count > 0) { r["docg_user"] = Convert.ToString(usr.Rows[0]["usr_surname"]); }
                }
            }
            // Setting DataSource to null first makes the grid drop its old binding before taking
            // the new view.
            dgrData.DataSource = null;
            dgrData.DataSource = dt.DefaultView;
        }

        private void setFields()
        {
            // Hides the id, raw content, type and numeric job columns, then gives the job name,
            // date and author columns their headings.
            UtilsMisc.hideColumns(dgrData, "docg_id");
            UtilsMisc.hideColumns(dgrData, "docg_content");
            UtilsMisc.hideColumns(dgrData, "docg_type");
            UtilsMisc.hideColumns(dgrData, "docg_job_id");
   
            UtilsMisc.setLabel(dgrData, "docg_job", "Commessa");
            UtilsMisc.setLabel(dgrData, "docg_date", "Data"); 
            UtilsMisc.setLabel(dgrData, "docg_user", "Redatto da");
            dgrData.UpdateLayout();
        }

        public void setFlatTable()
        {
            // These layout and export commands only forward dgrData to the matching UtilsMisc
            // helpers.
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
            // Marking Unloaded handled stops it from reaching handlers further up the element tree
            // that skip handled events.
            e.Handled = true;
        }

    }
}
