using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;

/// <summary>
/// Codice di gestione del dettaglio della tabella delle chiavi cv
/// </summary>

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminAnagCvKeysDet.xaml
    /// </summary>
    public partial class adminAnagCvKeysDet : Window
    {
        public DataRow dr;
        public Boolean isNew;
        public Boolean toModify;
        
        /// <summary>
        /// Costruttore
        /// </summary>
        public adminAnagCvKeysDet() {
            InitializeComponent();
        }
        /// <summary>
        /// Evento di spostamento della finestra
        /// </summary>
        /// <param name="sender">Oggetto che ha generato l'evento</param>
        /// <param name="e">Parametri dell'evento</param>
        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            DragMove();
        }
        /// <summary>
        /// Evento di apertura della window
        /// </summary>
        /// <param name="sender">Oggetto che ha generato l'evento</param>
        /// <param name="e">Parametri dell'evento</param>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            //Imposta le caption
            setFields();

            //Pulsanti
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];

            //Inibisce salvataggi
            btnSave.IsEnabled = Utils.user.getResourceByName("btnAdminCvKeys").IsReadonly ? false : true;
        }
        /// <summary>
        /// Procedura che imposta il valore delle caption
        /// </summary>
        private void setFields() {
            if (!isNew) {
                // setto la chiave cv
                cvkey_code.Text = dr["cvkey_code"] is DBNull ? "" : Convert.ToString(dr["cvkey_code"]);
                cvkey_description.Text = dr["cvkey_description"] is DBNull ? "" : Convert.ToString(dr["cvkey_description"]);
            }
        }
        /// <summary>
        /// Controlla se i dati salvati sono validi
        /// </summary>
        /// <returns></returns>
        private string checkData()
        {
            string error = "";
            // Both fields are required. Each missing one adds its own line, so the user sees every
            // problem at once.
            if (cvkey_code.Text == "") {
                error +="Chiave: "+Utils.phrases[(int)Enums.phrasesList.missed_field]+"\r\n";
            }
            if (cvkey_description.Text == "")
            {
                error += "Descrizione: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }
            return error;
        }
        /// <summary>
        /// Procedura che effettua il salvataggio nel database
        /// </summary>
        private void proceedToSave() {
            //Dizionario dei parametri di salvataggio
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            //Parametro dell'id
            if (!isNew) {
                // A new key carries no id. saveCvKeys relies on the isNew flag to decide whether
                // to insert or update.
                parameters.Add("cvkey_id", dr["cvkey_id"]);
            }

            //Gestione del salvataggio
            parameters.Add("cvkey_code", cvkey_code.Text);
            parameters.Add("cvkey_description", cvkey_description.Text);
            
            //Utente
            parameters.Add("trcoper_user", Utils.user.Id);

            //Se effettivamente salvi
            if (Utils.saveCvKeys(parameters,isNew)) {
                // The dialog closes only after a successful save, so on failure the user keeps the
                // typed values.
                Close();
            }
        }
        /// <summary>
        /// Evento che effettua la chiusura della finestra
        /// </summary>
        /// <param name="sender">Oggetto che ha generato l'evento</param>
        /// <param name="e">Parametri dell'evento</param>
        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            Close();
        }
        /// <summary>
        /// Evento che effettua il salvataggio
        /// </summary>
        /// <param name="sender">Oggetto che ha generato l'evento</param>
        /// <param name="e">Parametri dell'evento</param>
        private void btnSave_Click(object sender, RoutedEventArgs e) {
            //Si è modificato contenuto dell'elemento
            toModify = true;
            // toModify is set before validation, so the key list is reloaded on close whether or
            // not the save went through.
            if (UtilsMisc.checkSavedData(checkData))
                proceedToSave();

        }
        /// <summary>
        /// Evento che effettua la chiusura della finestra
        /// </summary>
        /// <param name="sender">Oggetto che ha generato l'evento</param>
        /// <param name="e">Parametri dell'evento</param>
        private void btnUndo_Click(object sender, RoutedEventArgs e) {
            //non modificato, non salva nulla
            toModify = false;
            // Cancelling clears the flag so the list is not reloaded.
            Close();
        }
        /// <summary>
        /// Procedura che aggiorna la finestra
        /// </summary>
        /// <param name="sender">Oggetto che ha generato l'evento</param>
        /// <param name="e">Parametri dell'evento</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            if (toModify) {
                // The active content pane is assumed to be the CV key list. Opening this dialog
                // from any other pane makes the cast fail when it closes.
                adminAnagCvKeys adminDetails = (adminAnagCvKeys)UtilsSession.m_cp.Content;
                adminDetails.updateData();
            } 
        }
    }
}
