/*
 * A WPF window for editing one document of type "OFF", either an existing row or a new one. On
 * load, setData fills the customer combo box and two user combo boxes and builds the item grid's
 * table with one blank row. setFields then either unpacks the row's serialized docg_content into
 * the controls, or for a new offer computes the next offer number from the other rows and fills in
 * template texts. Saving runs checkData, packs every field and the grid items into a dictionary,
 * serializes it into docg_content and hands it to Utils.saveGeneralDoc. After a save, closing the
 * window asks the adminDocOFF page in the session content to reload.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using System.Data;
using System.Windows.Controls;


namespace melnorel
{
    /// <summary>
    /// Logica di interazione per adminDocOFFDet.xaml
    /// </summary>
    public partial class adminDocOFFDet : Window
    {
        /// <summary>
        /// Row being edited. It is read only when isNew is false and must then carry docg_content
        /// and docg_id.
        /// </summary>
        public System.Data.DataRow dr;
        /// <summary>
        /// Chooses the branch in setFields and whether proceedToSave sends the row's docg_id or -1.
        /// It must be set before the window loads.
        /// </summary>
        public Boolean isNew;

        /// <summary>
        /// Set true by Save and false by Undo, and read by Window_Closing to decide whether to
        /// refresh the list page. Save sets it before validating, so closing after a failed
        /// validation also refreshes.
        /// </summary>
        public Boolean toModify=false;

        /// <summary>
        /// Backing table of the item grid, with a text column desc and a Double column importo. It
        /// is filled in setData and setFields and read by validation, totals and saving.
        /// </summary>
        public DataTable dtElab;
        /// <summary>
        /// Existing documents, scanned only when isNew is true to find the highest offer number of
        /// the current year. It must be non-null in that case.
        /// </summary>
        public DataTable dtt;

        public adminDocOFFDet()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lets the window be dragged by pressing the mouse anywhere on it.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // setData must run first: setFields selects values in the combo lists filled there and
            // removes the placeholder row it adds to dtElab.
            setData();

            this.setFields();

            btnSave.Content= Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content= Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];

            // Save is disabled when the current user's "btnDocOFF" resource is read-only; Undo
            // stays available.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnDocOFF").IsReadonly;
        }

        private void setData()
        {
            this.docg_date.SelectedDate = DateTime.Today;

            // WPF does not allow setting ItemsSource while the Items collection holds entries, so
            // the list is cleared first.
            this.docg_customer.Items.Clear();
            DataTable dt = Utils.getCustomersSimply();
            this.docg_customer.ItemsSource = dt.DefaultView;
            this.docg_customer.DisplayMemberPath = "customer_name";
            this.docg_customer.SelectedValuePath = "customer_id";

            // The same filter, only_associate = true, is used for both the responsible-person and
            // signer lists.
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            dic["only_associate"] = true;

            this.docg_resp.Items.Clear();
            DataTable dt2 = Utils.getUserListForJob(dic);
            this.docg_resp.ItemsSource = dt2.DefaultView;
            this.docg_resp.DisplayMemberPath = "usr_name";
            this.docg_resp.SelectedValuePath = "usr_id";

            this.docg_firm.Items.Clear();
            // The signer list is queried again into its own table rather than sharing dt2's view
            // with docg_resp.
            DataTable dt3 = Utils.getUserListForJob(dic);
            this.docg_firm.ItemsSource = dt3.DefaultView;
            this.docg_firm.DisplayMemberPath = "usr_name";
            this.docg_firm.SelectedValuePath = "usr_id";

            dtElab = new DataTable();
            dtElab.Columns.Add("desc", typeof(String));
            dtElab.Columns.Add("importo", typeof(Double));
            docg_accepted.IsChecked = false;

            // Placeholder row with empty desc and amount 0, so the grid opens with one editable
            // line. isVoiceEmpty treats exactly this single row as "no items".
            DataRow nr = dtElab.NewRow();
            nr["desc"] = "";
            nr["importo"] = 0;
            dtElab.Rows.Add(nr);
            // Columns come from the XAML, so automatic generation from the table's columns is
            // turned off.
            dgrData.AutoGenerateColumns = false;
            dgrData.ItemsSource = dtElab.DefaultView;
        }

        private void setFields()
        {
            if (!isNew)
            {
                Dictionary<string, Object> dic_detail = new Dictionary<string, object>();
                // When docg_content is DBNull, dic_detail stays empty and every field below gets
                // its default from GetValueDict.
                if (this.dr["docg_content"] != DBNull.Value)
                {
                    dic_detail = MySerializer.Deserialize<Dictionary<string, Object>>(Convert.ToString(dr["docg_content"]));
                }

                // A missing key yields "0", so the combo is set to id 0 and shows nothing if no
                // entry has that id.
                this.docg_customer.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(dic_detail, "docg_customer", "0"));
                this.docg_resp.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(dic_detail, "docg_resp", "0"));
                this.docg_firm.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(dic_detail, "docg_firm", "0"));

                this.docg_condiz.Text = UtilsMisc.GetValueDict(dic_detail, "docg_condiz", "");
                this.docg_condiz_end.Text = UtilsMisc.GetValueDict(dic_detail, "docg_condiz_end", "");
                this.docg_num_offer.Text = UtilsMisc.GetValueDict(dic_detail, "docg_num_offer", "");
                this.docg_object.Text = UtilsMisc.GetValueDict(dic_detail, "docg_object", "");

                this.docg_oneri_cliente.Text=UtilsMisc.GetValueDict(dic_detail, "docg_oneri_cliente", "");
                this.docg_oneri_dravirio.Text = UtilsMisc.GetValueDict(dic_detail, "docg_oneri_dravirio", "");
                this.docg_premessa.Text=UtilsMisc.GetValueDict(dic_detail, "docg_premessa", "");
                this.docg_prestazioni.Text = UtilsMisc.GetValueDict(dic_detail, "docg_prestazioni", "");
                this.docg_tempi.Text = UtilsMisc.GetValueDict(dic_detail, "docg_tempi", "");
                this.docg_valid.Text = UtilsMisc.GetValueDict(dic_detail, "docg_valid", "");           
                this.docg_fatt.Text = UtilsMisc.GetValueDict(dic_detail, "docg_fatt", "");

                this.docg_date.SelectedDate = Convert.ToDateTime(UtilsMisc.GetValueDict(dic_detail, "docg_date"));

                // The flag is stored as the string "True" or "False" (see proceedToSave), so any
                // other text unchecks the box.
                string accepted=UtilsMisc.GetValueDict(dic_detail, "docg_accepted", "False");
                if (accepted == "True")
                {
                    this.docg_accepted.IsChecked = true;
                }
                else
                {
                    this.docg_accepted.IsChecked = false;
                }

                string cont=UtilsMisc.GetValueDict(dic_detail,"docg_elabs", "");
                // Items are serialized dictionaries joined by '§'. Split always returns at least
                // one element (an empty string gives [""]), so the placeholder row is always
                // removed, and an offer with no stored items ends up with an empty grid.
                string[] parts=cont.Split('§');
                if (parts.Length > 0)
                {
                    dtElab.Rows.RemoveAt(0);
                }
                foreach (string part in parts)
                {
                    // Skips empty pieces, such as the single "" produced by an empty docg_elabs.
                    if (part != "")
                    {
                        Dictionary<string, Object> elab = MySerializer.Deserialize<Dictionary<string, Object>>(part);

                        DataRow nr = dtElab.NewRow();
                        nr["desc"] = elab["desc"];
                        // proceedToSave writes "" for a missing amount, so "" is turned back into
                        // DBNull for the Double column.
                        nr["importo"] = Convert.ToString(elab["importo"]) == "" ? DBNull.Value : elab["importo"];

                        dtElab.Rows.Add(nr);
                    }
                }
                // Shows the total of the rows just loaded.
                updateTotal();
            }
            else
            {
                // Offer numbers have the form P_year_sequence_abbreviation. Split on '_', nums[1]
                // is the year and nums[2] the sequence. Example: a current-year number with
                // sequence "007" makes maxNumFound 7, and the new offer gets "008".
                int maxNumFound = 0;
                for (int i = 0; i < this.dtt.Rows.Count; i++)
                {
                    DataRow dr = this.dtt.Rows[i];

                    Dictionary<string, Object> dic_detail = new Dictionary<string, object>();
                    if (dr["docg_content"] != DBNull.Value)
                    {
                        dic_detail = MySerializer.Deserialize<Dictionary<string, Object>>(Convert.ToString(dr["docg_content"]));
                    }
                    string num_offer = UtilsMisc.GetValueDict(dic_detail, "docg_num_offer", "");
                    // Numbers with fewer than three parts throw IndexOutOfRangeException here and
                    // are skipped by the empty catch. A non-numeric sequence becomes 0 through
                    // getNumS.
                    try
                    {
                        string[] nums = num_offer.Split('_');
                        string currentId = nums[2];

                        int intCurrentId = getNumS(currentId);
                        if (intCurrentId > maxNumFound)
                        {
                            // Only offers from the current year count, so the sequence starts
                            // again at 001 when no offer of this year exists.
                            if (nums[1] == DateTime.Now.Year.ToString())
                            {
                                maxNumFound = intCurrentId;
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }

                // If the current user has no abbreviation, the number ends with a bare "_".
                this.docg_num_offer.Text = "P_" + DateTime.Now.Year + "_" + this.NextId(maxNumFound) + "_"+this.GetAbbreviation(Utils.user.Id);

                // Default template texts for a new offer. The user edits them before saving.
                this.docg_prestazioni.Text = "Le prestazioni oggetto di preventivo sono le seguenti:";
                this.docg_prestazioni.Text += Environment.NewLine;
                this.docg_prestazioni.Text += "1. aaa";
                this.docg_prestazioni.Text += Environment.NewLine;
                this.docg_prestazioni.Text += "2. bbb";
                this.docg_prestazioni.Text += Environment.NewLine;
                this.docg_prestazioni.Text += "3. ccc";


                this.docg_oneri_cliente.Text = "Si intendono a carico della committenza:";
                this.docg_oneri_cliente.Text += Environment.NewLine;
                this.docg_oneri_cliente.Text += "- la trasmissione della documentazione di progetto;";
                this.docg_oneri_cliente.Text += Environment.NewLine;
                this.docg_oneri_cliente.Text += "- il permesso di accesso alla proprietà per le operazioni di rilievo.";


                this.docg_oneri_dravirio.Text = "La nostra società provvederà:";
                this.docg_oneri_dravirio.Text += Environment.NewLine;
                this.docg_oneri_dravirio.Text += "- a mettere a disposizione personale professionalmente specializzato e firmare la documentazione da parte di professionisti abilitati;";
                this.docg_oneri_dravirio.Text += Environment.NewLine;
                this.docg_oneri_dravirio.Text += "- alla copertura assicurativa di detto personale;";
                this.docg_oneri_dravirio.Text += Environment.NewLine;
                this.docg_oneri_dravirio.Text += "- a fornire nei tempi concordati le documentazioni descritte al §2 in X copie cartacee + 1 originale riproducibile su CD-ROM.";


                this.docg_valid.Text = "La presente offerta si intende valida per 30 giorni dalla data di emissione. Si intende accettata mediante restituzione del presente documento controfirmato.";
                this.docg_valid.Text += Environment.NewLine;
                this.docg_valid.Text += "Le condizioni del presente preventivo controfirmato per accettazione da parte del cliente restano invariate in assenza di revisioni controfirmate o altri contratti successivi.";


                this.docg_fatt.Text = "Si propone l’emissione di regolare fattura entro 1 mese dalla consegna degli elaborati;";
                this.docg_fatt.Text += Environment.NewLine;
                this.docg_fatt.Text += "E’ richiesto il saldo entro 60 gg. dalla data di emissione.";



                this.docg_premessa.Text = "In seguito a Vostra specifica richiesta, con la presente si avanza un’offerta tecnico economica per lo sviluppo...";
                this.docg_premessa.Text += Environment.NewLine;
                // The introduction names the logged-in user and their mail address as the contact.
                this.docg_premessa.Text +=  "Il referente interno DraviRio che ha curato la presente offerta a cui rivolgersi per eventuali chiarimenti è " + Utils.user.Name+" "+ Utils.user.Surname + " - " + Utils.user.Mail;
            }
        }

        /// <summary>
        /// Linear scan of Utils.users for the row whose usr_id matches. Returns "" when no row
        /// matches or the abbreviation is DBNull.
        /// </summary>
        private string GetAbbreviation(int user_id)
        {
            for (int i = 0; i < Utils.users.Rows.Count;i++ )
            {
                if (user_id == Convert.ToInt32(Utils.users.Rows[i]["usr_id"]) && Utils.users.Rows[i]["usr_abbreviation"] != null && Utils.users.Rows[i]["usr_abbreviation"] != DBNull.Value)
                {
                    return Convert.ToString(Utils.users.Rows[i]["usr_abbreviation"]);
                }
            }

            return "";
        }

        /// <summary>
        /// Returns the parsed sequence, or 0 for non-numeric text, so such offers never raise the
        /// maximum.
        /// </summary>
        public int getNumS(string currentId)
        {
            int i = 0;
            if (int.TryParse(currentId, out i) == true)
            {
                return i;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Adds one and left-pads to three digits: 7 gives "008", 41 gives "042". PadLeft never
        /// truncates, so 999 gives "1000".
        /// </summary>
        public string NextId(int num)
        {
            num++;
            return num.ToString().PadLeft(3, '0');
        }

        /// <summary>
        /// True for no rows, or for exactly one row with empty desc and amount "0", i.e. the
        /// untouched placeholder. Two or more rows always count as filled. A single row with empty
        /// desc and a DBNull amount returns false, because DBNull converts to "", not "0".
        /// </summary>
        private bool isVoiceEmpty(DataTable dt)
        {
            if (dt.Rows.Count > 1)
            {
                return false;
            }

            if (dt.Rows.Count == 0)
            {
                return true;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                if (dr["desc"] == null || Convert.ToString(dr["desc"]) == "")
                {
                    if (dr["importo"] == null || Convert.ToString(dr["importo"]) == "0")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool isImportoIncorrect(DataTable dt)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];

                if (dr["importo"] != null && dr["importo"] != DBNull.Value)
                {
                    try
                    {
                        double imp = Convert.ToDouble(dr["importo"]);
                    }
                    catch (Exception ex)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sums every non-null amount. DBNull rows add nothing, and a row that fails conversion
        /// shows a message and is skipped, so the loop continues and returns a partial sum.
        /// </summary>
        private double getTotal(DataTable dt)
        {
            double total = 0;

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];

                if (dr["importo"] != null && dr["importo"] != DBNull.Value)
                {
                    try
                    {
                        double imp = Convert.ToDouble(dr["importo"]);
                        total += imp;
                    }
                    catch (Exception ex)
                    {
                        UtilsMisc.openMessageWindow("Una delle voci relativi gli importi non ha un valore numerico corretto per l'importo");
                    }
                }
            }

            return total;
        }

        /// <summary>
        /// Collects one line per problem, each ending in "\r\n". An empty string means the form is
        /// valid. The method is passed as a delegate to UtilsMisc.checkSavedData.
        /// </summary>
        private string checkData()
        {
            string error = "";
            if (this.docg_customer.SelectedItem == null)
            {
                error += "Cliente: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }
            if (this.docg_resp.SelectedItem == null)
            {
                error += "Responsabile : " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }
            if (this.docg_firm.SelectedItem == null)
            {
                error += "Firmatario : " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }
            if (this.docg_object.Text == "")
            {
                error += "Oggetto: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }
            if (docg_num_offer.Text == "")
            {
                error += "Num. offerta: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            //Se non c'è una voce
            if (isVoiceEmpty(dtElab))
            {
                error += "Voci : " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            if (isImportoIncorrect(dtElab))
            {
                error += "Una delle voci relativi gli importi non ha un valore numerico corretto per l'importo\r\n";
            }

            return error;
        }

        private void proceedToSave()
        {
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            Dictionary<string, Object> dic_detail = new Dictionary<string, Object>();

            // Pushes any cell still being edited into dtElab. Without this, the last typed value
            // would be missing from both the total and the saved items.
            this.dgrData.CommitEdit();

            if (!isNew)
            {
                dic.Add("docg_id", this.dr["docg_id"]);
            }
            else
            {
                // -1 is sent as the id when saving a new document.
                dic.Add("docg_id",-1);
            }

            dic.Add("docg_type", "OFF");

            dic_detail["docg_customer"] = this.docg_customer.SelectedValue;
            dic_detail["docg_resp"]=this.docg_resp.SelectedValue;
            dic_detail["docg_firm"]=this.docg_firm.SelectedValue;
            dic_detail["docg_condiz"]=this.docg_condiz.Text;
            dic_detail["docg_condiz_end"]=this.docg_condiz_end.Text;
            dic_detail["docg_num_offer"]=this.docg_num_offer.Text;
            dic_detail["docg_object"]=this.docg_object.Text;

            dic_detail["docg_oneri_cliente"]=this.docg_oneri_cliente.Text;
            dic_detail["docg_oneri_dravirio"]=this.docg_oneri_dravirio.Text;
            dic_detail["docg_premessa"]=this.docg_premessa.Text;
            dic_detail["docg_prestazioni"]=this.docg_prestazioni.Text;
            dic_detail["docg_tempi"]=this.docg_tempi.Text;
            dic_detail["docg_valid"]=this.docg_valid.Text;
            dic_detail["docg_fatt"]=this.docg_fatt.Text;

            // The total is stored alongside the items, computed from the grid at save time.
            dic_detail["docg_total"] = getTotal(this.dtElab);

            // SelectedDate is nullable, so a cleared date picker stores null.
            dic_detail["docg_date"] = this.docg_date.SelectedDate; 

            if (this.docg_accepted.IsChecked == true)
            {
                dic_detail["docg_accepted"] = "True";
            }
            else
            {
                dic_detail["docg_accepted"] = "False";
            }
            string cont = "";

            for (int i = 0; i < dtElab.Rows.Count; i++)
            {
                DataRow dr=  dtElab.Rows[i];

                // A row is kept if desc or amount has text. Rows with both empty, including DBNull
                // amounts (which convert to ""), are dropped. The placeholder row is kept, because
                // its amount 0 converts to "0".
                if ((dr["desc"]!=null && Convert.ToString(dr["desc"])!="") || (dr["importo"]!=null && Convert.ToString(dr["importo"]) != ""))
                {
                    // The separator goes only between items, never before the first, which is the
                    // form setFields splits on '§'.
                    if (cont!="")
                    {
                        cont+="§";
                    }

                    Dictionary<string, Object> elab = new Dictionary<string, object>();

                    elab["desc"] = dr["desc"]==null || dr["desc"] == DBNull.Value?"": dr["desc"];
                    // DBNull values are written as "", which setFields turns back into DBNull for
                    // the amount.
                    elab["importo"]=dr["importo"]==null || dr["importo"] == DBNull.Value?"":dr["importo"];
                    cont+= MySerializer.Serialize<Dictionary<string, object>>(elab);
                }

            }
            dic_detail["docg_elabs"] = cont;

            dic.Add("docg_content", MySerializer.Serialize<Dictionary<string, Object>>(dic_detail));
            dic.Add("trcoper_user", Utils.user.Id);

            // The window closes only when the save reports success; otherwise it stays open with
            // its data.
            if (Utils.saveGeneralDoc(dic))
            {
                this.Close();
            }
        }

        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            toModify = true;
            if (UtilsMisc.checkSavedData(checkData))
            {
                this.proceedToSave();
            }
        }

        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            toModify = false;
            this.Close();
        }

        /// <summary>
        /// Refreshes the offer list after a save. The cast requires the session's current content
        /// to be an adminDocOFF page.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (toModify)
            {
                adminDocOFF cp = (adminDocOFF)UtilsSession.m_cp.Content;
                cp.updateData();
            }
        }

        private void btnAddVoice_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnRemoveVoice_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Recomputes the total on demand, since edits in the grid do not update it on their own.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            updateTotal();
        }

        private void updateTotal()
        {
            // The double uses its default ToString, so the decimal separator follows the current
            // culture.
            txt_total.Text="Totale: "+getTotal(dtElab) + " €"; 
        }
    }
}
