/*
 * Hosts a WinForms report viewer inside a WPF control and fills it with one of several embedded
 * RDLC reports, chosen by the "type" entry of the rec dictionary. The caller sets rec, idSite and
 * paneCont before the control loads. The constructor creates the viewer, and the Loaded handler
 * puts it in the WindowsFormsHost. Only when the session has not yet seen this pane's key does the
 * handler mark the pane loaded and run the matching load method. Each load method sets the report
 * definition, applies parameters, replaces the data sources and renders, while createPdf writes
 * the current report to a PDF file.
 */
using Microsoft.Reporting.WinForms;
using CydaBex.Operations.Category.Report;
using CydaBex.Struct.JobsMgr;
using System;
using System.Collections.Generic;
using System.Windows;

namespace melnorel
{
    public partial class reportViewer : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Joined with paneCont to build the session key for this pane. The two are appended with
        /// no separator, so idSite 12 and paneCont 3 give the suffix "123".
        /// </summary>
        public int idSite;
        public int cont;
        public System.Data.DataTable dt;
        public int paneCont;
        /// <summary>
        /// Must be set before Loaded fires, because the handler reads "type" and "title" from it.
        /// The report loaders also read "id", "bill_type", "Parameters" and "DataSet1" to
        /// "DataSet3", depending on the type. The Dictionary indexer throws KeyNotFoundException
        /// for an absent key.
        /// </summary>
        public Dictionary<string, object> rec;

        /// <summary>
        /// One viewer is shared by every load method. Each method overwrites its report definition
        /// and data sources, so only one report is shown at a time.
        /// </summary>
        Microsoft.Reporting.WinForms.ReportViewer viewerInstance;

        public reportViewer()
        {
            InitializeComponent();
            // The viewer is only created here. It is attached to the host in the Loaded handler,
            // which reattaches it each time Loaded fires.
            InitializeReportViewer();
        }

        /// <summary>
        /// WPF can raise Loaded more than once, for example when a tab is shown again. The session
        /// check makes sure the report is built once per pane key, while attaching the viewer and
        /// setting the display name happen on every call.
        /// </summary>
        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // bind data and parameters to generate report
            windowsFormsHost.Child = viewerInstance;
            // tab pane load only if not exists
            if (!UtilsSession.existPaneLoaded("cpReportViewerPrint" + UtilsMisc.m_separator + idSite + paneCont))
            {
                // Marks the pane key as loaded before the report is built, so later Loaded events
                // skip this whole block.
                initData();
                // Types 1 to 11 each select one report. Convert.ToInt32 turns a null value into 0,
                // so null or any number outside that range loads nothing and leaves the viewer
                // empty.
                if (Convert.ToInt32(rec["type"]) == 1)
                {
                    // The bill report fetches its own parameters and rows by id through
                    // ReportOperations, instead of reading "Parameters" or "DataSet" entries from
                    // rec.
                    loadSaleBill(Convert.ToInt32(rec["id"]), Convert.ToInt32(rec["bill_type"]));
                }
                if (Convert.ToInt32(rec["type"]) == 2)
                {
                    // The job report is also built from data fetched by id rather than from tables
                    // in rec.
                    loadJobDashboard(Convert.ToInt32(rec["id"]));
                }
                if (Convert.ToInt32(rec["type"]) == 3)
                {
                    // Types 3 to 11 take their report parameters and tables directly from rec.
                    loadSchedaFornitore();
                }
                if (Convert.ToInt32(rec["type"]) == 4)
                {
                    loadLetteraTrasmiss();
                }
                if (Convert.ToInt32(rec["type"]) == 5)
                {
                    loadVerbaleArch();
                }
                if (Convert.ToInt32(rec["type"]) == 6)
                {
                    loadVerbaleRiunione();
                }
                if (Convert.ToInt32(rec["type"]) == 7)
                {
                    loadSchedaATT();
                }
                if (Convert.ToInt32(rec["type"]) == 8)
                {
                    loadSchedaOFF();
                }
                if (Convert.ToInt32(rec["type"]) == 9)
                {
                    loadSchedaOA();
                }
                if (Convert.ToInt32(rec["type"]) == 10)
                {
                    loadSchedaSTRUM();
                }
                if (Convert.ToInt32(rec["type"]) == 11)
                {
                    loadSchedaPQC();
                }
            }

