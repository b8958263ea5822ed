/*
 * Shows OFF (technical and economic offer) documents in a grid and lets the user add, edit,
 * delete, print and export them. updateData fetches the documents and reads each row's serialized
 * docg_content into six display-only columns. On first load, initData binds the data, attaches the
 * double-click handler, sets up the columns and then marks the pane as loaded in UtilsSession. Add
 * and edit open an adminDocOFFDet dialog. Delete asks for confirmation and reloads the grid when
 * it succeeds.
 */
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminDocOFF.xaml
    /// </summary>
    public partial class adminDocOFF : UserControl
    {

        /// <summary>
        /// Table built by updateData that backs the grid's view. addItem also passes it to the
        /// detail dialog. Each refresh replaces it with a newly fetched table.
        /// </summary>
        private System.Data.DataTable dt=null;

        public adminDocOFF()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // The session flag, keyed by pane name plus separator, is set at the end of initData.
            // A later Loaded event therefore skips setup and does not attach the double-click
            // handler a second time.
            if (!UtilsSession.existPaneLoaded("cpDocOFF" + UtilsMisc.m_separator))
            {
                Utils.getUsers();
                initData();
            }
        }

        private void initData()
        {
            this.lblTitle.Content = "Offerta tecnico economica (OFF)";
            // Binding comes first, so setFields works on the columns of the table just bound.
            updateData();
            dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);
            setFields();
            UtilsSession.setCpLoaded("cpDocOFF" + UtilsMisc.m_separator, true);
        }

        public void printItem()
        {
            // Only the selected row is printed. With no selection a message is shown instead.
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                DataRow rowdet = UtilsMisc.getSelectedRow(dgrData);                
                UtilsMisc.PrintOFF(rowdet);                
            }
            else
            {
                UtilsMisc.openMessageWindow("Selezionare un elemento");
            }
        }

        void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            editItem();
        }

        public void editItem()
        {
            // An existing row goes to the dialog with isNew false. A null selection does nothing,
            // with no message.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            if (dr != null)
            {
                adminDocOFFDet objFrm = new adminDocOFFDet();
                objFrm.isNew = false;
                objFrm.dr = dr;
                objFrm.ShowDialog();
            }
        }

        public void removeItem()
        {
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                // Modal confirmation. The row is deleted only when the user answers yes.
                winMsgYesNo w = new winMsgYesNo();
                w.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM]; 
                w.ShowDialog();
                if (w.m_yes)
                {
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);

                    // The delete call gets the document id from the row and the current user's id.
                    // The grid is reloaded only when deleteGeneralDocument returns true.
                    Dictionary<string, object> m_par = new Dictionary<string, object>();
                    m_par.Add("docg_id", dr["docg_id"]);
                    m_par.Add("trcoper_user", Utils.user.Id);
                    if (Utils.deleteGeneralDocument(m_par))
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
            // A new document gets the whole current table instead of a row.
            adminDocOFFDet objFrm = new adminDocOFFDet();
            objFrm.isNew = true;
            objFrm.dtt = dt;
            objFrm.ShowDialog();
        }

        public void updateData()
        {
            dt = Utils.getGeneralDocuments("OFF");
            // These columns exist only for display. The loop below fills them for each row from
            // that row's docg_content.
            dt.Columns.Add("docg_num_offer", typeof(string));
            dt.Columns.Add("docg_customer", typeof(string));
            dt.Columns.Add("docg_date", typeof(DateTime));
            dt.Columns.Add("docg_object", typeof(string));
            dt.Columns.Add("docg_total", typeof(double));
            dt.Columns.Add("docg_accepted", typeof(bool));
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                System.Data.DataRow r = dt.Rows[i];
                Dictionary<string, object> doc_content = new Dictionary<string, object>();
                // A null docg_content leaves the dictionary empty, so every lookup below falls
                // back to its default.
                if (!(r["docg_content"] is System.DBNull))
                {
                    doc_content = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(r["docg_content"]));
                }

                string custId = UtilsMisc.GetValueDict(doc_content, "docg_customer", "");
                // An empty customer id skips the lookup. If the lookup finds no rows,
                // docg_customer stays null. Otherwise the cell shows cust_surname from the first
                // returned row.
                System.Data.DataTable dtc = custId == "" ? null : Utils.getCustomer(Convert.ToInt32(custId));
                if (dtc != null && dtc.Rows.Count > 0)
                {
                    r["docg_customer"] = Convert.ToString(dtc.Rows[0]["cust_surname"]);
                }
                // .Date drops the time of day, so the grid shows only the day.
                r["docg_date"] = Convert.ToDateTime(UtilsMisc.GetValueDict(doc_content, "docg_date")).Date;
                r["docg_num_offer"] = UtilsMisc.GetValueDict(doc_content, "docg_num_offer", "");
                r["docg_object"] = UtilsMisc.GetValueDict(doc_content, "docg_object", "");
                string total = UtilsMisc.GetValueDict(doc_content, "docg_total", "");
                // Total and accepted are stored as text. An empty or missing value becomes DBNull,
                // so the cell is blank. Otherwise "150" becomes 150.0 and "True" becomes true.
                r["docg_total"] = total == "" ? (object)DBNull.Value : Convert.ToDouble(total);
                string accepted = UtilsMisc.GetValueDict(doc_content, "docg_accepted", "");
                r["docg_accepted"] = accepted == "" ? (object)DBNull.Value : Convert.ToBoolean(accepted);
            }

            // Clearing DataSource first makes the grid drop its old binding before the new view is
            // assigned.
            this.dgrData.DataSource = null;
            this.dgrData.DataSource = dt.DefaultView;
        }

        private void setFields()
        {
            // Hides the id, the raw serialized content and the type code. They are needed for
            // editing and deleting but not for viewing.
            UtilsMisc.hideColumns(dgrData, "docg_id");
            UtilsMisc.hideColumns(dgrData, "docg_content");
            UtilsMisc.hideColumns(dgrData, "docg_type");
            

            UtilsMisc.setLabel(dgrData, "docg_num_offer", "Num.");
            UtilsMisc.setLabel(dgrData, "docg_customer", "Cliente");
            UtilsMisc.setLabel(dgrData, "docg_date", "Data");
            UtilsMisc.setLabel(dgrData, "docg_object", "Oggetto");
            UtilsMisc.setLabel(dgrData, "docg_total", "Importo");
            UtilsMisc.setLabel(dgrData, "docg_accepted", "Accettata?");

            
            // Forces the grid to apply the hidden columns and new labels right away.
            dgrData.UpdateLayout();
        }

        /// <summary>
        /// This method and the three after it are public commands. Each forwards to a UtilsMisc
        /// helper working on this grid.
        /// </summary>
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
            // Marks the routed Unloaded event as handled, so handlers further along the route do
            // not run.
            e.Handled = true;
        }
    }
}
