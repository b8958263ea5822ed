using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;

/// <summary>
/// Gestione del dettaglio verbale di conclusione della commessa
/// </summary>


namespace melnorel
{
    /// <summary>
    /// Interaction logic for admindocvdadet.xaml
    /// </summary>
    public partial class adminDocVDADet : Window
    {
        public DataRow dr;
        public bool isNew;
        public bool toModify;
        public DataTable dtElab;
        public DataTable dt;

        /// <summary>
        /// Costruttore
        /// </summary>
        public adminDocVDADet() {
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
            //Setta i dati
            setData();
            //Imposta le caption
            setFields();

            //Pulsanti
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];

            //Inibisce salvataggi
            btnSave.IsEnabled = Utils.user.getResourceByName("btnDocVda").IsReadonly ? false : true;
        }
        /// <summary>
        /// Procedura che imposta i dati
        /// </summary>
        private void setData() {
            // Data verbale
            docg_date.SelectedDate = DateTime.Today;
            //Preenza commesse
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["usr_id"] = Utils.user.Id;
            // All jobs are loaded, including inactive ones and those of other users. An existing
            // report may point to a job the current user would not otherwise see.
            parameters["only_active"] = false;
            // mi servono tutte le commesse per verificar quelle valide per questo verbale
            parameters["ignore_user"] = true;
            //ssvuota lista
            docg_job.Items.Clear();

            // preleva commesse da DB
            DataTable jobs = Utils.getJob(parameters);
            // A DataTable cannot be bound directly as an item list, so its IListSource view is
            // used to display job_label and select by job_id.
            docg_job.ItemsSource = ((System.ComponentModel.IListSource)jobs).GetList();
            docg_job.DisplayMemberPath = "job_label";
            docg_job.SelectedValuePath = "job_id";

            dtElab = new DataTable();
            dtElab.Columns.Add("docg_check", typeof(Boolean));
            dtElab.Columns.Add("docg_voice", typeof(string));

            // The checklist is fixed in code. Saved ticks are matched back by this exact text, so
            // rewording an entry drops its tick from reports already saved.
            addRow("Presenza contratto/ordine (ultima versione) approvato");
            addRow("Compilazione PGC (se previsto)");
            addRow("Compilazione PQC (se previsto)");
            addRow("Compilazione PLC (se previsto)");
            addRow("Verbale di riunione (VdR)");
            addRow("Corretta consegna (LDT_EEP)");
            addRow("Richiesta e ottenimento Certificato Regolare Esecuzione (CRE)");
            addRow("Registrazione Non Conformità (SNC-RSNC)");
            addRow("Corretta / completa archiviazione cartelle informatiche (GDT)");
            addRow("Corretta / completa archiviazione cartacea (faldone qualità commessa)");
            addRow("Fatturazione");

            dgrData.Items.Clear();
            dgrData.AutoGenerateColumns = false;
            dgrData.ItemsSource = dtElab.DefaultView;       
        }
        /// <summary>
        /// Aggiunge una riga elaborazioni
        /// </summary>
        /// <param name="value">Valore da aggiungere</param>
        private void addRow(string value) {
            DataRow dr = dtElab.NewRow();
            dr["docg_check"] = false;
            dr["docg_voice"] = value;
            dtElab.Rows.Add(dr);
        }
        /// <summary>
        /// Procedura che imposta il valore delle caption
        /// </summary>
        private void setFields() {
            // This runs after setData. The checklist rows must already exist, and the default date
            // of today is overwritten with the saved one.
            if (!isNew) {
                Dictionary<string, object> parm = new Dictionary<string, object>();
                if (!(dr["docg_content"] is DBNull)) {
                    parm = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(dr["docg_content"]));
                }
                docg_job.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(parm, "docg_job", "0"));
                docg_note.Text = UtilsMisc.GetValueDict(parm, "docg_note", "");
                // GetValueDict is called here without a fallback, so the result depends on what it
                // returns when docg_date is missing.
                docg_date.SelectedDate = Convert.ToDateTime(UtilsMisc.GetValueDict(parm, "docg_date"));

