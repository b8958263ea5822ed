/*
 * A pane that lists hourly cost records in dgrData, loaded from Utils.getUserCost. It offers edit,
 * add and delete actions, and forwards the grid view commands to UtilsMisc. Setup runs only once
 * per session key "cpAnUserCost" plus UtilsMisc.m_separator, recorded through
 * UtilsSession.setCpLoaded, so reloading the pane neither re-attaches the double-click handler nor
 * relabels columns. Edit and add open adminAnagUserCostDet as a modal dialog, and delete asks for
 * confirmation first.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace melnorel
{
    public partial class adminAnagUserCost : UserControl
    {
        public adminAnagUserCost()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {

            if (!UtilsSession.existPaneLoaded("cpAnUserCost" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        private void initData()
        {
            lblTitle.Content = "Costo orario";
            updateData();
            // The handler is attached only inside the once-only setup; attaching it again would
            // open one dialog per attachment on each double-click.
            dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);

            // Runs after updateData so the columns exist when they are hidden and labelled.
            setFields();

            UtilsSession.setCpLoaded("cpAnUserCost" + UtilsMisc.m_separator, true);
        }

        void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            editItem();
        }

        public void editItem()
        {
            // getSelectedRow gives null when nothing is selected, so a double-click with no
            // selection does nothing.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);
           
            if (dr != null)
            {
                adminAnagUserCostDet det = new adminAnagUserCostDet();

                det.isNew = false;
                det.dr = dr;

                // ShowDialog blocks until the detail window closes; this method does not reload
                // the grid afterwards.
                det.ShowDialog();
            }
        }

        public void removeItem()
        {
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                winMsgYesNo msg = new winMsgYesNo();
                msg.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                msg.ShowDialog();

                if (msg.m_yes)
                {
                    // The selected row is read again after the confirmation dialog, and only its
                    // usercost_id is sent.
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);

                    Dictionary<string, object> parms = new Dictionary<string, object>();
                    parms.Add("usercost_id", dr["usercost_id"]);
                    parms.Add("trcoper_user", Utils.user.Id);

                    // The grid is reloaded only when the delete reports success; on failure the
                    // list stays as it was.
                    if (Utils.deleteUserCost(parms))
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
            adminAnagUserCostDet det = new adminAnagUserCostDet();

            // A new record gets no dr, so the detail window has no row to fill from.
            det.isNew = true;

            det.ShowDialog();
        }

        public void updateData()
        {
            // The source is cleared before the fresh view of the reloaded table is assigned.
            dgrData.DataSource = null;
            dgrData.DataSource = Utils.getUserCost().DefaultView;
        }

        private void setFields()
        {
            // The id and link columns are hidden; the readable usercost_name and
            // usercost_job_dummy columns are labelled and shown instead.
            UtilsMisc.hideColumns(dgrData, "usercost_id");
            UtilsMisc.hideColumns(dgrData, "usercost_user");

            UtilsMisc.hideColumns(dgrData, "usercost_job");
            
            UtilsMisc.setLabel(dgrData, "usercost_datestart", "Data inizio");
            UtilsMisc.setLabel(dgrData, "usercost_cost", "Costo orario");
            UtilsMisc.setLabel(dgrData, "usercost_company_cost", "Costo azienda");
            UtilsMisc.setLabel(dgrData, "usercost_name", "Utente");
            UtilsMisc.setLabel(dgrData, "usercost_job_dummy", "Valido solo per commessa");

          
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
            // Marks the Unloaded event as handled.
            e.Handled = true;
        }


    }
}
