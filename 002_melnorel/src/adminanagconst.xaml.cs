/*
 * Shows the constants table in a grid pane and opens a detail dialog for the selected row. On the
 * first Loaded event, the pane sets its title, binds the grid to Utils.getConstant(), hooks the
 * double-click handler and configures the columns. It then marks itself loaded in UtilsSession, so
 * later Loaded events skip that setup.
 */
using System.Data;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminAnagConst.xaml
    /// </summary>
    public partial class adminAnagConst
    {

        public adminAnagConst()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Once setCpLoaded has stored this key, initData is skipped, so a later Loaded event
            // does not subscribe the double-click handler a second time and open the dialog twice
            // per double-click.
            if (!UtilsSession.existPaneLoaded("cpAnagConst" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        private void initData()
        {
            lblTitle.Content = "Costanti";
            updateData();

            dgrData.MouseDoubleClick += dgrData_MouseDoubleClick;
            setFields();
            UtilsSession.setCpLoaded("cpAnagConst" + UtilsMisc.m_separator, true);
        }

        private void dgrData_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            editItem();
        }

        /// <summary>
        /// Edits the item.
        /// </summary>
        public void editItem()
        {
            // The row is null when nothing is selected, and then no dialog opens; otherwise the
            // dialog gets the grid's DataRow with isNew false and blocks until closed.
            DataRow row = UtilsMisc.getSelectedRow(dgrData);
            if (row != null)
            {
                var det = new adminAnagConstDet();
                det.isNew = false;
                det.dr = row;
                det.ShowDialog();
            }
        }

        public void removeItem()
        {
        }

        public void addItem()
        {
        }

        /// <summary>
        /// Updates the data.
        /// </summary>
        public void updateData()
        {
            // Clearing the source first makes the grid drop its old view before the DefaultView of
            // a freshly fetched table is bound.
            dgrData.DataSource = null;
            dgrData.DataSource = Utils.getConstant().DefaultView;
        }

        /// <summary>
        /// Sets up the grid columns.
        /// </summary>
        private void setFields()
        {
            // Both cnst_id and cnst_name stay in the data but are hidden; only value and
            // description get visible captions.
            UtilsMisc.hideColumns(dgrData, "cnst_id");
            UtilsMisc.hideColumns(dgrData, "cnst_name");
            UtilsMisc.setLabel(dgrData, "cnst_value", "Valore");
            UtilsMisc.setLabel(dgrData, "cnst_description", "Descrizione");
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

        private void usr_BorderDetails1_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        private void user1_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Marking the routed Unloaded event handled stops it from travelling on to parent
            // elements.
            e.Handled = true;
        }
    }
}
