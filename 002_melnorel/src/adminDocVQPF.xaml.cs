/*
 * Manages the supplier register shown under the VQPF title: a grid bound to Utils.suppliers with
 * edit, add, delete and print actions. The first load fills the grid, hooks double-click to
 * editItem, hides and labels columns, and marks its pane key in UtilsSession so that later Loaded
 * events skip setup. Adding proposes the next numeric supplier code, which GetMaxCode computes
 * from the loaded rows. Editing and adding both use the modal adminSupplierDet window, and
 * printing hands the selected row to UtilsMisc.PrintVQPF.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Data;
using Infragistics.Windows.Editors;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.Ribbon;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Controls;
using Infragistics.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors.Events;
using Infragistics.Windows.Controls.Events;
using Microsoft.Reporting.WinForms;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminDocVQPF.xaml
    /// </summary>
    public partial class adminDocVQPF : System.Windows.Controls.UserControl
    {
        public adminDocVQPF()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            if (!UtilsSession.existPaneLoaded("cpDocVQPF" + UtilsMisc.m_separator))
                initData();
        }

        #region initialization
        private void initData()
        {
            lblTitle.Content = "Verbale qualificaz. profess./fornitori (VQPF)";
            updateData();
            dgrData.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(dgrData_MouseDoubleClick);
            setFields();
            UtilsSession.setCpLoaded("cpDocVQPF" + UtilsMisc.m_separator, true);
        }
        #endregion

        #region control event

        void dgrData_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            editItem();
        }
        #endregion

        #region Functions

        #region items control functions

        public void editItem()
        {
            // With no selection, editing does nothing and shows no message; otherwise the grid's
            // own row is handed to adminSupplierDet.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            if (dr != null)
            {
                adminSupplierDet win = new adminSupplierDet();
                win.isNew = false;
                win.dr = dr;
                win.ShowDialog();
            }
        }


        public void removeItem()
        {
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                winMsgYesNo wCont = new winMsgYesNo();
                wCont.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                wCont.ShowDialog();
                if (wCont.m_yes)
                {
                    // Only the supplier id and the acting user's id are sent; the grid reloads
                    // only when deleteSupplier returns true.
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                    Dictionary<string, object> par = new Dictionary<string, object>();
                    par.Add("sup_id", dr["sup_id"]);
                    par.Add("trcoper_user", Utils.user.Id);
                    if (Utils.deleteSupplier(par))
                        updateData();
                }
            }
            else
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
        }

        public void printItem()
        {
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                // The whole selected row is passed to PrintVQPF; without a selection a message
                // asks the user to pick a supplier.
                DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                UtilsMisc.PrintVQPF(dr);
            }
            else
                UtilsMisc.openMessageWindow("Selezionare un fornitore per stamparne la scheda");
        }

        /// <summary>
        /// Returns one more than the largest numeric sup_code among the rows now in
        /// Utils.suppliers, zero-padded to five digits. The codes 00007, 00012 and A3 give 12, so
        /// the result is 00013. An empty table gives 00001, and 123456 gives 123457, because the
        /// padding only sets a minimum width.
        /// </summary>
        public string GetMaxCode()
        {
            int maxValue = 0;
            // The scan uses whatever Utils.suppliers currently holds, so it depends on updateData
            // having loaded the table.
            for (int i = 0; i < Utils.suppliers.Rows.Count; i++)
            {
                if (Utils.suppliers.Rows[i]["sup_code"] != null && Utils.suppliers.Rows[i]["sup_code"] != DBNull.Value)
                {
                    string supCode = Convert.ToString(Utils.suppliers.Rows[i]["sup_code"]);
                    int supValue = 0;
                    try
                    {
                        // A non-numeric code throws FormatException and counts as 0. Only that
                        // exception is caught, so a numeric code beyond the Int32 range throws
                        // OverflowException out of the method.
                        supValue = Convert.ToInt32(supCode);
                    }
                    catch (FormatException)
                    {
                    }
                    // Negative values never raise the result, because maxValue starts at 0.
                    if (supValue >= maxValue)
                        maxValue = supValue;
                }
            }
            maxValue++;
            return String.Format("{0:00000}", maxValue);
        }

        public void addItem()
        {
            adminSupplierDet win = new adminSupplierDet();
            // The proposed code is written into the editor's text box before the window opens, so
            // the user can still change it.
            win.sup_code.Text = GetMaxCode();
            win.isNew = true;
            win.ShowDialog();
        }

        #endregion

        #region data
        public void updateData()
        {
            // getSuppliers is called before Utils.suppliers is read, and the source is cleared
            // first so the grid rebinds; GetMaxCode later reads the same shared table.
            dgrData.DataSource = null;
            Utils.getSuppliers();
            dgrData.DataSource = Utils.suppliers.DefaultView;
        }
        #endregion

        #region set variable fields

        private void setFields()
        {
            UtilsMisc.hideColumns(dgrData, "sup_id");
            UtilsMisc.hideColumns(dgrData, "sup_fields");
            // Some labels come from Utils.phrases by raw numeric index and others through
            // Utils.Phr values, while the C.F. and supplier code labels are literals.
            UtilsMisc.setLabel(dgrData, "sup_name", Utils.phrases[3]);
            UtilsMisc.setLabel(dgrData, "sup_address", Utils.phrases[4]);
            UtilsMisc.setLabel(dgrData, "sup_city", Utils.phrases[(long)Utils.Phr.CITY]);
            UtilsMisc.setLabel(dgrData, "sup_cap", Utils.phrases[6]);
            UtilsMisc.setLabel(dgrData, "sup_vat", Utils.phrases[(long)Utils.Phr.VATNUMBER]);
            UtilsMisc.setLabel(dgrData, "sup_cf", "C.F.");
            UtilsMisc.setLabel(dgrData, "sup_phone", Utils.phrases[(long)Utils.Phr.PHONE]);
            UtilsMisc.setLabel(dgrData, "sup_email", Utils.phrases[(long)Utils.Phr.EMAIL]);
            UtilsMisc.setLabel(dgrData, "sup_fax", Utils.phrases[10]);
            UtilsMisc.setLabel(dgrData, "sup_code", "Codice fornitore");
            dgrData.UpdateLayout();
        }
        #endregion

        #endregion

        #region depending control event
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

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }
    }
}
