using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.Editors;
using OfficeOpenXml;

namespace melnorel
{
    /// <summary>
    /// Helpers shared by every screen: message window, panes of the dock manager, grid settings,
    /// Excel export, serialized document contents and the report pane.
    /// </summary>
    static class UtilsMisc
    {
        /// <summary>
        /// Joins a pane name and its id in ContentPane.Name ("cpDoc" + m_separator + ""). WPF
        /// accepts only identifier characters in Name, and no pane name holds this character, so
        /// UtilsSession.getActivePaneName finds the pane name before its first occurrence.
        /// </summary>
        public static readonly string m_separator = "_";

        /// <summary>
        /// Folder for temporary files (PDFs to merge, sheets to open); it ends with the directory
        /// separator, so file names are appended to it directly.
        /// </summary>
        public static readonly string tempDir = Path.Combine(Path.GetTempPath(), "melnorel") + Path.DirectorySeparatorChar;

        // Counts the panes opened, so a pane reopened under the same name gets a new loaded key.
        private static int paneCont = 0;
        // Culture in force before setDotAsNumericDecimalSeparator changed it.
        private static CultureInfo savedCulture = null;

        #region messages
        public static void openMessageWindow(string msg)
        {
            winMsg win = new winMsg();
            win.message = msg;
            win.ShowDialog();
        }

