using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
	public partial class adminAnagDocCat : UserControl
	{
        private string mtype = "";
		#region Inizializzazione
        public adminAnagDocCat(string type)
		{
            this.mtype = type;
			this.InitializeComponent();
		}

        /// <summary>
        /// Controllo principale dell'inizializzazione di questa sezione
        /// </summary>
		private void admin_Loaded(object sender, RoutedEventArgs e)
		{  
            // The pane is initialised once per type: the key combines the type with the separator,
            // so each of the four lists keeps its own loaded flag.
            if (!UtilsSession.existPaneLoaded("cpDocCat" + mtype + UtilsMisc.m_separator))
                this.initData();
		}

		private void initData()
		{
            if (this.mtype == "CATEGORY")
            {
                lblTitle.Content = "Categorie Documenti";
            }
            if (this.mtype == "FASI")
            {
                lblTitle.Content = "Fasi";
            }
            if (this.mtype == "ATTIVITA")
            {
                lblTitle.Content = "Attività";
            }
            if (this.mtype == "OUTPUT")
            {
                lblTitle.Content = "Output";
            }
            //Scarica i dati dal database e li inserisce nelle tabelle
            this.updateData();
            // The handler is attached inside initData, which runs once per key, so a double click
            // is not handled twice on reload.
            this.dgrData.MouseDoubleClick += new MouseButtonEventHandler(dgrData_MouseDoubleClick);
            this.setFields();
            // Marking the pane loaded last means a failure earlier in initData lets the next
            // Loaded event try again.
            UtilsSession.setCpLoaded("cpDocCat" + mtype + UtilsMisc.m_separator, true);
		}

        private void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.editItem();
        }
		#endregion

		#region Comandi tasti
		/// <summary>
		/// Apre una finestra di dialogo per modificare la voce selezionata
		/// </summary>
		public void editItem()
		{
			// With no row selected a double click or edit does nothing.
			DataRow dr = UtilsMisc.getSelectedRow(this.dgrData);
			if (dr != null)
			{
				// The dialog is modal; the list is refreshed by the dialog's closing handler, not
				// here.
				adminAnagDocCatDet det = new adminAnagDocCatDet(mtype);
                det.isNew = false;  //Modifica
				det.dr = dr;
                det.ShowDialog();
			}
		}

		/// <summary>
		/// Rimuove una voce
		/// </summary>
		public void removeItem()
		{
			//Controllo che una riga sia selezionata
			if (UtilsMisc.getSelectedRow(this.dgrData) != null)
			{
				//Chiede conferma della richiesta
				winMsgYesNo winMsg = new winMsgYesNo();
				// Deletion needs a selected row and an explicit yes.
				winMsg.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM]; //Cancella le righe selezionate
				winMsg.ShowDialog();
				if (winMsg.m_yes)
				{
                    //Prende la riga e la passa alla funzione che la cancella dal dataset
                    DataRow dr = UtilsMisc.getSelectedRow(this.dgrData);
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("doct_id", dr["doct_id"]);
                    param.Add("trcoper_user", Utils.user.Id);
                    // The grid is reloaded only when the delete succeeds.
                    if (Utils.deleteCategory(param))
                        this.updateData();
				}
			}
			else
				UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]); //Nessuna riga selezionata
		}

		/// <summary>
		/// Apre una finestra di dialogo per aggiungere una nuova voce
		/// </summary>
		public void addItem()
		{
			// The new entry is given the same type as this list.
			adminAnagDocCatDet det = new adminAnagDocCatDet(mtype);
            det.isNew = true;	//Inserimento
				det.ShowDialog();
		}
		#endregion
		
		#region Gestione tabelle
		#region Inizializzazione
		/// <summary>
		/// Scarica tutti i dati necessari nelle varie tabelle
		/// </summary>
		public void updateData()
		{
            // Clearing the source first forces the grid to rebind even when the new view has the
            // same shape.
            dgrData.DataSource = null;
			this.dgrData.DataSource = Utils.getDocCat(mtype).DefaultView;
		}

		/// <summary>
		/// Setta la visibilità delle colonne nelle varie tabelle e prepara i dati al primo avvio
		/// </summary>
		private void setFields()
		{
			//Imposta i dati delle tabelle
            UtilsMisc.hideColumns(dgrData, "doct_id");
            UtilsMisc.hideColumns(dgrData, "doct_group");
            UtilsMisc.hideColumns(dgrData, "docg_id");
            UtilsMisc.hideColumns(dgrData, "doct_type");
            UtilsMisc.hideColumns(dgrData, "label");
            UtilsMisc.setLabel(dgrData,"doct_name","Descrizione");
            UtilsMisc.setLabel(dgrData, "docg_name", "Gruppo");
            // The group column makes sense only for categories.
            if (mtype != "CATEGORY")
                UtilsMisc.hideColumns(dgrData, "docg_name");
			//Aggiorna l'interfaccia
			this.dgrData.UpdateLayout();
		}
		#endregion

		#region Layout griglia
		/// <summary>
		/// Inserisce la gridview nello schema piatto di visualizzazione
		/// </summary>
		///
		public void setFlatTable()
		{
            UtilsMisc.setFlatTable(dgrData);
		}

		/// <summary>
		/// Inserisce la gridview nello schema a gruppi di visualizzazione
		/// </summary>
		public void setFreeGroup()
		{
            UtilsMisc.setFreeGroup(dgrData);
		}

        /// <summary>
        /// Esporta i dati della griglia in excel e li visualizza
        /// </summary>
        public void exportExcel()
        {
            UtilsMisc.exportExcel(dgrData);
        }

        /// <summary>
        /// Toggle tra fit mode attivo e fit mode nullo
        /// </summary>
        public void setFitMode()
        {
            UtilsMisc.setFitMode(dgrData);
        }
		#endregion
		#endregion

		#region Aggiorna la pagina
		private void usr_BorderDetails1_Loaded(object sender, RoutedEventArgs e)
		{

		}
		#endregion

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            // Marking the unload as handled stops it travelling further up.
            e.Handled = true;
        }
    }
}
