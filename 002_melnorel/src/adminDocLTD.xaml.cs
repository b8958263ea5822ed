/*
 * Lists the general documents of type LTD in a grid. It turns each row's serialized content into
 * customer, offer number, offer date and description columns, and offers print, edit, delete and
 * add actions. On the first Loaded event, initData sets the title, loads and binds the rows,
 * attaches the double-click handler, hides and relabels columns, then records the pane key through
 * UtilsSession. Later Loaded events skip all of that while the key is reported as loaded. Edit and
 * add open adminDocLTDDet as a modal dialog, while delete asks for confirmation and reloads only
 * when the delete call reports success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace melnorel
{
    /// <summary>
    /// Logica di interazione per adminDocLTD.xaml
    /// </summary>
    public partial class adminDocLTD : UserControl
    {
        public adminDocLTD()
        {
            InitializeComponent();
        }

        ///--------------------------------------------------------------------
        /// <summary>
        ///     Gestisce l'evento apertura della pagina
        /// </summary>
        ///--------------------------------------------------------------------
        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // The key is built exactly as initData stores it, so the two expressions must stay
            // identical; when it is reported as loaded, the grid keeps its current rows and no
            // second double-click handler is attached.
            if (!UtilsSession.existPaneLoaded("cpDocLTD" + UtilsMisc.m_separator))
            {
                initData();
            }
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Carica dati
        /// </summary>
        ///--------------------------------------------------------------------
        private void initData()
        {
            lblTitle.Content = "Lettere di trasmissione + Elenco Elab. (LTD)";
            // updateData runs before setFields so that the grid already holds the bound fields,
            // including the four derived ones, that setFields hides and labels.
            updateData();

            // Subscribed here rather than in the constructor, so the handler is added once,
            // together with the one-time load guarded by the session key.
            dgrData.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(dgrData_MouseDoubleClick);

            setFields();
            // Stored only after loading and column setup have finished, so an exception earlier in
            // initData leaves the key unset and the next Loaded event tries again.
            UtilsSession.setCpLoaded("cpDocLTD" + UtilsMisc.m_separator, true);
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Stampa elemento
        /// </summary>
        ///--------------------------------------------------------------------
        public void printItem()
        {
            // With no selected row, a message is shown instead of printing; otherwise the selected
            // DataRow, including its derived columns, is passed to PrintLTD.
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                DataRow dr = UtilsMisc.getSelectedRow(dgrData);

                UtilsMisc.PrintLTD(dr);
            }
            else
            {
                UtilsMisc.openMessageWindow("Selezionare un elemento");
            }
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Gestisce l'evento doppio click sulla riga
        /// </summary>
        ///--------------------------------------------------------------------
        private void dgrData_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            editItem();
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Edita la riga selezionata nella griglia
        /// </summary>
        ///--------------------------------------------------------------------
        public void editItem()
        {
            // When nothing is selected the method does nothing and shows no message, unlike
            // printItem and removeItem; otherwise the dialog receives the DataRow instance taken
            // from the grid, with isNew cleared.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            if (dr != null)
            {
                adminDocLTDDet det = new adminDocLTDDet();
                det.isNew = false;
                det.dr = dr;
                det.ShowDialog();
            }
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Cancella elemento
        /// </summary>
        ///--------------------------------------------------------------------
        public void removeItem()
        {
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                // chiedi conferma
                winMsgYesNo win = new winMsgYesNo();
                win.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                win.ShowDialog();
                // Only a Yes answer proceeds; the selected row is read again after the dialog
                // closes, and its docg_id is sent together with the current user id.
                if (win.m_yes)
                {
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                    Dictionary<string, Object> param = new Dictionary<string, Object>();
                    param.Add("docg_id", dr["docg_id"]);
                    param.Add("trcoper_user", Utils.user.Id);
                    // The grid is reloaded only when the delete reports success; otherwise the row
                    // stays listed.
                    if (Utils.deleteGeneralDocument(param))
                        updateData();
                }
            }
            else
            {
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]); // selezionare un elemento
            }
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Aggiunge un nuovo elemento
        /// </summary>
        ///--------------------------------------------------------------------
        public void addItem()
        {
            // The dialog is opened with isNew set and no row assigned.
            adminDocLTDDet det = new adminDocLTDDet();
            det.isNew = true;

            det.ShowDialog();
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Gestisce l'evento di caricamento righe
        /// </summary>
        ///--------------------------------------------------------------------
        public void updateData()
        {

            // ottieni lista documenti
            DataTable dt = Utils.getGeneralDocuments("LTD");
            // These four columns exist only in the table loaded here; they are filled row by row
            // from the dictionary deserialized out of docg_content.
            dt.Columns.Add("docg_customer", typeof(string));
            dt.Columns.Add("docg_offer_num", typeof(string));
            dt.Columns.Add("docg_offer_date", typeof(DateTime));
            dt.Columns.Add("docg_object", typeof(string));

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                try
                {
                    DataRow dr = dt.Rows[i];
                    Dictionary<string, Object> content = new Dictionary<string, Object>();
                    // A DBNull content leaves the dictionary empty, so every lookup below falls
                    // back to its default value.
                    if (!(dr["docg_content"] is DBNull))
                        content = MySerializer.Deserialize<Dictionary<string, Object>>(Convert.ToString(dr["docg_content"]));

                    // The customer id read from content is resolved to the surname in the first
                    // row returned. A missing id gives the default "", which Convert.ToInt32
                    // rejects, and an empty customer result fails on Rows[0]. Either exception
                    // jumps to the catch, and because this assignment comes first, the offer
                    // number, date and description of that row stay DBNull as well.
                    dr["docg_customer"] = Convert.ToString( Utils.getCustomer(Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_customer",""))).Rows[0]["cust_surname"]);
                    dr["docg_offer_num"] = UtilsMisc.GetValueDict(content, "docg_offer_num", "");
                    // .Date keeps only the day part and drops any time of day.
                    dr["docg_offer_date"] = Convert.ToDateTime(UtilsMisc.GetValueDict(content, "docg_offer_date")).Date;
                    dr["docg_object"] = UtilsMisc.GetValueDict(content, "docg_object", "");
                }
                catch (Exception)
                {
                }
            }

            // cancella elenco righe
            dgrData.DataSource = null;
            // fai il binding
            dgrData.DataSource = dt.DefaultView;
        }

        ///--------------------------------------------------------------------
        /// <summary>
        ///     Setta i campi della griglia
        /// </summary>
        ///--------------------------------------------------------------------
        private void setFields()
        {
            // Identifier, raw serialized content and type columns are hidden; readable labels go
            // on the derived columns built in updateData.
            UtilsMisc.hideColumns(dgrData, "docg_id");
            UtilsMisc.hideColumns(dgrData, "docg_content");
            UtilsMisc.hideColumns(dgrData, "docg_type");

            UtilsMisc.setLabel(dgrData, "docg_customer", "Cliente");
            UtilsMisc.setLabel(dgrData, "docg_offer_num", "Offerta/Ordine n°");
            UtilsMisc.setLabel(dgrData, "docg_offer_date", "Del");
            UtilsMisc.setLabel(dgrData, "docg_object", "Descrizione Incarico");

            dgrData.UpdateLayout();
            
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Setta tabella piatta
        /// </summary>
        ///--------------------------------------------------------------------
        public void setFlatTable()
        {
            UtilsMisc.setFlatTable(dgrData);
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Consente raggruppamento libero
        /// </summary>
        ///--------------------------------------------------------------------
        public void setFreeGroup()
        {
            UtilsMisc.setFreeGroup(dgrData);
        }

        ///--------------------------------------------------------------------
        /// <summary>
        ///     Esporta su Excel
        /// </summary>
        ///--------------------------------------------------------------------
        public void exportExcel()
        {
            UtilsMisc.exportExcel(dgrData);
        }
        ///--------------------------------------------------------------------
        /// <summary>
        ///     Setta Fit Mode
        /// </summary>
        ///--------------------------------------------------------------------
        public void setFitMode()
        {
            UtilsMisc.setFitMode(dgrData);
        }

        private void usr_BorderDetails1_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            // Marking the routed Unloaded event as handled stops it from reaching handlers further
            // along its route.
            e.Handled = true;
        }
    }
}