        /// <summary>
        /// Appends the exception to melnorel.log in tempDir. The callers show their own message
        /// first where the user has to know.
        /// </summary>
        public static void manageException(Exception e)
        {
            try
            {
                Directory.CreateDirectory(tempDir);
                File.AppendAllText(tempDir + "melnorel.log", DateTime.Now.ToString("s") + " " + e + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs the detail window's check. An empty result lets the save go on; otherwise the
        /// result is shown and the save stops.
        /// </summary>
        public static bool checkSavedData<T>(Func<T> check)
        {
            string msg = Convert.ToString(check());
            if (String.IsNullOrEmpty(msg))
            {
                return true;
            }
            openMessageWindow(msg);
            return false;
        }
        #endregion

        #region panes
        /// <summary>
        /// Opens the screen of paneName in host under the name paneName + m_separator + id. A
        /// screen already open under that name is brought forward instead; a pane that carries
        /// rec (a report) is always opened anew, so it shows the data of the moment.
        /// </summary>
        public static void createContentPane(string paneName, string header, TabGroupPane host, bool allowClose, bool activate, string id, Dictionary<string, object> rec = null)
        {
            string name = paneName + m_separator + id;
            if (rec == null)
            {
                foreach (object item in host.Items)
                {
                    ContentPane open = item as ContentPane;
                    if (open != null && open.Name == name)
                    {
                        open.Visibility = Visibility.Visible;
                        open.Activate();
                        return;
                    }
                }
            }

            paneCont++;
            object content = createPaneContent(paneName, id, rec);
            if (content == null)
            {
                return;
            }
            // A screen opened again after its pane was closed loads its data again.
            UtilsSession.setCpLoaded(name, false);

            ContentPane pane = new ContentPane();
            pane.Name = name;
            pane.Header = header;
            pane.AllowClose = allowClose;
            pane.Content = content;
            host.Items.Add(pane);
            if (activate)
            {
                pane.Activate();
            }
        }

        /// <summary>
        /// The screen for each pane name; the ribbon dispatchers in winMain cast the pane content
        /// back to these types by the same names.
        /// </summary>
        private static object createPaneContent(string paneName, string id, Dictionary<string, object> rec)
        {
            switch (paneName)
            {
                case "cpScheduleCategory": return new adminScheduleCategory();
                case "cpScheduleAuto": return new adminSchedulerAuto();
                case "cpAnJob": return new adminAnagJob();
                case "cpJobQuoteReport": return new adminJobQuoteReport();
                case "cpCurriculum": return new adminJobCurriculum();
                case "cpJobHours": return new adminJobHours();
                case "cpJobAuto": return new adminJobAuto();
                case "cpJobCharge": return new adminJobCharge();
                case "cpAnCharge": return new adminAnagCharge();
                case "cpAnProcurer": return new adminAnagProcurerRates();
                case "cpAnUserCost": return new adminAnagUserCost();
                case "cpAnAuto": return new adminAnagAuto();
                case "cpAnagConst": return new adminAnagConst();
                case "cpAnagBankAccount": return new adminAnagBank();
                case "cpAnagPayMode": return new adminAnagPayMode();
                case "cpAnPayDue": return new adminPayDue();
                case "cpJobBill": return new adminSaleBill(0);
                case "cpJobBillPro": return new adminSaleBill(1);
                case "cpJobSupplier": return new adminJobSupplier();
                case "cpJobQuote": return new adminJobQuote();
                case "cpDoc": return new adminDoc();
                case "cpDocVQPF": return new adminDocVQPF();
                case "cpDocLTD": return new adminDocLTD();
                case "cpDocVDR": return new adminDocVDR();
                case "cpDocVDA": return new adminDocVDA();
                case "cpDocSTRUM": return new adminDocSTRUM();
                case "cpDocATT": return new adminDocATT();
                case "cpDocOFF": return new adminDocOFF();
                case "cpDocOA": return new adminDocOA();
                case "cpDocPQC": return new adminDocPQC();
                case "cpDocPLC": return new adminDocPLC();
                case "cpDocPGC": return new adminDocPGC();
                case "cpDocCatCATEGORY":
                case "cpDocCatFASI":
                case "cpDocCatATTIVITA":
                case "cpDocCatOUTPUT":
                    return new adminAnagDocCat(paneName.Substring("cpDocCat".Length));
                case "cpCompany": return new adminCompany();
                case "cpAnagCustomer": return new adminCustomer();
                case "cpSupplier": return new adminSupplier();
                case "cpVat": return new adminVat();
                case "cpCvKeys": return new adminAnagCvKeys();
                case "cpUsers": return new adminUsers();
                case "cpGroup": return new adminAnagGroup();
                case "cpRoles": return new adminRoles();
                case "cpJobDashboard": return new JobDasboard();
                case "cpDocPLCDett":
                    adminDocPLCDett plc = new adminDocPLCDett();
                    plc.idJob = Convert.ToInt32(id);
                    plc.paneCont = paneCont;
                    return plc;
                case "cpReportViewerPrint":
                    reportViewer viewer = new reportViewer();
                    int idSite;
                    Int32.TryParse(id, out idSite);
                    viewer.idSite = idSite;
                    viewer.paneCont = paneCont;
                    viewer.rec = rec;
                    return viewer;
            }
            return null;
        }

        /// <summary>
        /// Keeps Utils.job as the logged-in user's active jobs.
        /// </summary>
        public static void updateJobList()
        {
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param["usr_id"] = Utils.user.Id;
            param["only_active"] = true;
            param["ignore_user"] = false;
            Utils.job = Utils.getJob(param);
        }
        #endregion

        #region grid
        public static void setLabel(XamDataGrid g, string field, string caption)
        {
            g.FieldLayouts[0].Fields[field].Label = caption;
        }

        public static void hideColumns(XamDataGrid g, string field)
        {
            g.FieldLayouts[0].Fields[field].Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the field's numbers with a .NET format string, e.g. "C2" or "N2".
        /// </summary>
        public static void setFieldType(XamDataGrid g, string field, string format)
        {
            Style st = new Style(typeof(XamNumericEditor));
            st.Setters.Add(new Setter(XamNumericEditor.FormatProperty, format));
            g.FieldLayouts[0].Fields[field].Settings.EditorStyle = st;
        }

        /// <summary>
        /// The row behind the active record, or null when there is none or it is not a data row.
        /// </summary>
        public static DataRow getSelectedRow(XamDataGrid g)
        {
            DataRecord record = g.ActiveRecord as DataRecord;
            if (record == null)
            {
                return null;
            }
            DataRowView view = record.DataItem as DataRowView;
            return view == null ? null : view.Row;
        }

        public static void setFlatTable(XamDataGrid g)
        {
            g.GroupByAreaLocation = GroupByAreaLocation.None;
        }

        public static void setFreeGroup(XamDataGrid g)
        {
            g.GroupByAreaLocation = GroupByAreaLocation.AboveDataArea;
        }

        /// <summary>
        /// Switches between columns that share the grid's width and columns of their own width.
        /// </summary>
        public static void setFitMode(XamDataGrid g)
        {
            g.AutoFit = !(g.AutoFit == true);
        }

        /// <summary>
        /// Writes the grid's visible fields, under their captions, and the rows of its source in
        /// the source's order to an .xlsx file chosen by the user.
        /// </summary>
        public static void exportExcel(XamDataGrid g)
        {
            DataView source = g.DataSource as DataView;
            if (source == null || g.FieldLayouts.Count == 0)
            {
                return;
            }

            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.DefaultExt = "xlsx";
            dlg.Filter = "Excel Files (*.xlsx)|*.xlsx";
            dlg.FileName = "Export.xlsx";
            if (dlg.ShowDialog() != true)
            {
                return;
            }

            List<Field> fields = new List<Field>();
            FieldCollection all = g.FieldLayouts[0].Fields;
            for (int i = 0; i < all.Count; i++)
            {
                if (all[i].Visibility == Visibility.Visible && source.Table.Columns.Contains(all[i].Name))
                {
                    fields.Add(all[i]);
                }
            }

            using (ExcelPackage pack = new ExcelPackage())
            {
                ExcelWorksheet sheet = pack.Workbook.Worksheets.Add("Export");
                for (int c = 0; c < fields.Count; c++)
                {
                    sheet.Cells[1, c + 1].Value = Convert.ToString(fields[c].Label);
                    sheet.Cells[1, c + 1].Style.Font.Bold = true;
                }
                int row = 2;
                foreach (DataRowView r in source)
                {
                    for (int c = 0; c < fields.Count; c++)
                    {
                        object value = r[fields[c].Name];
                        sheet.Cells[row, c + 1].Value = value is DBNull ? null : value;
                        if (value is DateTime)
                        {
                            sheet.Cells[row, c + 1].Style.Numberformat.Format = "dd/MM/yyyy";
                        }
                    }
                    row++;
                }
                pack.SaveAs(new FileInfo(dlg.FileName));
            }
            openMessageWindow("Esportazione completata");
        }
        #endregion

        #region values
        /// <summary>
        /// The value under key as text, or defaultValue when the key is missing or null.
        /// </summary>
        public static string GetValueDict(Dictionary<string, object> dict, string key, string defaultValue)
        {
            object value;
            if (dict != null && dict.TryGetValue(key, out value) && value != null)
            {
                return Convert.ToString(value);
            }
            return defaultValue;
        }

        /// <summary>
        /// The value under key as stored (a date stays a DateTime), or null when it is missing.
        /// </summary>
        public static object GetValueDict(Dictionary<string, object> dict, string key)
        {
            object value = null;
            if (dict != null)
            {
                dict.TryGetValue(key, out value);
            }
            return value;
        }

        /// <summary>
        /// The cnst_value of the constant named name in the table of Utils.getConstant, or
        /// defaultValue when there is no such constant.
        /// </summary>
        public static string getCostantValue(DataTable constants, string name, string defaultValue)
        {
            if (constants != null)
            {
                foreach (DataRow r in constants.Rows)
                {
                    if (Convert.ToString(r["cnst_name"]) == name && !(r["cnst_value"] is DBNull))
                    {
                        return Convert.ToString(r["cnst_value"]);
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// A new path in tempDir with the given extension (".xls").
        /// </summary>
        public static string GetTempFileName(string extension)
        {
            Directory.CreateDirectory(tempDir);
            return tempDir + Guid.NewGuid().ToString("N") + extension;
        }

        /// <summary>
        /// The name of the day in the language of Utils.lang.
        /// </summary>
        public static string getDayName(DayOfWeek day)
        {
            try
            {
                string code = CydaBex.Operations.Category.Select.SelectOperations.getLanguageCodeByID(Utils.lang);
                return new CultureInfo(code).DateTimeFormat.GetDayName(day);
            }
            catch (Exception)
            {
                return CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(day);
            }
        }

        /// <summary>
        /// On the decimal key of a numeric box, makes "." the decimal separator until the box's
        /// value changes, whatever the culture.
        /// </summary>
        public static void setDotAsNumericDecimalSeparator(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
            {
                if (savedCulture == null)
                {
                    savedCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                }
                CultureInfo ci = (CultureInfo)savedCulture.Clone();
                ci.NumberFormat.NumberDecimalSeparator = ".";
                System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            }
        }

        public static void resetNumericDecimalSeparator(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            if (savedCulture != null)
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = savedCulture;
                savedCulture = null;
            }
        }
        #endregion

        #region reports
        /// <summary>
        /// Gives each parameter that the loaded report declares its value from p as text ("" when
        /// p lacks it).
        /// </summary>
        public static void setReportParameters(Microsoft.Reporting.WinForms.ReportViewer v, Dictionary<string, object> p)
        {
            List<Microsoft.Reporting.WinForms.ReportParameter> list = new List<Microsoft.Reporting.WinForms.ReportParameter>();
            foreach (Microsoft.Reporting.WinForms.ReportParameterInfo info in v.LocalReport.GetParameters())
            {
                object value = null;
                if (p != null)
                {
                    p.TryGetValue(info.Name, out value);
                }
                list.Add(new Microsoft.Reporting.WinForms.ReportParameter(info.Name, toText(value)));
            }
            v.LocalReport.SetParameters(list);
        }

        /// <summary>
        /// The supplier's card: its columns, and the extra fields of sup_fields as name/value rows.
        /// </summary>
        public static void PrintVQPF(DataRow dr)
        {
            Dictionary<string, object> content = readContent(dr["sup_fields"]);
            Dictionary<string, object> fields = documentFields(dr, "sup_fields", content);
            openReport(3, "Scheda fornitore " + toText(dr["sup_name"]), dr["sup_id"], fields, rowTable(fields), nameValueTable(content));
        }

        public static void PrintLTD(DataRow dr)
        {
            Dictionary<string, object> fields = documentFields(dr, "docg_content", readContent(dr["docg_content"]));
            DataTable elabs = listTable(fields, "docg_elabs", "num_elab", "elab_title", "sea_code", "cust_code");
            openReport(4, "Lettera di trasmissione " + toText(GetValueDict(fields, "docg_offer_num")), dr["docg_id"], fields, elabs);
        }

        public static void PrintVDA(DataRow dr)
        {
            Dictionary<string, object> fields = documentFields(dr, "docg_content", readContent(dr["docg_content"]));
            fields.Remove("docg_elabs");
            openReport(5, "Verbale di archiviazione " + toText(GetValueDict(fields, "docg_job")), dr["docg_id"], fields);
        }

        public static void PrintVDR(DataRow dr)
        {
            Dictionary<string, object> fields = documentFields(dr, "docg_content", readContent(dr["docg_content"]));
            openReport(6, "Verbale di riunione " + toText(GetValueDict(fields, "docg_job")), dr["docg_id"], fields, nameValueTable(fields));
        }

        public static void PrintATT(DataRow dr)
        {
            Dictionary<string, object> fields = documentFields(dr, "docg_content", readContent(dr["docg_content"]));
            openReport(7, "Scheda attrezzatura " + toText(GetValueDict(fields, "docg_code")), dr["docg_id"], fields, rowTable(fields), nameValueTable(fields), nameValueTable(new Dictionary<string, object>()));
        }

        public static void PrintOFF(DataRow dr)
        {
            Dictionary<string, object> fields = documentFields(dr, "docg_content", readContent(dr["docg_content"]));
            DataTable elabs = listTable(fields, "docg_elabs", "desc", "importo");
            // The content stores the responsible's and the signer's user ids: print their names.
            foreach (string key in new[] { "docg_resp", "docg_firm" })
            {
                DataTable user = Utils.getUser(Convert.ToInt32(GetValueDict(fields, key, "0")));
                fields[key] = user != null && user.Rows.Count > 0 ? toText(user.Rows[0]["usr_name"]) + " " + toText(user.Rows[0]["usr_surname"]) : "";
            }
            openReport(8, "Offerta " + toText(GetValueDict(fields, "docg_num_offer")), dr["docg_id"], fields, elabs);
        }

        public static void PrintOA(DataRow dr)
        {
            Dictionary<string, object> fields = documentFields(dr, "docg_content", readContent(dr["docg_content"]));
            openReport(9, "Ordine di acquisto " + toText(GetValueDict(fields, "docg_num_offer")), dr["docg_id"], fields);
        }

        public static void PrintSTRUM(DataRow dr)
        {
            Dictionary<string, object> fields = documentFields(dr, "docg_content", readContent(dr["docg_content"]));
            DataTable elabs = listTable(fields, "docg_elabs", "datat", "mis1", "mis2", "mis3", "visto", "osservazioni", "datap");
            openReport(10, "Scheda strumento " + toText(GetValueDict(fields, "docg_num")), dr["docg_id"], fields, rowTable(fields), elabs, nameValueTable(fields));
        }

        /// <summary>
        /// The quality plan of the job in dr: the job's columns, and the entries of its job_content
        /// (requirements, notes, output) as name/value rows.
        /// </summary>
        public static void PrintPQC(DataRow dr)
        {
            Dictionary<string, object> details = Utils.getJobDetails(Convert.ToInt32(dr["job_id"]));
            Dictionary<string, object> content = readContent(details == null ? null : GetValueDict(details, "job_content"));
            content.Remove("job_interni");
            content.Remove("job_forn");
            Dictionary<string, object> fields = documentFields(dr, "job_content", content);
            openReport(11, "PQC - " + toText(dr["job_name"]) + "(" + toText(dr["job_code"]) + ")", dr["job_id"], fields, rowTable(fields), nameValueTable(content));
        }

        /// <summary>
        /// Opens reportViewer with the report of type (3 VQPF … 11 PQC), fields as its
        /// parameters and dataSets as DataSet1, DataSet2, ….
        /// </summary>
        private static void openReport(int type, string title, object id, Dictionary<string, object> fields, params DataTable[] dataSets)
        {
            Dictionary<string, object> rec = new Dictionary<string, object>();
            rec.Add("id", id);
            rec.Add("type", type);
            rec.Add("remote", false);
            rec.Add("title", title);
            rec.Add("Parameters", fields);
            for (int i = 0; i < dataSets.Length; i++)
            {
                rec.Add("DataSet" + (i + 1), dataSets[i]);
            }
            createContentPane("cpReportViewerPrint", title, UtilsSession.cpCont, true, true, Convert.ToString(id), rec);
        }

        /// <summary>
        /// A serialized dictionary (a docg_content, sup_fields or job_content value); empty when
        /// there is none.
        /// </summary>
        private static Dictionary<string, object> readContent(object value)
        {
            if (value == null || value is DBNull || Convert.ToString(value) == "")
            {
                return new Dictionary<string, object>();
            }
            return MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(value));
        }

        /// <summary>
        /// The fields of a document: the entries of its content, then the row's own columns, so
        /// the names and dates the list shows replace the ids the content stores.
        /// </summary>
        private static Dictionary<string, object> documentFields(DataRow dr, string contentColumn, Dictionary<string, object> content)
        {
            Dictionary<string, object> fields = new Dictionary<string, object>(content);
            foreach (DataColumn c in dr.Table.Columns)
            {
                if (c.ColumnName != contentColumn)
                {
                    fields[c.ColumnName] = dr[c];
                }
            }
            return fields;
        }

        /// <summary>
        /// The '§'-separated list of serialized entries under key as a table of the given columns,
        /// one row per entry; the key leaves fields.
        /// </summary>
        private static DataTable listTable(Dictionary<string, object> fields, string key, params string[] columns)
        {
            DataTable table = new DataTable();
            foreach (string column in columns)
            {
                table.Columns.Add(column, typeof(string));
            }
            foreach (string part in GetValueDict(fields, key, "").Split('§'))
            {
                if (part != "")
                {
                    Dictionary<string, object> item = MySerializer.Deserialize<Dictionary<string, object>>(part);
                    DataRow r = table.NewRow();
                    foreach (string column in columns)
                    {
                        r[column] = toText(GetValueDict(item, column));
                    }
                    table.Rows.Add(r);
                }
            }
            fields.Remove(key);
            return table;
        }

        /// <summary>
        /// The fields as a table of one row, for the reports that take their data as data sets.
        /// </summary>
        private static DataTable rowTable(Dictionary<string, object> fields)
        {
            DataTable table = new DataTable();
            foreach (KeyValuePair<string, object> kv in fields)
            {
                table.Columns.Add(kv.Key, typeof(string));
            }
            DataRow r = table.NewRow();
            foreach (KeyValuePair<string, object> kv in fields)
            {
                r[kv.Key] = toText(kv.Value);
            }
            table.Rows.Add(r);
            return table;
        }

        /// <summary>
        /// The fields as rows of a name and a value.
        /// </summary>
        private static DataTable nameValueTable(Dictionary<string, object> fields)
        {
            DataTable table = new DataTable();
            table.Columns.Add("name", typeof(string));
            table.Columns.Add("value", typeof(string));
            foreach (KeyValuePair<string, object> kv in fields)
            {
                table.Rows.Add(kv.Key, toText(kv.Value));
            }
            return table;
        }

        private static string toText(object value)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("d");
            }
            return Convert.ToString(value);
        }
        #endregion
    }
}
