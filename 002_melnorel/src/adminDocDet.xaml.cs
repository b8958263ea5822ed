/*
 * Edits or creates one document record in a draggable dialog. On load it fills the category combo
 * box from the categories table, copies the fields of the supplied row when editing, and disables
 * Save for users whose document resource is read-only. Save checks that all three fields are
 * filled, builds a field dictionary and closes the dialog only when the store call succeeds.
 * Closing after Save refreshes the parent document list; Undo closes without refreshing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    public partial class adminDocDet : Window
    {
        public DataRow dr;
        /// <summary>
        /// When false, the caller must set dr before the window loads, since setFields reads it.
        /// </summary>
        public bool isNew;
        public bool toModify;

        public adminDocDet()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The categories must be loaded first so the selected value set in setFields can be
            // matched against them.
            setData();
            setFields();
            btnSave.Content = Utils.phrases[31L];
            btnUndo.Content = Utils.phrases[32L];
            lblDetails.Content = Utils.phrases[39L];
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnDoc").IsReadonly;
        }

        private void setData()
        {
            // WPF does not allow ItemsSource to be set while Items still holds entries.
            doc_category.Items.Clear();
            DataTable categories = Utils.getDocCat("CATEGORY");
            doc_category.ItemsSource = (IEnumerable)((IListSource)categories).GetList();
            doc_category.DisplayMemberPath = "label";
            doc_category.SelectedValuePath = "doct_id";
        }

        private void setFields()
        {
            if (!isNew)
            {
                // DBNull becomes -1 because Convert.ToInt32 cannot convert a database null.
                doc_category.SelectedValue = dr["doc_category"] is DBNull ? -1 : Convert.ToInt32(dr["doc_category"]);
                doc_description.Text = Convert.ToString(dr["doc_description"]);
                doc_path.Text = Convert.ToString(dr["doc_path"]);
            }
        }

        private string checkData()
        {
            string errors = "";
            if (doc_category.SelectedItem == null)
            {
                // Each empty field adds one line, so an empty description and path give two lines;
                // an empty result means the input is valid.
                errors = errors + "Categoria: " + Utils.phrases[11L] + "\r\n";
            }
            if (doc_description.Text == "")
            {
                errors = errors + "Descrizione: " + Utils.phrases[11L] + "\r\n";
            }
            if (doc_path.Text == "")
            {
                errors = errors + "Path: " + Utils.phrases[11L] + "\r\n";
            }
            return errors;
        }

        private void proceedToSave()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            if (!isNew)
            {
                values.Add("doc_id", dr["doc_id"]);
            }
            else
            {
                // A new record is sent with doc_id -1 in place of an existing key.
                values.Add("doc_id", -1);
            }
            values.Add("doc_category", doc_category.SelectedValue);
            values.Add("doc_description", doc_description.Text);
            values.Add("doc_path", doc_path.Text);
            values.Add("trcoper_user", Utils.user.Id);
            if (Utils.saveDoc(values))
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
            // This is set before validation, so a later close refreshes the parent even if saving
            // was refused.
            toModify = true;
            if (UtilsMisc.checkSavedData(new Func<string>(checkData)))
            {
                proceedToSave();
            }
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
                // The session content must be an adminDoc, or this cast throws.
                adminDoc parent = (adminDoc)((ContentControl)UtilsSession.m_cp).Content;
                parent.updateData();
            }
        }
    }
}
