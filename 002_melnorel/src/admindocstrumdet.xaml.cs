/*
 * Edit window for one STRUM general document. On load it builds a one-row grid table. It then
 * either fills the form from the serialized docg_content of dr or, for a new document, proposes
 * the next docg_num from dtt, so the caller must set isNew and then dr or dtt before the window
 * loads. Saving validates the number and description, commits the grid, and packs every text
 * field, three check states as "True"/"False" strings and the non-empty grid rows into one
 * dictionary sent through Utils.saveGeneralDoc. toModify decides in Window_Closing whether the
 * adminDocSTRUM list in the session pane is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminDocSTRUMDet.xaml
    /// </summary>
    public partial class adminDocSTRUMDet : Window
    {
        /// <summary>
        /// Source row of the document being edited; read only when isNew is false, for docg_content
        /// on load and docg_id on save.
        /// </summary>
        public DataRow dr;
        /// <summary>
        /// Chooses between filling the form from dr and numbering from dtt, and makes the save send
        /// docg_id -1.
        /// </summary>
        public bool isNew;
        /// <summary>
        /// Set true by Save, even when validation then fails, and false by Undo; read on closing to
        /// decide on refreshing the parent list.
        /// </summary>
        public bool toModify;
        /// <summary>
        /// Backing table of the grid, one string column per field of a grid row; rebuilt by setData
        /// on every load.
        /// </summary>
        public DataTable dtElab;
        /// <summary>
        /// Existing documents, scanned only for a new document to find the highest docg_num; it
        /// must be set in that case or the scan throws on a null table.
        /// </summary>
        public DataTable dtt;

        public adminDocSTRUMDet()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Begin dragging the window
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // setData must run first, because setFields removes the placeholder row from dtElab
            // and appends to it.
            setData(); 
            setFields();
            // labels
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            // Save stays disabled when the user's btnDocSTRUM resource is read-only; Undo and the
            // close image still work.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnDocSTRUM").IsReadonly;
        }

        private void setData()
        {
            // sistemo le righe relative agli elaborati
            dtElab = new DataTable();
            dtElab.Columns.Add("datat", typeof(string));
            dtElab.Columns.Add("mis1", typeof(string));
            dtElab.Columns.Add("mis2", typeof(string));
            dtElab.Columns.Add("mis3", typeof(string));
            dtElab.Columns.Add("visto", typeof(string));
            dtElab.Columns.Add("osservazioni", typeof(string));
            dtElab.Columns.Add("datap", typeof(string));

            // A single blank row gives a new document an editable line in the grid; setFields
            // removes it again when loading an existing document.
            DataRow r = dtElab.NewRow();
            r["datat"] = ""; r["datap"] = "";
            r["mis1"] = ""; r["mis2"] = ""; r["mis3"] = "";
            r["visto"] = ""; r["osservazioni"] = "";
            dtElab.Rows.Add(r);

            // With generation off, only the columns declared on the grid are shown, and they must
            // bind to the column names added above.
            dgrData.AutoGenerateColumns = false;
            dgrData.ItemsSource = dtElab.DefaultView;
        }

        private void setFields()
        {
            // riempo i campi
            if (!isNew)
            {
                // Stays empty when docg_content is DBNull, so every field below then takes its
                // default value.
                Dictionary<string, object> dt = new Dictionary<string, object>();

                if (!(dr["docg_content"] is DBNull))
                {
                    dt = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(dr["docg_content"])); 
                }
                
                docg_anno.Text = UtilsMisc.GetValueDict(dt, "docg_anno", "");
                docg_code.Text = UtilsMisc.GetValueDict(dt, "docg_code", "");
                docg_controlli.Text = UtilsMisc.GetValueDict(dt, "docg_controlli", "");
                docg_costr.Text = UtilsMisc.GetValueDict(dt, "docg_costr", "");
                docg_descr.Text = UtilsMisc.GetValueDict(dt, "docg_descr", "");
                docg_freq.Text = UtilsMisc.GetValueDict(dt, "docg_freq", "");
                docg_metodi.Text = UtilsMisc.GetValueDict(dt, "docg_metodi", "");
                docg_mezzi.Text = UtilsMisc.GetValueDict(dt, "docg_mezzi", "");
                docg_model.Text = UtilsMisc.GetValueDict(dt, "docg_model", "");
                docg_num.Text = UtilsMisc.GetValueDict(dt, "docg_num", "");
                docg_serie.Text = UtilsMisc.GetValueDict(dt, "docg_serie", "");
                docg_tolleranza.Text = UtilsMisc.GetValueDict(dt, "docg_tolleranza", "");
                docg_ubic.Text = UtilsMisc.GetValueDict(dt, "docg_ubic", "");

                // Flags are stored as the strings "True"/"False"; any other value, including a
                // missing key, leaves the box unchecked.
                string r = UtilsMisc.GetValueDict(dt, "docg_interni", "False");
                if (r == "True")
                {
                    docg_interni.IsChecked = true;
                }
                else { docg_interni.IsChecked = false; }

                string s = UtilsMisc.GetValueDict(dt, "docg_esterni", "False");
                if (s == "True")
                {
                    docg_esterni.IsChecked = true;
                }
                else { docg_esterni.IsChecked = false; }

                // docg_disp drives the yes/no radio pair: "True" checks rdbyes, any other value
                // unchecks it and checks rdbno.
                string t = UtilsMisc.GetValueDict(dt, "docg_disp", "False");
                if (t == "True")
                {
                    rdbyes.IsChecked = true;
                }
                else { rdbyes.IsChecked = false; rdbno.IsChecked = true; }

                // sistemo le righe relative agli elaborati
                string content = UtilsMisc.GetValueDict(dt, "docg_elabs", "");
                
                // estraggo i vari campi
                string[] appdata = content.Split('§');
                // Split always returns at least one element, so the placeholder row is always
                // removed; an empty docg_elabs yields a single "", which the loop skips, leaving
                // the grid with no rows.
                if (appdata.Length > 0)
                {
                    dtElab.Rows.RemoveAt(0);
                }

                foreach (string s2 in appdata)
                {
                    if (s2 != "")
                    {
                        // Each fragment is one serialized row dictionary; a fragment missing any
                        // of the seven keys makes the dictionary indexer throw
                        // KeyNotFoundException.
                        Dictionary<string, object> dtlocal = MySerializer.Deserialize<Dictionary<string, object>>(s2);
                        DataRow rdgv = dtElab.NewRow();
                        rdgv["datat"] = dtlocal["datat"];
                        rdgv["mis1"] = dtlocal["mis1"];
                        rdgv["mis2"] = dtlocal["mis2"];
                        rdgv["mis3"] = dtlocal["mis3"];
                        rdgv["visto"] = dtlocal["visto"];
                        rdgv["osservazioni"] = dtlocal["osservazioni"];
                        rdgv["datap"] = dtlocal["datap"];
                        dtElab.Rows.Add(rdgv);
                    }
                }
            }
            else 
            { 
                // get the highest value
                int maxnum = 0;
                // Example: stored numbers "3", "7" and "x" give maxnum 7 and a proposal of 8; with
                // no rows in dtt the proposal is 1.
                for (int i = 0; i < dtt.Rows.Count; i++)
                {
                    DataRow r = dtt.Rows[i];
                    Dictionary<string, object> dom = new Dictionary<string, object>();
                    if (!(r["docg_content"] is DBNull))
                    {
                        dom = MySerializer.Deserialize<Dictionary<string, object>>
                            (Convert.ToString(r["docg_content"]));
                    }
                    // An empty or non-numeric number makes Convert.ToInt32 throw; the catch skips
                    // that row instead of aborting the scan.
                    try
                    {
                        int num = Convert.ToInt32(UtilsMisc.GetValueDict(dom, "docg_num", ""));
                        if (num > maxnum) { maxnum = num; }
                    }
                    catch (Exception) { }
                }
                
                // Only docg_num is prefilled for a new document; the other fields are left as they
                // are.
                docg_num.Text = (maxnum + 1).ToString(); 
            }
        }

        /// <summary>
        /// Returns true only for a table of exactly one row whose seven fields are all null or
        /// empty; zero rows count as empty, and two or more rows count as not empty whatever they
        /// contain.
        /// </summary>
        private bool isVoiceEmpty(DataTable dt)
        {
            if (dt.Rows.Count > 1) { return false; }
            else if (dt.Rows.Count == 0) { return true; }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                if (dr["datat"] == null || Convert.ToString(dr["datat"]) == "")
                {
                    if (dr["mis1"] == null || Convert.ToString(dr["mis1"]) == "")
                    {
                        if (dr["mis2"] == null || Convert.ToString(dr["mis2"]) == "")
                        {
                            if (dr["mis3"] == null || Convert.ToString(dr["mis3"]) == "")
                            {
                                if (dr["visto"] == null || Convert.ToString(dr["visto"]) == "")
                                {
                                    if (dr["osservazioni"] == null || Convert.ToString(dr["osservazioni"]) == "")
                                    {
                                        if (dr["datap"] == null || Convert.ToString(dr["datap"]) == "")
                                        {
                                            return true;   
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false; 
        }

        /// <summary>
        /// Returns one line per missing mandatory field, number and description; an empty result
        /// means the form passes. Text of only spaces counts as filled.
        /// </summary>
        private string checkData()
        {
            string msg = "";
            if (docg_num.Text == "") { msg += "Num.: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n"; }
            if (docg_descr.Text == "") { msg += "Descrizione: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n"; }
            return msg;
        }

        /// <summary>
        /// Sends docg_id (the row's id, or -1 for a new document), type STRUM, the serialized field
        /// dictionary as docg_content and the current user id.
        /// </summary>
        private void proceedToSave()
        { 
            Dictionary<string, object> pars = new Dictionary<string, object>();
            Dictionary<string, object> doc = new Dictionary<string, object>();
            // committo le modifiche nel datagrid
            dgrData.CommitEdit();
            if (!isNew) { pars.Add("docg_id", dr["docg_id"]); }
            else { pars.Add("docg_id", -1); }
            pars.Add("docg_type", "STRUM");
            
            doc["docg_anno"] = docg_anno.Text;
            doc["docg_code"] = docg_code.Text;
            doc["docg_controlli"] = docg_controlli.Text;
            doc["docg_costr"] = docg_costr.Text;
            doc["docg_descr"] = docg_descr.Text;
            doc["docg_freq"] = docg_freq.Text;
            doc["docg_metodi"] = docg_metodi.Text;
            doc["docg_mezzi"] = docg_mezzi.Text;
            doc["docg_model"] = docg_model.Text;
            doc["docg_num"] = docg_num.Text;
            doc["docg_serie"] = docg_serie.Text;
            doc["docg_tolleranza"] = docg_tolleranza.Text;
            doc["docg_ubic"] = docg_ubic.Text;
            
            if (Convert.ToBoolean(docg_interni.IsChecked)) { doc["docg_interni"] = "True"; }
            else { doc["docg_interni"] = "False"; }
            if (Convert.ToBoolean(docg_esterni.IsChecked)) { doc["docg_esterni"] = "True"; }
            else { doc["docg_esterni"] = "False"; }
            if (Convert.ToBoolean(rdbyes.IsChecked)) { doc["docg_disp"] = "True"; }
            else { doc["docg_disp"] = "False"; }
            
            String content = "";
            // Rows whose seven fields are all null or empty are dropped, so an untouched
            // placeholder row is never saved.
            for (int i = 0; i < dtElab.Rows.Count; i++)
            {
                DataRow dr = dtElab.Rows[i];
                if ((dr["datat"] != null && Convert.ToString(dr["datat"]) != "") ||
                (dr["mis1"] != null && Convert.ToString(dr["mis1"]) != "") ||
                (dr["mis2"] != null && Convert.ToString(dr["mis2"]) != "") ||
                (dr["mis3"] != null && Convert.ToString(dr["mis3"]) != "") ||
                (dr["visto"] != null && Convert.ToString(dr["visto"]) != "") ||
                (dr["osservazioni"] != null && Convert.ToString(dr["osservazioni"]) != "") ||
                (dr["datap"] != null && Convert.ToString(dr["datap"]) != ""))
                {
                    // Rows are joined with '§', the same separator setFields splits on; a '§'
                    // typed into a cell is serialized as a character reference, so it does not.
                    if (content != "") { content += "§"; }
                    Dictionary<string, object> dt = new Dictionary<string, object>();
                    // DBNull cells, as in columns never edited in a row added through the grid,
                    // are stored as empty strings so every saved row carries all seven keys that
                    // setFields reads back.
                    dt["datat"] = (dr["datat"] == null || dr["datat"] == DBNull.Value) ? "" : dr["datat"];
                    dt["mis1"] = (dr["mis1"] == null || dr["mis1"] == DBNull.Value) ? "" : dr["mis1"];
                    dt["mis2"] = (dr["mis2"] == null || dr["mis2"] == DBNull.Value) ? "" : dr["mis2"];
                    dt["mis3"] = (dr["mis3"] == null || dr["mis3"] == DBNull.Value) ? "" : dr["mis3"];
                    dt["visto"] = (dr["visto"] == null || dr["visto"] == DBNull.Value) ? "" : dr["visto"];
                    dt["osservazioni"] = (dr["osservazioni"] == null || dr["osservazioni"] == DBNull.Value) ? "" : dr["osservazioni"];
                    dt["datap"] = (dr["datap"] == null || dr["datap"] == DBNull.Value) ? "" : dr["datap"];
                    content += MySerializer.Serialize<Dictionary<string, object>>(dt);
                }
            }

            // The grid rows travel as one nested string inside the document dictionary, so they
            // pass through the serializer twice.
            doc["docg_elabs"] = content;
            pars.Add("docg_content", MySerializer.Serialize<Dictionary<string, object>>(doc));

            pars.Add("trcoper_user", Utils.user.Id);
            // When saving fails the window stays open with the user's input intact.
            if (Utils.saveGeneralDoc(pars))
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
            // Set before validation, so closing after a rejected save still refreshes the list.
            toModify = true;
            // checkData is passed as a delegate; proceedToSave runs only when checkSavedData
            // returns true.
            if (UtilsMisc.checkSavedData(checkData))
            {
                proceedToSave();   
            }
        }
  
        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            toModify = false;
            Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Needs UtilsSession.m_cp to be showing an adminDocSTRUM; any other content makes the
            // cast throw. Closing through the close image keeps whatever toModify already holds.
            if (toModify) 
            {
                adminDocSTRUM user = (adminDocSTRUM)UtilsSession.m_cp.Content;
                user.updateData();
            }
        }
    }
}
