/*
 * Shows a date-filtered list of sale documents (bills, credit notes or proforma bills, depending
 * on the constructor argument) in an Infragistics grid and launches the actions taken on them. On
 * first load, initData fills the date range, fetches rows through updateData, configures the grid
 * columns, attaches the double-click handler and records in the session that this pane is loaded.
 * The table fetched by updateData is kept in dt and handed to every adminSaleBillDet dialog opened
 * from here. Deletion and the Search button refill dt; printing opens a report pane keyed by the
 * selected bill id.
 */
using System;
using System.Data;
using Infragistics.Windows.DataPresenter;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.ComponentModel;
using System.Windows.Controls;

namespace melnorel { 
    public partial class adminSaleBill: System.Windows.Controls.UserControl {

        public int cont = 0;
        /// <summary>
        /// Holds the table last returned by Utils.getSaleBill; it is replaced on every updateData
        /// call and shared with the detail dialogs.
        /// </summary>
        public System.Data.DataTable dt;
        public int paneCont = 0;
        public bool toAsk = false;
        /// <summary>
        /// Key for the session's loaded flag; the proforma list uses a different key so each list
        /// records its own loaded state.
        /// </summary>
        public string paneName = "cpJobBill";
        public int m_bill_type; // 0 = fatture; 1 = fatture proforma

        public System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
 
        public adminSaleBill(int bill_type){
            m_bill_type = bill_type;
            if (m_bill_type == 1) {
                paneName = "cpJobBillPro";
            }

            this.InitializeComponent();
        }
        
        private void admin_Loaded(object sender, System.Windows.RoutedEventArgs e){
            // initData only runs while the session flag is unset. Running it again would attach a
            // second double-click handler and add duplicate summary definitions to the grid.
            if (!UtilsSession.existPaneLoaded(paneName + UtilsMisc.m_separator)) {
                this.initData();
            }


        }

        private void initData() {

            //setting cultures
            lblTitle.Content = Utils.phrases[406];
            if (m_bill_type == 1) {
                lblTitle.Content = "Fatture proforma";
            }
            // The default range runs from the first of January of the current year to today.
            timefrom.SelectedDate = new System.DateTime(System.DateTime.Today.Year, 1, 1);
            timeto.SelectedDate = System.DateTime.Today;

            // Data must be bound before setFields, which reads dgrData.FieldLayouts[0] and needs
            // the grid's layout to exist.
            this.updateData();

            this.dgrData.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(dgrData_MouseDoubleClick);

            this.setFields();

            // The flag is set only after loading and grid setup have finished.
            UtilsSession.setCpLoaded(paneName+UtilsMisc.m_separator, true);
            btnSubmit.Content = Utils.phrases[326];

        }

        private void dgrData_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            this.editItem();
        }

        //funzione apertura di una riga
        public void editItem() {
            System.Data.DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            
            if (dr != null) {
                // The dialog is built from the row's own salebill_type, not m_bill_type, because
                // the type 0 list also contains credit notes (type 2).
                adminSaleBillDet a = new adminSaleBillDet(System.Convert.ToInt32(dr["salebill_type"]));
                a.isNew = false;
                a.dr = dr;
                a.dt = dt;
                a.ShowDialog();
            }
        }

