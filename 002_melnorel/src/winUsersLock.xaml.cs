/*
 * Shows the locked user/job entries returned by Utils.getUsersLocked in a grid where only the
 * "selected" column can be ticked. On load the data is bound first and the columns are then
 * hidden, labelled and made editable. Confirming sends one Utils.unlockUser call per ticked row,
 * then closes the window, or keeps it open with a prompt when nothing was ticked.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Controls;


namespace melnorel
{
    public partial class winUsersLock : Window
    {

        public Dictionary<string, Object> rec;
        public String type = "";
        public DataRow selectedRow;
        public DataTable dt;

        public winUsersLock()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            updateData();
            // setFields reads FieldLayouts[0] and named fields of the bound data, so it must run
            // after updateData has set the DataSource.
            setFields();
        }

        public void updateData()
        {
            dt = Utils.getUsersLocked();
            dgrData.DataSource = null;
            dgrData.DataSource = dt.DefaultView;

        }

        private void setFields()
        {

            UtilsMisc.hideColumns(dgrData, "trcmail_id");
            UtilsMisc.hideColumns(dgrData, "trcmail_timesend");
            UtilsMisc.setLabel(dgrData, "selected", "");
            UtilsMisc.setLabel(dgrData, "user_desc", "Utente");
            UtilsMisc.setLabel(dgrData, "job_desc", "Commessa");
            UtilsMisc.setLabel(dgrData, "last_insert", "Ultimo inserimento");
            // Only the checkbox column is editable, so the user's ticks are the sole edits made
            // through the grid.
            dgrData.FieldLayouts[0].Fields["selected"].Settings.AllowEdit = true;
            dgrData.UpdateLayout();

        }

        private void image1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            selectedRow = null;
            this.Close();
        }

        private void btConfirm_Click(object sender, RoutedEventArgs e)
        {
            int unlockedCount = 0;
            foreach (DataRow d in dt.Rows) {
                if (Convert.ToBoolean(d["selected"])) {
                    unlockedCount++;
                    // Each ticked row gets its own record with status 1 and its integer
                    // trcmail_id.
                    Dictionary<string, Object> rec = new Dictionary<string, Object>();
                    rec["trcmail_status"] = 1;
                    rec["trcmail_id"] = Convert.ToInt32(d["trcmail_id"]);
                    Utils.unlockUser(rec);
                }
            
            }
            // The count is used only to decide whether to close the window or show the prompt.
            if (unlockedCount > 0)
            {
                this.Close();
            }
            else {
                UtilsMisc.openMessageWindow("Spuntare il flag su almeno un utente/commessa da sbloccare");
            }
            
        }
    }

}
