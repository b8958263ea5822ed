/*
 * Lists general documents of type STRUM in an Infragistics grid and opens adminDocSTRUMDet to edit
 * or add them. Each row keeps its details as a serialized dictionary in docg_content. updateData
 * decodes it into three added columns, docg_num, docg_descr and docg_costr, which the grid shows
 * in place of the raw content. The decoded table is kept in the dt field so addItem can pass it to
 * the dialog. Setup runs only on the first load for the session key "cpDocSTRUM" plus separator.
 * printItem, removeItem and editItem all act on the grid's selected row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace melnorel
{
    /// <summary>
    ///  Interaction logic for adminDocSTRUM.xaml
    /// </summary>
    public partial class adminDocSTRUM : UserControl
    {
        /// <summary>
        /// Table built by the most recent updateData, including the three decoded columns; addItem
        /// passes it to the details dialog as dtt.
        /// </summary>
        System.Data.DataTable dt;

        #region init
        /// <summary>
        /// init
        /// </summary>
        public adminDocSTRUM()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // Both Utils.getUsers and initData run only while the session key is unset, and
            // initData sets the key once its setup is done.
            if (!UtilsSession.existPaneLoaded("cpDocSTRUM" + UtilsMisc.m_separator))
            {
                Utils.getUsers();
                initData();
            }
        }

        private void initData()
        {
            lblTitle.Content = "Strumenti di misura primari (STRUM)";
            updateData();
            dgrData.MouseDoubleClick += dgrData_MouseDoubleClick;
            setFields();
            UtilsSession.setCpLoaded("cpDocSTRUM" + UtilsMisc.m_separator, true);
        }
        #endregion

        #region Events
        /// <summary>
        /// print
        /// </summary>
        public void printItem()
        {
            // Passes the selected row, decoded columns included, to UtilsMisc.PrintSTRUM; with no
            // selection, it shows a message asking the user to select an item.
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                DataRow row = UtilsMisc.getSelectedRow(dgrData);
                UtilsMisc.PrintSTRUM(row);
            }
            else
            {
                UtilsMisc.openMessageWindow("Selezionare un elemento");
            }
        }

        /// <summary>
        /// Open details
        /// </summary>
        void dgrData_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            editItem();
        }
        #endregion

        #region Set/Update/Delete/Save
        /// <summary>
        /// Window visible to edit an item
        /// </summary>
        public void editItem()
        {
            // Does nothing without a selected row; otherwise the dialog receives that row in edit
            // mode.
            System.Data.DataRow row = UtilsMisc.getSelectedRow(dgrData);
            if (row != null)
            {
                var tmp = new adminDocSTRUMDet();
                tmp.isNew = false;
                tmp.dr = row;
                tmp.ShowDialog();
            }
        }

        /// <summary>
        /// Remove an item
        /// </summary>
        public void removeItem()
        {
            // Asks for confirmation only when the grid has an active record; without one, the
            // no-selection message is shown.
            if (dgrData.ActiveRecord != null)
            {
                winMsgYesNo winReq = new winMsgYesNo();
                winReq.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                winReq.ShowDialog();
                if (winReq.m_yes == true)
                {
                    System.Data.DataRow row = UtilsMisc.getSelectedRow(dgrData);
                    // If no row can be read after confirmation, the no-selection message is shown
                    // and nothing is deleted.
                    if (row == null)
                    {
                        UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
                        return;
                    }
                    // Deletes by docg_id together with the current user's id, and rebinds only
                    // when Utils.deleteGeneralDocument reports success.
                    Dictionary<string, object> par = new Dictionary<string, object>();
                    par.Add("docg_id", row["docg_id"]);
                    par.Add("trcoper_user", Utils.user.Id);

                    if (Utils.deleteGeneralDocument(par))
                    {
                        updateData();
                    }
                }
            }
            else
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
        }

        /// <summary>
        /// manage to open adminDocSTRUMDet to add an item
        /// </summary>
        public void addItem()
        {
            var tmp = new adminDocSTRUMDet();
            tmp.isNew = true;
            // The dialog receives the table currently bound to the grid, with its decoded columns.
            tmp.dtt = dt;
            tmp.ShowDialog();
        }

        public void updateData()
        {
            // DataColumnCollection.Add throws when a column with the same name already exists, so
            // the three additions below rely on the table returned here not having them yet.
            dt = Utils.getGeneralDocuments("STRUM");
            dt.Columns.Add("docg_num", typeof(System.String));
            dt.Columns.Add("docg_descr", typeof(System.String));
            dt.Columns.Add("docg_costr", typeof(System.String));
            for (int i = 0; i < dt.Rows.Count; i++)
            {                
                DataRow row = dt.Rows[i];
                Dictionary<string, object> data = new Dictionary<string, object>();
                // When docg_content is DBNull, the dictionary stays empty; otherwise the content
                // is read as a string and deserialized into a string-to-object dictionary. In both
                // cases, each of the three lookups below is made with "" as its third argument.
                if (!(row["docg_content"] is System.DBNull))
                    data = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(row["docg_content"]));
                row["docg_num"] = UtilsMisc.GetValueDict(data, "docg_num", "");
                row["docg_descr"] = UtilsMisc.GetValueDict(data, "docg_descr", "");
                row["docg_costr"] = UtilsMisc.GetValueDict(data, "docg_costr", "");
            }
            // Clearing the source first makes the grid drop its old records before the rebuilt
            // table's default view is bound.
            dgrData.DataSource = null;
            dgrData.DataSource = dt.DefaultView;
        }
        #endregion

        private void setFields()
        {
            // Hides the id, the raw serialized content and the type, so the grid shows only the
            // three decoded columns, with Italian captions.
            UtilsMisc.hideColumns(dgrData, "docg_id");
            UtilsMisc.hideColumns(dgrData, "docg_content");
            UtilsMisc.hideColumns(dgrData, "docg_type");
            UtilsMisc.setLabel(dgrData, "docg_num", "Num.");
            UtilsMisc.setLabel(dgrData, "docg_descr", "Descrizione");
            UtilsMisc.setLabel(dgrData, "docg_costr", "Costruttore");
            dgrData.UpdateLayout();
        }

        /// <summary>
        /// set table to flat or tiles
        /// </summary>
        public void setFlatTable()
        {
            UtilsMisc.setFlatTable(dgrData);
        }

        /// <summary>
        /// set table to groups or not
        /// </summary>
        public void setFreeGroup()
        {
            UtilsMisc.setFreeGroup(dgrData);
        }

        /// <summary>
        /// print the table to excel
        /// </summary>
        public void exportExcel()
        {
            UtilsMisc.exportExcel(dgrData);
        }

        /// <summary>
        /// set Table fit mode
        /// </summary>
        public void setFitMode()
        {
            UtilsMisc.setFitMode(dgrData);
        }

        private void usr_BorderDetails1_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            //REQUIRED: cause I add control into a tab control and the control that I added (for example the one into the account windows) remain alive when the user click on another tab
            e.Handled = true;
        }
    }
}