        //funzione cancellazione di una riga
        public void removeItem() {

            // With no selection, a message is shown and nothing is deleted. If the user answers
            // no, the method returns without changes.
            if (dgrData.SelectedItems.Records.Count > 0) {
                winMsgYesNo winMsgYesNo = new winMsgYesNo();
                winMsgYesNo.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM] + "\n";
                winMsgYesNo.fontsize = 18;
                winMsgYesNo.ShowDialog();

                if (winMsgYesNo.m_yes == true) {
                    //craco un'istanza alla collection, me li scorro e cancello
                    Infragistics.Windows.DataPresenter.SelectedRecordCollection collection =  dgrData.SelectedItems.Records;

                    foreach (Infragistics.Windows.DataPresenter.DataRecord dataRecord in collection) {
                        DataRowView dataRow = (DataRowView)dataRecord.DataItem;
                        DataRow row = dataRow.Row;

                        System.Collections.Generic.Dictionary<string, object> dicP = new System.Collections.Generic.Dictionary<string, object>();
                        // Each selected row is deleted on its own call, identified by its id and
                        // tagged with the current user's id.
                        dicP.Add("salebill_id", row["salebill_id"]);
                        dicP.Add("trcoper_user", Utils.user.Id);
                        
                        Utils.deleteSaleBill(dicP);
                    }
                    
                    // The grid is reloaded once, after every selected row has been deleted.
                    this.updateData();
                    return;
                }
            } else {
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
                return;
            }
        }


        public void createNota() {
            //funzione per apertura dettaglio di una fattura selezionata
            DataRow selectedDr = UtilsMisc.getSelectedRow(dgrData);
            if (selectedDr != null) {

                // A credit note can only be issued against a bill flagged as paid.
                if (!Convert.ToBoolean(selectedDr["is_payed"])) {
                    UtilsMisc.openMessageWindow("Non puoi emettere una nota di credito di una fattura non ancora pagata");
                    return;
                }

                adminSaleBillDet a = null;
                // Type 2 is the credit-note type. The selected bill row is handed over as dr
                // together with isNew = true.
                a = new adminSaleBillDet(2);

                //apro il dettaglio
                a.isNew = true;
                a.dt = dt;
                a.dr =  selectedDr;
                a.ShowDialog();

            } else {
                UtilsMisc.openMessageWindow("Seleziona una fattura");
            }

        }


        public void createBill() {
            //funzione per apertura dettaglio fattura di una fattura proforma selezionata
            DataRow selectedDr = UtilsMisc.getSelectedRow(dgrData);
            if (selectedDr != null) {

              
                adminSaleBillDet a = null;
                // Opens a new type 0 bill with the selected row passed as dr. The code does not
                // check which type the selected row has.
                a = new adminSaleBillDet(0);


                //apro il dettaglio
                a.isNew = true;
                a.dt = dt;
                a.dr = selectedDr;
                a.ShowDialog();

            } else {
                UtilsMisc.openMessageWindow("Seleziona una fattura proforma");
            }

        }


        //funzione per apertura dettaglio di una riga creata da zero
        public  void addItem() {
             adminSaleBillDet a = null;
             // Both branches pass the list's own type, so a new document always matches the list
             // it was started from.
             if (m_bill_type == 0) {
                 a = new adminSaleBillDet(0);
             }
             else {
                 a = new adminSaleBillDet(m_bill_type);
             }

            //apro il dettaglio
            if (a != null) {
                a.isNew = true;
                a.dt = dt;
                a.ShowDialog();
            }

            
        }

        public void updateData(){
            System.Collections.Generic.Dictionary<string, object> dicP = new System.Collections.Generic.Dictionary<string, object>();
            dicP.Add("date_from", timefrom.SelectedDate);
            dicP.Add("date_to", timeto.SelectedDate);
            // The type 0 list queries types "0,2", so bills and credit notes appear together. The
            // proforma list queries only "1".
            dicP.Add("inclause", m_bill_type == 0 ? "0,2" : m_bill_type.ToString());
            // The grid is detached before dt is replaced, and then rebound to the new table's
            // default view.
            dgrData.DataSource = null;
            dt = Utils.getSaleBill(dicP);
            dgrData.DataSource = dt.DefaultView;

        }

        private void setFields() {
            // Internal ids, links and flags are hidden. The customer and job are shown through
            // their *_dummy columns instead.
            UtilsMisc.hideColumns(dgrData, "salebill_id");
            UtilsMisc.hideColumns(dgrData, "salebill_customer");
            UtilsMisc.hideColumns(dgrData, "salebill_job");
            UtilsMisc.hideColumns(dgrData, "salebill_notes");
            UtilsMisc.hideColumns(dgrData, "salebill_cash_previdential_value");
            UtilsMisc.hideColumns(dgrData, "salebill_cash_previdential");
            UtilsMisc.hideColumns(dgrData, "salebill_type");
            UtilsMisc.hideColumns(dgrData, "salebill_payed_perc");
            UtilsMisc.hideColumns(dgrData, "salebill_rif_fattura");

            UtilsMisc.setLabel(dgrData, "salebill_number", Utils.phrases[459]);
            // Payment-status columns (due, overdue, paid, payment date, type) only make sense for
            // bills and are hidden in the proforma list.
            if (m_bill_type == 0) { // se sono fatture elettroniche mostro due colonne che sono variabili in base all'evasione dei pagamenti
                UtilsMisc.setLabel(dgrData, "is_due", "In scadenza");
                UtilsMisc.setLabel(dgrData, "is_overdue", "Scaduta");
                UtilsMisc.setLabel(dgrData, "is_payed", "Pagata");
                UtilsMisc.setLabel(dgrData, "salebill_timebill", Utils.phrases[460]);
                UtilsMisc.setLabel(dgrData, "salebill_duetime", Utils.phrases[461]);                
                UtilsMisc.setLabel(dgrData, "salebill_timepayed", "Data pagamento");
                UtilsMisc.setLabel(dgrData, "salebill_type_bill", "Tipo");
                

            }
            else {
                UtilsMisc.hideColumns(dgrData, "is_due");
                UtilsMisc.hideColumns(dgrData, "is_overdue");
                UtilsMisc.hideColumns(dgrData, "is_payed");
                UtilsMisc.hideColumns(dgrData, "salebill_timebill");
                UtilsMisc.hideColumns(dgrData, "salebill_duetime");
                UtilsMisc.hideColumns(dgrData, "salebill_timepayed");
                UtilsMisc.hideColumns(dgrData, "salebill_type_bill");

            }


            UtilsMisc.setLabel(dgrData, "salebill_customer_dummy", "Cliente");
            UtilsMisc.setLabel(dgrData, "salebill_total", Utils.phrases[469]);
            UtilsMisc.setLabel(dgrData, "salebill_totalvat", "Importo totale");
            // The paid amount is tracked only for bills, so its column is hidden in the proforma
            // list.
            if (m_bill_type == 0) {
                UtilsMisc.setLabel(dgrData, "total_payed", "Importo pagato");
                
            }
            else {
                UtilsMisc.hideColumns(dgrData, "total_payed");

            }
            UtilsMisc.setLabel(dgrData, "salebill_job_dummy", "Commessa");
           
            dgrData.FieldSettings.AllowSummaries = true;
            // Summaries can be selected only on numeric fields. They are shown in a fixed area at
            // the top and computed over data records only.
            dgrData.FieldSettings.SummaryUIType = SummaryUIType.SingleSelectForNumericsOnly;
            dgrData.FieldSettings.SummaryDisplayArea = SummaryDisplayAreas.TopFixed | SummaryDisplayAreas.DataRecordsOnly;



            // Sums of net total and total with VAT are always added. The paid-amount sum is added
            // only for bills.
            SummaryDefinition optionPrice = new SummaryDefinition();
            optionPrice.SourceFieldName = "salebill_total";
            optionPrice.Calculator = SummaryCalculator.Sum;

            dgrData.FieldLayouts[0].SummaryDefinitions.Add(optionPrice);


            SummaryDefinition optionPriceVat = new SummaryDefinition();
            optionPriceVat.SourceFieldName = "salebill_totalvat";
            optionPriceVat.Calculator = SummaryCalculator.Sum;

            dgrData.FieldLayouts[0].SummaryDefinitions.Add(optionPriceVat);

            if (m_bill_type == 0) {
                SummaryDefinition optionPricePayed = new SummaryDefinition();
                optionPricePayed.SourceFieldName = "total_payed";
                optionPricePayed.Calculator = SummaryCalculator.Sum;

                dgrData.FieldLayouts[0].SummaryDefinitions.Add(optionPricePayed);

            }

            // C2 displays the amounts as currency with two decimals.
            UtilsMisc.setFieldType(dgrData, "salebill_total", "C2");
            UtilsMisc.setFieldType(dgrData, "salebill_totalvat", "C2");
            if (m_bill_type == 0) {
                UtilsMisc.setFieldType(dgrData, "total_payed", "C2");
            }

            dgrData.UpdateLayout();
        }

        public void printItem() {

            System.Data.DataRow dr = UtilsMisc.getSelectedRow(dgrData);
            if (dr != null) {

               

                // The heading depends on salebill_type: 0 keeps the bill heading, 1 gives the
                // proforma heading and 2 the credit-note heading. For example, a type 2 row
                // numbered 15 gets the title "Nota di credito n° 15".
                string intestation = "Fattura n°";
                if (Convert.ToInt32(dr["salebill_type"]) == 1) {
                    intestation = "Fattura proforma n°";
                }
                if (Convert.ToInt32(dr["salebill_type"]) == 2) {
                    intestation = "Nota di credito n°";
                }

                System.Collections.Generic.Dictionary<string, object> dicP = new System.Collections.Generic.Dictionary<string, object>();
                dicP.Add("id", dr["salebill_id"]);
                dicP.Add("type", 1); //Se type è = 1 --> stampa, se = 2 --> mail
                dicP.Add("bill_type", System.Convert.ToInt32(dr["salebill_type"]));
                dicP.Add("remote", false);
                dicP.Add("title", intestation + " " + System.Convert.ToString(dr["salebill_number"])); 

                // The bill id is stored in UtilsSession.m_site before the pane is created, and it
                // is also passed to createContentPane as a string.
                UtilsSession.m_site = System.Convert.ToInt32(dr["salebill_id"]);

                UtilsMisc.createContentPane("cpReportViewerPrint", intestation + " " + System.Convert.ToString(dr["salebill_number"]), UtilsSession.cpCont, true, true, System.Convert.ToString(UtilsSession.m_site), dicP);




            } else {
                UtilsMisc.openMessageWindow(Utils.phrases[402]);
            }

        }




        /// <summary>
        /// These four methods each hand the grid to the matching UtilsMisc helper for layout,
        /// grouping, Excel export and column fit.
        /// </summary>
        public void setFlatTable() {
            UtilsMisc.setFlatTable(dgrData);
        }

        public void setFreeGroup() {
            UtilsMisc.setFreeGroup(dgrData);
        }

        public void exportExcel() {
            UtilsMisc.exportExcel(dgrData);
        }

        public void setFitMode() {
            UtilsMisc.setFitMode(dgrData);
        }

        private void usr_BorderDetails1_Loaded(object sender, System.Windows.RoutedEventArgs e) {
        }


        private void user1_Unloaded(object sender, System.Windows.RoutedEventArgs e) {
            // Marking the routed Unloaded event as handled stops it from routing further.
            e.Handled = true;
        }

        private void btnSubmit_Click(System.Object sender, System.Windows.RoutedEventArgs e) {
            this.updateData();
        }

         /// <summary>
         /// For group-by rows, the description is replaced with just the grouped value. Data
         /// records are left untouched.
         /// </summary>
         private void dgrData_InitializeRecord(object sender, Infragistics.Windows.DataPresenter.Events.InitializeRecordEventArgs e) {


            // Se la riga è un groupBy
            Infragistics.Windows.DataPresenter.GroupByRecord item = e.Record as Infragistics.Windows.DataPresenter.GroupByRecord;
            if (item != null) { //controllo se è un gruppo 
                (item as Infragistics.Windows.DataPresenter.Record).Description = string.Format("{0}", item.Value);
            }


        }

    }
}