                string elabs = UtilsMisc.GetValueDict(parm, "docg_elabs", "");
                // The checklist is stored as one string of serialized entries joined by '§'. Empty
                // pieces are skipped.
                string[] values = elabs.Split('§');

                foreach (string value in values) {
                    if (value != "") {
                        Dictionary<string, object> parm2 = MySerializer.Deserialize<Dictionary<string, object>>(value);

                        for (int i = 0; i < dtElab.Rows.Count; i++) {
                            DataRow dr = dtElab.Rows[i];
                            // Only ticked entries are restored, and only when their text matches a
                            // current row. Rows start unticked, so nothing ever unticks here.
                            if (Convert.ToString(dr["docg_voice"]) == Convert.ToString(parm2["docg_voice"]) && Convert.ToBoolean(parm2["docg_check"])) {
                                dr["docg_check"] = true;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Controlla se i dati salvati sono validi
        /// </summary>
        /// <returns></returns>
        private string checkData() {
            string error = "";
            if (docg_job.SelectedItem == null) {
                error += "Commessa: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            } else if (isNew) {
                // When creating a new report the caller must supply dt with the existing reports.
                // Only one closure report per job is allowed.
                for (int i = 0; i < dt.Rows.Count; i++) {
                    DataRow dr = dt.Rows[i];
                    if (Convert.ToInt32(dr["docg_job_id"]) == Convert.ToInt32(docg_job.SelectedValue)) {
                        error += "E' stato già creato un verbale di archiviazione per questa commessa \r\n";
                    }
                }
            }

            return error;
        }
        /// <summary>
        /// Procedura che effettua il salvataggio nel database
        /// </summary>
        private void proceedToSave() {
            Dictionary<string, object> parms = new Dictionary<string, object>();
            Dictionary<string, object> parm = new Dictionary<string, object>();

            if (!isNew) {
                parms.Add("docg_id", dr["docg_id"]);
            } else {
                // An id of -1 tells saveGeneralDoc to insert a new record instead of updating one.
                parms.Add("docg_id",-1);
            }

            parms.Add("docg_type","VDA");
            parm["docg_job"] = docg_job.SelectedValue;
            parm["docg_note"] = docg_note.Text;
            parm["docg_date"] = docg_date.SelectedDate;
            parm["docg_user"] = Utils.user.Id;
            string stringa="";
            // Each row becomes one serialized entry. For example, two rows produce
            // "{entry1}§{entry2}", with no separator before the first entry. setFields splits on
            // the same character.
            for (int i = 0; i < dtElab.Rows.Count; i++) {
                DataRow dr = dtElab.Rows[i];
                if (stringa != "")
                    stringa += "§";

                Dictionary<string, object> parmElab = new Dictionary<string, object>();
                parmElab["docg_check"] = dr["docg_check"];
                parmElab["docg_voice"] = dr["docg_voice"];
                stringa += MySerializer.Serialize(parmElab);

            }
            parm["docg_elabs"] = stringa;
            parms.Add("docg_content", MySerializer.Serialize(parm));
            parms.Add("trcoper_user", Utils.user.Id);
            // se salvo i dati effettuo la chiusura
            if (Utils.saveGeneralDoc(parms)) {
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
            Close();
        }
        /// <summary>
        /// Procedura che aggiorna la finestra
        /// </summary>
        /// <param name="sender">Oggetto che ha generato l'evento</param>
        /// <param name="e">Parametri dell'evento</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            if (toModify) {
                // The active content pane is assumed to be the report list, and the cast throws if
                // it is something else.
                adminDocVDA adminDetails = (adminDocVDA)UtilsSession.m_cp.Content;
                adminDetails.updateData();
            } 
        }

        private void btnAddVoice_Click(object sender, RoutedEventArgs e) {

        }

        private void btnRemoveVoice_Click(object sender, RoutedEventArgs e) {

        }
    }
}
