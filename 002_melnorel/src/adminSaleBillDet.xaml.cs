/*
 * Edits or creates one bill with its line items (voices) in a draggable WPF window, then saves it
 * through Utils.saveSaleBill. Window_Loaded fills the lookup combos first, then setFields fills
 * the form from a stored record or from the remote* fields the caller set, and setFieldBillType
 * hides the payment section for some bill types. updateTotal turns the voice table and the VAT,
 * social security fund and withholding settings into the totals shown and the salebill_total and
 * salebill_totalvat fields that are saved. Saving recomputes totals, validates with checkData,
 * packs the form into a dictionary and closes. Closing after a save attempt refreshes any open
 * bill list panes.
 */
using System;
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Controls;
using Infragistics.Documents.Excel;
using System.Windows.Controls;
using Infragistics.Windows.DockManager;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using CydaBex.Utility;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminSaleBillDet.xaml
    /// </summary>
    public partial class adminSaleBillDet : Window
    {
        /// <summary>
        /// Row the window was opened with; its salebill_id selects the stored bill, and for a new
        /// invoice its number and date build the reference text.
        /// </summary>
        public DataRow dr;
        /// <summary>
        /// True when creating a bill; decides whether setFields loads a record, whether salebill_id
        /// is -1 on save, and which constants feed the totals.
        /// </summary>
        public bool isNew;
        /// <summary>
        /// Set by btnSave_Click and cleared by btnUndo_Click; Window_Closing refreshes the bill
        /// panes only while it is true, so it stays true after a failed save attempt too.
        /// </summary>
        public bool toModify;
        public int idSite;
        public DataTable dt;
        /// <summary>
        /// Stored bill loaded by setFields; updateTotal reads its saved social security percentage
        /// for existing bills.
        /// </summary>
        public Dictionary<string, object> rec;
        public DataTable dtPhysic;
        /// <summary>
        /// The remote fields are filled by the caller before showing the window; checkIfRemoted
        /// copies each one that is set (non-null date, non-empty number, non-zero id) into the
        /// form.
        /// </summary>
        public Nullable<DateTime> remoteDateBill = null;
        public Nullable<DateTime> remoteDueBill = null;
        public string remoteBillNumber = "";
        /// <summary>
        /// Sum of all voice prices, refreshed by updateTotal and saved as salebill_total.
        /// </summary>
        private double salebill_total;
        /// <summary>
        /// Line items bound to dgrDataVoice; rows need billvoice_description and billvoice_price
        /// columns.
        /// </summary>
        private DataTable voice;

        public int salebill_sale;
        /// <summary>
        /// Amount left to pay after VAT and withholding, refreshed by updateTotal and saved as
        /// salebill_totalvat.
        /// </summary>
        public double salebill_totalvat;
        public ArrayList remoteCustomers;
        public ArrayList remoteVoice;
        public int remoteType;
        public int remoteBank;
        public int remoteCompany;
        public int remoteSal;
        public int remotePayMode;
        /// <summary>
        /// When true, setGridFields leaves the voice grid columns as they are.
        /// </summary>
        public bool multiple;
        public DataTable dt_costant;
        /// <summary>
        /// Social security fund percentage used in the last updateTotal run and saved with the
        /// bill; 0 when the fund is not applied.
        /// </summary>
        public double cash_value;
        private DataTable customers;
        /// <summary>
        /// Job table shown in the job combo and handed to the job selection dialog.
        /// </summary>
        private DataTable dtj;
        private int m_bill_type;

        /// <summary>
        /// Constructor
        /// 
        /// Bill type:
        /// 0 Sale Bill
        /// 1 Incoming PB
        /// 2 Invoice
        /// 3 Outcoming PB
        /// 
        /// </summary>
        /// <param name="bill_type"></param>
        public adminSaleBillDet(int bill_type)
        {
            // Stored before InitializeComponent so the type is known when the load handlers run.
            m_bill_type = bill_type;
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Lets the user drag the window by pressing anywhere on it.
            DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Lookups must be loaded first: setFields selects companies, customers, jobs, banks,
            // pay modes and VAT rates by id, which needs the combos' item sources and value paths
            // in place.
            loadLut();
            setFields();
            loadGrids();

            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];

            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            lblBank.Content = Utils.phrases[445];
            lblCompany.Content = Utils.phrases[42];
            lblDate.Content = Utils.phrases[460];
            lblDet.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            lblDueDate.Content = Utils.phrases[461];
            lblNum.Content = Utils.phrases[459];
            lblPayed.Content = Utils.phrases[462];
            lblPaymode.Content = Utils.phrases[463];
            lblVoice.Content = Utils.phrases[464];
            // Saving is disabled when the user's btnJobBill resource is read-only.
            this.btnSave.IsEnabled = !Utils.user.getResourceByName("btnJobBill").IsReadonly;
        }

        public void setFields()
        {
            // Constants are read here and reused by updateTotal for the withholding and social
            // security percentages.
            dt_costant = Utils.getConstant();

            // Taken for an existing bill and also for a new bill opened from a row; only a new
            // bill without a row starts blank.
            if (!isNew || (isNew && dr != null))
            {
                //RECUPERO TUTTE LE ENTRY REALTIVE ALLE FATTURE
                rec = Utils.getSaleBillById(Convert.ToInt32(dr["salebill_id"]));
                // Each stored value is converted to the type its control expects; nullable columns
                // (due date, number, notes, withholding, payment date, percentage) are tested for
                // DBNull first and left as they are or set to empty or 0.
                salebill_timebill.SelectedDate = Convert.ToDateTime(rec["salebill_timebill"]);
                salebill_payed.IsChecked = Convert.ToBoolean(rec["salebill_payed"]);
                if (rec["salebill_duetime"] != DBNull.Value)
                {
                    salebill_duetime.SelectedDate = Convert.ToDateTime(rec["salebill_duetime"]);
                }
                salebill_bank.SelectedValue = Convert.ToInt32(rec["salebill_bank"]);
                salebill_cash_previdential.IsChecked = Convert.ToBoolean(rec["salebill_cash_previdential"]);
                salebill_paymode.SelectedValue = Convert.ToInt32(rec["salebill_paymode"]);
                salebill_company.SelectedValue = Convert.ToInt32(rec["salebill_company"]);
                salebill_customer.SelectedValue = Convert.ToInt32(rec["salebill_customer"]);
                salebill_job.SelectedValue = Convert.ToInt32(rec["salebill_job"]);
                salebill_number.Text = rec["salebill_number"] is DBNull ? "" : Convert.ToString(rec["salebill_number"]);
                salebill_cash_previdential.IsChecked = Convert.ToBoolean(rec["salebill_cash_previdential"]);
                salebill_vat.SelectedValue = Convert.ToInt32(rec["salebill_vat"]);
                salebill_notes.Text = rec["salebill_notes"] is DBNull ? "" : Convert.ToString(rec["salebill_notes"]);
                salebill_show_shipping.IsChecked = Convert.ToBoolean(rec["salebill_show_shipping"]);

                salebill_rit.Value = rec["salebill_rit"] is DBNull ? 0 : Convert.ToDouble(rec["salebill_rit"]);
                salebill_show_rit.IsChecked = Convert.ToBoolean(rec["salebill_show_rit"]);
                if (rec["salebill_timepayed"] != DBNull.Value)
                {
                    salebill_timepayed.SelectedDate = Convert.ToDateTime(rec["salebill_timepayed"]);
                }
                if (rec["salebill_payed_perc"] != DBNull.Value)
                {
                    salebill_payed_perc.Value = Convert.ToDouble(rec["salebill_payed_perc"]);
                }

                // Payment date and percentage can be edited only when the bill is marked as paid.
                if (Convert.ToBoolean(salebill_payed.IsChecked))
                {
                    salebill_timepayed.IsEnabled = true;
                    salebill_payed_perc.IsEnabled = true;
                }
                else
                {
                    salebill_timepayed.IsEnabled = false;
                    salebill_payed_perc.IsEnabled = false;
                }



                // The stored voices replace the grid table, then totals are computed from them.
                voice = (DataTable)rec["bill_voice"];
                dgrDataVoice.DataSource = voice.DefaultView;
                loadGrids();
                updateTotal();

            }
            else
            {
                // Blank new bill: unpaid, withholding percentage from the RITENUTA constant, an
                // empty voice table and zero totals.
                salebill_timepayed.IsEnabled = false;
                salebill_payed_perc.IsEnabled = false;
                salebill_payed_perc.Value = 0;
                salebill_rit.Value = Convert.ToDouble(UtilsMisc.getCostantValue(dt_costant, "RITENUTA", "4"));
                voice = Utils.getEmptyVoiceDataTable();
                dgrDataVoice.DataSource = voice.DefaultView;
                //In caso di inserimento di una fattura la data della fattura è quella corrente 
                salebill_timebill.SelectedDate = DateTime.Now;

                txtTotalImp.Text = "Totale Imponibile: " + CydaBex.Utility.Utils.getFormattedNumber(0) + " €";
                txtCash.Text = "Cassa previdenza (" + cash_value + "%):" + CydaBex.Utility.Utils.getFormattedNumber(0) + " €";
                txtImp.Text = "Imponibile I.V.A.:" + CydaBex.Utility.Utils.getFormattedNumber(0) + " €";
                txtVat.Text = "I.V.A. (0%): " + CydaBex.Utility.Utils.getFormattedNumber(0) + " €";
                txtImporto.Text = "Importo Fattura: " + CydaBex.Utility.Utils.getFormattedNumber(0) + " €";
                // Fills the bill number and any remote values and voices the caller supplied.
                checkIfRemoted();


            }
            // Runs after the record was loaded above, so remote values overwrite it and the bill
            // is marked paid in full today.
            if ((isNew) && (dr != null))
            {
                //IF THIS IS A NEW BILL, AND HAS A DR OBJECT, SO IT IS RECEIVING A SALE SHEET INFORMATION
                checkIfRemoted();
                salebill_payed.IsChecked = true;
                salebill_timebill.SelectedDate = DateTime.Now;
                salebill_timepayed.SelectedDate = DateTime.Now;
                salebill_payed_perc.IsEnabled = true;
                salebill_payed_perc.Value = 100;
            }
            // Runs last so the payment fields are hidden whatever the branches above enabled.
            setFieldBillType();
        }
        private void setFieldBillType()
        {

            //Per i tipi 1 e 2 disattivo la sezione di pagamento
            if ((m_bill_type == 1) || (m_bill_type == 2))
            {
                // Types 1 and 2 hide the paid flag, percentage, payment date and due date; the
                // values still go into the saved record.
                lblPayed.Visibility = System.Windows.Visibility.Collapsed;
                salebill_payed.Visibility = System.Windows.Visibility.Collapsed;
                salebill_payed_perc.Visibility = System.Windows.Visibility.Collapsed;
                salebill_timepayed.Visibility = System.Windows.Visibility.Collapsed;
                salebill_duetime.Visibility = System.Windows.Visibility.Collapsed;
                lblDueDate.Visibility = System.Windows.Visibility.Collapsed;
                lblDataPay.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Applies what the caller passed in the remote fields: each remote voice is appended to
        /// the grid, a remote bill number is used or a new one is fetched, and dates, pay mode,
        /// bank and company are set only when supplied.
        /// </summary>
        private void checkIfRemoted()
        {


            //ADD VOICES REMOTED FROM SALE SHEET
            if ((remoteVoice != null) && (remoteVoice.Count > 0))
            {
                for (int i = 0; i < remoteVoice.Count; i++)
                {
                    // Each entry must be a Dictionary<string, object> with billvoice_description
                    // and billvoice_price keys; another type throws here.
                    addRemoteVoice((Dictionary<string, object>)remoteVoice[i]);
                }
            }



            //GENERATE NEW BILL NUMBER
            salebill_number.Text = remoteBillNumber;
            if (remoteBillNumber == "")
            {
                // Types 0 and 2 are passed together as "0,2" to Utils.getNextBillNumber; any other
                // type passes its own digit, e.g. 3 gives "3".
                string type = m_bill_type == 0 || m_bill_type == 2 ? "0,2" : m_bill_type.ToString();
                salebill_number.Text = Utils.getNextBillNumber(type);
            }
            if (remoteDueBill != null)
            {
                salebill_duetime.SelectedDate = Convert.ToDateTime(remoteDueBill);
            }
            if (remoteDateBill != null)
            {
                salebill_timebill.SelectedDate = Convert.ToDateTime(remoteDateBill);
            }
            // Zero means no remote value, so the combo keeps its current selection.
            if (remotePayMode != 0)
            {
                salebill_paymode.SelectedValue = remotePayMode;
            }
            if (remoteBank != 0)
            {
                salebill_bank.SelectedValue = remoteBank;
            }
            if (remoteCompany != 0)
            {
                salebill_company.SelectedValue = remoteCompany;
            }

            updateTotal();

        }

        /// <summary>
        /// Recomputes and shows the totals; false when the computation failed.
        /// </summary>
        public bool updateTotal()
        {
            // Worked example: prices 600 and 400 give imponibile 1000; with a 4% fund, 22% VAT and
            // 20% withholding, cash_amount 40, impvat 1040, iva 228.8, gran_tot 1268.8, rit 200
            // and salebill_totalvat 1068.8.
            double cash_amount = 0.0;
            double impvat = 0.0;
            double imponibile = 0.0;
            double iva = 0.0;
            double gran_tot = 0.0;
            double vat_value = 0;
            double rit = 0.0;


            try
            {
                // Reset first so a failed run does not leave a partial sum from the loop.
                salebill_total = 0;
                for (int i = 0; i < voice.Rows.Count; i++)
                {
                    DataRow dr = voice.Rows[i];
                    // Every grid row counts, including ones just added with "+" whose price is
                    // still empty and counts as 0.
                    imponibile = imponibile + (dr["billvoice_price"] is DBNull ? 0 : Convert.ToDouble(dr["billvoice_price"]));
                }

                if (salebill_vat.SelectedValue != null)
                {
                    // Looks up the percentage of the chosen VAT row in Utils.vat; an id that is
                    // not in the table throws, and updateTotal returns false.
                    vat_value = Convert.ToDouble(Utils.vat.Select("vat_id=" + Convert.ToInt32(salebill_vat.SelectedValue))[0]["vat_value"]);
                }
                else
                {
                    // With no VAT rate chosen, VAT counts as 0%.
                    vat_value = 0;
                }
                salebill_total = imponibile;

                //Gestione cassa previdenziale
                if (Convert.ToBoolean(salebill_cash_previdential.IsChecked))
                {
                    // b2 and b3 show the social security fund rows only while the fund is applied.
                    b2.Visibility = Visibility.Visible;
                    b3.Visibility = Visibility.Visible;
                    // A new bill always takes the CASH_PREVIDENTIAL constant; an existing bill
                    // keeps the percentage stored with it unless that is 0.
                    if (isNew)
                    {
                        cash_value = Convert.ToDouble(UtilsMisc.getCostantValue(dt_costant, "CASH_PREVIDENTIAL", "2"));

                    }
                    else
                    {
                        cash_value = Convert.ToDouble(UtilsMisc.getCostantValue(dt_costant, "CASH_PREVIDENTIAL", "2"));
                        if (Convert.ToDouble(rec["salebill_cash_previdential_value"]) != 0)
                        {
                            cash_value = Convert.ToDouble(rec["salebill_cash_previdential_value"]);
                        }

                    }
                    // The fund is a percentage of the taxable sum, e.g. 1000 at 4% gives 40.
                    cash_amount = (imponibile * cash_value) / 100;
                }
                else
                {
                    b2.Visibility = Visibility.Collapsed;
                    b3.Visibility = Visibility.Collapsed;
                    cash_amount = 0;
                    // Cleared so the saved record stores 0 when the fund is off.
                    cash_value = 0;
                }
                //Gestione Ritenuta d'Acconto
                if (Convert.ToBoolean(salebill_show_rit.IsChecked))
                {
                    b6.Visibility = Visibility.Visible;
                    b7.Visibility = Visibility.Visible;
                    // Withholding is taken on the taxable sum before the fund and VAT, e.g. 20% of
                    // 1000 is 200; it stays 0 when unchecked.
                    rit = (Convert.ToDouble(salebill_rit.Value) * imponibile) / 100;

                }
                else
                {
                    b6.Visibility = Visibility.Collapsed;
                    b7.Visibility = Visibility.Collapsed;
                }
                // VAT applies to the taxable sum plus the fund, and the withholding is subtracted
                // only from the final amount to pay.
                impvat = imponibile + cash_amount;
                iva = (vat_value * impvat) / 100;
                gran_tot = impvat + iva;
                salebill_totalvat = gran_tot - rit;

                txtTotalImp.Text = "Totale Imponibile: " + CydaBex.Utility.Utils.getFormattedNumber(imponibile) + " €";
                txtCash.Text = "Cassa previdenza (" + cash_value + "%):" + CydaBex.Utility.Utils.getFormattedNumber(cash_amount) + " €";
                txtImp.Text = "Imponibile I.V.A.:" + CydaBex.Utility.Utils.getFormattedNumber(impvat) + " €";
                txtVat.Text = "I.V.A. (" + vat_value + "%): " + CydaBex.Utility.Utils.getFormattedNumber(iva) + " €";
                txtImporto.Text = "Importo Fattura: " + CydaBex.Utility.Utils.getFormattedNumber(gran_tot) + " €";
                txtRit.Text = "Ritenuta d'acconto " + Convert.ToDouble(salebill_rit.Value) + "% : " + CydaBex.Utility.Utils.getFormattedNumber(rit) + " €";
                txtGranTotal.Text = "Totale Fattura da pagare:  " + CydaBex.Utility.Utils.getFormattedNumber(salebill_totalvat) + " €";
                return true;
            }
            catch (Exception)
            {
                // Any error, such as a VAT id missing from Utils.vat or an unparsable price or
                // percentage, returns false, and the text blocks keep their previous values.
                return false;
            }
        }
        public void loadLut()
        {
            // Each lookup table is refreshed from Utils and bound through IListSource, so each
            // combo's SelectedValue is the id column and its text the name column.
            salebill_company.Items.Clear();
            Utils.getCompanies();
            salebill_company.ItemsSource = ((IListSource)Utils.companies).GetList();
            salebill_company.DisplayMemberPath = "cmp_name";
            salebill_company.SelectedValuePath = "cmp_id";
            if (isNew)
            {
                // A new bill starts with the first company selected.
                salebill_company.SelectedIndex = 0;
            }


            salebill_customer.Items.Clear();
            customers = Utils.getCustomersSimply();
            salebill_customer.ItemsSource = ((IListSource)customers).GetList();
            salebill_customer.DisplayMemberPath = "customer_name";
            salebill_customer.SelectedValuePath = "customer_id";


            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["usr_id"] = Utils.user.Id;
            // New bills list only active jobs, while an existing bill can still show a job that is
            // no longer active.
            parameters["only_active"] = isNew;
            parameters["ignore_user"] = true;
            salebill_job.Items.Clear();
            dtj = Utils.getJob(parameters);
            salebill_job.ItemsSource = ((IListSource)dtj).GetList();
            salebill_job.DisplayMemberPath = "job_label";
            salebill_job.SelectedValuePath = "job_id";


            Utils.getPayMode();
            salebill_paymode.ItemsSource = ((IListSource)Utils.paymode).GetList();
            salebill_paymode.DisplayMemberPath = "paymode_name";
            salebill_paymode.SelectedValuePath = "paymode_id";


            Utils.getBank();
            salebill_bank.ItemsSource = ((IListSource)Utils.bank).GetList();
            salebill_bank.DisplayMemberPath = "bank_name";
            salebill_bank.SelectedValuePath = "bank_id";

            Utils.getVat();
            salebill_vat.Items.Clear();
            salebill_vat.ItemsSource = ((IListSource)Utils.vat).GetList();
            salebill_vat.DisplayMemberPath = "vat_description";
            salebill_vat.SelectedValuePath = "vat_id";

        }

        public void loadGrids()
        {
            //CARICO LA GRIGLIA DELLE VOCI
            setGridFields();

        }

        public void setGridFields()
        {
            // Sets up the voice columns: the id is hidden, description and price get labels and
            // can be edited, and the description wraps at a width of 150 with rows sized to their
            // content.
            if (!this.multiple)
            {
                UtilsMisc.hideColumns(this.dgrDataVoice, "billvoice_id");

                UtilsMisc.setLabel(this.dgrDataVoice, "billvoice_description", Utils.phrases[(long)Utils.Phr.DESCRIPTION]);
                UtilsMisc.setLabel(this.dgrDataVoice, "billvoice_price", Utils.phrases[64]);

                this.dgrDataVoice.FieldLayouts[0].Fields["billvoice_description"].Settings.AllowEdit = true;
                this.dgrDataVoice.FieldLayouts[0].Fields["billvoice_price"].Settings.AllowEdit = true;

                Style st = new Style();
                Setter wrapSetter = new Setter(Infragistics.Windows.Editors.XamTextEditor.TextWrappingProperty, TextWrapping.Wrap);
                st.Setters.Add(wrapSetter);
                st.TargetType = typeof(Infragistics.Windows.Editors.XamTextEditor);
                this.dgrDataVoice.FieldLayouts[0].Fields["billvoice_description"].Settings.EditorStyle = st;
                this.dgrDataVoice.FieldLayouts[0].Fields["billvoice_description"].Settings.CellHeight = 50;
                this.dgrDataVoice.FieldLayoutSettings.DataRecordSizingMode = DataRecordSizingMode.SizedToContentAndIndividuallySizable;
                this.dgrDataVoice.FieldLayouts[0].Fields["billvoice_description"].Settings.Width = new FieldLength(150);



                Utils.getVat();

                ComboBoxItemsProvider itemsProviderVat = new ComboBoxItemsProvider();
                itemsProviderVat.ItemsSource = Utils.vat.DefaultView;
                itemsProviderVat.DisplayMemberPath = "vat_description";
                itemsProviderVat.ValuePath = "vat_id";

                dgrDataVoice.UpdateLayout();


            }

        }

        private string checkData()
        {
            // Collects one line of text per problem; an empty string means the form can be saved.
            string err = "";

            // A job and a customer must both be chosen.
            if ((salebill_customer.SelectedValue == null) || (salebill_job.SelectedValue == null))
            {
                err = err + "Selezionare la commessa o il cliente " + "\r\n";
            }

            if (salebill_paymode.Text == "")
            {
                err = err + Utils.phrases[463] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }
            if (salebill_bank.Text == "")
            {
                err = err + Utils.phrases[445] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }
            if (salebill_number.Text == "")
            {
                err = err + Utils.phrases[459] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            // At least one voice line is needed; its rows are counted even when their price is
            // empty.
            if (this.dgrDataVoice.Records.Count == 0)
            {
                err = err + Utils.phrases[464] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            if (salebill_company.Text == "")
            {
                err = err + Utils.phrases[42] + ": " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            if (salebill_vat.SelectedValue == null)
            {
                err = err + "Aliquota IVA: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            // The bill number must also pass Utils.formatSaleNumberValid, even when it is filled.
            if (!Utils.formatSaleNumberValid(salebill_number.Text))
            {
                err = err + "Il formato del numero documento non è corretto.\r\n";
            }

            // A paid bill needs a payment date and a non-zero payment percentage.
            if (Convert.ToBoolean(salebill_payed.IsChecked))
            {
                if (!salebill_timepayed.SelectedDate.HasValue)
                {
                    err = err + "Inserire la data di pagamento" + "\r\n";
                }
            }
            if (Convert.ToBoolean(salebill_payed.IsChecked))
            {
                if (salebill_payed_perc.Value == 0)
                {
                    err = err + "Inserire la percentuale di pagamento" + "\r\n";
                }
            }


            return err;

        }

        public void proceedToSave()
        {
            // This local dictionary shadows the rec field, which keeps the record loaded in
            // setFields.
            Dictionary<string, object> rec = new Dictionary<string, object>();


            //PASSO I DATI DELL'UI PER IL SALVATAGGIO
            if (!isNew)
            {
                rec.Add("salebill_id", dr["salebill_id"]);
            }
            else
            {
                // -1 marks a new bill for Utils.saveSaleBill.
                rec.Add("salebill_id", -1);
            }
            rec.Add("salebill_timebill", salebill_timebill.SelectedDate);
            rec.Add("salebill_payed", salebill_payed.IsChecked);
            rec.Add("salebill_number", salebill_number.Text);
            rec.Add("salebill_customer", salebill_customer.SelectedValue);
            rec.Add("salebill_job", salebill_job.SelectedValue);
            rec.Add("salebill_paymode", salebill_paymode.SelectedValue);
            rec.Add("salebill_duetime", salebill_duetime.SelectedDate);
            rec.Add("salebill_company", salebill_company.SelectedValue);
            rec.Add("salebill_bank", salebill_bank.SelectedValue);
            // Both totals come from the updateTotal call made in btnSave_Click just before this.
            rec.Add("salebill_total", salebill_total);
            rec.Add("salebill_totalvat", salebill_totalvat);
            rec.Add("salebill_cash_previdential", salebill_cash_previdential.IsChecked);
            rec.Add("salebill_cash_previdential_value", cash_value);
            rec.Add("salebill_vat", salebill_vat.SelectedValue);
            rec.Add("salebill_notes", salebill_notes.Text);
            rec.Add("salebill_show_shipping", salebill_show_shipping.IsChecked);
            rec.Add("salebill_show_rit", salebill_show_rit.IsChecked);
            rec.Add("salebill_rit", salebill_rit.Value);
            rec.Add("salebill_timepayed", salebill_timepayed.SelectedDate);
            rec.Add("salebill_payed_perc", salebill_payed_perc.Value);

            rec.Add("salebill_type", m_bill_type);

            // An existing bill keeps its reference from dr; a new type 2 bill builds it from dr's
            // number and date, e.g. number 15 gives "15 del " and the short date; every other new
            // bill gets null.
            if (!isNew)
            {
                rec.Add("salebill_rif_fattura", dr["salebill_rif_fattura"]);
            }
            else if (isNew && m_bill_type == 2)
            {
                //SE FATTURA SETTO IL RIFERIMENTO ALLE MIE USCITE IN FATTURA
                string rif_fattura = Convert.ToString(dr["salebill_number"]) + " del " +
                    Convert.ToDateTime(dr["salebill_timebill"]).ToShortDateString();
                // This path reads dr, so a new type 2 bill needs the row it was created from.
                rec.Add("salebill_rif_fattura", rif_fattura);
            }
            else
            {
                rec.Add("salebill_rif_fattura", null);
            }


            Utils.getVat();

            //PACK VOICE DI BOLLETTA E SALVO LA BOLLETTA CON LE SUE VOCI

            ArrayList voice_rec = new ArrayList();

            // The voices go to the save as an ArrayList of dictionaries, one per table row.
            voice_rec = CydaBex.Utility.Utils.convertDataTableToListDictionary(voice);


            rec.Add("bill_voice", voice_rec);
            rec.Add("trcoper_user", Utils.user.Id);


            Utils.saveSaleBill(rec);
            // toModify is already true, so closing refreshes the bill lists.
            this.Close();
        }


        private void imgClose_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Totals are recomputed before validation so salebill_total, salebill_totalvat and
            // cash_value reflect the screen at the moment of saving; if that fails, nothing is
            // saved.
            toModify = true;
            // Totals are recomputed before validation so salebill_total, salebill_totalvat and
            // cash_value reflect the screen at the moment of saving; if that fails, nothing is saved.
            if (!updateTotal())
            {
                UtilsMisc.openMessageWindow(Utils.phrases[13]);
            }
            else if (UtilsMisc.checkSavedData(checkData))
            {
                // checkData is passed as a method group, and the save runs only when
                // UtilsMisc.checkSavedData returns true.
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
            if (toModify)
            {
                // Both bill list panes, if open, reload their data; each is looked up by its name
                // plus UtilsMisc.m_separator.
                try
                {
                    ContentPane cp = UtilsSession.getPane("cpJobBill" + UtilsMisc.m_separator);
                    adminSaleBill asb = null;

                    if (cp != null)
                    {
                        asb = (adminSaleBill)cp.Content;
                        asb.updateData();
                    }

                    ContentPane cpj = UtilsSession.getPane("cpJobBillPro" + UtilsMisc.m_separator);

                    if (cpj != null)
                    {
                        adminSaleBill asbp = (adminSaleBill)cpj.Content;
                        asbp.updateData();
                    }
                }
                catch (Exception)
                {
                }
            }
        }


        private void btnAddVariant_Click(object sender, RoutedEventArgs e)
        {
            voice.NewRow();
            // The new row has an empty price, which updateTotal counts as 0 until a value is
            // entered.
            voice.Rows.Add(voice.NewRow());

            dgrDataVoice.UpdateLayout();
        }

        private void btnRemoveVariant_Click(object sender, RoutedEventArgs e)
        {
            if (UtilsMisc.getSelectedRow(dgrDataVoice) != null)
            {
                DataRow dr = UtilsMisc.getSelectedRow(dgrDataVoice);
                // Totals are not recomputed here; they change on the next updateTotal call, such
                // as from Calc or before saving.
                voice.Rows.Remove(dr);
                dgrDataVoice.UpdateLayout();
            }

        }

        private void dgrDataVariant_RecordUpdated(object sender, Infragistics.Windows.DataPresenter.Events.RecordUpdatedEventArgs e)
        {
            // Editing a voice cell refreshes the totals.
            updateTotal();
        }

        private void btnCalc_Click(object sender, RoutedEventArgs e)
        {
            updateTotal();
        }

        private void salebill_job_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {



            try
            {
                // Choosing a job sets its customer and VAT rate, locks the customer, rewrites the
                // notes with the job's CIG and CUP, and replaces every voice with one line holding
                // the job's billing description and remaining amount.
                if (salebill_job.SelectedItem != null)
                {
                    DataRow drj = ((DataRowView)(salebill_job.SelectedItem)).Row;

                    Dictionary<string, object> recjob = Utils.getJobDetails(Convert.ToInt32(drj["job_id"]));
                    salebill_customer.SelectedValue = Convert.ToInt32(recjob["job_customer"]);
                    salebill_vat.SelectedValue = Convert.ToInt32(recjob["job_vat"]);
                    // The customer follows the job from now on and cannot be picked by hand.
                    salebill_customer.IsEnabled = false;


                    if (recjob["job_cig"] != null)
                    {
                        // This assignment replaces any notes already typed; the CUP is then
                        // appended on a new line.
                        this.salebill_notes.Text = "C.I.G.: " + Convert.ToString(recjob["job_cig"]);
                    }

                    if (recjob["job_cup"] != null)
                    {
                        this.salebill_notes.Text += "\nC.U.P.: " + Convert.ToString(recjob["job_cup"]);
                    }

                    //REMOVE ALL VOICE ADDED FROM REMOTEVOICE
                    voice.Clear();
                    dgrDataVoice.UpdateLayout();

                    //ADD NEW REMOTE VOICE
                    Dictionary<string, object> recRemote = new Dictionary<string, object>();
                    recRemote["billvoice_description"] = recjob["job_description_bill"];
                    recRemote["billvoice_price"] = recjob["job_remaining_amount"];
                    addRemoteVoice(recRemote);

                    updateTotal();

                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Appends one voice from a dictionary with billvoice_description and billvoice_price keys;
        /// other columns keep their defaults.
        /// </summary>
        private void addRemoteVoice(Dictionary<string, object> newRec)
        {
            DataRow dr = voice.NewRow();
            dr["billvoice_description"] = newRec["billvoice_description"];
            dr["billvoice_price"] = newRec["billvoice_price"];
            voice.Rows.Add(dr);

            dgrDataVoice.UpdateLayout();
        }

        /// <summary>
        /// A different VAT rate changes VAT and every total after it.
        /// </summary>
        private void salebill_vat_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            updateTotal();
        }

        private void salebill_cash_previdential_Checked(object sender, RoutedEventArgs e)
        {
            updateTotal();
        }

        private void salebill_cash_previdential_Unchecked(object sender, RoutedEventArgs e)
        {
            updateTotal();
        }

        private void checkBox1_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void salebill_show_rit_Checked(object sender, RoutedEventArgs e)
        {
            // The withholding percentage can be edited only while withholding is applied.
            salebill_rit.IsEnabled = true;
            updateTotal();
        }
        private void salebill_show_rit_Unchecked(object sender, RoutedEventArgs e)
        {
            salebill_rit.IsEnabled = false;
            updateTotal();
        }

        /// <summary>
        /// Each change of the withholding percentage refreshes the totals.
        /// </summary>
        private void salebill_rit_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            updateTotal();
        }



        /// <summary>
        /// Marking the bill paid enables its payment date and percentage; a new bill defaults to
        /// 100%.
        /// </summary>
        private void salebill_payed_Checked(object sender, RoutedEventArgs e)
        {
            if (Convert.ToBoolean(salebill_payed.IsChecked))
            {
                salebill_timepayed.IsEnabled = true;
                salebill_payed_perc.IsEnabled = true;
                if (isNew)
                {
                    salebill_payed_perc.Value = 100;
                }
            }
            else
            {
                salebill_timepayed.IsEnabled = false;
                salebill_payed_perc.IsEnabled = false;
            }
        }

        /// <summary>
        /// Unmarking clears the percentage to 0 and the payment date, so checkData asks for them
        /// again if the bill is marked paid once more.
        /// </summary>
        private void salebill_payed_Unchecked(object sender, RoutedEventArgs e)
        {
            if (Convert.ToBoolean(salebill_payed.IsChecked))
            {
                this.salebill_timepayed.IsEnabled = true;
                salebill_payed_perc.IsEnabled = true;
            }
            else
            {
                salebill_payed_perc.IsEnabled = false;
                salebill_payed_perc.Value = 0;
                this.salebill_timepayed.IsEnabled = false;
                salebill_timepayed.SelectedDate = null;


            }
        }

        private void btnSelectJob_Click(object sender, RoutedEventArgs e)
        {
            // The dialog lists the same job table as the combo; nothing changes when it returns
            // without a selected row.
            winSelectAccountVoice win = new winSelectAccountVoice();
            win.dt = dtj;
            win.ShowDialog();
            if (win.selectedRow != null)
            {

                // The job is chosen by job_id, the value path set on the combo in loadLut.
                salebill_job.SelectedValue = Convert.ToInt32(win.selectedRow["job_id"]);
            }
        }




    }
}
