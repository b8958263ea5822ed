/*
 * Shows the CV key table in a grid and drives its add, edit and delete actions. On the first load,
 * initData binds the grid to Utils.cv_keys, hooks double-click to editItem, hides and labels
 * columns, and then marks its pane key in UtilsSession so that later Loaded events skip setup.
 * Editing and adding open adminAnagCvKeysDet modally, and deletion goes through Utils.deleteCvKeys
 * after a yes/no prompt. The remaining public methods hand the grid to shared UtilsMisc layout and
 * export helpers.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Infragistics.Windows.Editors;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.Ribbon;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Controls;
using Infragistics.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using System.Data;
using Infragistics.Windows.Controls.Events;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminAnagCvKeys.xaml
    /// </summary>
    public partial class adminAnagCvKeys : System.Windows.Controls.UserControl
    {
        public adminAnagCvKeys()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // Once initData has marked the key, a repeated Loaded event skips setup; running it
            // again would attach a second double-click handler and open the editor twice per
            // double-click.
            if (!UtilsSession.existPaneLoaded("cpCvKeys" + UtilsMisc.m_separator))
                initData();
        }

        #region initialization
        private void initData()
        {
            lblTitle.Content = "Chiavi Curriculum";
            updateData();
            dgrData.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(dgrData_MouseDoubleClick);
            // Columns are hidden and labelled by field name, so this runs after updateData has
            // bound the grid.
            setFields();
            UtilsSession.setCpLoaded("cpCvKeys" + UtilsMisc.m_separator, true);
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
            // With no selected row nothing opens and no message is shown; the grid is not reloaded
            // here after the dialog returns.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            if (dr != null)
            {
                adminAnagCvKeysDet win = new adminAnagCvKeysDet();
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
                    // The selection is read again after the modal prompt closes, and the grid
                    // reloads only when deleteCvKeys returns true.
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                    Dictionary<string, object> par = new Dictionary<string, object>();
                    par.Add("cvkey_id", dr["cvkey_id"]);
                    par.Add("trcoper_user", Utils.user.Id);
                    if (Utils.deleteCvKeys(par))
                        updateData();
                }
            }
            else
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
        }

        public void addItem()
        {
            // No row is passed, because the record does not exist yet.
            adminAnagCvKeysDet win = new adminAnagCvKeysDet();
            win.isNew = true;
            win.ShowDialog();
        }

        #endregion

        #region data
        public void updateData()
        {
            // Clearing the source first makes the grid drop its old binding; getCvKeys is called
            // before Utils.cv_keys is read, so the order of these three lines matters.
            dgrData.DataSource = null;
            Utils.getCvKeys();
            dgrData.DataSource = Utils.cv_keys.DefaultView;
        }
        #endregion

        #region set variable fields

        private void setFields()
        {
            UtilsMisc.hideColumns(dgrData, "cvkey_id");
            UtilsMisc.hideColumns(dgrData, "cvkey_label");

            UtilsMisc.setLabel(dgrData, "cvkey_code", "Chiave");
            UtilsMisc.setLabel(dgrData, "cvkey_description","Descrizione");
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
