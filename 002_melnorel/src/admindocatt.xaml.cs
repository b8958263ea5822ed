using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using Infragistics.Windows.DataPresenter;

/// <summary>
/// Codice di gestione del pannello documenti ATT
/// </summary>

namespace melnorel
{
	/// <summary>
	/// Interaction logic for admindocatt.xaml
	/// </summary>
	public partial class adminDocATT : UserControl
	{
        /// <summary>
        /// Costruttore
        /// </summary>
		public adminDocATT() {
			this.InitializeComponent();
            
		}
        /// <summary>
        /// Evento di load della window
        /// </summary>
        /// <param name="sender">Oggetto che ha generato l'evento</param>
        /// <param name="e">Parametri dell'evento</param>
        private void admin_Loaded(object sender, RoutedEventArgs e) {
            //se Tab non caricato...
            if (!UtilsSession.existPaneLoaded("cpDocATT" + UtilsMisc.m_separator)) {

                // The pane key is flagged in setCpLoaded at the end of initData. Reloading the tab
                // therefore neither fetches the data again nor attaches the double-click handler a
                // second time, which would open the edit dialog twice.
                initData();
            }
        }
        /// <summary>
        /// Procedura che inizializa i dati
        /// </summary>
        private void initData() {
            // Assigned only on first load of the pane, together with the data and the double-click
            // handler.
            lblTitle.Content = "Attrezzature e strum. secondari (ATT)";

            //Aggiorna griglia
            updateData();

            //Eventi doppio clic nella griglia
            dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);

            //Imposta le caption
            setFields();

            //Pannello caricato
            UtilsSession.setCpLoaded("cpDocATT" + UtilsMisc.m_separator, true);
        }
        /// <summary>
        /// Procedura che stampa documento
        /// </summary>
        public void printItem() {
            //Stampa docmento
            if (UtilsMisc.getSelectedRow(dgrData) != null) {
                DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                UtilsMisc.PrintATT(dr);
            } else {
                UtilsMisc.openMessageWindow("Selezionare un elemento");
            }
        }

