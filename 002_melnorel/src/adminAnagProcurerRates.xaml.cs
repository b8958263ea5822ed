/*
 * Lists procurer rate bands in a grid; each row holds a minimum threshold, a maximum threshold and
 * a percentage. On the first load, initData binds the table returned by Utils.getProcurerRates,
 * hooks double-click to editItem, hides the id column and sets labels and formats. It then marks
 * its pane key in UtilsSession so that repeat Loaded events skip setup. Editing and adding use the
 * modal adminAnagProcurerRatesDet window, deletion goes through Utils.deletProcurerRates after
 * confirmation, and the public layout and export methods pass the grid to UtilsMisc.
 */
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
    /// Interaction logic for adminAnagProcurerRates.xaml
    /// </summary>
    public partial class adminAnagProcurerRates : System.Windows.Controls.UserControl
    {
        public adminAnagProcurerRates()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // Each admin pane uses its own key, so this pane's setup state is tracked apart from
            // the others.
            if (!UtilsSession.existPaneLoaded("cpAnProcurer" + UtilsMisc.m_separator))
                initData();
        }

        #region initialization
        private void initData()
        {
            lblTitle.Content = "Percentuali per incarico";
            updateData();
            dgrData.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(dgrData_MouseDoubleClick);
            // setFields addresses grid fields by column name, so it runs after the grid is bound.
            setFields();
            UtilsSession.setCpLoaded("cpAnProcurer" + UtilsMisc.m_separator, true);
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
            // With no selected row nothing opens and no message is shown, unlike removeItem.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            if (dr != null)
            {
                adminAnagProcurerRatesDet win = new adminAnagProcurerRatesDet();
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
                    // The id of the row selected when the prompt closes is sent with the current
                    // user's id; the grid reloads only if the delete call returns true.
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                    Dictionary<string, object> par = new Dictionary<string, object>();
                    par.Add("prorate_id", dr["prorate_id"]);
                    par.Add("trcoper_user", Utils.user.Id);
                    if (Utils.deletProcurerRates(par))
                        updateData();
                }
            }
            else
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
        }

        public void addItem()
        {
            // Opened without a row, and no reload follows here.
            adminAnagProcurerRatesDet win = new adminAnagProcurerRatesDet();
            win.isNew = true;
            win.ShowDialog();
        }

        #endregion

        #region data
        public void updateData()
        {
            // Unlike the other panes, the table comes straight from the return value of
            // getProcurerRates rather than from a shared Utils field; nulling the source first
            // makes the grid rebind.
            dgrData.DataSource = null;
            dgrData.DataSource = Utils.getProcurerRates().DefaultView;
        }
        #endregion

        #region set variable fields

        private void setFields()
        {
            UtilsMisc.hideColumns(dgrData, "prorate_id");

            UtilsMisc.setLabel(dgrData, "prorate_range_min", "Soglia minima");
            UtilsMisc.setLabel(dgrData, "prorate_range_max", "Soglia massima");
            UtilsMisc.setLabel(dgrData, "prorate_rate", "Percentuale acquisizione (%)");

            // These are standard .NET numeric formats. C2 shows the thresholds as currency with
            // two decimals in the current culture, so 1500 appears as 1,500.00 with a currency
            // symbol. N2 shows the rate as a plain number, so 12.5 reads 12.50, and the percent
            // sign appears only in the header.
            UtilsMisc.setFieldType(dgrData, "prorate_range_min","C2");
            UtilsMisc.setFieldType(dgrData, "prorate_range_max","C2");
            UtilsMisc.setFieldType(dgrData, "prorate_rate","N2");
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
