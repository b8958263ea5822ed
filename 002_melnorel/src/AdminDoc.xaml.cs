/*
 * Shows the document list in an Infragistics grid bound to the table from Utils.getDocuments, and
 * routes the user's actions to the adminDocDet dialog. On the first Loaded event for the session
 * key "cpDoc" plus separator, it binds the data, attaches the grid handlers and hides or relabels
 * columns, then records the key so later loads skip this setup. Double-click and editItem open the
 * dialog on the selected row. addItem and a file drop open it in new mode, and a drop also
 * prefills the path and description. A press on a doc_path cell opens that path, and removeItem
 * deletes the selected document after confirmation and rebinds.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Data;
using System.Windows.Media.Animation;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Utilities;
using System.Diagnostics;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    ///  Interaction logic for adminDoc.xaml
    /// </summary>
    public partial class adminDoc : UserControl
    {
        #region init
        /// <summary>
        /// init
        /// </summary>
        public adminDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loaded can fire again whenever the control is put back into the visual tree, so the
        /// session flag check keeps initData, and with it the handler subscriptions, from running
        /// more than once per key.
        /// </summary>
        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            if (!UtilsSession.existPaneLoaded("cpDoc" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        private void initData()
        {
            lblTitle.Content = "Documenti";
            updateData();
            dgrData.MouseDoubleClick += dgrData_MouseDoubleClick;
            dgrData.PreviewDragEnter += dgrDataPreviewDragEnter;            
            dgrData.PreviewDragOver += dgrDataPreviewDragOver;
            dgrData.PreviewMouseLeftButtonDown += dgrData_PreviewMouseLeftButtonDown;            
            dgrData.Drop += dgrDataDragDrop;
            // setFields runs after updateData, so the grid already has the bound columns it hides
            // and relabels.
            setFields();
            // The flag is set only after all setup above has finished, so if a step throws, the
            // next load tries the whole setup again.
            UtilsSession.setCpLoaded("cpDoc" + UtilsMisc.m_separator, true);
        }
        #endregion

        #region Events
        void dgrData_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {            
            // Walks up from the element actually pressed to its enclosing CellValuePresenter; a
            // press that is not inside a cell returns with no effect.
            DependencyObject obj = e.OriginalSource as DependencyObject;
            if (obj == null)
                return;
            CellValuePresenter cvp = Utilities.GetAncestorFromType(obj, typeof(CellValuePresenter), true) as CellValuePresenter;
            if (cvp == null)
                return;
            // Only cells of the doc_path column react, and marking the preview event handled keeps
            // the grid's own mouse-down handling from running for this press.
            if (cvp.Field.Name == "doc_path")
            {
                e.Handled = true;
                try
                {
                    // Process.Start hands the stored path to the shell, which opens the file or
                    // folder with its associated program; any exception, including one from a null
                    // cell value or a missing file, is swallowed with no message.
                    System.Diagnostics.Process.Start(cvp.Value.ToString());
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// DragOver in the datagrid
        /// </summary>
        private void dgrDataPreviewDragOver(object sender, DragEventArgs e)
        {            
            // Handling the preview event also marks the paired bubbling DragOver as handled, so
            // the grid's own DragOver handlers do not run.
            e.Handled = true;
        }

        /// <summary>
        /// DragEnter MouseDown in the datagrid
        /// </summary>
        private void dgrDataPreviewDragEnter(object sender, DragEventArgs e)
        {
            // Only data that carries a file list is accepted, with the copy effect; anything else
            // shows the no-drop effect.
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Drop
        /// </summary>
        private void dgrDataDragDrop(object sender, DragEventArgs e)
        {
            DataObject dataObject = e.Data as DataObject;
            if (dataObject.ContainsFileDropList())
            {
                var fileNames = dataObject.GetFileDropList();
                StringBuilder builder = new StringBuilder();

                // The loop ends after its first pass, so when several files are dropped, only the
                // first one opens a details dialog.
                foreach (var fileName in fileNames)
                {
                    var tmp = new adminDocDet();
                    tmp.isNew = true;
                    tmp.doc_path.Text = fileName.ToString();
                    // The description defaults to the text after the last backslash, so
                    // C:\docs\report.pdf gives report.pdf; a name with no backslash makes
                    // LastIndexOf return -1, and Substring(0) keeps the whole name.
                    tmp.doc_description.Text = fileName.Substring(fileName.LastIndexOf("\\") + 1);
                    // ShowDialog blocks until the user closes the details window.
                    tmp.ShowDialog();
                    break;
                }
            }
            // The drop is marked handled whether or not it carried files.
            e.Handled = true;
        }

        /// <summary>
        /// Open details
        /// </summary>
        void dgrData_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            editItem();
        }
        #endregion

        #region Set/Update/Delete/Save
        /// <summary>
        /// Window visible to edit an item
        /// </summary>
        public void editItem()
        {
            // Does nothing when no row is selected; otherwise the dialog gets the row itself, in
            // edit mode.
            System.Data.DataRow row = UtilsMisc.getSelectedRow(dgrData);
            if (row != null)
            {
                var tmp = new adminDocDet();
                tmp.isNew = false;
                tmp.dr = row;
                tmp.ShowDialog();
            }
        }

        /// <summary>
        /// Remove an item
        /// </summary>
        public void removeItem()
        {
            // Confirmation is asked only when the grid has an active record; without one, the
            // no-selection message is shown instead.
            if (dgrData.ActiveRecord != null)
            {
                winMsgYesNo winReq = new winMsgYesNo();
                winReq.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                winReq.ShowDialog();
                if (winReq.m_yes == true)
                {
                    System.Data.DataRow row = UtilsMisc.getSelectedRow(dgrData);
                    // If no row can be read after confirmation, it returns silently without
                    // deleting.
                    if (row == null)
                        return;
                    // The delete receives the document id and the current user's id, and the grid
                    // is rebound only when Utils.deleteDocument reports success.
                    Dictionary<string, object> par = new Dictionary<string, object>();
                    par.Add("doc_id", row["doc_id"]);
                    par.Add("trcoper_user", Utils.user.Id);

                    if (Utils.deleteDocument(par))
                    {
                        updateData();
                    }
                }
            }
            else
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
        }

        /// <summary>
        /// manage to open adminDocDet to add an item
        /// </summary>
        public void addItem()
        {
            var tmp = new adminDocDet();
            tmp.isNew = true;
            tmp.ShowDialog();
        }

        public void updateData()
        {
            // Clearing the source first makes the grid drop its current records before the default
            // view of the reloaded table is bound.
            dgrData.DataSource = null;
            dgrData.DataSource = Utils.getDocuments().DefaultView;
        }
        #endregion

        private void setFields()
        {
            // Hides the five id and grouping columns and gives Italian captions to the four
            // columns left visible.
            UtilsMisc.hideColumns(dgrData, "doct_id");
            UtilsMisc.hideColumns(dgrData, "doct_group");
            UtilsMisc.hideColumns(dgrData, "docg_id");
            UtilsMisc.hideColumns(dgrData, "doc_id");
            UtilsMisc.hideColumns(dgrData, "doc_category");
            UtilsMisc.setLabel(dgrData, "doc_description", "Descrizione");
            UtilsMisc.setLabel(dgrData, "doct_name", "Categoria");
            UtilsMisc.setLabel(dgrData, "docg_name", "Gruppo");
            UtilsMisc.setLabel(dgrData, "doc_path", "Percorso");
            dgrData.UpdateLayout();
        }

        /// <summary>
        /// set table to flat or tiles
        /// </summary>
        public void setFlatTable()
        {
            UtilsMisc.setFlatTable(dgrData);
        }

        /// <summary>
        /// set table to groups or not
        /// </summary>
        public void setFreeGroup()
        {
            UtilsMisc.setFreeGroup(dgrData);
        }

        /// <summary>
        /// print the table to excel
        /// </summary>
        public void exportExcel()
        {
            UtilsMisc.exportExcel(dgrData);
        }

        /// <summary>
        /// set Table fit mode
        /// </summary>
        public void setFitMode()
        {
            UtilsMisc.setFitMode(dgrData);
        }

        private void usr_BorderDetails1_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            //REQUIRED: cause I add control into a tab control and the control that I added (for example the one into the account windows) remain alive when the user click on another tab
            e.Handled = true;
        }
    }
}