        /// <summary>
        /// Evento di doppio click nella griglia
        /// </summary>
        /// <param name="sender">Oggetto che ha generato l'evento</param>
        /// <param name="e">Parametri dell'evento</param>
        private void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            editItem();
        }
        /// <summary>
        /// Procedura che edita elemento
        /// </summary>
        public void editItem() {
            // No null check on ActiveRecord is needed here because a null row is simply skipped. A
            // double-click on an empty area opens nothing.
            DataRow dr = UtilsMisc.getSelectedRow(dgrData);

            if (dr != null) {

                adminDocATTDet adminDetails = new adminDocATTDet();
                adminDetails.isNew = false;
                adminDetails.dr = dr;
                // Modal dialog. The grid is refreshed from the dialog's own closing logic, not
                // here.
                adminDetails.ShowDialog();
            }
        }
        /// <summary>
        /// Procedura di rimozione elemento
        /// </summary>
        public void removeItem() {
            // se sto eliminando...
            if (UtilsMisc.getSelectedRow(dgrData) != null) {
                winMsgYesNo yesNo = new winMsgYesNo();
                yesNo.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                yesNo.ShowDialog();

                //se confermo...
                if (yesNo.m_yes) {
                    //Leggi dati elemento selezionato
                    DataRow dr = UtilsMisc.getSelectedRow(dgrData);
                    //parametri
                    Dictionary<string, Object> parameters = new Dictionary<string, object>();
                    // Deletion goes by docg_id alone, and the current user is passed along for the
                    // operation log. The list is reloaded only when the delete reports success.
                    parameters.Add("docg_id", dr["docg_id"]);
                    parameters.Add("trcoper_user", Utils.user.Id);

                    // se elimino l'elemento
                    if (Utils.deleteGeneralDocument(parameters)) {
                        //aggiorna i dati
                        updateData();
                    }
                }
            } else {
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
            }
        }
        /// <summary>
        /// Procedura di aggiunta elemento
        /// </summary>
        public void addItem() {
            //preparo finestra di dialogo
            adminDocATTDet adminDetails = new adminDocATTDet();
            // No row is passed when isNew is true. The dialog must not read dr in that case.
            adminDetails.isNew = true;
            adminDetails.ShowDialog();
        }

        /// <summary>
        /// Aggiorna elementi nel dgrData
        /// </summary>
        public void updateData() {

            DataTable dtDocs = Utils.getGeneralDocuments("ATT");
            // These display columns are not part of the query result. They are added here and
            // filled from the serialized docg_content of each row.
            dtDocs.Columns.Add("docg_code", typeof(string));
            dtDocs.Columns.Add("docg_name", typeof(string));
            dtDocs.Columns.Add("docg_forn", typeof(string));
            dtDocs.Columns.Add("docg_resp", typeof(string));
            
            for (int i = 0; i < dtDocs.Rows.Count; i++) {
                DataRow dr = dtDocs.Rows[i];
                Dictionary<string, object> parms = new Dictionary<string, object>();
                // A null content leaves the dictionary empty, so every derived column falls back
                // to an empty string.
                if (!(dr["docg_content"] is DBNull)) {
                    parms = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(dr["docg_content"]));
                }
                dr["docg_code"] = UtilsMisc.GetValueDict(parms, "docg_code", "");
                dr["docg_name"] = UtilsMisc.GetValueDict(parms, "docg_name", "");
                dr["docg_forn"] = UtilsMisc.GetValueDict(parms, "docg_forn", "");
                // The responsible person is stored as a user id inside the content. This line
                // looks that user up and shows only the surname from the first returned row.
                int respId;
                DataTable dtResp = null;
                if (int.TryParse(UtilsMisc.GetValueDict(parms, "docg_resp", ""), out respId)) {
                    dtResp = Utils.getUser(respId);
                }
                dr["docg_resp"] = (dtResp != null && dtResp.Rows.Count > 0) ? Convert.ToString(dtResp.Rows[0]["usr_surname"]) : "";
            }
           
            // Clearing the source first forces the grid to rebind even when the new view has the
            // same shape as the old one.
            dgrData.DataSource = null;
            dgrData.DataSource = dtDocs.DefaultView;
        }
        /// <summary>
        /// Imposta caption, nasconde elementi
        /// </summary>
        private void setFields() {
            // initData calls this after updateData, because the grid fields must already exist
            // before they can be hidden or relabelled.
            UtilsMisc.hideColumns(dgrData, "docg_id");
            UtilsMisc.hideColumns(dgrData, "docg_content");
            UtilsMisc.hideColumns(dgrData, "docg_type");
            
            UtilsMisc.setLabel(dgrData, "docg_code", "Codice");
            UtilsMisc.setLabel(dgrData, "docg_name", "Denominazione");
            UtilsMisc.setLabel(dgrData, "docg_resp", "Resposabile");
            UtilsMisc.setLabel(dgrData, "docg_forn", "Fornitore / Costruttore");

            //Forza update layout campi maschera
            dgrData.UpdateLayout();
        }
        /// <summary>
        /// Imposta tabella da dgrData
        /// </summary>
        public void setFlatTable() {
            UtilsMisc.setFlatTable(dgrData);
        }
        /// <summary>
        /// Apre configurazione della griglia 
        /// </summary>
        public void setFreeGroup() {
            UtilsMisc.setFreeGroup(dgrData);
        }
        /// <summary>
        /// Esporta file Excel dei docmenti
        /// </summary>
        public void exportExcel() {
            UtilsMisc.exportExcel(dgrData);
        }
        /// <summary>
        /// Fit mode finestra
        /// </summary>
        public void setFitMode() {
            //Larghezza colonne in modo che possano contenere tutti i dati
            UtilsMisc.setFitMode(dgrData);
        }

        private void usr_BorderDetails1_Loaded(object sender, RoutedEventArgs e) {

        }

        private void user1_Unloaded(object sender, RoutedEventArgs e) {
            // Marking the event handled stops the unload from bubbling further up the tree.
            e.Handled=true;
        }
	}
}
