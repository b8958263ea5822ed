/*
 * Shows the job quote register in a grid pane and lets the user open, add or delete entries
 * through the adminJobQuoteDet dialog and Utils.deleteJobQuote. As in the other admin panes, a
 * session flag keyed on the pane name guards the first-load setup. The grid is rebound from
 * Utils.getJobQuote on every refresh, and its columns are hidden, relabelled and formatted after
 * binding.
 */
using System.Collections.Generic;
using System.Data;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminJobQuote.xaml
    /// </summary>
    public partial class adminJobQuote
    {

        public adminJobQuote()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The cpJobQuote key keeps initData from running on later Loaded events, which would
            // otherwise subscribe the double-click handler again.
            if (!UtilsSession.existPaneLoaded("cpJobQuote" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        private void initData()
        {
            lblTitle.Content = "Registro prelievo soci";
            updateData();
            dgrData.MouseDoubleClick += dgrData_MouseDoubleClick;
            setFields();
            UtilsSession.setCpLoaded("cpJobQuote" + UtilsMisc.m_separator, true);
        }

        private void dgrData_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            editItem();
        }

        public void editItem()
        {
            DataRow row = UtilsMisc.getSelectedRow(dgrData);
            if (row != null)
            {
                var det = new adminJobQuoteDet();
                det.isNew = false;
                det.dr = row;
                det.ShowDialog();
            }
        }

        public void removeItem()
        {
            // Selection is tested through the grid's ActiveRecord, while the row itself comes from
            // getSelectedRow, so the row is checked for null again after confirmation.
            if (dgrData.ActiveRecord != null)
            {
                var msg = new winMsgYesNo();
                msg.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                msg.ShowDialog();
                if (msg.m_yes)
                {
                    DataRow selectedRow = UtilsMisc.getSelectedRow(dgrData);
                    if (selectedRow == null) return;
                    var parameters = new Dictionary<string, object>();
                    parameters.Add("quot_id", selectedRow["quot_id"]);
                    // The quote id and the current user's id are sent together, and the grid
                    // reloads only if the delete succeeds.
                    parameters.Add("trcoper_user", Utils.user.Id);
                    if (Utils.deleteJobQuote(parameters))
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
            // Unlike editItem, no row is passed; isNew true puts the dialog in create mode.
            var det = new adminJobQuoteDet();
            det.isNew = true;
            det.ShowDialog();
        }

        public void updateData()
        {
            dgrData.DataSource = null;
            // Each refresh fetches a new table, and the pane keeps no reference to it beyond the
            // grid's view.
            DataTable dt = Utils.getJobQuote();
            dgrData.DataSource = dt.DefaultView;
        }

        /// <summary>
        /// Sets up the grid columns.
        /// </summary>
        private void setFields()
        {
            // The raw quot_job and quot_associate columns are hidden, while their _dummy
            // counterparts are shown under the captions Commessa and Socio.
            UtilsMisc.hideColumns(dgrData, "quot_id");
            UtilsMisc.hideColumns(dgrData, "quot_job");
            UtilsMisc.hideColumns(dgrData, "quot_associate");
            UtilsMisc.setLabel(dgrData, "quot_job_dummy", "Commessa");
            UtilsMisc.setLabel(dgrData, "quot_dateoperation", "Data prelievo");
            UtilsMisc.setLabel(dgrData, "quot_associate_dummy", "Socio");
            UtilsMisc.setLabel(dgrData, "quot_amount", "Importo");
            UtilsMisc.setLabel(dgrData, "quot_notes", "Note");
            // C2 is passed as the format for the amount column; as a .NET numeric format string,
            // it means currency with two decimals.
            UtilsMisc.setFieldType(dgrData, "quot_amount", "C2");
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
            // Marking Unloaded handled stops the routed event at this control.
            e.Handled = true;
        }
    }
}
