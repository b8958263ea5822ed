/*
 * Edits one role in a draggable window: its name and a grid of resources whose enabled and
 * read-only flags can be ticked. On load, the grid is filled from the role's own resource rows, or
 * from the base resource table when isNew is set. Saving checks the name, then sends the name and
 * every grid row to Utils.saveRole, and closes on success. The toModify flag tells the closing
 * handler whether to refresh the parent roles list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Collections;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Infragistics.Windows.DataPresenter;
using Infragistics.Controls;
using System.ComponentModel;


namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminRolesDet.xaml
    /// </summary>
    public partial class adminRolesDet : Window
    {
        /// <summary>
        /// Row of the role being edited; role_name and role_id are read from it, so it must be set
        /// whenever isNew is false.
        /// </summary>
        public System.Data.DataRow dr;
        public bool isNew;
        /// <summary>
        /// Save sets this and undo clears it; closing through imgClose keeps whatever value the
        /// last button left.
        /// </summary>
        public bool toModify;
        public adminRolesDet()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            setFields();
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            lblName.Content = Utils.phrases[353];
            lblRes.Content = Utils.phrases[22];
            // Saving is allowed only when the current user's btnAdminRoles resource is not
            // read-only.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnAdminRoles").IsReadonly;

        }

        private void setFields()
        {
            if (!isNew)
            {
                // A null name shows as an empty box, which checkData then rejects on save.
                role_name.Text = dr["role_name"] is DBNull ? "" : Convert.ToString(dr["role_name"]);
                loadRoleGrid();
            }
            else
            {
                loadBaseGrid();
            }
        }
        /// <summary>
        /// carica la grid dalla tabella resources
        /// </summary>
        private void loadBaseGrid()
        {
            dgrDataAssignable.DataSource = null;
            DataTable dt = Utils.getBaseResource();
            dgrDataAssignable.DataSource = dt.DefaultView;
            setGridFields();
        }

        /// <summary>
        /// carica la grid dal ruolo
        /// </summary>
        private void loadRoleGrid()
        {
            dgrDataAssignable.DataSource = null;
            DataTable dt = Utils.getResourceByRole(Convert.ToInt32(dr["role_id"]));
            dgrDataAssignable.DataSource = dt.DefaultView;
            setGridFields();
        }
        private void setGridFields()
        {
            UtilsMisc.hideColumns(dgrDataAssignable, "resource_id");
            UtilsMisc.setLabel(dgrDataAssignable, "resource_description", Utils.phrases[(long)Utils.Phr.DESCRIPTION]);
            UtilsMisc.setLabel(dgrDataAssignable, "is_enabled", Utils.phrases[354]);
            UtilsMisc.setLabel(dgrDataAssignable, "is_readonly", Utils.phrases[355]);
            // Both loaders call this after assigning DataSource, so FieldLayouts[0] belongs to the
            // view just bound.
            this.dgrDataAssignable.FieldLayouts[0].Fields["is_enabled"].Settings.AllowEdit = true;
            this.dgrDataAssignable.FieldLayouts[0].Fields["is_readonly"].Settings.AllowEdit = true;
            dgrDataAssignable.UpdateLayout();

        }
        private string checkData()
        {
            string mess = "";
            // An empty result means valid; a blank name yields one line ending in CRLF.
            if (role_name.Text == "") mess += Utils.phrases[353] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            return mess;
        }
        private void proceedToSave()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // A new role is sent with role_id -1.
            if (!isNew) param.Add("role_id", dr["role_id"]);
            else param.Add("role_id", -1);
            param.Add("role_name", role_name.Text);
            ArrayList arr = new ArrayList();
            // Every grid record is sent, changed or not, each as its own dictionary of resource id
            // and both flags.
            for (int i = 0; i < dgrDataAssignable.Records.Count; i++)
            {
                Infragistics.Windows.DataPresenter.DataRecord record = dgrDataAssignable.Records[i] as DataRecord;
                // This cast holds because both loaders bind a DataTable's DefaultView, whose items
                // are DataRowView.
                DataRowView irow = (DataRowView)record.DataItem;
                DataRow resourceRow = irow.Row;
                Dictionary<string, object> iparam = new Dictionary<string, object>();
                iparam.Add("roleval_resource", resourceRow["resource_id"]);
                iparam.Add("roleval_enabled", resourceRow["is_enabled"]);
                iparam.Add("roleval_readonly", resourceRow["is_readonly"]);
                arr.Add(iparam);
            }
            param.Add("role_values", arr);
            param.Add("trcoper_user", Utils.user.Id);
            bool ret = Utils.saveRole(param);
            // On failure the window stays open with the edits intact.
            if (ret)
            {
                Close();
            }
        }

        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            toModify = true;
            // The save goes ahead only when checkSavedData accepts checkData's message; toModify
            // is already true even if it does not.
            if (UtilsMisc.checkSavedData(checkData)) proceedToSave();
            _ = Utils.siteBudgetResponse;
        }

        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            toModify = false;
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (toModify)
            {
                var parentWindow = (adminRoles)((ContentControl)UtilsSession.m_cp).Content;// form the admin tools, AdminRoles
                // Reloads the roles list so the saved role appears there.
                parentWindow.updateData();
            }
        }
    }
}
