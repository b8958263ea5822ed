/*
 * Builds the application's main window, which has a ribbon and a dock manager. The constructor
 * sets the UI thread's number culture and loads the phrase table. Window_Loaded then copies key
 * controls into UtilsSession, creates the fixed schedule pane, sets captions from Utils.phrases,
 * enables ribbon buttons from the logged-in user's resources, and sets the title. Each open
 * handler creates a content pane in cpCont through UtilsMisc.createContentPane and gives it a name
 * such as "cpVat". When the active pane changes, dockManager_ActivePaneChanged reshapes the shared
 * operation tab for that name, and setGrantsButtons applies the user's read-only flags. Shared
 * ribbon commands (add, remove, refresh, export, layout, print) use the same name to pick a
 * branch, cast the pane's Content to the matching view type and call its method. That name string
 * is the key linking all these places, so adding or renaming a pane means updating every one of
 * them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Infragistics.Windows.DockManager.Events;
using Infragistics.Windows.DataPresenter.Events;
using System.Windows.Threading;
using System.Data;

namespace melnorel
{
    /// <summary>
    /// Logica di interazione per winMain.xaml
    /// </summary>
    public partial class winMain : Window
    {
        /// <summary>
        /// Order matters here: the XAML tree is built first, then the number culture is set, then
        /// InitializeApplication runs, so anything it formats or parses on this thread uses the
        /// culture configured below.
        /// </summary>
        public winMain()
        {
            this.InitializeComponent();
            // Starts from the en-GB specific culture and overrides three NumberFormat fields. The
            // decimal point and comma grouping are the same as en-GB's own, so the visible change
            // is the currency symbol becoming the euro. Worked example on this thread:
            // 1234.5m.ToString("C") gives "€1,234.50", and double.Parse("1,234.5") reads 1234.5.
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CreateSpecificCulture("en-GB");
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.CurrencySymbol = "€";
            ci.NumberFormat.NumberGroupSeparator = ",";
            // Only the current thread's CurrentCulture is replaced. CurrentUICulture is left as it
            // was, and threads created later start from the process defaults. Number or money
            // formatting on another thread therefore does not pick up these separators or the euro
            // symbol unless that thread sets them itself.
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            // Runs after the culture switch, so phrase loading and the alarm check already see the
            // modified number format.
            InitializeApplication();
        }
        /// <summary>
        /// Prepares shared state that Window_Loaded depends on. setLabels indexes Utils.phrases, so
        /// Utils.getPhrases must have filled it before the window loads. Utils.lang is assigned
        /// just before that call, so getPhrases already sees the new value when it runs.
        /// </summary>
        private void InitializeApplication()
        {
            Utils.lang = 1;
            Utils.getPhrases();
            // Runs during construction, before Window_Loaded has copied controls into UtilsSession
            // or created the home pane.
            Utils.CheckAlarm();
            // Registers this instance as the application's MainWindow, so code that reaches the
            // main window through Application.Current finds this window.
            Application.Current.MainWindow = this;

        }
        #region loaded
        /// <summary>
        /// Performs the startup steps in a fixed order: copy controls into UtilsSession, create the
        /// home pane and subscribe to pane changes, set captions, enable buttons by grant, then set
        /// the final title. setGrants runs after setLabels and only touches IsEnabled, so the two
        /// steps do not overwrite each other's work.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Provisional title: setWindowTitle, called last in this method, assigns Title again
            // with the version text in the middle. This string is only seen between these two
            // assignments.
            Title = "MelnoRel - "+Utils.user.Name+" "+Utils.user.Surname;
            // The dispatch handlers find the active pane through UtilsSession rather than through
            // this window's fields, so the references must be copied there before any pane can be
            // activated.
            setDataSession();
            loadData();
            setComponents();
            setLabels();
            setGrants();
            setWindowTitle();
        }
        /// <summary>
        /// Builds the title from the first line of "../version.txt", resolved against the process's
        /// current directory. If the file is missing or unreadable, val stays empty and the title
        /// becomes "MelnoRel  - Name Surname" with a double space.
        /// </summary>
        private void setWindowTitle()
        {
            string myPath = "../version.txt";
            string val="";
            // File.Exists returns false not only for a missing file but also for an invalid path
            // or one the process may not access. In all those cases the read is skipped and val
            // stays at its initial empty value.
            if (System.IO.File.Exists(myPath))
            {
                try
                {
                    using (System.IO.StreamReader readtext = new System.IO.StreamReader(myPath))
                    {
                        // ReadLine returns the first line without its line terminator, and the
                        // rest of the file is ignored. On an empty file it returns null, and
                        // concatenating null into the title adds nothing, so the result matches
                        // the missing-file case. Worked example: a first line "X" gives "MelnoRel
                        // X - Name Surname".
                        val = readtext.ReadLine();
                    }
                }
                catch (Exception)
                {
                    // Sets the title in the error path too. Execution then continues past the try
                    // block to the final assignment, which writes the same text again with
                    // whatever val held when the exception occurred.
                    Title = "MelnoRel " + val + " - " + Utils.user.Name + " " + Utils.user.Surname;
                }    
            }
            // Runs on every path through the method, so the title is always set here, even when
            // the file was absent or the read failed.
            Title = "MelnoRel " + val + " - " + Utils.user.Name + " " + Utils.user.Surname;
        }
        /// <summary>
        /// Enables each ribbon button from the current user's resource entry, looked up by name.
        /// Only IsEnabled is set here. The read-only flag of the same entries is applied
        /// separately, per active pane, in setGrantsButtons. A button left disabled here cannot
        /// open its pane at all, whatever setGrantsButtons would decide.
        /// </summary>
        private void setGrants()
        {
            //Admin Base
            btnAdminCompany.IsEnabled = Utils.user.getResourceByName("btnAdminCompany").IsEnabled;
            btnAdminSupplier.IsEnabled = Utils.user.getResourceByName("btnAdminSupplier").IsEnabled;
            btnAdminVat.IsEnabled = Utils.user.getResourceByName("btnAdminVat").IsEnabled;
            btnAdminUser.IsEnabled = Utils.user.getResourceByName("btnAdminUser").IsEnabled;
            btnAdminRoles.IsEnabled = Utils.user.getResourceByName("btnAdminRoles").IsEnabled;
            btnAdminMisc.IsEnabled = Utils.user.getResourceByName("btnAdminMisc").IsEnabled;
            // This is the one line where the lookup key differs from the control name:
            // btnAdminBankAccount reads the "btnAdminBank" entry. setGrantsButtons uses the same
            // "btnAdminBank" key for the cpAnagBankAccount pane, so both checks share one
            // resource.
            btnAdminBankAccount.IsEnabled = Utils.user.getResourceByName("btnAdminBank").IsEnabled;
            btnAdminCustomer.IsEnabled = Utils.user.getResourceByName("btnAdminCustomer").IsEnabled;
            btnAdminPayMode.IsEnabled = Utils.user.getResourceByName("btnAdminPayMode").IsEnabled;
            btnAdminPayDue.IsEnabled = Utils.user.getResourceByName("btnAdminPayDue").IsEnabled;
            btnAdminJob.IsEnabled = Utils.user.getResourceByName("btnAdminJob").IsEnabled;
            btnAdminCharge.IsEnabled = Utils.user.getResourceByName("btnAdminCharge").IsEnabled;
            btnAdminProcurer.IsEnabled = Utils.user.getResourceByName("btnAdminProcurer").IsEnabled;
            btnAdminUserCost.IsEnabled = Utils.user.getResourceByName("btnAdminUserCost").IsEnabled;
            btnAdminAuto.IsEnabled = Utils.user.getResourceByName("btnAdminAuto").IsEnabled;
            // The job-sheet buttons from here on follow the same rule: the resource named like the
            // button decides whether the pane can be opened. setGrantsButtons reads that
            // resource's IsReadonly flag again when the pane is active.
            btnJobHours.IsEnabled = Utils.user.getResourceByName("btnJobHours").IsEnabled;
            btnJobAuto.IsEnabled = Utils.user.getResourceByName("btnJobAuto").IsEnabled;
            btnJobCharge.IsEnabled = Utils.user.getResourceByName("btnJobCharge").IsEnabled;
            btnJobBill.IsEnabled = Utils.user.getResourceByName("btnJobBill").IsEnabled;
            btnJobBillPro.IsEnabled = Utils.user.getResourceByName("btnJobBillPro").IsEnabled;
            btnAdminConst.IsEnabled = Utils.user.getResourceByName("btnAdminConst").IsEnabled;
            btnJobBillSupplier.IsEnabled = Utils.user.getResourceByName("btnJobBillSupplier").IsEnabled;
            btnDashboard.IsEnabled = Utils.user.getResourceByName("btnDashboard").IsEnabled;
            btnJobQuote.IsEnabled = Utils.user.getResourceByName("btnJobQuote").IsEnabled;
            btnJobQuoteReport.IsEnabled = Utils.user.getResourceByName("btnJobQuoteReport").IsEnabled;
            btnAdminCvKeys.IsEnabled = Utils.user.getResourceByName("btnAdminCvKeys").IsEnabled;
            btnAdminCurriculum.IsEnabled = Utils.user.getResourceByName("btnAdminCurriculum").IsEnabled;
            btnAdminGroup.IsEnabled = Utils.user.getResourceByName("btnAdminGroup").IsEnabled;
            btnAdminDocCat.IsEnabled = Utils.user.getResourceByName("btnAdminDocCat").IsEnabled;
            // The document buttons each open a distinct pane. The grant key used here is the same
            // key that setGrantsButtons checks for that pane's add and remove buttons.
            btnDoc.IsEnabled = Utils.user.getResourceByName("btnDoc").IsEnabled;
            btnDocVQPF.IsEnabled = Utils.user.getResourceByName("btnDocVQPF").IsEnabled;
            // btnDocLDT opens the pane named "cpDocLTD". The grant key keeps the "LDT" spelling
            // both here and in setGrantsButtons, while the pane name and every dispatcher use
            // "LTD". Keep both spellings when editing.
            btnDocLDT.IsEnabled = Utils.user.getResourceByName("btnDocLDT").IsEnabled;
            btnDocVda.IsEnabled = Utils.user.getResourceByName("btnDocVda").IsEnabled;
            btnDocVDR.IsEnabled = Utils.user.getResourceByName("btnDocVDR").IsEnabled;
            btnDocATT.IsEnabled = Utils.user.getResourceByName("btnDocATT").IsEnabled;
            btnDocOFF.IsEnabled = Utils.user.getResourceByName("btnDocOFF").IsEnabled;
            btnDocOA.IsEnabled = Utils.user.getResourceByName("btnDocOA").IsEnabled;
            btnDocSTRUM.IsEnabled = Utils.user.getResourceByName("btnDocSTRUM").IsEnabled;
            btnDocPQC.IsEnabled = Utils.user.getResourceByName("btnDocPQC").IsEnabled;
            btnDocPLC.IsEnabled = Utils.user.getResourceByName("btnDocPLC").IsEnabled;
            btnDocPGC.IsEnabled = Utils.user.getResourceByName("btnDocPGC").IsEnabled;
            btnDocFasi.IsEnabled = Utils.user.getResourceByName("btnDocFasi").IsEnabled;
            btnDocAct.IsEnabled = Utils.user.getResourceByName("btnDocAct").IsEnabled;
            btnDocOutput.IsEnabled = Utils.user.getResourceByName("btnDocOutput").IsEnabled;
        }
        /// <summary>
        /// Copies references to the content container, the dock manager, btConAnagSite and the
        /// schedule pane into UtilsSession's static fields. Because they are static, the last
        /// winMain to load is the one they point to. Anything that reads them before Window_Loaded
        /// sees the values they held before this assignment.
        /// </summary>
        private void setDataSession()
        {
            UtilsSession.cpCont = this.cpCont;
            UtilsSession.dockMan = this.dockManager;
            UtilsSession.btConAnagSite = this.btConAnagSite;
            UtilsSession.cpSchedule = this.cpSchedule;
        }
        private void loadData()
        {
            
        }
        /// <summary>
        /// Creates the home schedule pane and calls UtilsMisc.updateJobList before subscribing to
        /// ActivePaneChanged. The pane setup done here therefore does not run the ribbon
        /// reconfiguration; the first pane activation after this point does.
        /// </summary>
        private void setComponents()
        {
            createHomePane();
            // Runs once per load, after the home pane exists and before the pane-change handler is
            // attached.
            UtilsMisc.updateJobList();
            //Event
            dockManager.ActivePaneChanged += new RoutedPropertyChangedEventHandler<Infragistics.Windows.DockManager.ContentPane>(dockManager_ActivePaneChanged);
        }
        /// <summary>
        /// Sets captions from Utils.phrases by numeric index, so it depends on getPhrases having
        /// filled the table in InitializeApplication. A few captions are literal strings instead.
        /// tabOperation.Header is blanked here and is given the active pane's header later, by
        /// dockManager_ActivePaneChanged.
        /// </summary>
        private void setLabels()
        {
            tabAdmin.Header = Utils.phrases[14];
            btnBaseAdmin.Caption = Utils.phrases[15];
            btnAdminCompany.Caption = Utils.phrases[16];
            btnAdminSupplier.Caption = Utils.phrases[17];
            btnAdminVat.Caption = Utils.phrases[321];
            btnBaseAdminSystem.Caption = Utils.phrases[23];
            btnAdminUser.Caption = Utils.phrases[24];
            btnAdminRoles.Caption = Utils.phrases[25];
            btnAdminMisc.Caption = Utils.phrases[320];
            // Starts empty; dockManager_ActivePaneChanged copies the header of each non-schedule
            // pane into it when that pane becomes active.
            tabOperation.Header = "";
            btnBaseOperationMod.Caption = Utils.phrases[27];
            btnAddOp.Caption = Utils.phrases[28];
            btnRemoveOp.Caption = Utils.phrases[29];
            tabCon.Header = Utils.phrases[30];
            btnBaseOperationPrint.Caption = Utils.phrases[323];
            // This caption lasts only until the first non-schedule pane activation.
            // dockManager_ActivePaneChanged then resets it to "Stampa" or to a pane-specific text
            // each time.
            btnDataPrint.Caption = Utils.phrases[371];
            //Anagrafica
            tabSale.Header = "Amministrazione";
            // Reuses index 14, the same entry used for tabAdmin's header, so the two show the same
            // text.
            btnBaseSaleAnag.Caption = Utils.phrases[14];
            // The Utils.Phr.CUSTOMERS member is cast to long to index the phrase table.
            // btnCustomer_Click uses the same key for the pane header, so the button caption and
            // the pane title show the same entry.
            btnAdminCustomer.Caption = Utils.phrases[(long)Utils.Phr.CUSTOMERS];
            btnAdminBankAccount.Caption = Utils.phrases[437];
        }
        #endregion
        #region button events
        /// <summary>
        /// Each open handler passes the pane name first, the header second, and cpCont as the
        /// container to UtilsMisc.createContentPane. The name is what
        /// dockManager_ActivePaneChanged, setGrantsButtons and every dispatch handler below compare
        /// against. The header is what the operation tab shows while the pane is active.
        /// </summary>
        private void btnAdminCompany_Click(object sender, RoutedEventArgs e)
        {
            UtilsMisc.createContentPane("cpCompany", Utils.phrases[16], cpCont, true, true, "", null);
        }
        /// <summary>
        /// Pane "cpAnagPayMode": its header comes from phrase 446, and its grant key in
        /// setGrantsButtons is "btnAdminPayMode".
        /// </summary>
        private void btnAdminPayMode_Click(object sender, RoutedEventArgs e)
        {
            UtilsMisc.createContentPane("cpAnagPayMode", Utils.phrases[446], cpCont, true, true, "", null);
        }
        private void btnAdminPayDue_Click(object sender, RoutedEventArgs e)
        {
            // This pane name uses the "cpAn" prefix rather than "cpAnag". Every comparison is
            // exact, so the dispatchers match "cpAnPayDue" only in this spelling.
            UtilsMisc.createContentPane("cpAnPayDue", "Scadenze pagamento", cpCont, true, true, "", null);
        }
        private void btnAdminRoles_Click(object sender, RoutedEventArgs e)
        {
            // Pane "cpRoles": its header uses phrase 25, the same entry as the btnAdminRoles
            // caption set in setLabels.
            UtilsMisc.createContentPane("cpRoles", Utils.phrases[25], cpCont, true, true, "", null);
        }
        private void btnAdminSupplier_Click(object sender, RoutedEventArgs e)
        {
            // Pane "cpSupplier": when it is active the print group is shown with the caption
            // "Scheda Fornitore", and btnDataPrint_Click calls adminSupplier.printItem.
            UtilsMisc.createContentPane("cpSupplier", Utils.phrases[17], cpCont, true, true, "", null);
        }
        private void btnCustomer_Click(object sender, RoutedEventArgs e)
        {
            // Opens "cpAnagCustomer". Its grants are read under "btnAdminCustomer" in both
            // setGrants and setGrantsButtons.
            UtilsMisc.createContentPane("cpAnagCustomer", Utils.phrases[(long)Utils.Phr.CUSTOMERS], cpCont, true, true, "", null);
        }
        private void btnAdminBankAccount_Click(object sender, RoutedEventArgs e)
        {
            // Header phrase 437 matches the btnAdminBankAccount caption set in setLabels. The
            // grant key for this pane is "btnAdminBank".
            UtilsMisc.createContentPane("cpAnagBankAccount", Utils.phrases[437], cpCont, true, true, "", null);
        }
        private void btnScheduleCategory_Click(object sender, RoutedEventArgs e)
        {
            // "cpScheduleCategory" has no branch in setGrantsButtons, so add and remove stay
            // enabled from the defaults. dockManager_ActivePaneChanged only disables its view-mode
            // button, and export, add, remove and refresh are routed to adminScheduleCategory.
            UtilsMisc.createContentPane("cpScheduleCategory", Utils.phrases[152], cpCont, true, true, "", null);
        }
        private void btnAdminUser_Click(object sender, RoutedEventArgs e)
        {
            // While "cpUsers" is active, the unlock group becomes visible, and setGrantsButtons
            // sets btnUnlockUser from the "btnAdminUser" read-only flag.
            UtilsMisc.createContentPane("cpUsers", Utils.phrases[24], cpCont, true, true, "", null);
        }
        private void btnAdminVat_Click(object sender, RoutedEventArgs e)
        {
            // Header phrase 321 matches the btnAdminVat caption.
            UtilsMisc.createContentPane("cpVat", Utils.phrases[321], cpCont, true, true, "", null);
        }
        private void btnAdminCharge_Click(object sender, RoutedEventArgs e)
        {
            // From here on, most headers are literal strings rather than Utils.phrases entries, so
            // they do not change with the loaded phrase table.
            UtilsMisc.createContentPane("cpAnCharge", "Categorie spesa", cpCont, true, true, "", null);
        }
        private void btnAdminProcurer_Click(object sender, RoutedEventArgs e)
        {
            // Pane "cpAnProcurer": every dispatcher casts its content to adminAnagProcurerRates.
            UtilsMisc.createContentPane("cpAnProcurer", "Percentuali incarico", cpCont, true, true, "", null);
        }
        private void btnAdminUserCost_Click(object sender, RoutedEventArgs e)
        {
            UtilsMisc.createContentPane("cpAnUserCost", "Costi orari", cpCont, true, true, "", null);
        }
        private void btnAdminAuto_Click(object sender, RoutedEventArgs e)
        {
            // Pane "cpAnAuto": its grant key is "btnAdminAuto".
            UtilsMisc.createContentPane("cpAnAuto", "Parco mezzi", cpCont, true, true, "", null);
        }
        private void btnAdminJob_Click(object sender, RoutedEventArgs e)
        {
            // "cpAnJob" is the pane where the graph group appears. btnDashboard_Click and
            // btnGestione_Click act only while it is active, calling openDashboard and
            // openGestione on its adminAnagJob view.
            UtilsMisc.createContentPane("cpAnJob", "Gestione commesse", cpCont, true, true, "", null);
        }

        private void btnJobHours_Click(object sender, RoutedEventArgs e)
        {
            // Pane "cpJobHours": routed to adminJobHours for add, remove, refresh, export and the
            // three layout modes.
            UtilsMisc.createContentPane("cpJobHours", "Foglio ore", cpCont, true, true, "", null);
        }
        private void btnJobAuto_Click(object sender, RoutedEventArgs e)
        {
            // Pane "cpJobAuto": routed to adminJobAuto. Do not confuse it with "cpAnAuto", which
            // is adminAnagAuto.
            UtilsMisc.createContentPane("cpJobAuto", "Foglio km auto", cpCont, true, true, "", null);
        }
        private void btnJobCharge_Click(object sender, RoutedEventArgs e)
        {
            // Pane "cpJobCharge": routed to adminJobCharge. Its grant key is "btnJobCharge",
            // separate from "btnAdminCharge" used for "cpAnCharge".
            UtilsMisc.createContentPane("cpJobCharge", "Spese commessa", cpCont, true, true, "", null);
        }
        private void btnJobBill_Click(object sender, RoutedEventArgs e)
        {
            // "cpJobBill" and "cpJobBillPro" (next handler) both hold an adminSaleBill in every
            // dispatcher. While either is active, the shared btnCreateBillFromPro becomes visible:
            // it calls createNota for this pane and createBill for the other.
            UtilsMisc.createContentPane("cpJobBill", "Fatture", cpCont, true, true, "", null);
        }
        private void btnJobBillPro_Click(object sender, RoutedEventArgs e)
        {
            // Pane "cpJobBillPro": its caption "Crea fattura da proforma" and its createBill
            // routing are set in dockManager_ActivePaneChanged and btnCreateBillFromPro_Click.
            UtilsMisc.createContentPane("cpJobBillPro", "Fatture proforma", cpCont, true, true, "", null);
        }

        private void btnAdminConst_Click(object sender, RoutedEventArgs e)
        {
            // For "cpAnagConst", setGrantsButtons disables add and remove whatever the user's
            // grants, although the add and remove dispatchers still list this pane.
            UtilsMisc.createContentPane("cpAnagConst", "Costanti di sistema", cpCont, true, true, "", null);
        }

        private void btnAutoAgenda_Click(object sender, RoutedEventArgs e)
        {
            // Opens "cpScheduleAuto". Like the home schedule, it hides the operation tab and
            // selects tabHome. The schedule handlers cast its content to adminSchedulerAuto.
            UtilsMisc.createContentPane("cpScheduleAuto", "Prenotazione auto", cpCont, true, true, "", null);
        }
        private void btnJobBillSupplier_Click(object sender, RoutedEventArgs e)
        {
            // Pane name "cpJobSupplier"; the grant key for it is "btnJobBillSupplier", not a name
            // derived from the pane.
            UtilsMisc.createContentPane("cpJobSupplier", "Fatture fornitori", cpCont, true, true, "", null);
        }
        private void btnJobQuote_Click(object sender, RoutedEventArgs e)
        {
            // Pane "cpJobQuote": routed to adminJobQuote for add, remove, refresh, export and
            // layout.
            UtilsMisc.createContentPane("cpJobQuote", "Registro prelivi soci", cpCont, true, true, "", null);
        }
        private void btnJobQuoteReport_Click(object sender, RoutedEventArgs e)
        {
            // For "cpJobQuoteReport", add and remove are collapsed, and there is no grant branch.
            // Refresh, export and the layout modes are routed to adminJobQuoteReport.
            UtilsMisc.createContentPane("cpJobQuoteReport", "Prospetto commesse", cpCont, true, true, "", null);
        }
        private void btnAdminCvKeys_Click(object sender, RoutedEventArgs e)
        {
            // Pane "cpCvKeys": routed to adminAnagCvKeys, with grant key "btnAdminCvKeys".
            UtilsMisc.createContentPane("cpCvKeys", "Chiavi curriculum", cpCont, true, true, "", null);
        }
        private void btnAdminCurriculum_Click(object sender, RoutedEventArgs e)
        {
            // For "cpCurriculum", add, remove, view mode and export are collapsed and print is
            // shown. The only commands routed to its adminJobCurriculum view are refresh and
            // print.
            UtilsMisc.createContentPane("cpCurriculum", "Gestione Curriculum", cpCont, true, true, "", null);
        }
        private void btnAdminGroup_Click(object sender, RoutedEventArgs e)
        {
            // Pane "cpGroup": routed to adminAnagGroup, with grant key "btnAdminGroup".
            UtilsMisc.createContentPane("cpGroup", "Gestione Gruppi", cpCont, true, true, "", null);
        }
        private void btnDoc_Click(object sender, RoutedEventArgs e)
        {
            // Pane "cpDoc": routed to adminDoc for the grid commands. It has no print routing and
            // no extra ribbon group.
            UtilsMisc.createContentPane("cpDoc", "Gestione Documenti", cpCont, true, true, "", null);
        }
        private void btnDocVQPF_Click(object sender, RoutedEventArgs e)
        {
            // For "cpDocVQPF" the ribbon hides add, remove, view mode and export and shows print.
            // btnDataPrint_Click is therefore the only dispatcher that handles this pane.
            UtilsMisc.createContentPane("cpDocVQPF", "Verbale qualificazione. profess./fornitori (VQPF)", cpCont, true, true, "", null);
        }
        private void btnDocPQC_Click(object sender, RoutedEventArgs e)
        {
            // For "cpDocPQC" the ribbon is reduced to print and refresh. Both are routed to
            // adminDocPQC.
            UtilsMisc.createContentPane("cpDocPQC", "Piano Qualità Commessa (PQC)", cpCont, true, true, "", null);
        }
        private void btnDocPLC_Click(object sender, RoutedEventArgs e)
        {
            // For "cpDocPLC" the print button is captioned "Apri PLC" and calls
            // adminDocPLC.printItem. Refresh is routed too.
            UtilsMisc.createContentPane("cpDocPLC", "Piano Lavoro Commessa (PLC)", cpCont, true, true, "", null);
        }
        private void btnDocPGC_Click(object sender, RoutedEventArgs e)
        {
            // For "cpDocPGC" the print button is captioned "Esporta Excel", and btnDataPrint_Click
            // calls exportExcel for this pane rather than printItem.
            UtilsMisc.createContentPane("cpDocPGC", "Piano Generale Commesse (PGC)", cpCont, true, true, "", null);
        }
        private void btnDocFasi_Click(object sender, RoutedEventArgs e)
        {
            // This pane and the next two, plus "cpDocCatCATEGORY", all hold an adminAnagDocCat.
            // Only the pane name, header and grant key tell them apart.
            UtilsMisc.createContentPane("cpDocCatFASI", "Anagrafica Fasi", cpCont, true, true, "", null);
        }
        private void btnDocAct_Click(object sender, RoutedEventArgs e)
        {
            UtilsMisc.createContentPane("cpDocCatATTIVITA", "Anagrafica Attività", cpCont, true, true, "", null);
        }
        private void btnDocOutput_Click(object sender, RoutedEventArgs e)
        {
            UtilsMisc.createContentPane("cpDocCatOUTPUT", "Anagrafica Output", cpCont, true, true, "", null);
        }
        private void btnDocLDT_Click(object sender, RoutedEventArgs e)
        {
            // Button name and grant key say "LDT", while the pane name says "LTD". The dispatchers
            // and setGrantsButtons all key on "cpDocLTD".
            UtilsMisc.createContentPane("cpDocLTD", "Lettere di trasmissione + Elenco elab. (LTD)", cpCont, true, true, "", null);
        }
        private void btnDocVda_Click(object sender, RoutedEventArgs e)
        {
            // The button is btnDocVda and the pane is "cpDocVDA". The grant key "btnDocVda" keeps
            // the button's casing.
            UtilsMisc.createContentPane("cpDocVDA", "Verbale di archiviazione (VDA)", cpCont, true, true, "", null);
        }
        private void btnDocVDR_Click(object sender, RoutedEventArgs e)
        {
            UtilsMisc.createContentPane("cpDocVDR", "Verbale di riunione (VDR)", cpCont, true, true, "", null);
        }
        private void btnDocATT_Click(object sender, RoutedEventArgs e)
        {
            // Document panes such as this one keep the default grid buttons and also show the
            // print group, which btnDataPrint_Click routes to printItem.
            UtilsMisc.createContentPane("cpDocATT", "Attrezzature e strum. secondari (ATT)", cpCont, true, true, "", null);
        }
        private void btnDocOFF_Click(object sender, RoutedEventArgs e)
        {
            UtilsMisc.createContentPane("cpDocOFF", "Offerta tecnico economica (OFF)", cpCont, true, true, "", null);
        }
        private void btnDocOA_Click(object sender, RoutedEventArgs e)
        {
            UtilsMisc.createContentPane("cpDocOA", "Ordine di acquisto (OA)", cpCont, true, true, "", null);
        }
        private void btnDocSTRUM_Click(object sender, RoutedEventArgs e)
        {
            UtilsMisc.createContentPane("cpDocSTRUM", "Strumenti di misura primari (STRUM)", cpCont, true, true, "", null);
        }
        private void btnAdminDocCat_Click(object sender, RoutedEventArgs e)
        {
            // Opens the document-category pane, which holds the same adminAnagDocCat view type as
            // the phase, activity and output panes.
            UtilsMisc.createContentPane("cpDocCatCATEGORY", "Categorie Documenti", cpCont, true, true, "", null);
        }
        /// <summary>
        /// Opens a modal dialog for the logged-in user's own record. The user table is reloaded
        /// first, so the row handed to the dialog reflects the current stored data.
        /// </summary>
        private void btnAdminMisc_Click(object sender, RoutedEventArgs e)
        {
            //Utenti
            Utils.getUsers();
            //Modifica utente
            var dRow = Utils.users.Select("usr_id=" + Utils.user.Id);
            // The row comes from DataTable.Select with a filter built by concatenation: for Id 42
            // the expression is "usr_id=42". The code then takes dRow[0], so the table must
            // contain the current user's row after getUsers, or indexing the empty array throws.
            var aud = new adminUsersDet();
            aud.isNew = false;
            aud.dr = dRow[0];
            aud.type = 1; // change password
            // ShowDialog blocks this handler until the dialog closes, and nothing is refreshed
            // here afterwards.
            aud.ShowDialog();
        }
        #endregion
        private void ButtonTool_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Called last by dockManager_ActivePaneChanged, after btnAddOp and btnRemoveOp have been
        /// reset to enabled. Each branch turns both off when the user's resource for that pane is
        /// read-only. Worked example: on "cpVat" with the "btnAdminVat" entry read-only, both end
        /// disabled; with it writable, both stay enabled. A pane with no branch keeps the enabled
        /// defaults. The names are distinct, so at most one branch runs.
        /// </summary>
        private void setGrantsButtons(string cpName)
        {
            //Admin Base
            if (cpName == "cpCompany")
            {
                // The IsReadonly flag is negated: a read-only resource gives IsEnabled false, and
                // a writable one gives true.
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminCompany").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminCompany").IsReadonly;
            }
            if (cpName == "cpSupplier")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminSupplier").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminSupplier").IsReadonly;
            }
            if (cpName == "cpVat")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminVat").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminVat").IsReadonly;
            }
            //Admin Sistema
            if (cpName == "cpUsers")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminUser").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminUser").IsReadonly;
                // btnUnlockUser is set only in this branch. While other panes are active it keeps
                // the value it was given here last, or its initial state.
                btnUnlockUser.IsEnabled = !Utils.user.getResourceByName("btnAdminUser").IsReadonly;
            }
            if (cpName == "cpRoles")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminRoles").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminRoles").IsReadonly;
            }
            if (cpName == "cpAnagCustomer")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminCustomer").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminCustomer").IsReadonly;
            }
            if (cpName == "cpAnagBankAccount")
            {
                // Uses the "btnAdminBank" key, the same one setGrants uses for
                // btnAdminBankAccount.
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminBank").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminBank").IsReadonly;
            }
            if (cpName == "cpAnagPayMode")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminPayMode").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminPayMode").IsReadonly;
            }
            if (cpName == "cpAnPayDue")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminPayDue").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminPayDue").IsReadonly;
            }
            if (cpName == "cpAnJob")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminJob").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminJob").IsReadonly;
            }
            if (cpName == "cpAnCharge")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminCharge").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminCharge").IsReadonly;
            }
            if (cpName == "cpAnProcurer")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminProcurer").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminProcurer").IsReadonly;
            }
            if (cpName == "cpAnUserCost")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminUserCost").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminUserCost").IsReadonly;
            }
            if (cpName == "cpAnAuto")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminAuto").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminAuto").IsReadonly;
            }
            if (cpName == "cpJobHours")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnJobHours").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnJobHours").IsReadonly;
            }
            if (cpName == "cpJobAuto")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnJobAuto").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnJobAuto").IsReadonly;
            }
            if (cpName == "cpJobCharge")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnJobCharge").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnJobCharge").IsReadonly;
            }
            if (cpName == "cpJobBill")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnJobBill").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnJobBill").IsReadonly;
                // btnCreateBillFromPro is set only by the two bill branches. It follows the
                // read-only flag of whichever bill pane is active; the group holding it is shown
                // only for those two panes.
                btnCreateBillFromPro.IsEnabled = !Utils.user.getResourceByName("btnJobBill").IsReadonly;
            }
            if (cpName == "cpJobBillPro")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnJobBillPro").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnJobBillPro").IsReadonly;
                btnCreateBillFromPro.IsEnabled = !Utils.user.getResourceByName("btnJobBillPro").IsReadonly;
            }
            if (cpName == "cpAnagConst")
            {
                // These constants can never be added or removed from the ribbon, whatever the
                // user's grants.
                btnAddOp.IsEnabled = false;
                btnRemoveOp.IsEnabled = false;
            }
            if (cpName == "cpJobSupplier")
            {
                // The pane name and grant key differ here: the pane is "cpJobSupplier" and the
                // resource is "btnJobBillSupplier".
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnJobBillSupplier").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnJobBillSupplier").IsReadonly;
            }
            if (cpName == "cpCvKeys")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminCvKeys").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminCvKeys").IsReadonly;
            }
            if (cpName == "cpGroup")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminGroup").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminGroup").IsReadonly;
            }
            if (cpName == "cpDoc")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnDoc").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnDoc").IsReadonly;
            }
            if (cpName == "cpDocVQPF")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnDocVQPF").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnDocVQPF").IsReadonly;
            }
            if (cpName == "cpDocPQC")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnDocPQC").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnDocPQC").IsReadonly;
            }
            if (cpName == "cpDocPLC")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnDocPLC").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnDocPLC").IsReadonly;
                // btnSaveOp is written only here. dockManager_ActivePaneChanged collapses it for
                // every pane except "cpDocPLCDett", which has no branch of its own. While that
                // pane is active, the button keeps whatever enabled state this branch last gave
                // it, or its initial state.
                btnSaveOp.IsEnabled = !Utils.user.getResourceByName("btnDocPLC").IsReadonly;               
            }
            if (cpName == "cpDocPGC")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnDocPGC").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnDocPGC").IsReadonly;
            }
            if (cpName == "cpDocCatFASI")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnDocFasi").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnDocFasi").IsReadonly;
            }
            if (cpName == "cpDocCatATTIVITA")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnDocAct").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnDocAct").IsReadonly;
            }
            if (cpName == "cpDocCatOUTPUT")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnDocOutput").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnDocOutput").IsReadonly;
            }
            if (cpName == "cpDocLTD")
            {
                // The grant key keeps the "LDT" spelling while the pane name is "cpDocLTD".
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnDocLDT").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnDocLDT").IsReadonly;
            }
            if (cpName == "cpDocVDA")
            {
                // The grant key keeps the button's casing, "btnDocVda", while the pane name is
                // "cpDocVDA".
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnDocVda").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnDocVda").IsReadonly;
            }
            if (cpName == "cpDocVDR")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnDocVDR").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnDocVDR").IsReadonly;
            }
            if (cpName == "cpDocATT")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnDocATT").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnDocATT").IsReadonly;
            }
            if (cpName == "cpDocOFF")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnDocOFF").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnDocOFF").IsReadonly;
            }
            if (cpName == "cpDocOA")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnDocOA").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnDocOA").IsReadonly;
            }
            if (cpName == "cpDocSTRUM")
            {
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnDocSTRUM").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnDocSTRUM").IsReadonly;
            }
            if (cpName == "cpDocCatCATEGORY")
            {
                // The category pane's grant key is "btnAdminDocCat", not a "btnDoc" name like the
                // other document panes.
                btnAddOp.IsEnabled = !Utils.user.getResourceByName("btnAdminDocCat").IsReadonly;
                btnRemoveOp.IsEnabled = !Utils.user.getResourceByName("btnAdminDocCat").IsReadonly;
            }
        }
        #region sistema
        /// <summary>
        /// Reconfigures the ribbon for the pane that UtilsSession.getActivePane reports, not for
        /// e.NewValue; if it reports null, nothing changes. The order is: restore shared captions,
        /// record the pane, reset shared buttons to their defaults, apply per-pane overrides, then
        /// apply grants. The reset must come first because these buttons are shared, so a group
        /// shown for one pane would otherwise stay shown after switching.
        /// </summary>
        private void dockManager_ActivePaneChanged(object sender, RoutedPropertyChangedEventArgs<Infragistics.Windows.DockManager.ContentPane> e)
        {
            Infragistics.Windows.DockManager.ContentPane cp = UtilsSession.getActivePane();
            if (cp != null)
            {
                // Add and remove captions are restored on every change, so nothing a previous pane
                // did to them carries over.
                btnAddOp.Caption = Utils.phrases[28];
                btnRemoveOp.Caption = Utils.phrases[29];
                // UtilsSession.m_cp is updated only when a pane was found. A null result leaves
                // the previous value in place.
                UtilsSession.m_cp = cp;
                string cpName = UtilsSession.getActivePaneName();
                // These are the enabled defaults for every pane. setGrantsButtons, called at the
                // end, may switch them off.
                btnAddOp.IsEnabled = true;
                btnRemoveOp.IsEnabled = true;
                //Visualizza base menu'
                if (cpName != "cpSchedule" && cpName != "cpScheduleAuto" && cpName != "cpJobSheet")
                {
                    // Everything up to the else applies to every pane except "cpSchedule",
                    // "cpScheduleAuto" and "cpJobSheet". The tree-mode button is disabled for all
                    // of them, and the operation tab is shown, titled and selected.
                    btnTreeMode.IsEnabled = false;
                    btnRemoveOp.IsEnabled = true;
                    tabOperation.Visibility = Visibility.Visible;
                    // The header passed to createContentPane when the pane was opened becomes the
                    // tab's header.
                    tabOperation.Header = cp.Header;
                    // Selecting the tab on every change brings the operation commands to the front
                    // whenever a data pane becomes active.
                    ribbonManager.SelectedTab = tabOperation;
                    btnBaseOperationViewMode.IsEnabled = true;
                    btnBaseOperationMod.IsEnabled = true;
                    btnBaseOperationExport.IsEnabled = true;
                    // Graph and print groups start collapsed. The branches below reveal them only
                    // for the panes that use them.
                    btnBaseOperationGraph.Visibility = Visibility.Collapsed;
                    btnBaseOperationPrint.Visibility = Visibility.Collapsed;
                    btnBaseOperationAdv.Visibility = Visibility.Hidden;
                    // In WPF, Hidden still reserves layout space, so the width is also set to 0 to
                    // leave no gap where the advanced group sits.
                    btnBaseOperationAdv.Width = 0;
                    btnBaseOperationAdv2.Visibility = Visibility.Hidden;
                    btnBaseOperationAdv2.Width = 0;
                    btnBaseOperationViewMode.Visibility = Visibility.Visible;
                    btnBaseOperationExport.Visibility = Visibility.Visible;
                    btnAddOp.Visibility = Visibility.Visible;
                    // Collapsed by default; only the "cpDocPLCDett" branch below shows btnSaveOp.
                    btnSaveOp.Visibility = Visibility.Collapsed;
                    btnRemoveOp.Visibility = Visibility.Visible;
                    // The bill group starts collapsed and is revealed only for the two bill panes.
                    btnBaseOtherBill.Visibility = Visibility.Collapsed;
                    btnUnlock.Visibility = Visibility.Collapsed;
                    // The print caption resets to "Stampa" on each change. The supplier, PLC, PLC
                    // detail and PGC branches replace it.
                    btnDataPrint.Caption = "Stampa";
                    BitmapImage biCert = new BitmapImage(new Uri("/melnorel;component/Images/icons/menu_con/certificato.png", UriKind.Relative));
                    BitmapImage biClone = new BitmapImage(new Uri("/melnorel;component/Images/clone.png", UriKind.Relative));
                    BitmapImage biWave = new BitmapImage(new Uri("/melnorel;component/Images/icons/menu_con/icon_table2.png", UriKind.Relative));
                    // The image is loaded from the application's own resources through a relative
                    // component URI and reassigned on every pane change.
                    btnDataAdv2.LargeImage = biWave;
                    // These are independent if statements, not an else-if chain. Every block whose
                    // name matches runs, in source order.
                    if (cpName == "cpUsers")
                    {
                        btnUnlock.Visibility = Visibility.Visible;
                    }
                    if (cpName == "cpAnJob")
                    {
                        btnBaseOperationGraph.Visibility = Visibility.Visible;
                    }
                    if (cpName == "cpSupplier")
                    {
                        btnBaseOperationPrint.IsEnabled = true;
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnDataPrint.Caption = "Scheda Fornitore";
                    }
                    // For "cpJobDashboard", only print and refresh are routed to the JobDasboard
                    // view, so the grid buttons are collapsed and print is shown.
                    if (cpName == "cpJobDashboard")
                    {
                        btnAddOp.Visibility = Visibility.Collapsed;
                        btnRemoveOp.Visibility = Visibility.Collapsed;
                        btnBaseOperationViewMode.Visibility = Visibility.Collapsed;
                        btnBaseOperationExport.Visibility = Visibility.Collapsed;
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnBaseOperationPrint.IsEnabled = true;
                    }
                    // "cpDocPLCDett" has two blocks in this handler, and both run. Traced
                    // together: view mode and export are collapsed, print is shown and enabled
                    // with the caption "Esporta Excel", and btnSaveOp becomes visible. Add and
                    // remove stay visible and enabled from the defaults, because setGrantsButtons
                    // has no branch for this pane.
                    if (cpName == "cpDocPLCDett")
                    {
                        btnBaseOperationViewMode.Visibility = Visibility.Collapsed;
                        btnBaseOperationExport.Visibility = Visibility.Collapsed;
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnBaseOperationPrint.IsEnabled = true;
                        // btnDataPrint_Click calls exportExcel for this pane, which matches this
                        // caption.
                        btnDataPrint.Caption = "Esporta Excel";
                    }
                    if (cpName == "cpDocVQPF")
                    {
                        btnAddOp.Visibility = Visibility.Collapsed;
                        btnRemoveOp.Visibility = Visibility.Collapsed;
                        btnBaseOperationViewMode.Visibility = Visibility.Collapsed;
                        btnBaseOperationExport.Visibility = Visibility.Collapsed;
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnBaseOperationPrint.IsEnabled = true;
                    }
                    if (cpName == "cpDocPQC")
                    {
                        btnAddOp.Visibility = Visibility.Collapsed;
                        btnRemoveOp.Visibility = Visibility.Collapsed;
                        btnBaseOperationViewMode.Visibility = Visibility.Collapsed;
                        btnBaseOperationExport.Visibility = Visibility.Collapsed;
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnBaseOperationPrint.IsEnabled = true;
                    }
                    // The caption "Apri PLC" labels the print button; its handler calls
                    // adminDocPLC.printItem for this pane.
                    if (cpName == "cpDocPLC")
                    {
                        btnAddOp.Visibility = Visibility.Collapsed;
                        btnRemoveOp.Visibility = Visibility.Collapsed;
                        btnBaseOperationViewMode.Visibility = Visibility.Collapsed;
                        btnBaseOperationExport.Visibility = Visibility.Collapsed;
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnBaseOperationPrint.IsEnabled = true;
                        btnDataPrint.Caption = "Apri PLC";
                    }
                    // Second block for the same pane. It adds the save button, which
                    // btnSaveOp_Click routes to adminDocPLCDett.saveData.
                    if (cpName == "cpDocPLCDett")
                    {
                        btnBaseOperationViewMode.Visibility = Visibility.Collapsed;
                        btnBaseOperationExport.Visibility = Visibility.Collapsed;
                        btnSaveOp.Visibility = Visibility.Visible;
                    }
                    if (cpName == "cpDocPGC")
                    {
                        btnAddOp.Visibility = Visibility.Collapsed;
                        btnRemoveOp.Visibility = Visibility.Collapsed;
                        btnBaseOperationViewMode.Visibility = Visibility.Collapsed;
                        btnBaseOperationExport.Visibility = Visibility.Collapsed;
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnBaseOperationPrint.IsEnabled = true;
                        // The caption matches btnDataPrint_Click, which calls exportExcel, not
                        // printItem, for "cpDocPGC".
                        btnDataPrint.Caption = "Esporta Excel";
                    }
                    // For this document pane and the ones that follow, only the print group is
                    // added. Add, remove, view mode and export keep their default visibility.
                    if (cpName == "cpDocLTD")
                    {
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnBaseOperationPrint.IsEnabled = true;
                    }
                    if (cpName == "cpDocVDA")
                    {
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnBaseOperationPrint.IsEnabled = true;
                    }
                    if (cpName == "cpDocVDR")
                    {
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnBaseOperationPrint.IsEnabled = true;
                    }
                    if (cpName == "cpDocATT")
                    {
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnBaseOperationPrint.IsEnabled = true;
                    }
                    if (cpName == "cpDocOFF")
                    {
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnBaseOperationPrint.IsEnabled = true;
                    }
                    if (cpName == "cpDocOA")
                    {
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnBaseOperationPrint.IsEnabled = true;
                    }
                    if (cpName == "cpDocSTRUM")
                    {
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnBaseOperationPrint.IsEnabled = true;
                    }
                    // Add and remove are collapsed for this pane. No grant branch touches them, so
                    // they stay enabled while hidden.
                    if (cpName == "cpJobQuoteReport")
                    {
                        btnAddOp.Visibility = Visibility.Collapsed;
                        btnRemoveOp.Visibility = Visibility.Collapsed;
                    }
                    if (cpName == "cpScheduleCategory")
                    {
                        // Only the view-mode button is disabled. The export and grid commands
                        // remain available for this pane.
                        btnBaseOperationViewMode.IsEnabled = false;
                    }
                    // The caption follows the pane. On "cpJobBill" the shared button reads "Crea
                    // nota di credito" and btnCreateBillFromPro_Click calls createNota. On
                    // "cpJobBillPro" it reads "Crea fattura da proforma" and calls createBill. The
                    // bill group is collapsed by default, so it is visible only on these two
                    // panes.
                    if (cpName == "cpJobBill")
                    {
                        btnBaseOperationPrint.IsEnabled = true;
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnCreateBillFromPro.Caption = "Crea nota di credito";
                        btnBaseOtherBill.Visibility = Visibility.Visible;
                    }
                    if (cpName == "cpJobBillPro")
                    {
                        btnBaseOperationPrint.IsEnabled = true;
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnCreateBillFromPro.Caption = "Crea fattura da proforma";
                        btnBaseOtherBill.Visibility = Visibility.Visible;
                    }
                    if (cpName == "cpCurriculum")
                    {
                        btnAddOp.Visibility = Visibility.Collapsed;
                        btnRemoveOp.Visibility = Visibility.Collapsed;
                        btnBaseOperationViewMode.Visibility = Visibility.Collapsed;
                        btnBaseOperationExport.Visibility = Visibility.Collapsed;
                        btnBaseOperationPrint.Visibility = Visibility.Visible;
                        btnBaseOperationPrint.IsEnabled = true;
                    }
                    // The main groups are disabled rather than hidden, so the tab stays visible
                    // with its commands greyed out.
                    if (cpName == "cpReportViewerPrint")
                    {
                        btnBaseOperationMod.IsEnabled = false;
                        btnBaseOperationViewMode.IsEnabled = false;
                        btnBaseOperationExport.IsEnabled = false;
                        btnBaseOperationPrint.IsEnabled = false;
                    }
                }
                else
                {
                    // The operation tab is hidden for the three schedule-like names. Only the two
                    // schedule panes below also change the selected tab; "cpJobSheet" leaves the
                    // selection as it was.
                    tabOperation.Visibility = Visibility.Hidden;
                }
                if (cpName == "cpSchedule" || cpName == "cpScheduleAuto")
                {
                    // Both schedule panes switch the ribbon to tabHome.
                    ribbonManager.SelectedTab = tabHome;
                }
                // Grants run last, so they override the enablement set above. For a pane with no
                // branch in setGrantsButtons, such as "cpSchedule", add and remove stay enabled.
                setGrantsButtons(cpName);
            }
        }
        /// <summary>
        /// Calls setFlatTable on the active pane's view. The active name is fetched again for each
        /// test. Each block casts getActivePane().Content to the type that name implies, so a pane
        /// holding a different type throws InvalidCastException. A name that matches no block
        /// leaves the view unchanged.
        /// </summary>
        private void btnFlatMode_Click(object sender, RoutedEventArgs e)
        {
            if (UtilsSession.getActivePaneName() == "cpCompany")
            {
                // The explicit cast ties the pane name "cpCompany" to the adminCompany view.
                // Opening a different view under this name would break this line.
                adminCompany adminCompanyWin = (adminCompany)UtilsSession.getActivePane().Content;
                adminCompanyWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpUsers")
            {
                adminUsers adminUsersWin = (adminUsers)UtilsSession.getActivePane().Content;
                adminUsersWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpRoles")
            {
                adminRoles adminRolesWin = (adminRoles)UtilsSession.getActivePane().Content;
                adminRolesWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpVat")
            {
                adminVat adminVatWin = (adminVat)UtilsSession.getActivePane().Content;
                adminVatWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpSupplier")
            {
                adminSupplier adminSupplierWin = (adminSupplier)UtilsSession.getActivePane().Content;
                adminSupplierWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagCustomer")
            {
                adminCustomer adminWin = (adminCustomer)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagBankAccount")
            {
                adminAnagBank adminWin = (adminAnagBank)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagPayMode")
            {
                adminAnagPayMode adminWin = (adminAnagPayMode)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpAnPayDue")
            {
                adminPayDue adminWin = (adminPayDue)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpAnCharge")
            {
                adminAnagCharge adminWin = (adminAnagCharge)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpAnAuto")
            {
                adminAnagAuto adminWin = (adminAnagAuto)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpAnUserCost")
            {
                adminAnagUserCost adminWin = (adminAnagUserCost)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpAnProcurer")
            {
                adminAnagProcurerRates adminWin = (adminAnagProcurerRates)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagConst")
            {
                adminAnagConst adminWin = (adminAnagConst)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpAnJob")
            {
                // The jobs pane gets the same layout command as the master-data panes.
                adminAnagJob adminWin = (adminAnagJob)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpJobCharge")
            {
                adminJobCharge adminWin = (adminJobCharge)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpJobHours")
            {
                adminJobHours adminWin = (adminJobHours)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpJobAuto")
            {
                adminJobAuto adminWin = (adminJobAuto)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpJobSupplier")
            {
                adminJobSupplier adminWin = (adminJobSupplier)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpJobBill")
            {
                adminSaleBill adminWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            // Both bill panes hold adminSaleBill, so this block and the previous one call the same
            // method on two different view instances.
            if (UtilsSession.getActivePaneName() == "cpJobBillPro")
            {
                adminSaleBill adminWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpJobQuote")
            {
                adminJobQuote adminWin = (adminJobQuote)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpJobQuoteReport")
            {
                adminJobQuoteReport adminWin = (adminJobQuoteReport)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpCvKeys")
            {
                adminAnagCvKeys adminWin = (adminAnagCvKeys)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpGroup")
            {
                adminAnagGroup adminWin = (adminAnagGroup)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatCATEGORY")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            // The phase, activity and output panes share adminAnagDocCat with the category pane,
            // so these four blocks differ only in the name they test.
            if (UtilsSession.getActivePaneName() == "cpDocCatFASI")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatATTIVITA")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatOUTPUT")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpDoc")
            {
                adminDoc adminWin = (adminDoc)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpDocLTD")
            {
                adminDocLTD adminWin = (adminDocLTD)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpDocVDA")
            {
                adminDocVDA adminWin = (adminDocVDA)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpDocATT")
            {
                adminDocATT adminWin = (adminDocATT)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpDocOFF")
            {
                adminDocOFF adminWin = (adminDocOFF)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpDocOA")
            {
                adminDocOA adminWin = (adminDocOA)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
            if (UtilsSession.getActivePaneName() == "cpDocSTRUM")
            {
                adminDocSTRUM adminWin = (adminDocSTRUM)UtilsSession.getActivePane().Content;
                adminWin.setFlatTable();
            }
        }
        /// <summary>
        /// Uses the same routing and cast rules as btnFlatMode_Click but calls setFitMode. This
        /// list also includes "cpDocVDR".
        /// </summary>
        private void btnResizeMode_Click(object sender, RoutedEventArgs e)
        {
            if (UtilsSession.getActivePaneName() == "cpCompany")
            {
                adminCompany adminCompanyWin = (adminCompany)UtilsSession.getActivePane().Content;
                adminCompanyWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpUsers")
            {
                adminUsers adminUsersWin = (adminUsers)UtilsSession.getActivePane().Content;
                adminUsersWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpVat")
            {
                adminVat adminVatWin = (adminVat)UtilsSession.getActivePane().Content;
                adminVatWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpRoles")
            {
                adminRoles adminRolesWin = (adminRoles)UtilsSession.getActivePane().Content;
                adminRolesWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpSupplier")
            {
                adminSupplier adminSupplierWin = (adminSupplier)UtilsSession.getActivePane().Content;
                adminSupplierWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagCustomer")
            {
                adminCustomer adminWin = (adminCustomer)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagBankAccount")
            {
                adminAnagBank adminWin = (adminAnagBank)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagPayMode")
            {
                adminAnagPayMode adminWin = (adminAnagPayMode)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpAnPayDue")
            {
                adminPayDue adminWin = (adminPayDue)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpAnCharge")
            {
                adminAnagCharge adminWin = (adminAnagCharge)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpAnAuto")
            {
                adminAnagAuto adminWin = (adminAnagAuto)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpAnUserCost")
            {
                adminAnagUserCost adminWin = (adminAnagUserCost)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpAnProcurer")
            {
                adminAnagProcurerRates adminWin = (adminAnagProcurerRates)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagConst")
            {
                adminAnagConst adminWin = (adminAnagConst)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpAnJob")
            {
                adminAnagJob adminWin = (adminAnagJob)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpJobCharge")
            {
                adminJobCharge adminWin = (adminJobCharge)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpJobHours")
            {
                adminJobHours adminWin = (adminJobHours)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpJobAuto")
            {
                adminJobAuto adminWin = (adminJobAuto)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpJobSupplier")
            {
                adminJobSupplier adminWin = (adminJobSupplier)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            // Each bill pane gets its own block, even though both call adminSaleBill.setFitMode.
            if (UtilsSession.getActivePaneName() == "cpJobBill")
            {
                adminSaleBill adminWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpJobBillPro")
            {
                adminSaleBill adminWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpJobQuote")
            {
                adminJobQuote adminWin = (adminJobQuote)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpJobQuoteReport")
            {
                adminJobQuoteReport adminWin = (adminJobQuoteReport)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpCvKeys")
            {
                adminAnagCvKeys adminWin = (adminAnagCvKeys)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpGroup")
            {
                adminAnagGroup adminWin = (adminAnagGroup)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatCATEGORY")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatFASI")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatATTIVITA")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatOUTPUT")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpDoc")
            {
                adminDoc adminWin = (adminDoc)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpDocLTD")
            {
                adminDocLTD adminWin = (adminDocLTD)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpDocVDA")
            {
                adminDocVDA adminWin = (adminDocVDA)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpDocVDR")
            {
                adminDocVDR adminWin = (adminDocVDR)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpDocATT")
            {
                adminDocATT adminWin = (adminDocATT)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpDocOFF")
            {
                adminDocOFF adminWin = (adminDocOFF)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpDocOA")
            {
                adminDocOA adminWin = (adminDocOA)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
            if (UtilsSession.getActivePaneName() == "cpDocSTRUM")
            {
                adminDocSTRUM adminWin = (adminDocSTRUM)UtilsSession.getActivePane().Content;
                adminWin.setFitMode();
            }
        }
        private void btnTreeMode_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Uses the same routing as the other layout handlers but calls setFreeGroup on the active
        /// view. Each name is tested separately, and unmatched names do nothing.
        /// </summary>
        private void btnGroupMode_Click(object sender, RoutedEventArgs e)
        {
            if (UtilsSession.getActivePaneName() == "cpCompany")
            {
                adminCompany adminCompanyWin = (adminCompany)UtilsSession.getActivePane().Content;
                adminCompanyWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpUsers")
            {
                adminUsers adminUsersWin = (adminUsers)UtilsSession.getActivePane().Content;
                adminUsersWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpRoles")
            {
                adminRoles adminRolesWin = (adminRoles)UtilsSession.getActivePane().Content;
                adminRolesWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpVat")
            {
                adminVat adminVatWin = (adminVat)UtilsSession.getActivePane().Content;
                adminVatWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpSupplier")
            {
                adminSupplier adminSupplierWin = (adminSupplier)UtilsSession.getActivePane().Content;
                adminSupplierWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagCustomer")
            {
                adminCustomer adminWin = (adminCustomer)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagBankAccount")
            {
                adminAnagBank adminWin = (adminAnagBank)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagPayMode")
            {
                adminAnagPayMode adminWin = (adminAnagPayMode)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpAnPayDue")
            {
                adminPayDue adminWin = (adminPayDue)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpAnCharge")
            {
                adminAnagCharge adminWin = (adminAnagCharge)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpAnAuto")
            {
                adminAnagAuto adminWin = (adminAnagAuto)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpAnUserCost")
            {
                adminAnagUserCost adminWin = (adminAnagUserCost)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpAnProcurer")
            {
                adminAnagProcurerRates adminWin = (adminAnagProcurerRates)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagConst")
            {
                adminAnagConst adminWin = (adminAnagConst)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpAnJob")
            {
                adminAnagJob adminWin = (adminAnagJob)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpJobCharge")
            {
                adminJobCharge adminWin = (adminJobCharge)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpJobHours")
            {
                adminJobHours adminWin = (adminJobHours)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpJobAuto")
            {
                adminJobAuto adminWin = (adminJobAuto)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpJobSupplier")
            {
                adminJobSupplier adminWin = (adminJobSupplier)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            // "cpJobBill" and "cpJobBillPro" again share the adminSaleBill type.
            if (UtilsSession.getActivePaneName() == "cpJobBill")
            {
                adminSaleBill adminWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpJobBillPro")
            {
                adminSaleBill adminWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpJobQuote")
            {
                adminJobQuote adminWin = (adminJobQuote)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpJobQuoteReport")
            {
                adminJobQuoteReport adminWin = (adminJobQuoteReport)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpCvKeys")
            {
                adminAnagCvKeys adminWin = (adminAnagCvKeys)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpGroup")
            {
                adminAnagGroup adminWin = (adminAnagGroup)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatCATEGORY")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatFASI")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatATTIVITA")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatOUTPUT")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpDoc")
            {
                adminDoc adminWin = (adminDoc)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpDocLTD")
            {
                adminDocLTD adminWin = (adminDocLTD)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpDocVDA")
            {
                adminDocVDA adminWin = (adminDocVDA)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpDocVDR")
            {
                adminDocVDR adminWin = (adminDocVDR)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpDocATT")
            {
                adminDocATT adminWin = (adminDocATT)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpDocOFF")
            {
                adminDocOFF adminWin = (adminDocOFF)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpDocOA")
            {
                adminDocOA adminWin = (adminDocOA)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
            if (UtilsSession.getActivePaneName() == "cpDocSTRUM")
            {
                adminDocSTRUM adminWin = (adminDocSTRUM)UtilsSession.getActivePane().Content;
                adminWin.setFreeGroup();
            }
        }

        /// <summary>
        /// This dispatcher is an else-if chain, unlike the layout ones: it stops at the first
        /// matching name, so getActivePaneName is called only until a match. It also covers
        /// "cpScheduleCategory", which the layout handlers omit. Panes whose export button is
        /// collapsed, such as the reduced document panes, have no entry here.
        /// </summary>
        private void btnExportExcel_Click(object sender, RoutedEventArgs e)
        {
            if (UtilsSession.getActivePaneName() == "cpCompany")
            {
                adminCompany adminCompanyWin = (adminCompany)UtilsSession.getActivePane().Content;
                adminCompanyWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpUsers")
            {
                adminUsers adminUsersWin = (adminUsers)UtilsSession.getActivePane().Content;
                adminUsersWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpVat")
            {
                adminVat adminVatWin = (adminVat)UtilsSession.getActivePane().Content;
                adminVatWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpRoles")
            {
                adminRoles adminRolesWin = (adminRoles)UtilsSession.getActivePane().Content;
                adminRolesWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpSupplier")
            {
                adminSupplier adminSupplierWin = (adminSupplier)UtilsSession.getActivePane().Content;
                adminSupplierWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpScheduleCategory")
            {
                // The schedule-category pane has its own view type, adminScheduleCategory, and is
                // reachable here and in add, remove and refresh.
                adminScheduleCategory adminWin = (adminScheduleCategory)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpAnagCustomer")
            {
                adminCustomer adminWin = (adminCustomer)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpAnagBankAccount")
            {
                adminAnagBank adminWin = (adminAnagBank)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpAnagPayMode")
            {
                adminAnagPayMode adminWin = (adminAnagPayMode)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpAnPayDue")
            {
                adminPayDue adminWin = (adminPayDue)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpAnCharge")
            {
                adminAnagCharge adminWin = (adminAnagCharge)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpAnAuto")
            {
                adminAnagAuto adminWin = (adminAnagAuto)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpAnUserCost")
            {
                adminAnagUserCost adminWin = (adminAnagUserCost)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpAnProcurer")
            {
                adminAnagProcurerRates adminWin = (adminAnagProcurerRates)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpAnagConst")
            {
                adminAnagConst adminWin = (adminAnagConst)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpAnJob")
            {
                adminAnagJob adminWin = (adminAnagJob)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpJobCharge")
            {
                adminJobCharge adminWin = (adminJobCharge)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpJobHours")
            {
                adminJobHours adminWin = (adminJobHours)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpJobAuto")
            {
                adminJobAuto adminWin = (adminJobAuto)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpJobSupplier")
            {
                adminJobSupplier adminWin = (adminJobSupplier)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpJobBill")
            {
                // Bill and proforma panes export through the same adminSaleBill.exportExcel.
                adminSaleBill adminWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpJobBillPro")
            {
                adminSaleBill adminWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpJobQuote")
            {
                adminJobQuote adminWin = (adminJobQuote)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpJobQuoteReport")
            {
                adminJobQuoteReport adminWin = (adminJobQuoteReport)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpCvKeys")
            {
                adminAnagCvKeys adminWin = (adminAnagCvKeys)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpGroup")
            {
                adminAnagGroup adminWin = (adminAnagGroup)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocCatCATEGORY")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocCatFASI")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocCatATTIVITA")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocCatOUTPUT")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpDoc")
            {
                adminDoc adminWin = (adminDoc)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocLTD")
            {
                adminDocLTD adminWin = (adminDocLTD)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocVDA")
            {
                adminDocVDA adminWin = (adminDocVDA)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocVDR")
            {
                adminDocVDR adminWin = (adminDocVDR)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocATT")
            {
                adminDocATT adminWin = (adminDocATT)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocOFF")
            {
                adminDocOFF adminWin = (adminDocOFF)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocOA")
            {
                adminDocOA adminWin = (adminDocOA)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocSTRUM")
            {
                adminDocSTRUM adminWin = (adminDocSTRUM)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
        }
        #endregion

        #region grid Operation
        /// <summary>
        /// Calls addItem on the active view. It covers the master-data, job, bill and document
        /// panes, plus "cpScheduleCategory" and "cpDocPLCDett". Panes where
        /// dockManager_ActivePaneChanged collapses btnAddOp, such as "cpDocVQPF" or
        /// "cpJobQuoteReport", have no block here. Because of the casts, each name must hold the
        /// view type shown.
        /// </summary>
        private void btnAddOp_Click(object sender, RoutedEventArgs e)
        {
            //Admin BASE
            if (UtilsSession.getActivePaneName() == "cpCompany")
            {
                adminCompany adminCompanyWin = (adminCompany)UtilsSession.getActivePane().Content;
                adminCompanyWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpUsers")
            {
                adminUsers adminUsersWin = (adminUsers)UtilsSession.getActivePane().Content;
                adminUsersWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpVat")
            {
                adminVat adminVatWin = (adminVat)UtilsSession.getActivePane().Content;
                adminVatWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpRoles")
            {
                adminRoles adminRolesWin = (adminRoles)UtilsSession.getActivePane().Content;
                adminRolesWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpSupplier")
            {
                adminSupplier adminSupplierWin = (adminSupplier)UtilsSession.getActivePane().Content;
                adminSupplierWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpScheduleCategory")
            {
                adminScheduleCategory adminWin = (adminScheduleCategory)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagCustomer")
            {
                adminCustomer adminWin = (adminCustomer)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagBankAccount")
            {
                adminAnagBank adminWin = (adminAnagBank)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagPayMode")
            {
                adminAnagPayMode adminWin = (adminAnagPayMode)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnPayDue")
            {
                adminPayDue adminWin = (adminPayDue)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnCharge")
            {
                adminAnagCharge adminWin = (adminAnagCharge)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnAuto")
            {
                adminAnagAuto adminWin = (adminAnagAuto)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnUserCost")
            {
                adminAnagUserCost adminWin = (adminAnagUserCost)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnProcurer")
            {
                adminAnagProcurerRates adminWin = (adminAnagProcurerRates)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagConst")
            {
                // Add is still routed for constants, but setGrantsButtons keeps btnAddOp disabled
                // while "cpAnagConst" is active.
                adminAnagConst adminWin = (adminAnagConst)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnJob")
            {
                adminAnagJob adminWin = (adminAnagJob)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpJobCharge")
            {
                adminJobCharge adminWin = (adminJobCharge)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpJobHours")
            {
                adminJobHours adminWin = (adminJobHours)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpJobAuto")
            {
                adminJobAuto adminWin = (adminJobAuto)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpJobSupplier")
            {
                adminJobSupplier adminWin = (adminJobSupplier)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpJobBill")
            {
                adminSaleBill adminWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpJobBillPro")
            {
                adminSaleBill adminWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpJobQuote")
            {
                adminJobQuote adminWin = (adminJobQuote)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpCvKeys")
            {
                adminAnagCvKeys adminWin = (adminAnagCvKeys)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpGroup")
            {
                adminAnagGroup adminWin = (adminAnagGroup)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatCATEGORY")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatFASI")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatATTIVITA")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatOUTPUT")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDoc")
            {
                adminDoc adminWin = (adminDoc)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocLTD")
            {
                adminDocLTD adminWin = (adminDocLTD)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocVDA")
            {
                adminDocVDA adminWin = (adminDocVDA)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocVDR")
            {
                adminDocVDR adminWin = (adminDocVDR)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocATT")
            {
                adminDocATT adminWin = (adminDocATT)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocOFF")
            {
                adminDocOFF adminWin = (adminDocOFF)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocOA")
            {
                adminDocOA adminWin = (adminDocOA)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocSTRUM")
            {
                adminDocSTRUM adminWin = (adminDocSTRUM)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            // Add on "cpDocPLCDett" goes to adminDocPLCDett. With no grant branch for this pane,
            // its add button stays enabled.
            if (UtilsSession.getActivePaneName() == "cpDocPLCDett")
            {
                adminDocPLCDett adminWin = (adminDocPLCDett)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
        }
        /// <summary>
        /// Calls removeItem on the active view, with the same pane list as btnAddOp_Click.
        /// Confirmation and the actual deletion are left to each view's removeItem.
        /// </summary>
        private void btnRemoveOp_Click(object sender, RoutedEventArgs e)
        {
            if (UtilsSession.getActivePaneName() == "cpCompany")
            {
                adminCompany adminCompanyWin = (adminCompany)UtilsSession.getActivePane().Content;
                adminCompanyWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpUsers")
            {
                adminUsers adminUsersWin = (adminUsers)UtilsSession.getActivePane().Content;
                adminUsersWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpVat")
            {
                adminVat adminVatWin = (adminVat)UtilsSession.getActivePane().Content;
                adminVatWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpRoles")
            {
                adminRoles adminRolesWin = (adminRoles)UtilsSession.getActivePane().Content;
                adminRolesWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpSupplier")
            {
                adminSupplier adminSupplierWin = (adminSupplier)UtilsSession.getActivePane().Content;
                adminSupplierWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpScheduleCategory")
            {
                adminScheduleCategory adminWin = (adminScheduleCategory)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagCustomer")
            {
                adminCustomer adminWin = (adminCustomer)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagBankAccount")
            {
                adminAnagBank adminWin = (adminAnagBank)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagPayMode")
            {
                adminAnagPayMode adminWin = (adminAnagPayMode)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnPayDue")
            {
                adminPayDue adminWin = (adminPayDue)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnCharge")
            {
                adminAnagCharge adminWin = (adminAnagCharge)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnAuto")
            {
                adminAnagAuto adminWin = (adminAnagAuto)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnUserCost")
            {
                adminAnagUserCost adminWin = (adminAnagUserCost)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnProcurer")
            {
                adminAnagProcurerRates adminWin = (adminAnagProcurerRates)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagConst")
            {
                adminAnagConst adminWin = (adminAnagConst)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpAnJob")
            {
                adminAnagJob adminWin = (adminAnagJob)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpJobCharge")
            {
                adminJobCharge adminWin = (adminJobCharge)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpJobHours")
            {
                adminJobHours adminWin = (adminJobHours)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpJobAuto")
            {
                adminJobAuto adminWin = (adminJobAuto)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpJobSupplier")
            {
                adminJobSupplier adminWin = (adminJobSupplier)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpJobBill")
            {
                adminSaleBill adminWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpJobBillPro")
            {
                adminSaleBill adminWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpJobQuote")
            {
                adminJobQuote adminWin = (adminJobQuote)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpCvKeys")
            {
                adminAnagCvKeys adminWin = (adminAnagCvKeys)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpGroup")
            {
                adminAnagGroup adminWin = (adminAnagGroup)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatCATEGORY")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatFASI")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatATTIVITA")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatOUTPUT")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDoc")
            {
                adminDoc adminWin = (adminDoc)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocLTD")
            {
                adminDocLTD adminWin = (adminDocLTD)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocVDA")
            {
                adminDocVDA adminWin = (adminDocVDA)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocVDR")
            {
                adminDocVDR adminWin = (adminDocVDR)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocATT")
            {
                adminDocATT adminWin = (adminDocATT)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocOFF")
            {
                adminDocOFF adminWin = (adminDocOFF)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocOA")
            {
                adminDocOA adminWin = (adminDocOA)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            if (UtilsSession.getActivePaneName() == "cpDocSTRUM")
            {
                adminDocSTRUM adminWin = (adminDocSTRUM)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
            // Remove on "cpDocPLCDett" goes to adminDocPLCDett, matching the add routing above.
            if (UtilsSession.getActivePaneName() == "cpDocPLCDett")
            {
                adminDocPLCDett adminWin = (adminDocPLCDett)UtilsSession.getActivePane().Content;
                adminWin.removeItem();
            }
        }
        /// <summary>
        /// Calls updateData on the active view. This is the widest dispatcher: besides the grid
        /// panes, it covers "cpJobDashboard", "cpCurriculum" and the PQC, PLC and PGC panes, whose
        /// add and remove buttons are collapsed.
        /// </summary>
        private void btnRefreshOp_Click(object sender, RoutedEventArgs e)
        {
            //Base
            if (UtilsSession.getActivePaneName() == "cpCompany")
            {
                adminCompany adminCompanyWin = (adminCompany)UtilsSession.getActivePane().Content;
                adminCompanyWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpUsers")
            {
                adminUsers adminUsersWin = (adminUsers)UtilsSession.getActivePane().Content;
                adminUsersWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpVat")
            {
                adminVat adminVatWin = (adminVat)UtilsSession.getActivePane().Content;
                adminVatWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpRoles")
            {
                adminRoles adminRolesWin = (adminRoles)UtilsSession.getActivePane().Content;
                adminRolesWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpSupplier")
            {
                adminSupplier adminSupplierWin = (adminSupplier)UtilsSession.getActivePane().Content;
                adminSupplierWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpScheduleCategory")
            {
                adminScheduleCategory adminWin = (adminScheduleCategory)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagCustomer")
            {
                adminCustomer adminWin = (adminCustomer)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagBankAccount")
            {
                adminAnagBank adminWin = (adminAnagBank)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagPayMode")
            {
                adminAnagPayMode adminWin = (adminAnagPayMode)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpAnPayDue")
            {
                adminPayDue adminWin = (adminPayDue)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpAnCharge")
            {
                adminAnagCharge adminWin = (adminAnagCharge)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpAnAuto")
            {
                adminAnagAuto adminWin = (adminAnagAuto)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpAnUserCost")
            {
                adminAnagUserCost adminWin = (adminAnagUserCost)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpAnProcurer")
            {
                adminAnagProcurerRates adminWin = (adminAnagProcurerRates)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpAnagConst")
            {
                adminAnagConst adminWin = (adminAnagConst)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpAnJob")
            {
                adminAnagJob adminWin = (adminAnagJob)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpJobCharge")
            {
                adminJobCharge adminWin = (adminJobCharge)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpJobHours")
            {
                adminJobHours adminWin = (adminJobHours)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpJobAuto")
            {
                adminJobAuto adminWin = (adminJobAuto)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpJobSupplier")
            {
                adminJobSupplier adminWin = (adminJobSupplier)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            // The dashboard pane's content type is JobDasboard; btnDataPrint_Click uses the same
            // cast.
            if (UtilsSession.getActivePaneName() == "cpJobDashboard")
            {
                JobDasboard adminWin = (JobDasboard)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpJobBill")
            {
                adminSaleBill adminWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpJobBillPro")
            {
                adminSaleBill adminWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpJobQuote")
            {
                adminJobQuote adminWin = (adminJobQuote)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpJobQuoteReport")
            {
                adminJobQuoteReport adminWin = (adminJobQuoteReport)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpCvKeys")
            {
                adminAnagCvKeys adminWin = (adminAnagCvKeys)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            // The curriculum pane's content type is adminJobCurriculum.
            if (UtilsSession.getActivePaneName() == "cpCurriculum")
            {
                adminJobCurriculum adminWin = (adminJobCurriculum)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpGroup")
            {
                adminAnagGroup adminWin = (adminAnagGroup)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatCATEGORY")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatFASI")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatATTIVITA")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpDocCatOUTPUT")
            {
                adminAnagDocCat adminWin = (adminAnagDocCat)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpDoc")
            {
                adminDoc adminWin = (adminDoc)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpDocLTD")
            {
                adminDocLTD adminWin = (adminDocLTD)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpDocVDA")
            {
                adminDocVDA adminWin = (adminDocVDA)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpDocVDR")
            {
                adminDocVDR adminWin = (adminDocVDR)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpDocATT")
            {
                adminDocATT adminWin = (adminDocATT)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpDocOFF")
            {
                adminDocOFF adminWin = (adminDocOFF)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpDocOA")
            {
                adminDocOA adminWin = (adminDocOA)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpDocSTRUM")
            {
                adminDocSTRUM adminWin = (adminDocSTRUM)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            // The PQC, PLC and PGC panes have no add or remove routing, but they can still be
            // refreshed.
            if (UtilsSession.getActivePaneName() == "cpDocPQC")
            {
                adminDocPQC adminWin = (adminDocPQC)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpDocPLC")
            {
                adminDocPLC adminWin = (adminDocPLC)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpDocPGC")
            {
                adminDocPGC adminWin = (adminDocPGC)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpDocPLCDett")
            {
                adminDocPLCDett adminWin = (adminDocPLCDett)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
        }
        #endregion
        /// <summary>
        /// Acts only while "cpUsers" is active; any other pane ignores the click.
        /// </summary>
        private void btnUnlockUser_Click(object sender, RoutedEventArgs e)
        {
            if (UtilsSession.getActivePaneName() == "cpUsers")
            {
                adminUsers adminUsersWin = (adminUsers)UtilsSession.getActivePane().Content;
                adminUsersWin.viewUsersLock();
            }
        }

        /// <summary>
        /// One ribbon button, two operations, chosen by the active bill pane: a proforma pane turns
        /// its selection into an invoice through createBill, while an invoice pane calls
        /// createNota.
        /// </summary>
        private void btnCreateBillFromPro_Click(object sender, RoutedEventArgs e)
        {
            if (UtilsSession.getActivePaneName() == "cpJobBillPro")
            {
                adminSaleBill adminJobBillWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminJobBillWin.createBill();
            }
            if (UtilsSession.getActivePaneName() == "cpJobBill")
            {
                adminSaleBill adminJobBillWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminJobBillWin.createNota();
            }

        }

        /// <summary>
        /// Refreshes either the home schedule, whose adminScheduler content is set by
        /// createHomePane, or the car schedule (adminSchedulerAuto). Other panes ignore the click.
        /// </summary>
        private void btnUpdateSchedule_Click(object sender, RoutedEventArgs e)
        {
            if (UtilsSession.getActivePaneName() == "cpSchedule")
            {
                adminScheduler adminWin = (adminScheduler)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
            if (UtilsSession.getActivePaneName() == "cpScheduleAuto")
            {
                adminSchedulerAuto adminWin = (adminSchedulerAuto)UtilsSession.getActivePane().Content;
                adminWin.updateData();
            }
        }

        /// <summary>
        /// Adds an item to whichever schedule pane is active, using the same two names and types as
        /// btnUpdateSchedule_Click.
        /// </summary>
        private void btnAddSchedule_Click(object sender, RoutedEventArgs e)
        {
            if (UtilsSession.getActivePaneName() == "cpSchedule")
            {
                adminScheduler adminWin = (adminScheduler)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
            if (UtilsSession.getActivePaneName() == "cpScheduleAuto")
            {
                adminSchedulerAuto adminWin = (adminSchedulerAuto)UtilsSession.getActivePane().Content;
                adminWin.addItem();
            }
        }

        /// <summary>
        /// Moves the active schedule to today, using the same two-pane routing.
        /// </summary>
        private void btnScheduleToday_Click(object sender, RoutedEventArgs e)
        {
            if (UtilsSession.getActivePaneName() == "cpSchedule")
            {
                adminScheduler adminWin = (adminScheduler)UtilsSession.getActivePane().Content;
                adminWin.setToday();
            }
            if (UtilsSession.getActivePaneName() == "cpScheduleAuto")
            {
                adminSchedulerAuto adminWin = (adminSchedulerAuto)UtilsSession.getActivePane().Content;
                adminWin.setToday();
            }
        }

        /// <summary>
        /// btnDashboard is enabled by its own grant in setGrants, but the click does nothing unless
        /// "cpAnJob" is the active pane.
        /// </summary>
        private void btnDashboard_Click(object sender, RoutedEventArgs e)
        {
            if (UtilsSession.getActivePaneName() == "cpAnJob")
            {
                adminAnagJob adminWin = (adminAnagJob)UtilsSession.getActivePane().Content;
                adminWin.openDashboard();
            }
        }

        /// <summary>
        /// Like the dashboard button, this works only with the jobs pane active and delegates to
        /// adminAnagJob.openGestione.
        /// </summary>
        private void btnGestione_Click(object sender, RoutedEventArgs e)
        {
            if (UtilsSession.getActivePaneName() == "cpAnJob")
            {
                adminAnagJob adminWin = (adminAnagJob)UtilsSession.getActivePane().Content;
                adminWin.openGestione();
            }
        }

        private void btnDataAdv_Click(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Save is routed only for "cpDocPLCDett", the one pane for which
        /// dockManager_ActivePaneChanged shows btnSaveOp.
        /// </summary>
        private void btnSaveOp_Click(object sender, RoutedEventArgs e)
        {
            if (UtilsSession.getActivePaneName() == "cpDocPLCDett")
            {
                adminDocPLCDett adminWin = (adminDocPLCDett)UtilsSession.getActivePane().Content;
                adminWin.saveData();
            }
        }

        /// <summary>
        /// This else-if chain usually calls printItem on the active view. For "cpDocPLCDett" and
        /// "cpDocPGC" it calls exportExcel, which matches the "Esporta Excel" caption set for those
        /// panes.
        /// </summary>
        private void btnDataPrint_Click(object sender, RoutedEventArgs e)
        {
            if (UtilsSession.getActivePaneName() == "cpJobBill")
            {
                adminSaleBill adminWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminWin.printItem();
            }
            else if (UtilsSession.getActivePaneName() == "cpJobBillPro")
            {
                adminSaleBill adminWin = (adminSaleBill)UtilsSession.getActivePane().Content;
                adminWin.printItem();
            }
            else if (UtilsSession.getActivePaneName() == "cpJobDashboard")
            {
                JobDasboard adminWin = (JobDasboard)UtilsSession.getActivePane().Content;
                adminWin.printItem();
            }
            else if (UtilsSession.getActivePaneName() == "cpCurriculum")
            {
                adminJobCurriculum adminWin = (adminJobCurriculum)UtilsSession.getActivePane().Content;
                adminWin.printItem();
            }
            else if (UtilsSession.getActivePaneName() == "cpSupplier")
            {
                adminSupplier adminWin = (adminSupplier)UtilsSession.getActivePane().Content;
                adminWin.printItem();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocVQPF")
            {
                adminDocVQPF adminWin = (adminDocVQPF)UtilsSession.getActivePane().Content;
                adminWin.printItem();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocPQC")
            {
                adminDocPQC adminWin = (adminDocPQC)UtilsSession.getActivePane().Content;
                adminWin.printItem();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocPLC")
            {
                adminDocPLC adminWin = (adminDocPLC)UtilsSession.getActivePane().Content;
                adminWin.printItem();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocLTD")
            {
                adminDocLTD adminWin = (adminDocLTD)UtilsSession.getActivePane().Content;
                adminWin.printItem();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocVDA")
            {
                adminDocVDA adminWin = (adminDocVDA)UtilsSession.getActivePane().Content;
                adminWin.printItem();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocVDR")
            {
                adminDocVDR adminWin = (adminDocVDR)UtilsSession.getActivePane().Content;
                adminWin.printItem();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocATT")
            {
                adminDocATT adminWin = (adminDocATT)UtilsSession.getActivePane().Content;
                adminWin.printItem();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocOFF")
            {
                adminDocOFF adminWin = (adminDocOFF)UtilsSession.getActivePane().Content;
                adminWin.printItem();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocOA")
            {
                adminDocOA adminWin = (adminDocOA)UtilsSession.getActivePane().Content;
                adminWin.printItem();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocSTRUM")
            {
                adminDocSTRUM adminWin = (adminDocSTRUM)UtilsSession.getActivePane().Content;
                adminWin.printItem();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocPLCDett")
            {
                // Here the print button exports instead of printing, matching its caption.
                adminDocPLCDett adminWin = (adminDocPLCDett)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }
            else if (UtilsSession.getActivePaneName() == "cpDocPGC")
            {
                adminDocPGC adminWin = (adminDocPGC)UtilsSession.getActivePane().Content;
                adminWin.exportExcel();
            }            
        }

        private void btnDataAdv2_Click(object sender, RoutedEventArgs e)
        {
           
        }

        #region Home
        /// <summary>
        /// Configures the designer-declared cpSchedule pane as the permanent home pane. AllowClose
        /// false stops the user from closing it. Its content is a new adminScheduler, the type that
        /// the schedule handlers cast to when "cpSchedule" is active.
        /// </summary>
        private void createHomePane()
        {
            // The pane's Name is "cpSchedule" followed by UtilsMisc.m_separator.
            cpSchedule.Name = "cpSchedule"+UtilsMisc.m_separator;
            cpSchedule.AllowClose = false;
            cpSchedule.AllowFloatingOnly = false;
            cpSchedule.Content = new adminScheduler();
        }
        #endregion

        /// <summary>
        /// Ends the application directly through Application.Current.Shutdown rather than by
        /// closing this window first.
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Does the same as btnExit_Click.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Starts the program named "calc", found through the system search path. If it cannot be
        /// started, Process.Start throws from this handler.
        /// </summary>
        private void btnCalculator_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("calc");
        }

        /// <summary>
        /// Passes the C: drive root to Process.Start, which opens the folder with the system's
        /// default handler when shell execution applies.
        /// </summary>
        private void btnFileBrowser_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("c:/");
        }

        private void btnWeather_Click(object sender, RoutedEventArgs e)
        {
            // The weather window is shown modally: this handler waits until it closes.
            winMeteo winWeather = new winMeteo();
            winWeather.ShowDialog();
        }

        private void dockManager_PaneDragStarting(object sender, PaneDragStartingEventArgs e)
        {
            
        }

        /// <summary>
        /// After a drag ends, activates the first pane in e.Panes so that it becomes the active
        /// pane, which in turn drives dockManager_ActivePaneChanged. e.Panes must contain at least
        /// one pane for the index to succeed.
        /// </summary>
        private void dockManager_PaneDragEnded(object sender, PaneDragEndedEventArgs e)
        {
            Infragistics.Windows.DockManager.ContentPane c = e.Panes[0];
            c.Activate();
        }

        /// <summary>
        /// Closing the main window ends the application, then UtilsSession.terminateMelnoRel runs
        /// its shutdown work.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Application.Current.Shutdown();
            UtilsSession.terminateMelnoRel();
        }
        
    }
}
