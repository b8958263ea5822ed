/*
 * Creates or edits a general document of type "OA" whose form values are stored as one serialized
 * dictionary in docg_content. Before showing the window, the caller sets isNew and, for an
 * existing document, dr, or for a new one dtt. On Loaded, setData fills the job and supplier
 * combos, then setFields either restores every field from dr or builds a new offer number from the
 * documents in dtt. Saving validates the form through checkData, serializes the fields with the
 * same keys setFields reads, and calls Utils.saveGeneralDoc. A close that follows a save attempt
 * refreshes the adminDocOA page held in UtilsSession.m_cp.
 */
using Microsoft.Reporting.WinForms;
using Microsoft.SqlServer.Server;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    public partial class adminDocOADet : Window
    {
        /// <summary>
        /// This is the row being edited. It is read only when isNew is false, both for its content
        /// and for its docg_id.
        /// </summary>
        public DataRow dr;
        public bool isNew;
        /// <summary>
        /// Set on every Save click, even when the save then fails, and cleared by Undo.
        /// Window_Closing reads it to decide whether to refresh the list page.
        /// </summary>
        public bool toModify;
        public DataTable dtElab;
        /// <summary>
        /// These are the existing documents scanned for the highest offer number of the current
        /// year. It must be set when isNew is true.
        /// </summary>
        public DataTable dtt;
        /// <summary>
        /// Job table loaded in setData and searched again on every job selection to find the
        /// job_code.
        /// </summary>
        private DataTable dtj;

        public adminDocOADet()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The combos must receive their ItemsSource before setFields assigns SelectedValue, so
            // the order of these two calls matters.
            setData();
            setFields();
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            // Save is enabled only when the user's "btnDocOA" resource is not read-only.
            btnSave.IsEnabled = Utils.user.getResourceByName("btnDocOA").IsReadonly == false;
        }
        private void setData()
        {
            docg_date.SelectedDate = DateTime.Today;

            Dictionary<string, object> lParams = new Dictionary<string, object>();
            lParams["usr_id"] = Utils.user.Id;
            lParams["only_active"] = false;
            lParams["ignore_user"] = true;

            this.docg_job.Items.Clear();
            dtj = Utils.getJob(lParams);
            // SelectedValuePath makes SelectedValue the job_id, which is the value proceedToSave
            // stores and setFields restores.
            this.docg_job.ItemsSource = ((IListSource)dtj).GetList();
            this.docg_job.DisplayMemberPath = "job_label";
            this.docg_job.SelectedValuePath = "job_id";

            this.docg_supplier.Items.Clear();
            DataTable dtt1 = Utils.suppliers;
            this.docg_supplier.ItemsSource = ((IListSource)dtt1).GetList();
            this.docg_supplier.DisplayMemberPath = "sup_name";
            this.docg_supplier.SelectedValuePath = "sup_id";
        }
        private void setFields()
        {
            if (isNew == false)
            {
                Dictionary<string, object> cont = new Dictionary<string, object>();
                if (dr["docg_content"] is DBNull == false)
                    cont = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(dr["docg_content"]));
                // A missing key falls back to "0", which becomes the selected value.
                docg_job.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(cont, "docg_job", "0"));
                docg_supplier.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(cont, "docg_supplier", "0"));
                // The total goes first: docg_total_ValueChanged writes the standard text into
                // docg_condiz, which the stored conditions then replace.
                docg_total.Value = Convert.ToDouble(UtilsMisc.GetValueDict(cont, "docg_total",""));
                docg_condiz.Text = UtilsMisc.GetValueDict(cont, "docg_condiz", "");
                docg_incarico.Text = UtilsMisc.GetValueDict(cont, "docg_incarico", "");
                // The stored number is set after the job selection. It therefore replaces whatever
                // docg_job_SelectionChanged built from the still-empty field.
                docg_num_offer.Text = UtilsMisc.GetValueDict(cont, "docg_num_offer", "");
                docg_object.Text = UtilsMisc.GetValueDict(cont, "docg_object", "");
                docg_oneri_cliente.Text = UtilsMisc.GetValueDict(cont, "docg_oneri_cliente", "");
                docg_oneri_dravirio.Text = UtilsMisc.GetValueDict(cont, "docg_oneri_dravirio", "");
                docg_tempi.Text = UtilsMisc.GetValueDict(cont, "docg_tempi", "");
                docg_fatt.Text = UtilsMisc.GetValueDict(cont, "docg_fatt", "");
                docg_date.SelectedDate = Convert.ToDateTime(UtilsMisc.GetValueDict(cont, "docg_date"));
            }
            else
            {
                // Offer numbers split on '_' as O, year, sequence and so on, and this loop keeps
                // the highest sequence among this year's documents. Other years are ignored, so
                // numbering starts again at 001 each year. Numbers with fewer than three parts
                // throw and are skipped. For example, sequences 007 and 012 give num 12.
                int num = 0;
                for (int i = 0; i < dtt.Rows.Count; i++)
                {
                    DataRow dr1 = dtt.Rows[i];
                    Dictionary<string, object> cont = new Dictionary<string, object>();
                    if (dr1["docg_content"] is DBNull == false)
                        cont = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(dr1["docg_content"]));

                    string strCon = UtilsMisc.GetValueDict(cont, "docg_num_offer", "");
                    try
                    {
                        string[] stemp = (strCon).Split('_');
                        string id = stemp[2];
                        int numId = this.getNumS(id);
                        if (numId > num 
                            && stemp[1] == DateTime.Now.Year.ToString())
                        {
                            num = numId;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // With num 12 and abbreviation AB, this produces O_<current year>_013_AB.
                this.docg_num_offer.Text = "O_" + DateTime.Now.Year + "_" + this.NextId(num) + "_" + this.GetAbbreviation(Utils.user.Id);
               
            }
        }
        /// <summary>
        /// Returns the usr_abbreviation of the matching row in Utils.users, or "" when the user is
        /// missing or has a null abbreviation.
        /// </summary>
        private string GetAbbreviation(int user_id)
        {
            for (int i = 0; i < Utils.users.Rows.Count; i++)
            {
                if (user_id == Convert.ToInt32(Utils.users.Rows[i]["usr_id"]) && Utils.users.Rows[i]["usr_abbreviation"] != null
                    && Utils.users.Rows[i]["usr_abbreviation"] != DBNull.Value)
                    return Convert.ToString(Utils.users.Rows[i]["usr_abbreviation"]);
            }
            return "";
        }
        /// <summary>
        /// "013" gives 13. Text that does not parse gives 0, so it never raises the maximum.
        /// </summary>
        public int getNumS(String currentId)
        {
            int parsed;
            if (Int32.TryParse(currentId, out parsed))
            {
                return parsed;
            }
            return 0;
        }
        /// <summary>
        /// 12 gives "013". PadLeft does not truncate, so 999 gives "1000".
        /// </summary>
        public String NextId(int num)
        {
            num++;
            return num.ToString().PadLeft(3,'0');
        }
        /// <summary>
        /// Each missing field adds one line. An empty result means the form is valid.
        /// </summary>
        private String checkData()
        {
            String msg = "";

            if (docg_job.SelectedItem == null)
                msg += "Commessa: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            if (docg_supplier.SelectedItem == null)
                msg += "Fornitore : " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            if (docg_object.Text == "")
                msg += "Oggetto: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            if (docg_num_offer.Text == "")
                msg += "Num. offerta: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            return msg;
        }
        private void proceedToSave()
        {
            Dictionary<string, object> docData = new Dictionary<string, object>();
            Dictionary<string, object> jsonCont = new Dictionary<string, object>();

            // -1 marks a new document for Utils.saveGeneralDoc.
            if (isNew == false)
                docData.Add("docg_id", dr["docg_id"]);
            else
                docData.Add("docg_id", -1);
            docData.Add("docg_type", "OA");
            jsonCont["docg_job"] = docg_job.SelectedValue;
            jsonCont["docg_supplier"] = docg_supplier.SelectedValue;
            jsonCont["docg_incarico"] = docg_incarico.Text;
            jsonCont["docg_condiz"] = docg_condiz.Text;
            jsonCont["docg_num_offer"] = docg_num_offer.Text;
            jsonCont["docg_object"] = docg_object.Text;
            jsonCont["docg_oneri_cliente"] = docg_oneri_cliente.Text;
            jsonCont["docg_oneri_dravirio"] = docg_oneri_dravirio.Text;
            jsonCont["docg_tempi"] = docg_tempi.Text;
            jsonCont["docg_fatt"] = docg_fatt.Text;
            jsonCont["docg_total"] = docg_total.Value;
            jsonCont["docg_date"] = docg_date.SelectedDate;
            docData.Add("docg_content", MySerializer.Serialize(jsonCont));
            docData.Add("trcoper_user", Utils.user.Id);

            // On failure the window stays open with toModify still true.
            if (Utils.saveGeneralDoc(docData))
                this.Close();
        }
        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            this.toModify = true;
            if (UtilsMisc.checkSavedData(checkData))
                this.proceedToSave();

        }
        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            this.toModify = false;
            this.Close();
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (toModify)
            {
                // This cast assumes the pane currently hosts the adminDocOA page.
                adminDocOA lDf = (adminDocOA)UtilsSession.m_cp.Content;
                lDf.updateData();
            }
        }

        /// <summary>
        /// Appends the number before the '-' in the selected job's job_code as a fifth part. Only
        /// the first four parts are kept, so choosing another job replaces the suffix instead of
        /// adding to it. For example, O_&lt;year&gt;_013_AB with job code 15-X becomes
        /// O_&lt;year&gt;_013_AB_15. A code without '-' or with a non-numeric prefix throws, and
        /// the catch leaves jno at 0.
        /// </summary>
        private void docg_job_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Int32 jno = 0;
            if (this.docg_job != null && this.docg_job.SelectedItem != null)
            {
                int jid = Convert.ToInt32(this.docg_job.SelectedValue);
                for (int i1 = 0; i1 < dtj.Rows.Count; i1++)
                {
                    DataRow drj = dtj.Rows[i1];
                    if (jid == Convert.ToInt32(drj["job_id"]))
                    {
                        String jobCode = Convert.ToString(drj["job_code"]);
                        try
                        {
                            jno = Convert.ToInt32(jobCode.Substring(0, jobCode.IndexOf("-")));
                        }
                        catch (Exception)
                        { }
                    }
                }
                String docNum = this.docg_num_offer.Text;
                String[] dta = docNum.Split('_');
                // When the number has fewer than four parts, the index throws and the text is left
                // as it was.
                try
                {
                    this.docg_num_offer.Text =
                        dta[0] + "_" + dta[1] + "_" + dta[2] + "_" + dta[3] + "_"
                        + (jno);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Every change of the total overwrites docg_condiz completely, so hand edits to the
        /// conditions are lost. For example, 1500 gives "€ 1500.00" with a '.' decimal separator
        /// whatever the culture. When the total is cleared, the text is left unchanged.
        /// </summary>
        private void docg_total_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            if (this.docg_total != null)
            {
                if (this.docg_total.Value.HasValue)
                {
                    this.docg_condiz.Text =
                        "Per l'espletamento delle attività di cui al p.to 1 è prevista la corresponsione, " +
                        "dietro emissione di regolari fatture/ricevute, di " +
                        "€ " + Convert.ToDouble(this.docg_total.Value).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)
                        + " (leggasi euro                /00). " +
                        "Gli importi indicati sono al netto di oneri fiscali e previdenziali.";
                }
            }
        }
    }
}