            // The title is read on every Loaded call. ReportViewer uses LocalReport.DisplayName as
            // the default file name when exporting, so it is first passed through
            // makeValidFileName.
            String visName = Convert.ToString(rec["title"]);
            viewerInstance.LocalReport.DisplayName= CydaBex.Utility.Utils.makeValidFileName(visName);
        }

        /// <summary>
        /// Renders the loaded report as PDF into memory, writes it to the temp folder, then
        /// notifies the session. It needs a report that has already been loaded.
        /// </summary>
        private void createPdf(string filename)
        {
            // The folder is created on demand, so the first export also works when it does not
            // exist yet.
            if (!System.IO.Directory.Exists(UtilsMisc.tempDir))
            {
                System.IO.Directory.CreateDirectory(UtilsMisc.tempDir);
            }
            Microsoft.Reporting.WinForms.Warning[] warnings;
            string[] streamids;
            string mimeType, encoding, extension;
            // Passing null device info uses the renderer's default PDF settings. The whole
            // document comes back as a single byte array.
            byte[] bytes = viewerInstance.LocalReport.Render(
                "PDF", null, out mimeType, out encoding, out extension,
                out streamids, out warnings);
             
            // The path is built by plain concatenation, so tempDir has to end with a path
            // separator. FileMode.Create overwrites any earlier file with the same name.
            System.IO.FileStream fs = new System.IO.FileStream(UtilsMisc.tempDir + filename + ".pdf", System.IO.FileMode.Create); 
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();
            // Runs after Close, so the file is complete on disk by the time listeners are told it
            // exists.
            UtilsSession.notifyPdfCreated(filename);
        }
        private void loadSchedaFornitore()
        {
            // load report definition
            viewerInstance.LocalReport.ReportEmbeddedResource = "melnorel.ReportVQPF.rdlc";
            // set parameters data
            UtilsMisc.setReportParameters(viewerInstance,(Dictionary<string, object>) rec["Parameters"]);
            // The order matches the other loaders: definition, parameters, Refresh, then data
            // sources, then RefreshReport to render.
            viewerInstance.LocalReport.Refresh();
            // Set datasource
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource = new Microsoft.Reporting.WinForms.ReportDataSource("DataSet1",(System.Data.DataTable)rec["DataSet1"]);
            // The names passed here must match the dataset names declared in the RDLC, or the
            // viewer reports an error when rendering. A rec value that is not a DataTable fails
            // the cast with InvalidCastException.
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource2 = new Microsoft.Reporting.WinForms.ReportDataSource("DataSet2", (System.Data.DataTable)rec["DataSet2"]);
            // Clearing first removes sources left over from any earlier report on this shared
            // viewer.
            viewerInstance.LocalReport.DataSources.Clear();
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource);
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource2);
            viewerInstance.RefreshReport();
        }
        private void loadLetteraTrasmiss()
        {
            // load report definition
            viewerInstance.LocalReport.ReportEmbeddedResource = "melnorel.ReportLTD.rdlc";
            // set parameters data
            UtilsMisc.setReportParameters(viewerInstance, (Dictionary<string, object>)rec["Parameters"]);
            viewerInstance.LocalReport.Refresh();
            // Set datasource
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource = new Microsoft.Reporting.WinForms.ReportDataSource("DataSet1", (System.Data.DataTable)rec["DataSet1"]);
            viewerInstance.LocalReport.DataSources.Clear();
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource);
            viewerInstance.RefreshReport();
        }
        private void loadVerbaleArch()
        {
            // load report definition
            viewerInstance.LocalReport.ReportEmbeddedResource = "melnorel.ReportVDA.rdlc";
            // set parameters data
            UtilsMisc.setReportParameters(viewerInstance, (Dictionary<string, object>)rec["Parameters"]);
            // No data sources are set here, so this report is rendered from its parameters alone.
            viewerInstance.LocalReport.Refresh();

            viewerInstance.RefreshReport();
        }
        private void loadVerbaleRiunione()
        {
            // load report definition
            viewerInstance.LocalReport.ReportEmbeddedResource = "melnorel.ReportVDR.rdlc";
            // set parameters data
            UtilsMisc.setReportParameters(viewerInstance, (Dictionary<string, object>)rec["Parameters"]);
            viewerInstance.LocalReport.Refresh();
            // Set datasource
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource = new Microsoft.Reporting.WinForms.ReportDataSource("DataSet1", (System.Data.DataTable)rec["DataSet1"]);
            viewerInstance.LocalReport.DataSources.Clear();
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource);
            viewerInstance.RefreshReport();
        }
        private void loadSchedaATT()
        {
            // load report definition
            viewerInstance.LocalReport.ReportEmbeddedResource = "melnorel.ReportATT.rdlc";
            // Unlike most loaders, no report parameters are applied. The report relies only on the
            // three tables taken from rec.
            viewerInstance.LocalReport.Refresh();
            // Set datasource
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource = new Microsoft.Reporting.WinForms.ReportDataSource("DataSet1", (System.Data.DataTable)rec["DataSet1"]);
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource2 = new Microsoft.Reporting.WinForms.ReportDataSource("DataSet2", (System.Data.DataTable)rec["DataSet2"]);
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource3 = new Microsoft.Reporting.WinForms.ReportDataSource("DataSet3", (System.Data.DataTable)rec["DataSet3"]);
            viewerInstance.LocalReport.DataSources.Clear();
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource);
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource2);
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource3);
            viewerInstance.RefreshReport();
        }
        private void loadSchedaSTRUM()
        {
            // load report definition
            viewerInstance.LocalReport.ReportEmbeddedResource = "melnorel.ReportSTRUM.rdlc";
            // Same shape as the ATT loader: no parameters, and three tables from rec named
            // "DataSet1" to "DataSet3".
            viewerInstance.LocalReport.Refresh();
            // Set datasource
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource = new Microsoft.Reporting.WinForms.ReportDataSource("DataSet1", (System.Data.DataTable)rec["DataSet1"]);
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource2 = new Microsoft.Reporting.WinForms.ReportDataSource("DataSet2", (System.Data.DataTable)rec["DataSet2"]);
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource3 = new Microsoft.Reporting.WinForms.ReportDataSource("DataSet3", (System.Data.DataTable)rec["DataSet3"]);
            viewerInstance.LocalReport.DataSources.Clear();
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource);
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource2);
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource3);
            viewerInstance.RefreshReport();
        }
        private void loadSchedaPQC()
        {
            // load report definition
            viewerInstance.LocalReport.ReportEmbeddedResource = "melnorel.ReportPQC.rdlc";
            // set parameters data
            UtilsMisc.setReportParameters(viewerInstance, (Dictionary<string, object>)rec["Parameters"]);
            viewerInstance.LocalReport.Refresh();
            // Set datasource
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource = new Microsoft.Reporting.WinForms.ReportDataSource("DataSet1", (System.Data.DataTable)rec["DataSet1"]);
            // Uses two tables, "DataSet1" and "DataSet2", together with the parameters from rec.
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource2 = new Microsoft.Reporting.WinForms.ReportDataSource("DataSet2", (System.Data.DataTable)rec["DataSet2"]);
            viewerInstance.LocalReport.DataSources.Clear();
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource);
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource2);
            viewerInstance.RefreshReport();
        }
        private void loadSchedaOFF()
        {
            // load report definition
            viewerInstance.LocalReport.ReportEmbeddedResource = "melnorel.ReportOFF.rdlc";
            // set parameters data
            UtilsMisc.setReportParameters(viewerInstance, (Dictionary<string, object>)rec["Parameters"]);
            viewerInstance.LocalReport.Refresh();
            // Takes a single table, "DataSet1", from rec.
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource = new Microsoft.Reporting.WinForms.ReportDataSource("DataSet1", (System.Data.DataTable)rec["DataSet1"]);
            viewerInstance.LocalReport.DataSources.Clear();
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource);
            viewerInstance.RefreshReport();
        }
        private void loadSchedaOA()
        {
            // load report definition
            viewerInstance.LocalReport.ReportEmbeddedResource = "melnorel.ReportOA.rdlc";
            // set parameters data
            UtilsMisc.setReportParameters(viewerInstance, (Dictionary<string, object>)rec["Parameters"]);
            viewerInstance.LocalReport.Refresh();
            // The sources are cleared and none are added, so this report draws only on its
            // parameters.
            viewerInstance.LocalReport.DataSources.Clear();
            viewerInstance.RefreshReport();
        }
        private void loadSaleBill(int bill_id, int bill_type)
        {
            // bill_type 0, 1 and 2 each choose a bill layout. Any other value leaves the report
            // definition unset, yet parameters and data are still applied.
            if (bill_type == 0)
            {
                // load report definition
                viewerInstance.LocalReport.ReportEmbeddedResource = "melnorel.ReportBill.rdlc";
            }
            else if(bill_type == 1)
            {
                // load report definition
                viewerInstance.LocalReport.ReportEmbeddedResource = "melnorel.ReportBillPro.rdlc";
            }else if (bill_type == 2)
            {
                // load report definition
                viewerInstance.LocalReport.ReportEmbeddedResource = "melnorel.ReportBillNota.rdlc";
            }
            // set parameters data
            UtilsMisc.setReportParameters(viewerInstance,ReportOperations.getSaleBillParametersByID(bill_id));
            // Parameters come from a lookup by bill id, not from rec.
            viewerInstance.LocalReport.Refresh();
            // Set datasource
            setReportBillDataSource(bill_id);
            viewerInstance.RefreshReport();
        }
        private void loadJobDashboard(int job_id)
        {
            // One fetched Job supplies both the parameter dictionary and the three tables bound
            // below.
            Job job = ReportOperations.getJobByID(job_id);
            // load report definition
            viewerInstance.LocalReport.ReportEmbeddedResource = "melnorel.ReportJob.rdlc";
            // set parameters data
            UtilsMisc.setReportParameters(viewerInstance,job.convertToDictionary());
            viewerInstance.LocalReport.Refresh();
            // Set datasource
            setReportJobDataSource(job);
            viewerInstance.RefreshReport();
        }
        private void setReportJobDataSource(Job job)
        {
            // The dataset names DataSetEmployees, DataSetAssociates and DataSetBills must match
            // those declared in ReportJob.rdlc.
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource = new Microsoft.Reporting.WinForms.ReportDataSource("DataSetEmployees", job.Employees_prospectus);
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource1 = new Microsoft.Reporting.WinForms.ReportDataSource("DataSetAssociates", job.Associate_prospectus);
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource2 = new Microsoft.Reporting.WinForms.ReportDataSource("DataSetBills", job.Bills);
            viewerInstance.LocalReport.DataSources.Clear();
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource);
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource1);
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource2);
        }
        private void setReportBillDataSource(int bill_id)
        {
            // The bill's line items are fetched separately by bill id and bound as the single
            // source "DataSetBill".
            System.Data.DataTable billVoice = ReportOperations.getSaleBillVoiceByBillID(bill_id);
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource2 = new Microsoft.Reporting.WinForms.ReportDataSource("DataSetBill", billVoice);
            viewerInstance.LocalReport.DataSources.Clear();
            viewerInstance.LocalReport.DataSources.Add(ReportDataSource2);
        }
        private void initData()
        {
            lblTitle.Content = Convert.ToString(rec["title"]);
            // This key must be built exactly as the one checked in admin_Loaded, or the load-once
            // check never matches.
            UtilsSession.setCpLoaded("cpReportViewerPrint" + UtilsMisc.m_separator + idSite + paneCont, true);
        }
        public void InitializeReportViewer()
        {
            // Create a report data source.
            Microsoft.Reporting.WinForms.ReportDataSource ReportDataSource = new Microsoft.Reporting.WinForms.ReportDataSource("DataSet", dt);
            viewerInstance = new Microsoft.Reporting.WinForms.ReportViewer();
            // FullPage zoom fits one whole page in the viewer at a time.
            viewerInstance.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.FullPage;
        }

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }
    }
}
