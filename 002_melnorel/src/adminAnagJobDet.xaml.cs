/*
 * Creates or edits one job record. The window loads lookup tables into combo boxes and grids,
 * fills the form either from the stored job (isNew false) or from constants (isNew true), and
 * sends everything back through Utils.saveJob. Window_Loaded calls setFields, which calls setData
 * first, so every lookup table and the supplier selection schema exist before stored values are
 * placed on them. The user builds four selection tables (partners, colleagues, suppliers,
 * curriculum keys) by copying rows from the full lists into the dt_rec_* tables shown in the
 * right-hand grids, and the save path reads exactly those tables. Colleagues and suppliers also
 * travel as '§'-joined serialized strings inside the job_content text that setFields parses when
 * the job is reopened. The job code has the form number-year-abbreviation: BuildCode builds it
 * from three selectors, decodeCod splits it back, and two guard flags stop the payrate percentage
 * and amount fields from recalculating each other in a loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.Globalization;
using Infragistics.Windows.DataPresenter.Events;

namespace melnorel
{
    public partial class adminAnagJobDet : Window
    {

        /// <summary>
        /// Row of the job being edited. Only its job_id and job_timecreate columns are read, and
        /// only when isNew is false.
        /// </summary>
        public DataRow rowdet;
        /// <summary>
        /// Chooses the insert path (defaults, job_id -1, current time as creation time) or the
        /// update path (values loaded by job_id) in setFields and proceedToSave.
        /// </summary>
        public bool isNew;
        /// <summary>
        /// Set to true as soon as Save is clicked, even if validation or saving then fails, and set
        /// to false by Undo. Window_Closing refreshes the page behind only when it is true.
        /// </summary>
        public bool toModify;

        /// <summary>
        /// Full pools shown in the left-hand grids: all users for jobs, partners only, and the
        /// supplier table cached on Utils.
        /// </summary>
        public DataTable dt_colleague;
        public DataTable dt_associate;
        public DataTable dt_forn;
        /// <summary>
        /// Selection tables bound to the right-hand grids. proceedToSave serializes exactly their
        /// rows, so a row removed here is not saved.
        /// </summary>
        public DataTable dt_rec_colleague;
        public DataTable dt_rec_associate;
        public DataTable dt_rec_forn;
        /// <summary>
        /// Constants table; the new-job defaults are read from it by name.
        /// </summary>
        public DataTable dt_costant;
        /// <summary>
        /// Commission bands with the columns prorate_range_min, prorate_range_max and prorate_rate,
        /// read by getProcurerRate.
        /// </summary>
        public DataTable dt_procurer_rates;
        public DataTable dt_rec_keys;
        public DataTable dt_keys;
        /// <summary>
        /// Inputs of CalculateTotals. setFields resets both to 0 every time the window opens.
        /// </summary>
        public double tot_external_amount;
        public double tot_charge;
        /// <summary>
        /// Guard raised by SetPercFields while it writes the percentage, so that SetAmountField
        /// ignores that write.
        /// </summary>
        public bool toStopCalcFromPerc;

        /// <summary>
        /// Outputs of CalculateTotals, recomputed before each percentage or amount update.
        /// </summary>
        public double impext;
        public double impo;
        public double impo_soci;

        /// <summary>
        /// Existing jobs. They are scanned for the next code number and for duplicate codes, so the
        /// table must be set before a new job is opened and before saving.
        /// </summary>
        public DataTable dtjobs;
        public DataTable customers;
        public DataTable jobs;
        /// <summary>
        /// When true, Window_Loaded hides every tab except the curriculum tab and checks the
        /// curriculum permission instead of the job permission.
        /// </summary>
        public bool manage_cv;

        public adminAnagJobDet()
        {
            InitializeComponent();
        }

        #region tabControl
        private void radTabControl1_SelectionChanged(object sender, RoutedEventArgs e)
        {
           
        }
        #endregion
        /// <summary>
        /// Loads and binds every lookup table. It must run before any stored value is assigned:
        /// SelectedValue can only find an item once ItemsSource is set, and dt_rec_forn gets its
        /// schema only here.
        /// </summary>
        private void setData()
        {
            // carica le liste dei dati
            dt_costant = Utils.getConstant();
            // Called for its effect. The VAT list is then read from Utils.vat; getCvKeys and
            // getUsers likewise fill Utils.cv_keys and Utils.users, used below and by the
            // abbreviation lookups.
            Utils.getVat();
            customers = Utils.getCustomers();
            Utils.getCvKeys();

            Dictionary<string, object> dict = new Dictionary<string, object>();
            // Restricts the list to partners. This one table then feeds three combo boxes.
            dict["only_associate"] = true;
            DataTable dt_user = Utils.getUserListForJob(dict);

            Utils.getUsers();

            // carica la lista dei soci disponibili
            job_procurer.Items.Clear();
            // All three combo boxes take their items from the same table dt_user. This is what
            // lets job_code_socio_SelectionChanged hand its SelectedItem to the other two.
            job_procurer.ItemsSource = ((IListSource)dt_user).GetList();
            job_procurer.DisplayMemberPath = "usr_name";
            job_procurer.SelectedValuePath = "usr_id";

            // carica la lista dei soci disponibili
            job_code_socio.Items.Clear();
            job_code_socio.ItemsSource = ((IListSource)dt_user).GetList();
            job_code_socio.DisplayMemberPath = "usr_name";
            job_code_socio.SelectedValuePath = "usr_id";

            // carica la lista dei soci disponibili
            job_user_reference.Items.Clear();
            job_user_reference.ItemsSource = ((IListSource)dt_user).GetList();
            job_user_reference.DisplayMemberPath = "usr_name";
            job_user_reference.SelectedValuePath = "usr_id";

            // carica la lista delle aliquote iva disponibili
            job_vat.Items.Clear();
            job_vat.ItemsSource = ((IListSource)Utils.vat).GetList();
            job_vat.DisplayMemberPath = "vat_description";
            job_vat.SelectedValuePath = "vat_id";

            // carica la lista dei clienti disponibili
            job_customer.Items.Clear();
            job_customer.ItemsSource = ((IListSource)customers).GetList();
            job_customer.DisplayMemberPath = "cust_surname";
            job_customer.SelectedValuePath = "cust_id";

            // scelta del codice commessa
            job_code_year.Items.Clear();
            // Fills the year selector with 2001 through 2030: anno starts at 2000 and is
            // incremented before each of the 30 additions. A year outside that range matches no
            // item, so the selector stays empty for it.
            int anno = 2000;
            for (int i = 0; i < 30; i++)
            {
                anno++;
                job_code_year.Items.Add(anno);
            }

            // carica le fasce di provvigione del procacciatore
            dt_procurer_rates = Utils.getProcurerRates();

            Dictionary<string, object> dictDataAssociate = new Dictionary<string, object>();
            dictDataAssociate["only_associate"] = true;

            // Partner pool for the associate tab; its rows are copied into dt_rec_associate when
            // added.
            dt_associate = Utils.getUserListForJob(dictDataAssociate);
            dgrDataAssociate.DataSource = null;
            dgrDataAssociate.DataSource = dt_associate.DefaultView;
            dgrDataAssociate.UpdateLayout();
            
            dictDataAssociate = new Dictionary<string, object>();
            dictDataAssociate["only_associate"] = false;

            // Second query with only_associate set to false; this wider list is the colleague
            // pool.
            dt_colleague = Utils.getUserListForJob(dictDataAssociate);

            // lista dei fornitori disponibili
            if (Utils.suppliers == null)
            {
                Utils.getSuppliers();
            }
            dt_forn = Utils.suppliers;

            dgrDataForn.DataSource = null;
            dgrDataForn.DataSource = dt_forn.DefaultView;
            dgrDataForn.UpdateLayout();

            dgrDataColleagues.DataSource = null;
            dgrDataColleagues.DataSource = dt_colleague.DefaultView;
            dgrDataColleagues.UpdateLayout();

            //tipologie di oggetto del curriculum
            dt_keys = Utils.cv_keys;
            dgrKeys.DataSource = null;
            dgrKeys.DataSource = dt_keys.DefaultView;
            dgrKeys.UpdateLayout();

            // imposta le tabelle dati collegate
            dt_rec_forn = dt_forn.Clone();
            dt_rec_forn.Columns.Add("sup_partner", typeof(bool));
            dt_rec_forn.Columns.Add("sup_activity", typeof(string));
            dt_rec_forn.Columns.Add("sup_val1", typeof(string));
            dt_rec_forn.Columns.Add("sup_val2", typeof(string));
            dt_rec_forn.Columns.Add("sup_val3", typeof(string));
        }

        /// <summary>
        /// setFields runs before the labels and permission checks, so all data is in place before
        /// tabs are shown or hidden.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // inizializza i dati
            setFields();

            // lascia la focalizzazione sulla prima tab
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            if (!manage_cv)
            {
                radTabControl1.SelectedItem = rdbData;
                // Save is disabled when the current user's job administration resource is
                // read-only. In curriculum mode the curriculum resource decides instead.
                btnSave.IsEnabled = !Utils.user.getResourceByName("btnAdminJob").IsReadonly;
            }
            else if (manage_cv)
            {
                btnSave.IsEnabled = !Utils.user.getResourceByName("btnAdminCurriculum").IsReadonly;
                // Collapsing these tabs leaves only rdbCv visible, and it is then selected.
                rdbAssociate.Visibility = Visibility.Collapsed;
                rdbCollaborate.Visibility = Visibility.Collapsed;
                rdbData.Visibility = Visibility.Collapsed;
                rdbDetails.Visibility = Visibility.Collapsed;
                rdboReq.Visibility = Visibility.Collapsed;
                rdbForn.Visibility = Visibility.Collapsed;
                radTabControl1.SelectedItem = rdbCv;
            }
        }


        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be dragged from any left-button press on its surface. DragMove needs
            // the left button held, which this event guarantees.
            DragMove();
        }
        
        /// <summary>
        /// Fills the form for either mode. Edit mode reads the full job by job_id; new mode takes
        /// defaults from the constants and a fresh code number.
        /// </summary>
        private void setFields()
        {
            setData();
            // associa i dati ai campi
            if (!isNew) //se è un update
            {
                // Every column below follows one pattern: DBNull becomes an empty string, false,
                // 0, today or -1. The -1 leaves an id-keyed combo box without a selection unless
                // some item has that id.
                Dictionary<string, object> r = Utils.getJobDetails(Convert.ToInt32(rowdet["job_id"]));
                job_name.Text = (r["job_name"] is DBNull ? "" : Convert.ToString(r["job_name"]));
                job_description_bill.Text = (r["job_description_bill"] is DBNull ? "" : Convert.ToString(r["job_description_bill"]));
                job_ended.IsChecked = (r["job_ended"] is DBNull ? false : Convert.ToBoolean(r["job_ended"]));
                job_procurer.SelectedValue = (r["job_procurer"] is DBNull ? -1 : Convert.ToInt32(r["job_procurer"]));
                job_cup.Text = (r["job_cup"] is DBNull ? "" : Convert.ToString(r["job_cup"]));
                job_general_payrate.Value = (r["job_general_payrate"] is DBNull ? 0 : Convert.ToDouble(r["job_general_payrate"]));
                job_procurer_rate.Value = (r["job_procurer_rate"] is DBNull ? 0 : Convert.ToDouble(r["job_procurer_rate"]));
                job_amount.Value = (r["job_amount"] is DBNull ? 0 : Convert.ToDouble(r["job_amount"]));
                job_description_curriculum.Text = (r["job_description_curriculum"] is DBNull ? "" : Convert.ToString(r["job_description_curriculum"]));
                job_state.Text = (r["job_state"] is DBNull ? "" : Convert.ToString(r["job_state"]));
                job_cig.Text = (r["job_cig"] is DBNull ? "" : Convert.ToString(r["job_cig"]));
                job_user_reference.SelectedValue = (r["job_user_reference"] is DBNull ? -1 : Convert.ToInt32(r["job_user_reference"]));
                job_code.Text = (r["job_code"] is DBNull ? "" : Convert.ToString(r["job_code"]));
                job_object_curriculum.Text = (r["job_object_curriculum"] is DBNull ? "" : Convert.ToString(r["job_object_curriculum"]));
                job_km_cost_auto_company.Value = (r["job_km_cost_auto_company"] is DBNull ? 0 : Convert.ToDouble(r["job_km_cost_auto_company"]));
                job_km_colleague.Value = (r["job_km_colleague"] is DBNull ? 0 : Convert.ToDouble(r["job_km_colleague"]));
                // A missing start or end date shows today, and that date is saved back unchanged
                // if the user does not touch it.
                job_timestart.SelectedDate = (r["job_timestart"] is DBNull ? DateTime.Today : Convert.ToDateTime(r["job_timestart"]));
                job_timeend.SelectedDate = (r["job_timeend"] is DBNull ? DateTime.Today : Convert.ToDateTime(r["job_timeend"]));
                job_vat.SelectedValue = (r["job_vat"] is DBNull ? -1 : Convert.ToInt32(r["job_vat"]));
                job_cash_previdential.Value = (r["job_cash_previdential"] is DBNull ? 0 : Convert.ToDouble(r["job_cash_previdential"]));
                job_cash_previdential_supplier.Value = (r["job_cash_previdential_supplier"] is DBNull ? 0 : Convert.ToDouble(r["job_cash_previdential_supplier"]));
                job_customer.SelectedValue = (r["job_customer"] is DBNull ? -1 : Convert.ToInt32(r["job_customer"]));
                // When these assignments raise ValueChanged, the payrate pair is recalculated.
                // Because the stored payrate amount is assigned after job_amount and the
                // percentage, it is written last, and SetPercFields then derives the percentage
                // from it.
                job_general_payrate_amount.Value = (r["job_general_payrate_amount"] is DBNull ? 0 : Convert.ToDouble(r["job_general_payrate_amount"]));
                job_procurer_rate_amount.Value = (r["job_procurer_rate_amount"] is DBNull ? 0 : Convert.ToDouble(r["job_procurer_rate_amount"]));
                job_associate_cost_auto.IsChecked = (r["job_associate_cost_auto"] is DBNull ? false : Convert.ToBoolean(r["job_associate_cost_auto"]));
                job_standby.IsChecked = (r["job_standby"] is DBNull ? false : Convert.ToBoolean(r["job_standby"]));
                job_exclude_prospetto.IsChecked = (r["job_exclude_prospetto"] is DBNull ? false : Convert.ToBoolean(r["job_exclude_prospetto"]));

                // associa i dati ai campi
                job_cv_direttiva.Text = (r["job_cv_direttiva"] is DBNull ? "" : Convert.ToString(r["job_cv_direttiva"]));
                job_cv_amount_global.Text = (r["job_cv_amount_global"] is DBNull ? "" : Convert.ToString(r["job_cv_amount_global"]));
                job_cv_quote_rti.Text = (r["job_cv_quote_rti"] is DBNull ? "" : Convert.ToString(r["job_cv_quote_rti"]));
                job_cv_ia.Text = (r["job_cv_ia"] is DBNull ? "" : Convert.ToString(r["job_cv_ia"]));
                job_cv_ib.Text = (r["job_cv_ib"] is DBNull ? "" : Convert.ToString(r["job_cv_ib"]));
                job_cv_id.Text = (r["job_cv_id"] is DBNull ? "" : Convert.ToString(r["job_cv_id"]));
                job_cv_6a.Text = (r["job_cv_6a"] is DBNull ? "" : Convert.ToString(r["job_cv_6a"]));
                job_cv_6b.Text = (r["job_cv_6b"] is DBNull ? "" : Convert.ToString(r["job_cv_6b"]));
                job_cv_7a.Text = (r["job_cv_7a"] is DBNull ? "" : Convert.ToString(r["job_cv_7a"]));
                job_cv_certificate.Text = (r["job_cv_certificate"] is DBNull ? "" : Convert.ToString(r["job_cv_certificate"]));
                job_note_curriculum.Text = (r["job_note_curriculum"] is DBNull ? "" : Convert.ToString(r["job_note_curriculum"]));

                // job_content is a serialized dictionary holding the requirement texts, notes,
                // output, two flags, and the '§'-joined colleague and supplier lists. When the
                // column is DBNull an empty dictionary is used, so every GetValueDict call below
                // returns its default.
                Dictionary<string, object> job_content = new Dictionary<string, object>();
                if (!(r["job_content"] is DBNull))
                {                    
                    job_content = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(r["job_content"]));
                }
                job_req1.Text = UtilsMisc.GetValueDict(job_content, "job_req1","");
                job_req2.Text = UtilsMisc.GetValueDict(job_content, "job_req2","");
                job_req3.Text = UtilsMisc.GetValueDict(job_content, "job_req3","");
                job_req4.Text = UtilsMisc.GetValueDict(job_content, "job_req4","");
                job_req5.Text = UtilsMisc.GetValueDict(job_content, "job_req5","");
                job_notes.Text = UtilsMisc.GetValueDict(job_content, "job_notes", "");
                job_output.Text = UtilsMisc.GetValueDict(job_content, "job_output", "");
                // proceedToSave stores the flags as the strings "True" and "False". Any other
                // text, or a missing key, reads as unchecked.
                string val = UtilsMisc.GetValueDict(job_content, "job_cert","False");
                if (val == "True")
                {
                    job_cert.IsChecked = true;
                }
                else { job_cert.IsChecked = false; }
                val = UtilsMisc.GetValueDict(job_content, "job_val", "False");
                if (val == "True")
                {
                    rdbVal.IsChecked = true;
                }
                else
                {
                    rdbVal.IsChecked = false;
                }

                // Setting IsChecked to the value it already has raises no Checked or Unchecked
                // event, so the end-date state is set here directly rather than left to those
                // handlers.
                if (job_ended.IsChecked==true)
                {
                    job_timeend.IsEnabled = true;
                }
                else
                {
                    job_timeend.IsEnabled = false;
                }

                // totali
                tot_external_amount = 0;
                tot_charge = 0;

                // carica i dati
                dt_rec_associate = (DataTable)r["associate"];
                dt_rec_colleague = (DataTable)r["worker"];
                dt_rec_colleague.Columns.Add("usr_activity", typeof(string));
                dt_rec_keys = (DataTable)r["job_cv_keys"];
                // job_interni holds one serialized dictionary per colleague, joined by '§'.
                // Splitting an empty string gives a single empty piece, which the check below
                // skips.
                string lst = UtilsMisc.GetValueDict(job_content, "job_interni", "");
                string[] mlist = lst.Split('§');
                foreach (string ml in mlist)
                {
                    if (ml != "")
                    {
                        Dictionary<string, object> item = MySerializer.Deserialize<Dictionary<string, object>>(ml);

                        foreach (DataRow rrow in dt_rec_colleague.Rows)
                        {
                            // Only rows whose usr_id matches get an activity. An entry for a user
                            // no longer in the worker table is ignored, and unmatched rows keep a
                            // null activity.
                            if (Convert.ToInt32(rrow["usr_id"]) == Convert.ToInt32(item["jobcosth_user"]))
                            {
                                //e' in comune
                                rrow["usr_activity"] = item["jobcosth_activity"];
                            }
                        }

                    }
                }
                // Suppliers are rebuilt entirely from job_forn because the job details carry no
                // supplier table. Each piece becomes a new dt_rec_forn row with the seven fields
                // written by proceedToSave.
                lst = UtilsMisc.GetValueDict(job_content, "job_forn", "");
                mlist = lst.Split('§');
                foreach (string ml in mlist)
                {
                    if (ml != "")
                    {
                        Dictionary<string, object> item = MySerializer.Deserialize<Dictionary<string, object>>(ml);
                        
                        DataRow _r = dt_rec_forn.NewRow();
                        _r["sup_id"] = item["sup_id"];
                        _r["sup_name"] = item["sup_name"];
                        _r["sup_partner"] = item["sup_partner"];
                        _r["sup_activity"] = item["sup_activity"];
                        _r["sup_val1"] = item["sup_val1"];
                        _r["sup_val2"] = item["sup_val2"];
                        _r["sup_val3"] = item["sup_val3"];
                        dt_rec_forn.Rows.Add(_r);
                    }
                }
                // The grids are bound only after all four selection tables are filled.
                setAssociatedDataTable();
                // Runs last so that the selector changes, which call BuildCode, start from the
                // job_code text already loaded.
                decodeCod();

            }
            else
            {
                job_timestart.SelectedDate = DateTime.Today;
                job_timeend.SelectedDate = DateTime.Today;
                job_timeend.IsEnabled = false;
                job_ended.IsChecked = false;
                double cost_user = 0;
                // The per-kilometre constants are parsed with the invariant culture, so 0.35 reads
                // as 0.35 in any locale. A missing or unparsable value leaves 0, because a failed
                // TryParse sets its output to 0.
                double.TryParse(UtilsMisc.getCostantValue(dt_costant, "COST_KM_USER", "0"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out cost_user);
                double cost_auto = 0;
                double.TryParse(UtilsMisc.getCostantValue(dt_costant, "COST_KM_COMPANY", "0"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out cost_auto);
                job_km_colleague.Value = cost_user;
                job_km_cost_auto_company.Value = cost_auto;
                job_cash_previdential.Value = Convert.ToDouble(UtilsMisc.getCostantValue(dt_costant, "CASH_PREVIDENTIAL", "2"));
                job_cash_previdential_supplier.Value = Convert.ToDouble(UtilsMisc.getCostantValue(dt_costant, "CASH_PREVIDENTIAL_EXT", "2"));
                job_general_payrate.Value = Convert.ToDouble(UtilsMisc.getCostantValue(dt_costant, "GENERAL_PAYRATE", "20"));
                tot_external_amount = 0;
                tot_charge = 0;

                // imposta i dati collegati
                dt_rec_associate = dt_associate.Clone();
                dt_rec_associate.Rows.Clear();
                dt_rec_colleague = dt_colleague.Clone();
                dt_rec_colleague.Columns.Add("usr_activity", typeof(string));
                dt_rec_colleague.Rows.Clear();

                // aggiunge la riga predefinita personale
                DataRow rowdf = null;
                // Preselects the colleague whose usr_id is 40, if that user is in the pool, with
                // percentage 0 and an empty activity. When that user is absent, the colleague
                // selection starts empty.
                foreach (DataRow rown in dt_colleague.Rows)
                {
                    if (Convert.ToInt32(rown["usr_id"]) == 40)
                    {
                        rowdf = rown;
                        break;
                    }
                }
                if (rowdf != null)
                {
                    DataRow rn = dt_rec_colleague.NewRow();
                    rn["usr_id"] = rowdf["usr_id"];
                    rn["usr_name"] = rowdf["usr_name"];
                    rn["usr_percentage"] = 0;
                    rn["usr_activity"] = "";
                    dt_rec_colleague.Rows.Add(rn);
                    dgrDataColleagues.UpdateLayout();
                }
                dt_rec_keys = dt_keys.Clone();
                dt_rec_keys.Rows.Clear();
                setAssociatedDataTable();

                // scelta del codice commessa
                job_code_year.SelectedItem = DateTime.Today.Year;
                job_code_num.Value = GetNextCodeValue();
            }
        }
        /// <summary>
        /// Returns one more than the largest leading number found in existing codes, taking the
        /// text before the first '-'. With codes starting 7-, 12- and 3- the result is 13; with no
        /// usable code it is 1.
        /// </summary>
        double GetNextCodeValue()
        {
            int code_num = 0;
            for (int i = 0; i < dtjobs.Rows.Count; i++)
            {
                if (dtjobs.Rows[i]["job_code"] != null && dtjobs.Rows[i]["job_code"] != DBNull.Value)
                {
                    string code = Convert.ToString(dtjobs.Rows[i]["job_code"]);
                    int job_code = 0;
                    // A code without '-' makes IndexOf return -1 and Substring throw
                    // ArgumentOutOfRangeException, and a non-numeric prefix throws
                    // FormatException. Both leave job_code at 0 for that row, so it adds nothing
                    // to the maximum.
                    try
                    {
                        job_code = Convert.ToInt32(code.Substring(0, code.IndexOf("-")));
                    }
                    catch (FormatException) { }
                    catch (ArgumentOutOfRangeException) { }
                   
                    if (job_code >= code_num)
                        code_num = job_code;
                    // After handling index 100 the scan stops, but only when that row has a code;
                    // if it has none, the scan continues past it.
                    if (i == 100)
                        break;
                }
            }
            code_num++;
            return code_num;
        }



        /// <summary>
        /// Rebinds the four selection grids to the current dt_rec_* tables. It must be called again
        /// whenever one of those variables is replaced by a new table, since a grid keeps the view
        /// it was given. Adding or removing rows needs no rebind.
        /// </summary>
        private void setAssociatedDataTable()
        {
            dgrDataAssociateSelected.DataSource = null;
            dgrDataAssociateSelected.DataSource = dt_rec_associate.DefaultView;
            dgrDataSelectedColleagues.DataSource = null;
            dgrDataSelectedColleagues.DataSource = dt_rec_colleague.DefaultView;
            dgrDataSelectedForn.DataSource = null;
            dgrDataSelectedForn.DataSource = dt_rec_forn.DefaultView;
            dgrSelectedKeys.DataSource = null;
            dgrSelectedKeys.DataSource = dt_rec_keys.DefaultView;
            dgrDataAssociateSelected.UpdateLayout();
            dgrDataSelectedColleagues.UpdateLayout();
            dgrSelectedKeys.UpdateLayout();
        }

        /// <summary>
        /// Builds one message line per missing item, in form order; an empty result means all eight
        /// checks passed. btnSave_Click passes this method as a delegate to
        /// UtilsMisc.checkSavedData.
        /// </summary>
        private string checkData()
        {
            string msg = "";

            if (job_vat.SelectedItem == null)
            {
                msg += "Aliquota IVA: Selezionare un valore\r\n";
            }
            if (job_code.Text == "")
            {
                msg += "Codice commessa: Inserire un valore\r\n";
            }
            if (job_name.Text == "")
            {
                msg += "Nome commessa: Inserire un valore\r\n";
            }
            if (job_customer.SelectedItem == null)
            {
                msg += "Committente: Selezionare un valore\r\n";
            }
            // At least one partner and one curriculum key are required, while colleagues and
            // suppliers may be empty.
            if (dt_rec_associate.Rows.Count == 0)
            {
                msg += "Soci coinvolti: Selezionare almeno un socio\r\n";
            }
            if (job_description_curriculum.Text == "")
            {
                msg += "Descrizione Curriculum: Inserire un valore\r\n";
            }
            if (job_object_curriculum.Text == "")
            {
                msg += "Oggetto Curriculum: Inserire un valore\r\n";
            }
            if (dt_rec_keys.Rows.Count == 0)
            {
                msg += "Inserire almeno una Chiave Curriculum\r\n";
            }

            return msg;
        }

        /// <summary>
        /// Compares the first 8 characters of the typed code with those of every other job. For a
        /// two-digit number and a four-digit year, as in 12-YYYY-AB, those 8 characters are exactly
        /// 12-YYYY-, so no two jobs can share number and year. With a one-digit number the prefix
        /// also takes the first letter of the abbreviation.
        /// </summary>
        private bool checkJobCode()
        {
            try
            {
                string job_cod = job_code.Text.Substring(0, 8);

                for (int i = 0; i < dtjobs.Rows.Count; i = i + 1)
                {

                    DataRow row = dtjobs.Rows[i];

                    // In edit mode the job being edited is skipped so that its own code is not
                    // reported; in new mode every row is compared.
                    if (((!this.isNew) && Convert.ToInt32(row["job_id"]) != Convert.ToInt32(rowdet["job_id"])) || this.isNew)
                    {
                        string job_cod2 = Convert.ToString(row["job_code"]).Substring(0, 8);
                        if (job_cod2 == job_cod)
                        {
                            // The first clash shows the name of the other job and stops the save.
                            UtilsMisc.openMessageWindow("Il codice commessa inserito è stato già usato per la commessa " + Convert.ToString(row["job_name"]));
                            return false;
                        }

                    }
                }

                return true;
            }
            catch (Exception)
            {
                // Any exception ends the scan and returns true, so the save continues. An example
                // is a code shorter than 8 characters, whether typed or stored in any row.
                return true;
            }
        }

        //salva i dati
        private void proceedToSave()
        {
            //Recuperare i dati
            //Verificare la validità dei dati
            //Salvare i dati

            Dictionary<string, object> user = new Dictionary<string, object>();

            // imposta i dati
            if (!isNew)
            {
                // Collects every field into one dictionary for Utils.saveJob, where job_id -1
                // marks an insert. Keys are added with Add, which throws on a duplicate key, so
                // each key may appear only once.
                user.Add("job_id", rowdet["job_id"]);
            }
            else //se è un insert
            {
                user.Add("job_id", -1);
            }
            // associa i dati ai campi
            user.Add("job_name", job_name.Text);
            user.Add("job_description_bill", job_description_bill.Text);
            // IsChecked and SelectedValue are stored as they are, so an empty combo box
            // contributes null.
            user.Add("job_ended", job_ended.IsChecked);
            user.Add("job_procurer", job_procurer.SelectedValue);
            user.Add("job_general_payrate", job_general_payrate.Value);
            user.Add("job_procurer_rate", job_procurer_rate.Value);
            user.Add("job_amount", job_amount.Value);
            // job_user_create receives the current user on every save, updates included.
            user.Add("job_user_create", Utils.user.Id);
            // associa i dati ai campi
            user.Add("job_description_curriculum", job_description_curriculum.Text);
            user.Add("job_state", job_state.Text);
            user.Add("job_cig", job_cig.Text);
            user.Add("job_user_reference", job_user_reference.SelectedValue);
            user.Add("job_code", job_code.Text);
            user.Add("job_object_curriculum", job_object_curriculum.Text);
            user.Add("job_km_cost_auto_company", job_km_cost_auto_company.Value);
            user.Add("job_km_colleague", job_km_colleague.Value);
            user.Add("job_timestart", job_timestart.SelectedDate);
            user.Add("job_timeend", job_timeend.SelectedDate);
            user.Add("job_vat", job_vat.SelectedValue);
            user.Add("job_cash_previdential", job_cash_previdential.Value);
            user.Add("job_cash_previdential_supplier", job_cash_previdential_supplier.Value);
            user.Add("job_customer", job_customer.SelectedValue);
            user.Add("job_general_payrate_amount", job_general_payrate_amount.Value);
            user.Add("job_procurer_rate_amount", job_procurer_rate_amount.Value);
            user.Add("job_associate_cost_auto", job_associate_cost_auto.IsChecked);
            user.Add("job_cup", job_cup.Text);
            user.Add("job_standby", job_standby.IsChecked);
            user.Add("job_exclude_prospetto", job_exclude_prospetto.IsChecked);

            // associa i dati ai campi
            user.Add("job_cv_direttiva", job_cv_direttiva.Text);
            user.Add("job_cv_amount_global", job_cv_amount_global.Text);
            user.Add("job_cv_quote_rti", job_cv_quote_rti.Text);
            user.Add("job_cv_ia", job_cv_ia.Text);
            user.Add("job_cv_ib", job_cv_ib.Text);
            user.Add("job_cv_id", job_cv_id.Text);
            user.Add("job_cv_6a", job_cv_6a.Text);
            user.Add("job_cv_6b", job_cv_6b.Text);
            user.Add("job_cv_7a", job_cv_7a.Text);
            user.Add("job_cv_certificate", job_cv_certificate.Text);
            user.Add("job_note_curriculum", job_note_curriculum.Text);

            // construisce l'oggetto jobdata
            Dictionary<string, object> od = new Dictionary<string, object>();
            // od becomes job_content, and setFields reads back exactly these keys. A value placed
            // neither here nor in the user dictionary is lost on save.
            od["job_req1"] = this.job_req1.Text;
            od["job_req2"] = this.job_req2.Text;
            od["job_req3"] = this.job_req3.Text;
            od["job_req4"] = this.job_req4.Text;
            od["job_req5"] = this.job_req5.Text;
            od["job_notes"] = this.job_notes.Text;
            od["job_output"] = this.job_output.Text;
            // The strings "True" and "False" match the comparison in setFields; an IsChecked of
            // null is saved as "False".
            if (job_cert.IsChecked == true)
            {
                od["job_cert"] = "True";
            }
            else { od["job_cert"] = "False"; }
            if (rdbVal.IsChecked == true)
            {
                od["job_val"] = "True";
            }
            else { od["job_val"] = "False"; }

            // An update keeps the creation time taken from rowdet; an insert uses the current
            // local time.
            if (isNew)
            {
                user.Add("job_timecreate", DateTime.Now);
            }
            else
            {
                user.Add("job_timecreate", rowdet["job_timecreate"]);
            }

            ArrayList ydt_associate = new ArrayList();
            ArrayList ydt_colleague = new ArrayList();
            ArrayList ydt_keys = new ArrayList();
            double tp = 0;

            foreach (DataRow rown in dt_rec_associate.Rows)
            {
                Dictionary<string, object> odtr = new Dictionary<string, object>();
                odtr["jobcosth_user"] = Convert.ToInt32(rown["usr_id"]);
                odtr["jobcosth_percentage"] = Convert.ToDouble(rown["usr_percentage"]);
                // tp sums the acquisition percentages typed in the editable usr_percentage column.
                tp = tp + Convert.ToDouble(rown["usr_percentage"]);
                ydt_associate.Add(odtr);
            }
            user.Add("associate", ydt_associate);

            // The check runs after the partners are collected but before anything is saved, so
            // returning here drops the whole save. A total of exactly 100 passes; 60 and 50 give
            // 110 and are rejected.
            if (tp > 100)
            {
                UtilsMisc.openMessageWindow("La somma delle percentuali di acquisizione non può essere maggiore di 100");
                return;
            }
            // Each colleague is stored in two places: as a dictionary in the worker list and as
            // one piece of the '§'-joined job_interni string. The separator is written only
            // between pieces, so one colleague gives no '§' and no colleagues give an empty
            // string.
            string lst = "";
            foreach (DataRow rown in dt_rec_colleague.Rows)
            {
                Dictionary<string, object> odtr = new Dictionary<string, object>();
                if (lst != "")
                {
                    lst += "§";
                }
                odtr["jobcosth_user"] = Convert.ToInt32(rown["usr_id"]);
                // Colleague percentages are always saved as 0; only the activity is taken from the
                // row.
                odtr["jobcosth_percentage"] = 0;
                odtr["jobcosth_activity"] = Convert.ToString(rown["usr_activity"]);

                lst = lst + MySerializer.Serialize(odtr);
                ydt_colleague.Add(odtr);
            }
            user.Add("worker", ydt_colleague);
            od["job_interni"] = lst;
            lst = "";
            // Suppliers are saved only in job_forn, in the same '§'-joined form; setFields
            // rebuilds dt_rec_forn from it. Rows added through btnAddForn start with sup_partner
            // false, so the Boolean conversion has a value to read.
            foreach (DataRow rown in dt_rec_forn.Rows)
            {
                Dictionary<string, object> odtr = new Dictionary<string, object>();
                if (lst != "") lst += "§";
                odtr["sup_id"] = Convert.ToInt32(rown["sup_id"]);
                odtr["sup_name"] = Convert.ToString(rown["sup_name"]);
                odtr["sup_activity"] = Convert.ToString(rown["sup_activity"]);
                odtr["sup_partner"] = Convert.ToBoolean(rown["sup_partner"]);
                odtr["sup_val1"] = Convert.ToString((rown["sup_val1"]));
                odtr["sup_val2"] = Convert.ToString((rown["sup_val2"]));
                odtr["sup_val3"] = Convert.ToString((rown["sup_val3"]));
                lst = lst + MySerializer.Serialize(odtr);
            }
            od["job_forn"] = lst;

            // Only the key id of each selected curriculum key is sent.
            foreach (DataRow rown in dt_rec_keys.Rows)
            {
                Dictionary<string, object> odtr = new Dictionary<string, object>();
                odtr["jobcv_key"] = Convert.ToInt32(rown["cvkey_id"]);
                ydt_keys.Add(odtr);
            }
            user.Add("job_cv_keys", ydt_keys);

            user.Add("trcoper_user", Utils.user.Id);
            // Serialized only after job_interni and job_forn are set, so both lists are included.
            // The window then closes only if saveJob returns true; otherwise it stays open with
            // the data still entered.
            user.Add("job_content", MySerializer.Serialize(od));

            // salva
            if (Utils.saveJob(user))
                Close();
        }



        #region Uscita
        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Closes without changing toModify, so the list page is refreshed only if Save had
            // been clicked earlier.
            Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Set before any check, so a rejected or failed save still makes Window_Closing
            // refresh the page behind. The order is the duplicate-code check, then the required
            // fields, then proceedToSave, which can still stop on the percentage total.
            this.toModify = true;

            if (! checkJobCode())
                return;
            if (UtilsMisc.checkSavedData(checkData))
            {
                proceedToSave();
            }

        }

        /// <summary>
        /// Returns the rate of the band whose inclusive range contains amount, or 0 if none does.
        /// The loop does not stop at the first match, so the last matching row wins: with bands
        /// 0–10000 at 5 and 10000–50000 at 3, an amount of 10000 matches both and returns 3.
        /// </summary>
        private double getProcurerRate(double amount)
        {
            double rate = 0;
            foreach (DataRow data in dt_procurer_rates.Rows)
            {
                if (amount >= Convert.ToDouble(data["prorate_range_min"]) && amount <= Convert.ToDouble(data["prorate_range_max"]))
                {
                    rate = Convert.ToDouble(data["prorate_rate"]);
                }
            }
            return rate;
        }

        void CalculateTotals()
        {
            // impext adds the supplier contribution percentage to the external amount, impo is the
            // job amount minus impext, and impo_soci further subtracts the general payrate amount
            // and tot_charge. Example: external 1000 at 4 gives 1040; an amount of 10000 gives
            // impo 8960; a payrate amount of 500 with charge 0 gives impo_soci 8460.
            this.impext = Convert.ToDouble(tot_external_amount + (job_cash_previdential_supplier.Value * tot_external_amount) / 100);
            this.impo = Convert.ToDouble(job_amount.Value - impext);
            this.impo_soci = Convert.ToDouble(impo - (job_general_payrate_amount.Value + tot_charge));
        }

        

        /// <summary>
        /// Recomputes the payrate percentage from its amount as amount × 100 / impo; 500 over an
        /// impo of 10000 gives 5. A zero job amount leaves the percentage unchanged, and an impo of
        /// 0 or less sets it to 0, so no division by zero occurs.
        /// </summary>
        void SetPercFields()
        {
            // Skipped while SetAmountField is writing the amount. Raising toStopCalcFromPerc
            // during its own write stops the percentage change from bouncing back into
            // SetAmountField.
            if (!toStopCalcPerc)
            {
                this.toStopCalcFromPerc = true;

                CalculateTotals();

                if (job_amount.Value != 0)
                {
                    if (impo > 0)
                        job_general_payrate.Value = (job_general_payrate_amount.Value * 100) / impo;
                    else
                        job_general_payrate.Value = 0;
                }

                this.toStopCalcFromPerc = false;
            }
        }

        /// <summary>
        /// Guard raised by SetAmountField while it writes the amount; it mirrors
        /// toStopCalcFromPerc.
        /// </summary>
        bool toStopCalcPerc;

        /// <summary>
        /// The inverse of SetPercFields: amount = impo × percentage / 100, so an impo of 10000 at
        /// 20 gives 2000. A zero job amount skips the update. A negative impo is not guarded here
        /// and gives a negative amount.
        /// </summary>
        void SetAmountField()
        {
            if (! toStopCalcFromPerc)
            {
                this.toStopCalcPerc = true;
                CalculateTotals();

                if (job_amount.Value != 0)
                {
                    job_general_payrate_amount.Value = impo * job_general_payrate.Value / 100;
                }
                this.toStopCalcPerc = false;
            }
        }

        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            // Clearing toModify stops Window_Closing from refreshing the page behind, even after
            // an earlier Save click.
            toModify = false;
            Close();

        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The content page may be any of three list pages. Each block casts to one type and
            // calls updateData; a cast that does not match throws and is swallowed, so only the
            // page actually shown is refreshed.
            if (toModify)
            {
                // aggiorna la pagina di ammnistrazione delle commesse del personale
                try
                {
                    adminAnagJob jobList = (adminAnagJob)UtilsSession.m_cp.Content;
                    jobList.updateData();
                }
                catch (Exception)
                { }
                // aggiorna la pagina di ammnistrazione delle commesse del personale
                try
                {
                    adminDocPQC pqcList = (adminDocPQC)UtilsSession.m_cp.Content;
                    pqcList.updateData();
                }
                catch (Exception)
                { }
                try
                {
                    adminDocPLC plcList = (adminDocPLC)UtilsSession.m_cp.Content;
                    plcList.updateData();
                }
                catch (Exception)
                { }
            }
        }

        private void vat_value_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Every numeric field in this window is wired to the same pair:
            // setDotAsNumericDecimalSeparator on KeyDown and resetNumericDecimalSeparator on
            // ValueChanged.
            UtilsMisc.setDotAsNumericDecimalSeparator(sender, e);
        }

        private void vat_value_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            UtilsMisc.resetNumericDecimalSeparator(sender, e);
        }
        #endregion

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
        }
        #region Addetti
        private void btnAddMultipleAssociate_Click(object sender, RoutedEventArgs e)
        {
            // Adds every partner not yet selected, with percentage 0. Rows already present keep
            // the percentages entered for them, because the usr_id check also covers rows added
            // earlier in this same loop.
            foreach (DataRow row1 in dt_associate.Rows)
            {
                // cerca se l'addetto è gia stato incluso
                Boolean toadd = true;
                DataRow row = dt_rec_associate.NewRow();
                row["usr_id"] = row1["usr_id"];
                row["usr_name"] = row1["usr_name"];
                row["usr_percentage"] = 0;
                foreach (DataRow rowc in dt_rec_associate.Rows)
                {
                    if (Convert.ToInt32(rowc["usr_id"]) == Convert.ToInt32(row["usr_id"]))
                    {
                        toadd = false;
                    }
                }
                if (toadd)
                {
                    dt_rec_associate.Rows.Add(row);
                }
            }
            dgrDataAssociateSelected.UpdateLayout();
        }

        private void btnRemoveAssociate_Click(object sender, RoutedEventArgs e)
        {
            // getSelectedRow returning null means no row is picked in the right-hand grid; a
            // message is shown and nothing changes.
            DataRow rowd = UtilsMisc.getSelectedRow(dgrDataAssociateSelected);
            if (rowd == null)
            {
                UtilsMisc.openMessageWindow("Selezionare un record dalla tabella dei soci");
                return;
            }
            dt_rec_associate.Rows.Remove(rowd);
            dgrDataAssociateSelected.UpdateLayout();
        }

        private void btnRemoveColleague_Click(object sender, RoutedEventArgs e)
        {
            DataRow rowd = UtilsMisc.getSelectedRow(dgrDataSelectedColleagues);
            if (rowd == null)
            {
                UtilsMisc.openMessageWindow("Selezionare un record dalla tabella dei collaboratori");
                return;
            }
            dt_rec_colleague.Rows.Remove(rowd);
            dgrDataSelectedColleagues.UpdateLayout();

        }

        private void btnAddForn_Click(object sender, RoutedEventArgs e)
        {
            // Adds the selected supplier with partner false and empty activity and ratings. A
            // supplier already present by sup_id is skipped without a message, so each supplier
            // appears at most once.
            DataRow rowd = UtilsMisc.getSelectedRow(dgrDataForn);
            if (rowd == null)
            {
                UtilsMisc.openMessageWindow("Selezionare un record dalla tabella dei fornitori");
                return;
            }
            DataRow r = dt_rec_forn.NewRow();
            r["sup_id"] = rowd["sup_id"];
            r["sup_name"] = rowd["sup_name"];
            r["sup_partner"] = false;
            r["sup_activity"] = "";
            r["sup_val1"] = "";
            r["sup_val2"] = "";
            r["sup_val3"] = "";
            // The duplicate check runs after the new row is built, but NewRow does not attach it,
            // so returning here leaves the table unchanged.
            foreach (DataRow row in dt_rec_forn.Rows)
            {
                if (Convert.ToInt32(row["sup_id"]) == Convert.ToInt32(r["sup_id"]))
                    return;
            }
            dt_rec_forn.Rows.Add(r);
            dgrDataSelectedForn.UpdateLayout();
        }

        private void btnRemoveForn_Click(object sender, RoutedEventArgs e)
        {
            DataRow rowd = UtilsMisc.getSelectedRow(dgrDataSelectedForn);
            if (rowd == null)
            {
                UtilsMisc.openMessageWindow("Selezionare un record dalla tabella dei fornitori");
                return;
            }
            dt_rec_forn.Rows.Remove(rowd);
            dgrDataSelectedForn.UpdateLayout();

        }

        private void btnAddAssociate_Click(object sender, RoutedEventArgs e)
        {

            // Copies the selected partner with percentage 0 and returns silently if its usr_id is
            // already selected.
            DataRow rowd = UtilsMisc.getSelectedRow(dgrDataAssociate);
            if (rowd == null)
            {
                UtilsMisc.openMessageWindow("Selezionare un record dalla tabella dei soci");
                return;
            }
            DataRow row = dt_rec_associate.NewRow();
            row["usr_id"] = rowd["usr_id"];
            row["usr_name"] = rowd["usr_name"];
            row["usr_percentage"] = 0;
            foreach (DataRow rown in dt_rec_associate.Rows)
            {
                if (Convert.ToInt32(rown["usr_id"]) == Convert.ToInt32(row["usr_id"]))
                    return;
            }
            dt_rec_associate.Rows.Add(row);
            dgrDataAssociateSelected.UpdateLayout();
        }


        private void btnAddColleague_Click(object sender, RoutedEventArgs e)
        {
            // Works like the partner case, plus an empty activity that the user then types in the
            // editable usr_activity column.
            DataRow rowd = UtilsMisc.getSelectedRow(dgrDataColleagues);
            if (rowd == null)
            {
                UtilsMisc.openMessageWindow("Selezionare un record dalla tabella dei collaboratori");
                return;
            }
            DataRow row = dt_rec_colleague.NewRow();
            row["usr_id"] = rowd["usr_id"];
            row["usr_name"] = rowd["usr_name"];
            row["usr_percentage"] = 0;
            row["usr_activity"] = "";
            foreach (DataRow rown in dt_rec_colleague.Rows)
            {
                if (Convert.ToInt32(rown["usr_id"]) == Convert.ToInt32(row["usr_id"]))
                    return;
            }
            dt_rec_colleague.Rows.Add(row);
            dgrDataSelectedColleagues.UpdateLayout();
        }

        private void btnAddMultipleColleague_Click(object sender, RoutedEventArgs e)
        {
            // Adds every colleague not yet selected, with an empty activity; rows already present
            // keep their typed activities.
            foreach (DataRow row1 in dt_colleague.Rows)
            {
                // cerca se l'addetto è gia stato incluso
                Boolean toadd = true;
                DataRow row = dt_rec_colleague.NewRow();
                row["usr_id"] = row1["usr_id"];
                row["usr_name"] = row1["usr_name"];
                row["usr_percentage"] = 0;
                row["usr_activity"] = "";
                foreach (DataRow rowc in dt_rec_colleague.Rows)
                {
                    if (Convert.ToInt32(rowc["usr_id"]) == Convert.ToInt32(row["usr_id"]))
                    {
                        toadd = false;
                    }
                }
                if (toadd)
                {
                    dt_rec_colleague.Rows.Add(row);
                }
            }
            dgrDataSelectedColleagues.UpdateLayout();
        }
        #endregion

        private void job_cash_previdential_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            UtilsMisc.setDotAsNumericDecimalSeparator(sender, e);
        }

        private void job_cash_previdential_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            UtilsMisc.resetNumericDecimalSeparator(sender, e);
        }

        private void job_cash_previdential_supplier_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            UtilsMisc.setDotAsNumericDecimalSeparator(sender, e);
        }

        private void job_cash_previdential_supplier_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            UtilsMisc.resetNumericDecimalSeparator(sender, e);
        }

        private void job_general_payrate_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            UtilsMisc.setDotAsNumericDecimalSeparator(sender, e);
        }

        private void job_general_payrate_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            UtilsMisc.resetNumericDecimalSeparator(sender, e);

            SetAmountField();
        }

        private void job_procurer_rate_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            UtilsMisc.setDotAsNumericDecimalSeparator(sender, e);
        }

        private void job_procurer_rate_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            UtilsMisc.resetNumericDecimalSeparator(sender, e);

            SetAmountField();
        }

        private void job_km_colleague_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            UtilsMisc.setDotAsNumericDecimalSeparator(sender, e);
        }

        private void job_km_colleague_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            UtilsMisc.resetNumericDecimalSeparator(sender, e);
        }

        private void job_general_payrate_amount_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            UtilsMisc.setDotAsNumericDecimalSeparator(sender, e);
        }

        private void job_general_payrate_amount_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            UtilsMisc.resetNumericDecimalSeparator(sender, e);

            SetPercFields();
        }

        private void job_procurer_rate_amount_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            UtilsMisc.setDotAsNumericDecimalSeparator(sender, e);
        }

        private void job_procurer_rate_amount_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            UtilsMisc.resetNumericDecimalSeparator(sender, e);

            SetPercFields();
        }

        private void job_km_cost_auto_company_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            UtilsMisc.setDotAsNumericDecimalSeparator(sender, e);
        }

        private void job_km_cost_auto_company_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            UtilsMisc.resetNumericDecimalSeparator(sender, e);
        }

        private void job_amount_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            UtilsMisc.setDotAsNumericDecimalSeparator(sender, e);
        }

        private void job_amount_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            UtilsMisc.resetNumericDecimalSeparator(sender, e);

            SetAmountField();
        }



        private void dgrDataForn_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
        {
            // associa l'etichetta dei campi
            UtilsMisc.hideColumns(dgrDataForn, "sup_id");
            UtilsMisc.hideColumns(dgrDataForn, "sup_fields");
            UtilsMisc.setLabel(dgrDataForn, "sup_name", Utils.phrases[3]);
            UtilsMisc.hideColumns(dgrDataForn, "sup_address");
            UtilsMisc.hideColumns(dgrDataForn, "sup_city");
            UtilsMisc.hideColumns(dgrDataForn, "sup_cap");
            UtilsMisc.hideColumns(dgrDataForn, "sup_vat");
            UtilsMisc.hideColumns(dgrDataForn, "sup_cf");
            UtilsMisc.hideColumns(dgrDataForn, "sup_phone");
            UtilsMisc.hideColumns(dgrDataForn, "sup_email");
            UtilsMisc.hideColumns(dgrDataForn, "sup_fax");
            UtilsMisc.hideColumns(dgrDataForn, "sup_code");
        }


        private void dgrDataSelectedForn_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
        {
            // associa l'etichetta dei campi
           
            UtilsMisc.hideColumns(dgrDataSelectedForn, "sup_id");
            UtilsMisc.hideColumns(dgrDataSelectedForn, "sup_fields");
            UtilsMisc.setLabel(dgrDataSelectedForn, "sup_name", Utils.phrases[3]);
            UtilsMisc.setLabel(dgrDataSelectedForn, "sup_activity", "Attività");
            UtilsMisc.setLabel(dgrDataSelectedForn, "sup_partner", "Partner?");
            UtilsMisc.setLabel(dgrDataSelectedForn, "sup_val1", "Conformità alle specifiche contrattuali");
            UtilsMisc.setLabel(dgrDataSelectedForn, "sup_val2", "Rispetto delle specifiche contrattuali");
            UtilsMisc.setLabel(dgrDataSelectedForn, "sup_val3", "Rispetto delle condizioni economiche concordate");
            UtilsMisc.hideColumns(dgrDataSelectedForn, "sup_address");
            
            UtilsMisc.hideColumns(dgrDataSelectedForn, "sup_city");
            UtilsMisc.hideColumns(dgrDataSelectedForn, "sup_cap");
            
            UtilsMisc.hideColumns(dgrDataSelectedForn, "sup_vat");
            UtilsMisc.hideColumns(dgrDataSelectedForn, "sup_cf");
            UtilsMisc.hideColumns(dgrDataSelectedForn, "sup_phone");
            UtilsMisc.hideColumns(dgrDataSelectedForn, "sup_email");
            UtilsMisc.hideColumns(dgrDataSelectedForn, "sup_fax");
            UtilsMisc.hideColumns(dgrDataSelectedForn, "sup_code");

            // Only the five per-job columns can be edited. The edits go straight into the
            // dt_rec_forn rows that proceedToSave serializes, and long labels wrap.
            dgrDataSelectedForn.FieldLayouts[0].Fields["sup_activity"].Settings.AllowEdit = true;
            dgrDataSelectedForn.FieldLayouts[0].Fields["sup_partner"].Settings.AllowEdit = true;
            dgrDataSelectedForn.FieldLayouts[0].Fields["sup_val1"].Settings.AllowEdit = true;
            dgrDataSelectedForn.FieldLayouts[0].Fields["sup_val2"].Settings.AllowEdit = true;
            dgrDataSelectedForn.FieldLayouts[0].Fields["sup_val3"].Settings.AllowEdit = true;
            dgrDataSelectedForn.FieldLayouts[0].Fields["sup_activity"].Settings.LabelTextWrapping = TextWrapping.Wrap;
            dgrDataSelectedForn.FieldLayouts[0].Fields["sup_val1"].Settings.LabelTextWrapping = TextWrapping.Wrap;
            dgrDataSelectedForn.FieldLayouts[0].Fields["sup_val2"].Settings.LabelTextWrapping = TextWrapping.Wrap;
            dgrDataSelectedForn.FieldLayouts[0].Fields["sup_val3"].Settings.LabelTextWrapping = TextWrapping.Wrap;
        }


        private void dgrDataAssociate_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
        {
            // The pool grids show only the name; id and percentage stay hidden.
            UtilsMisc.hideColumns(dgrDataAssociate, "usr_id");

            UtilsMisc.hideColumns(dgrDataAssociate, "usr_percentage");
            UtilsMisc.setLabel(dgrDataAssociate, "usr_name", "Nome");
        }

        private void dgrDataColleagues_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
        {
            UtilsMisc.hideColumns(dgrDataColleagues, "usr_id");

            UtilsMisc.hideColumns(dgrDataColleagues, "usr_percentage");
            UtilsMisc.setLabel(dgrDataColleagues, "usr_name", "Nome");
        }

        private void dgrDataSelectedColleagues_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
        {
            // Activity is the only editable column here, and its text is what proceedToSave writes
            // to job_interni.
            UtilsMisc.hideColumns(dgrDataSelectedColleagues, "usr_id");
            UtilsMisc.hideColumns(dgrDataSelectedColleagues, "usr_percentage");
            UtilsMisc.setLabel(dgrDataSelectedColleagues, "usr_name", "Nome");
            UtilsMisc.setLabel(dgrDataSelectedColleagues, "usr_activity", "Attività");
            dgrDataSelectedColleagues.FieldLayouts[0].Fields["usr_activity"].Settings.AllowEdit = true;

        }
        private void dgrDataAssociateSelected_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
        {
            UtilsMisc.hideColumns(dgrDataAssociateSelected, "usr_id");
            // The percentage is editable and shown with the N2 format (two decimals). On save
            // these values are added up and checked against 100.
            UtilsMisc.setLabel(dgrDataAssociateSelected, "usr_percentage", "% acquisizione");
            UtilsMisc.setFieldType(dgrDataAssociateSelected, "usr_percentage", "N2");
            dgrDataAssociateSelected.FieldLayouts[0].Fields["usr_percentage"].Settings.AllowEdit = true;
            UtilsMisc.setLabel(dgrDataAssociateSelected, "usr_name", "Nome");
        }

        private void job_ended_Checked(object sender, RoutedEventArgs e)
        {
            // Checking job_ended enables the end date. Unchecking disables it but keeps the date,
            // which is still saved.
            job_timeend.IsEnabled = true;

        }

        private void job_ended_Unchecked(object sender, RoutedEventArgs e)
        {
            job_timeend.IsEnabled = false;
        }

        private void dgrKeys_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
        {
            // associa l'etichetta dei campi
            UtilsMisc.hideColumns(dgrKeys, "cvkey_id");
            UtilsMisc.hideColumns(dgrKeys, "cvkey_label");
            UtilsMisc.setLabel(dgrKeys, "cvkey_code", "Chiave");
            UtilsMisc.setLabel(dgrKeys, "cvkey_description", "Descrizione");
            dgrKeys.FieldLayouts[0].Fields["cvkey_code"].Width = new Infragistics.Windows.DataPresenter.FieldLength(77.0);
            dgrKeys.FieldLayouts[0].Fields["cvkey_description"].Width = new Infragistics.Windows.DataPresenter.FieldLength(600.0);

        }

        private void dgrSelectedKeys_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
        {
            // associa l'etichetta dei campi
            UtilsMisc.hideColumns(dgrSelectedKeys, "cvkey_id");
            UtilsMisc.hideColumns(dgrSelectedKeys, "cvkey_label");
            UtilsMisc.setLabel(dgrSelectedKeys, "cvkey_code", "Chiave");
            UtilsMisc.setLabel(dgrSelectedKeys, "cvkey_description", "Descrizione");
            dgrSelectedKeys.FieldLayouts[0].Fields["cvkey_code"].Width = new Infragistics.Windows.DataPresenter.FieldLength(77.0);
            dgrSelectedKeys.FieldLayouts[0].Fields["cvkey_description"].Width = new Infragistics.Windows.DataPresenter.FieldLength(600.0);
        }
        private void button1_Click_1(object sender, RoutedEventArgs e)
        {
            // Adds the selected curriculum key with all four columns; a key already present by
            // cvkey_id is skipped silently.
            DataRow rowd = UtilsMisc.getSelectedRow(dgrKeys);
            if (rowd == null)
            {
                UtilsMisc.openMessageWindow("Selezionare un record dalla tabella delle chiavi");
                return;
            }
            DataRow row = dt_rec_keys.NewRow();
            row["cvkey_id"] = rowd["cvkey_id"];
            row["cvkey_label"] = rowd["cvkey_label"];
            row["cvkey_code"] = rowd["cvkey_code"];
            row["cvkey_description"] = rowd["cvkey_description"];
            foreach (DataRow rown in dt_rec_keys.Rows)
            {
                if (Convert.ToInt32(rown["cvkey_id"]) == Convert.ToInt32(row["cvkey_id"]))
                    return;
            }
            dt_rec_keys.Rows.Add(row);
            dgrSelectedKeys.UpdateLayout();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // Removes the picked key; with nothing picked, only a message is shown.
            DataRow rowd = UtilsMisc.getSelectedRow(dgrSelectedKeys);
            if (rowd == null)
            {
                UtilsMisc.openMessageWindow("Selezionare un record dalle chiavi di curriculum");
                return;
            }
            dt_rec_keys.Rows.Remove(rowd);
            dgrSelectedKeys.UpdateLayout();
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            // Adds every key not yet selected, using the same cvkey_id check as the single add.
            foreach (DataRow row1 in dt_keys.Rows)
            {
                // cerca se la chiave è gia stata inclusa
                Boolean toadd = true;
                DataRow row = dt_rec_keys.NewRow();
                row["cvkey_id"] = row1["cvkey_id"];
                row["cvkey_label"] = row1["cvkey_label"];
                row["cvkey_code"] = row1["cvkey_code"];
                row["cvkey_description"] = row1["cvkey_description"];
                foreach (DataRow rowc in dt_rec_keys.Rows)
                {
                    if (Convert.ToInt32(rowc["cvkey_id"]) == Convert.ToInt32(row["cvkey_id"]))
                    {
                        toadd = false;
                    }
                }
                if (toadd)
                {
                    dt_rec_keys.Rows.Add(row);
                }
            }
            dgrSelectedKeys.UpdateLayout();
        }

        /// <summary>
        /// Looks up the abbreviation of user_id in Utils.users. A user who is not found, or has no
        /// abbreviation, gives an empty string, so BuildCode writes an empty third part.
        /// </summary>
        private string GetAbbreviation(int user_id)
        {
            for (int i = 0; i < Utils.users.Rows.Count; i++)
            {
                if (user_id == Convert.ToInt32(Utils.users.Rows[i]["usr_id"]) && Utils.users.Rows[i]["usr_abbreviation"] != null && Utils.users.Rows[i]["usr_abbreviation"]!=DBNull.Value)
                    {
                        return Convert.ToString(Utils.users.Rows[i]["usr_abbreviation"]);
                    }
            }
            return "";
        }
        /// <summary>
        /// Reverse lookup: returns the first user whose abbreviation text equals abbr, or -1 when
        /// none matches.
        /// </summary>
        int GetIdFromAbbreviation(string abbr)
        {
            for (int i = 0; i < Utils.users.Rows.Count; i++)
            {
                if (abbr == Convert.ToString(Utils.users.Rows[i]["usr_abbreviation"]) && Utils.users.Rows[i]["usr_id"] != null && Utils.users.Rows[i]["usr_id"] != DBNull.Value)
                {
                    return Convert.ToInt32(Utils.users.Rows[i]["usr_id"]);
                }
            }
            return -1;
        }

        /// <summary>
        /// Writes job_code as number-year-abbreviation, overwriting any typed text, but only while
        /// all three selectors hold a value. For number 12, year Y and a partner with abbreviation
        /// AB the text is 12-Y-AB; the number is a double and prints without decimals when it is
        /// whole.
        /// </summary>
        void BuildCode()
        {
            if (job_code_year != null && job_code_year.SelectedItem != null &&
                 job_code_socio != null && job_code_socio.SelectedItem!=null)
            {
                String socio_abbreviation = "";
                DataRowView sel_r = (DataRowView)job_code_socio.SelectedItem;
                DataRow r = sel_r.Row;
                socio_abbreviation = GetAbbreviation(Convert.ToInt32(r["usr_id"]));
                job_code.Text = job_code_num.Value + "-" + Convert.ToInt32(job_code_year.SelectedValue) + "-" + socio_abbreviation;
            }

        }
        private void job_code_num_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            BuildCode();
        }

        private void job_code_year_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BuildCode();
        }

        private void job_code_socio_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BuildCode();
            // For a new job, choosing the code partner also sets the reference and the procurer to
            // the same user. In edit mode those keep their stored values.
            if (isNew)
            {
                job_user_reference.SelectedItem = job_code_socio.SelectedItem;
                job_procurer.SelectedItem = job_code_socio.SelectedItem;
            }
        }
        /// <summary>
        /// Splits job_code at the first two '-' into number, year and abbreviation, then sets the
        /// three selectors. The abbreviation part is everything after the second '-', dashes
        /// included. For 12-Y-AB it selects 12, Y and the user with abbreviation AB, and that last
        /// selection makes BuildCode rewrite the text from the same parts.
        /// </summary>
        private void decodeCod()
        {

            try
            {
                String job_code=this.job_code.Text;
                String n = job_code.Substring(0, (this.job_code.Text.IndexOf("-")));
                job_code = job_code.Substring(job_code.IndexOf("-") + 1);
                String y = job_code.Substring(0, job_code.IndexOf("-"));
                job_code = job_code.Substring(job_code.IndexOf("-") + 1);
                String a = job_code;
                job_code_num.Value = Convert.ToDouble(n);
                job_code_year.SelectedItem = Convert.ToInt32(y);
                job_code_socio.SelectedValue = GetIdFromAbbreviation(a);
            }
            catch (Exception) //capita se il codice attuale non ha il formato numero-anno-sigla
            {
                // Reached when the code has fewer than two '-' or a non-numeric number or year; an
                // empty code in edit mode also ends here. The selectors are disabled, so the user
                // cannot rebuild the code from them and the stored text is kept as it is.
                job_code_num.Value = 0;
                job_code_num.IsEnabled = false;
                job_code_year.IsEnabled = false;
                job_code_socio.IsEnabled = false;
            }

        }
    }
}
