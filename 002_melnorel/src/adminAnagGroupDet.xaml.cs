/*
 * Runs a draggable window that edits one user group: its name and which users belong to it. On
 * load, every user is listed in a grid with an added "selected" check column. For an existing
 * group, the current members are ticked. Saving first validates the name, then collects the ticked
 * user ids and passes them with the name to Utils.saveGroup. On closing, the owning list is
 * refreshed if a save was attempted, and callers must set dr and isNew before the window loads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.ComponentModel;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using System.Collections;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Data.OleDb;
using Telerik.Windows.Controls;
using System.Timers;

namespace melnorel
{
    /// <summary>
    /// Logica di interazione per adminAnagGroupDet.xaml
    /// </summary>
    public partial class adminAnagGroupDet : Window
    {
        public DataRow dr;
        public bool isNew;
        public bool toModify;
        private DataTable resource;

        public adminAnagGroupDet()
        {
            InitializeComponent();
        }

        //gestione del drag della window 
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            setFields();
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            // Save stays disabled when the current user's "btnAdminGroup" resource is marked
            // read-only.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnAdminGroup").IsReadonly;
        }

        //caricamento di tutte le info dell'anagrafica
        private void setFields()
        {
            loadUserGrid();
            // loadUserGrid must have run first so resource exists; dr is read only for an existing
            // group and must carry group_id and group_name.
            if (!isNew)
            {
                //campi di anag
                group_name.Text = dr["group_name"] is DBNull ? "" : Convert.ToString(dr["group_name"]);
                //ricavo l'elenco degli utenti selezionati
                Dictionary<string, object> mp = Utils.getGroupById(Convert.ToInt32(dr["group_id"]));
                ArrayList usrGroup = (ArrayList)mp["users"];
                // Each member id is compared against every grid row, so the cost is members times
                // users; a repeated id just sets the same flag again.
                for (int i = 0; i <usrGroup.Count; i++) {
                    for (int j = 0; j < this.resource.Rows.Count; j++) {
                        if (Convert.ToInt32(this.resource.Rows[j]["usr_id"]) == Convert.ToInt32(usrGroup[i])) {
                            this.resource.Rows[j]["selected"] = true;
                        }
                    }
                }
                dgrDataAssignable.UpdateLayout();
            }
        }

        private void loadUserGrid()
        {
            dgrDataAssignable.DataSource = null;
            this.resource = new DataTable();
            this.resource = Utils.getUsersList();
            // The check column is added after the users are fetched and starts as DBNull, so the
            // loop below sets it to false; Convert.ToBoolean in proceedToSave would throw on
            // DBNull.
            this.resource.Columns.Add("selected", typeof(bool));
            for (int i = 0; i < this.resource.Rows.Count; i++) {
                this.resource.Rows[i]["selected"] = false;
            }
            // The grid is bound to the table's view, so ticking a box writes back into the
            // resource rows that setFields and proceedToSave read.
            dgrDataAssignable.DataSource = this.resource.DefaultView;


            setGridFields();
        }
        private void setGridFields() {
            UtilsMisc.hideColumns(this.dgrDataAssignable, "usr_id");
            UtilsMisc.hideColumns(this.dgrDataAssignable, "usr_pwdclear");
            UtilsMisc.hideColumns(this.dgrDataAssignable, "usr_role");
            UtilsMisc.hideColumns(this.dgrDataAssignable, "usr_pwd");
            UtilsMisc.hideColumns(this.dgrDataAssignable, "usr_title");
            UtilsMisc.hideColumns(this.dgrDataAssignable, "usr_associate");
            UtilsMisc.hideColumns(this.dgrDataAssignable, "usr_abbreviation");
            UtilsMisc.hideColumns(this.dgrDataAssignable, "usr_email");
            UtilsMisc.setLabel(this.dgrDataAssignable, "usr_name", Utils.phrases[(long)Utils.Phr.NAME]);
            UtilsMisc.setLabel(this.dgrDataAssignable, "usr_surname", Utils.phrases[(long)Utils.Phr.SURNAME]);
            UtilsMisc.setLabel(this.dgrDataAssignable, "usr_username", Utils.phrases[317]);
            UtilsMisc.setLabel(this.dgrDataAssignable, "selected", "");
            // The check column is moved to the first position, and the next line makes it the
            // editable field so users can be ticked.
            dgrDataAssignable.FieldLayouts[0].Fields["selected"].ActualPosition = new FieldPosition(0, 0, 0, 0);
            dgrDataAssignable.FieldLayouts[0].Fields["selected"].Settings.AllowEdit = true;
            dgrDataAssignable.UpdateLayout();
          

        }

        //controllo dei dati obbligatori
        private string checkData()
        {
            string error = "";
            // Only a completely empty name is rejected; a name of spaces passes.
            if (group_name.Text == "") { error += "Nome gruppo: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n"; }

            return error;
        }

        //processo i dati per la scrittura
        private void proceedToSave()
        {
            Dictionary<string, object> ht = new Dictionary<string, object>();

            if (!isNew)
            {
                ht.Add("group_id",dr["group_id"]);
            }
            else
            {
                // A new group is sent with id -1, since it has no group_id yet.
                ht.Add("group_id", -1);
            }
            ht.Add("group_name", group_name.Text);


            //ricavo tutti gli utenti selezionati
            ArrayList users = new ArrayList();
            // The rows are read through the grid records. For example, with three users and two
            // ticked, users holds two dictionaries, each with only grpusr_user set to that user's
            // id.
            for (int i = 0; i < dgrDataAssignable.Records.Count; i++)
            {
                DataRecord dtrRow = dgrDataAssignable.Records[i] as DataRecord;
                DataRowView grdDr = (DataRowView)dtrRow.DataItem;
                DataRow r = grdDr.Row;
                if (Convert.ToBoolean(r["selected"])) {
                    Dictionary<string, object> htNew = new Dictionary<string, object>();
                    htNew["grpusr_user"] = Convert.ToInt32(r["usr_id"]);
                    users.Add(htNew);
                }
            }
            // With no user ticked, nothing is saved and the window stays open.
            if (users.Count == 0) {
                UtilsMisc.openMessageWindow("Selezionare almeno un utente");
                return;
            }
            ht.Add("users", users);
            ht.Add("trcoper_user", Utils.user.Id);

            // The window closes only when saveGroup reports success; otherwise it stays open with
            // the entered data.
            if (Utils.saveGroup(ht))
            {
                this.Close();
            }
        }

        //eventi principali
        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before validation, so a later close still refreshes the owning list
            // even if this save is rejected.
            this.toModify = true;
            if (UtilsMisc.checkSavedData(checkData)) proceedToSave();
        }
        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            this.toModify = false;
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.toModify)
            {
                // The cast assumes the session's main content is the group list window; any other
                // content makes it throw.
                adminAnagGroup a = (adminAnagGroup)UtilsSession.m_cp.Content;
                a.updateData();
            }
        }


    }
}
