/*
 * Loads a job's plan items into a read-only Gantt chart, saves their start and finish dates back,
 * and exports the plan to an Excel sheet with a timeline of month thirds. updateData loads the
 * lookup tables and the job's items, turns each stored id into a display name, and builds SeaTask
 * objects into GanttItemSource, which the chart is bound to. saveData and exportExcel read that
 * collection, so updateData must have run first. Adding and editing go through adminDocPLCDetForm
 * dialogs, and deleting goes through a yes/no prompt and then a reload. In the export,
 * addDaysHeader must fill columnsHeader before addDuration places each item's bar.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace melnorel
{
    public partial class adminDocPLCDett : UserControl
    {

        /// <summary>
        /// Holds the chart's items. updateData replaces it with a new collection on every reload
        /// and rebinds the chart, so saveData and exportExcel always read the latest load.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<SeaTask> GanttItemSource = new System.Collections.ObjectModel.ObservableCollection<SeaTask>();

        /// <summary>
        /// Job detail values from Utils.getJobDetails, filled by updateData. The export reads
        /// job_name for the default file name and job_code for the sheet header.
        /// </summary>
        private Dictionary<string, object> dr = new Dictionary<string, object>();
        /// <summary>
        /// Maps a month key in "MM/yy" form to its first Excel column. addDaysHeader rebuilds it on
        /// each export and addDuration reads it, so bars can only be placed after the header is
        /// written.
        /// </summary>
        private Dictionary<string, int> columnsHeader = new Dictionary<string, int>();

        /// <summary>
        /// Combined with idJob into the per-pane key that guards initialisation, so both should be
        /// set before the control loads.
        /// </summary>
        public int paneCont;
        /// <summary>
        /// Job whose plan is shown. It is used in queries, in the saved document type "PLC_" +
        /// idJob, and in the load-guard key.
        /// </summary>
        public int idJob;

        public adminDocPLCDett()
        {
            InitializeComponent();
        }

        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            // The key joins the prefix, the separator, idJob and paneCont. For idJob 12 and
            // paneCont 3 the tail is "123". initData runs only while that key is not yet marked
            // loaded, which keeps handlers from being attached twice.
            if (UtilsSession.existPaneLoaded("cpDocPLCDett" + UtilsMisc.m_separator + idJob + paneCont) == false)
            {
                this.initData();
            }
        }

        /// <summary>
        /// Sets the chart range from 1 January of the current year to six months after today. It
        /// hooks the double-click edit handler and loads the data, then marks the pane key as
        /// loaded so later Loaded events skip this.
        /// </summary>
        private void initData()
        {
            this.lblTitle.Content = "Piano Generale Commessa";
            this.Gantt.StartTime = new DateTime(DateTime.Today.Year, 1, 1);
            this.Gantt.EndTime = DateTime.Today.AddMonths(6);
            this.Gantt.Loaded += new RoutedEventHandler(Gantt_Loaded);
            this.Gantt.GanttGrid.MouseDoubleClick += new MouseButtonEventHandler(GanttGrid_MouseDoubleClick);
            // The grid is read-only, so text fields change only through the detail dialog. The
            // Gantt bars can still move dates, and saveData writes those back.
            this.Gantt.GanttGrid.ReadOnly = true;
            updateData();
            UtilsSession.setCpLoaded("cpDocPLCDett" + UtilsMisc.m_separator + idJob + paneCont, true);
        }

        /// <summary>
        /// Writes every item back, changed or not. It shows one completion message after the loop,
        /// and it does not reload the chart.
        /// </summary>
        public void saveData()
        {
            foreach (SeaTask ta in this.GanttItemSource)
            {
                DateTime start = ta.StartDate;
                // This local dr is the task's own DataRow from updateData and hides the job-detail
                // field of the same name.
                System.Data.DataRow dr = ta.Row;
                Dictionary<string, object> fields = new Dictionary<string, object>();
                // Starts from the stored content so that every other field survives. Only the two
                // date keys are overwritten with the chart's current dates.
                if ((dr["docg_content"] is DBNull) == false)
                {
                    fields = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(dr["docg_content"]));
                }
                // The dates come from the SeaTask, which reflects any bar the user dragged in the
                // chart, not from the stored content.
                fields["docg_date_start"]  = ta.StartDate;
                fields["docg_date_end"]    = ta.FinishDate;

                Dictionary<string, object> m_Dictionary = new Dictionary<string, object>();
                m_Dictionary.Add("docg_id"      , dr["docg_id"]);
                m_Dictionary.Add("docg_type"    , "PLC_" + idJob);
                // Saving under the same docg_id with the content reserialised updates the existing
                // document rather than adding one.
                m_Dictionary.Add("docg_content" , MySerializer.Serialize<Dictionary<string, object>>(fields));
                m_Dictionary.Add("trcoper_user" , Utils.user.Id);
                Utils.saveGeneralDoc(m_Dictionary);
            }

            UtilsMisc.openMessageWindow("Salvataggio completato");
        }

        private void GanttGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            // Only the first selected node is edited. With nothing selected, the double-click does
            // nothing.
            Syncfusion.Windows.Controls.Grid.GridSelectedTreeNodes vRowSelected = this.Gantt.GanttGrid.SelectedNodes;
            if (vRowSelected.Count > 0)
            {
                adminDocPLCDetForm det = new adminDocPLCDetForm();
                det.isNew = false;
                det.dr = ((SeaTask)vRowSelected[0].Item).Row;
                det.idJob = this.idJob;
                det.ShowDialog();

            }

        }

        /// <summary>
        /// Reads the id stored under field, using -1 when the key is absent, and scans dtt for a
        /// row whose field_id column matches. It returns that row's field_name text. It returns ""
        /// when the id is -1 or no row matches, so unknown ids show as blank cells. The stored
        /// value must convert to an int, or Convert.ToInt32 throws.
        /// </summary>
        private string getVal(Dictionary<string, object> fields, string field, string field_id, string field_name, System.Data.DataTable dtt) {
            if (Convert.ToInt32((UtilsMisc.GetValueDict(fields, field, "-1"))) != -1)
            {
                foreach (System.Data.DataRow r in dtt.Rows)
                {
                    if (Convert.ToInt32(r[field_id]) == Convert.ToInt32((UtilsMisc.GetValueDict(fields, field, "-1"))))
                    {
                        return Convert.ToString(r[field_name]);
                    }

                }
            }
            return "";
        }

        /// <summary>
        /// Lookup tables loaded by updateData and read only by getVal while items are built.
        /// </summary>
        System.Data.DataTable dtFasi;
        System.Data.DataTable dtAttivita;
        System.Data.DataTable dtOutput;
        System.Data.DataTable dtSuppliers;
        System.Data.DataTable dtWorkers;

        public void updateData()
        {

            // getSuppliers fills Utils.suppliers, which dtSuppliers reads a few lines below, so this call
            // must stay before that assignment.
            Utils.getSuppliers();

            dtFasi = Utils.getDocCat("FASI");
            dtAttivita = Utils.getDocCat("ATTIVITA");
            dtOutput = Utils.getDocCat("OUTPUT");
            dtSuppliers = Utils.suppliers;
            dtWorkers = Utils.getUsersWorker();

            // Reloaded here on every refresh, so the export's file name and header reflect the
            // job's current details.
            this.dr = Utils.getJobDetails(this.idJob);
            
            GanttItemSource = new System.Collections.ObjectModel.ObservableCollection<SeaTask>();

            // Each row is one plan item, and its docg_content holds serialised fields: the lookup
            // ids and the two dates.
            System.Data.DataTable dta = Utils.getPLCJob(idJob);
            foreach (System.Data.DataRow r in dta.Rows) {
                
                Dictionary<string, object> fields = new Dictionary<string, object>();
                if ((r["docg_content"] is DBNull) == false)
                {
                    fields = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(r["docg_content"]));
                }

                // Phases, activities and outputs share the doct_id/doct_name columns of their
                // catalog tables. Consultant and supplier both resolve against the supplier table,
                // and the three internal roles resolve against the worker table.
                string fase = getVal(fields, "docg_fase", "doct_id", "doct_name", dtFasi);
                string act = getVal(fields, "docg_act", "doct_id", "doct_name", dtAttivita);
                string output = getVal(fields, "docg_output", "doct_id", "doct_name", dtOutput);
                string cons = getVal(fields, "docg_cons", "sup_id", "sup_name", dtSuppliers);
                string forn = getVal(fields, "docg_forn", "sup_id", "sup_name", dtSuppliers);
                string red = getVal(fields, "docg_red", "id", "value", dtWorkers);
                string val = getVal(fields, "docg_val", "id", "value", dtWorkers);
                string ver = getVal(fields, "docg_ver", "id", "value", dtWorkers);

                // GetValueDict is called without a default here. Items whose dates convert to
                // DateTime.MinValue are later left out of the export's timeline range.
                DateTime start = Convert.ToDateTime(UtilsMisc.GetValueDict(fields, "docg_date_start"));
                DateTime end = Convert.ToDateTime(UtilsMisc.GetValueDict(fields, "docg_date_end"));

                // TaskName is left blank and its column is hidden in setColumns. Row keeps the
                // source DataRow, which saveData, removeItem and the edit dialog use for docg_id
                // and content.
                GanttItemSource.Add(new SeaTask() { TaskId = Convert.ToInt32(r["docg_id"]), TaskName = "", StartDate = start, FinishDate = end, Fase = fase ,Act = act, Output=output, Cons=cons, Forn=forn, Red=red, Val=val, Ver=ver, Row = r });
                
            }

            Gantt.ItemsSource = GanttItemSource;

            // Columns are rebuilt after the new source is bound, so the grid nodes are repopulated
            // against the current items.
            setColumns();

            // Clears the selection so a later removeItem or double-click cannot act on a node from
            // the previous load.
            this.Gantt.GanttGrid.SelectedNodes.Clear();

        }

        /// <summary>
        /// Gives a single cell thin borders on all four sides, text, boldness and Arial at size 10.
        /// </summary>
        public void addCell(int row, int column, string text, OfficeOpenXml.ExcelWorksheet worksheet, bool isBold){
            OfficeOpenXml.Style.Border border = worksheet.Cells[row, column].Style.Border;
            border.Bottom.Style = border.Top.Style = border.Left.Style = border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
            worksheet.Cells[row, column].Value = text;
            worksheet.Cells[row, column].Style.Font.Bold = isBold;
            worksheet.Cells[row, column].Style.Font.Size = 10;
            worksheet.Cells[row, column].Style.Font.Name = "Arial";
        }

        /// <summary>
        /// Borders apply to the whole range, but value and font go on the top-left cell only. That
        /// is the cell Excel shows once the range is merged.
        /// </summary>
        public void addMergedCell(int row, int column, int rowto, int columnto, string text, OfficeOpenXml.ExcelWorksheet worksheet, bool isBold)
        {
            OfficeOpenXml.Style.Border border = worksheet.Cells[row, column, rowto, columnto].Style.Border;
            border.Bottom.Style = border.Top.Style = border.Left.Style = border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
            worksheet.Cells[row, column].Value = text;
            worksheet.Cells[row, column].Style.Font.Bold = isBold;
            worksheet.Cells[row, column].Style.Font.Size = 10;
            worksheet.Cells[row, column].Style.Font.Name = "Arial";
            worksheet.Cells[row, column, rowto, columnto].Merge = true;
        }

        /// <summary>
        /// Writes the timeline header starting at (row, col). Each month gets a merged "MM/yy" cell
        /// over three columns, and below it "1d", "2d" and "3d" for the month's thirds. It fills
        /// columnsHeader and returns the last column used.
        /// </summary>
        public int addDaysHeader(OfficeOpenXml.ExcelWorksheet worksheet, int row, int col)
        {

            int retCol = col;

            // The earliest start and latest finish across all plan items set the span of the
            // timeline. The first item with stored dates seeds both values; with none, today is used.
            DateTime start = DateTime.Today;
            DateTime end = DateTime.Today;
            int i = 0;

            foreach (SeaTask ta in GanttItemSource)
            {
                if (ta.StartDate == DateTime.MinValue || ta.FinishDate == DateTime.MinValue) {
                    continue;
                }
                // i counts only items with both dates set, so the first dated item seeds the range
                // even when earlier items were skipped.
                if (i == 0) {
                    start = ta.StartDate;
                    end = ta.FinishDate;
                }
                if (ta.StartDate < start) {
                    start = ta.StartDate;
                }
                if (ta.FinishDate > end)
                {
                    end = ta.FinishDate;
                }
                i++;
            }

            // Pads the range by one month on each side and snaps it to whole months. With a start
            // of 15 March and a finish of 20 May, start becomes 1 February and end goes to 20
            // June, then 20 July, then 1 July, then 30 June.
            start = start.AddMonths(-1);
            end = end.AddMonths(1);
            start = new DateTime(start.Year, start.Month, 1);
            end = end.AddMonths(1);
            end = new DateTime(end.Year, end.Month, 1);
            end = end.AddDays(-1);

            // With start on the 1st and end on the last day of a month, this counts the days
            // between them. Listing every day makes sure each month in the range yields at least
            // one date.
            double numerodays = end.Subtract(start).TotalDays;

            List<DateTime> allDates = new List<DateTime>();
            for (int j = 0; j < numerodays; j++)
            {
                allDates.Add(start.AddDays(j));
            }

            Dictionary<string, DateTime> thisColDate = new Dictionary<string, DateTime>();
            foreach(DateTime thisDate in allDates){
                // Builds the month key as a two-digit month and two-digit year, for example "03/"
                // followed by the year's last two digits. Every day of a month maps to the same
                // key, so thisColDate ends with one entry per month, and only its keys are read
                // afterwards.
                string str = (thisDate.Month.ToString().Length == 1 ? "0" + thisDate.Month.ToString() : thisDate.Month.ToString()) + "/" + thisDate.Year.ToString().Substring(2);
                thisColDate[str] = thisDate;
            }

            columnsHeader = new Dictionary<string, int>();
            foreach (string key in thisColDate.Keys)
            {
                
                // Months take three columns each. Starting at column 10, the first month covers 10
                // to 12 and the next starts at 13. retCol ends at the last month's third column.
                columnsHeader[key] = (col);
                addMergedCell(row, col, row, col+2, key, worksheet, true);

                addCell(row+1, col, "1d", worksheet, true);
                addCell(row + 1, col+1, "2d", worksheet, true);
                addCell(row + 1, col + 2, "3d", worksheet, true);

                retCol =  col + 2;
                col += 3;
            }

            return retCol;
            
            
        }

        /// <summary>
        /// Maps a day of the month to its third: days 1 to 9 give 0, days 10 to 19 give 1, and day
        /// 20 onward gives 2. This matches the "1d", "2d" and "3d" sub-columns.
        /// </summary>
        private int getOffsetDays(int day)
        {
            if (day < 10) {
                return 0;
            }
            else if (day >= 10 && day < 20)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }

        /// <summary>
        /// Paints a red bar of whole ten-day cells. The bar starts at the start month's column plus
        /// the third holding the start day. For a start on the 12th and 35 days of duration, size
        /// is ceil(3.5) = 4: the bar starts in the second third and runs four cells, into the next
        /// month's columns.
        /// </summary>
        private void addDuration(int row, SeaTask task, OfficeOpenXml.ExcelWorksheet worksheet) {

            double diff = task.FinishDate.Subtract(task.StartDate).TotalDays;
            double size = Math.Ceiling((diff / 10));

            int thisCol = 0;

            string str = (task.StartDate.Month.ToString().Length == 1 ? "0" + task.StartDate.Month.ToString() : task.StartDate.Month.ToString()) + "/" + task.StartDate.Year.ToString().Substring(2);
            // When the start month has no header column, nothing is drawn for that item. This
            // includes items whose start date was left out of the range.
            if (columnsHeader.ContainsKey(str))
            {
                thisCol = columnsHeader[str];
                thisCol += this.getOffsetDays(task.StartDate.Day);
                // Zero or negative durations give a size of 0 or less, so no cells are painted.
                for (int j = 0; j < size; j++)
                {
                    addCell(row, thisCol + j, " ", worksheet, false);
                    System.Drawing.Color c = System.Drawing.Color.Red;
                    worksheet.Cells[row, thisCol + j].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    worksheet.Cells[row, thisCol + j].Style.Fill.BackgroundColor.SetColor(c);
                    worksheet.Cells[row, thisCol + j].AutoFitColumns();
                }
            }
        }

        /// <summary>
        /// Asks for a target file and then builds a sheet named "PLC". The title block is in rows 1
        /// to 3, column headers in rows 6 and 7, one item per row from row 8, and the timeline from
        /// column 10. After the items come a footer, a sign-off and the filling guide.
        /// </summary>
        public void exportExcel(){

            int row = 8;
            int maxColumn = 0;

            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.DefaultExt = "xlsx";
            dlg.Filter = "Excel Files (*.xlsx)|*.xlsx";
            dlg.FilterIndex = 1;

            // The default name comes from the job_name that updateData loaded into dr, so
            // updateData must have run before export.
            dlg.FileName = "PLC_" + (this.dr["job_name"] is DBNull ? "" : Convert.ToString(this.dr["job_name"])) + ".xlsx";

            // Show save file dialog box
            bool? result = dlg.ShowDialog();

            // Process save file dialog box results 
            if (result == true && result != null)
            {

                System.IO.FileInfo newFile = new System.IO.FileInfo(dlg.FileName);
                // Opening an existing file keeps its other sheets. Only a sheet already named
                // "PLC" is dropped and rebuilt, and that deletion runs only when the workbook has
                // sheets at all.
                using (OfficeOpenXml.ExcelPackage pack = new OfficeOpenXml.ExcelPackage(newFile))
                {

                    if (pack.Workbook.Worksheets.Count > 0 && pack.Workbook.Worksheets["PLC"] != null)
                    {
                        pack.Workbook.Worksheets.Delete("PLC");
                    }

                    OfficeOpenXml.ExcelWorksheet worksheet  = pack.Workbook.Worksheets.Add("PLC");

                    // Columns 2 to 9 hold the item text. The merged group cells on row 6 sit above
                    // their sub-headers on row 7.
                    addMergedCell(6, 2, 7, 2, "FASE", worksheet, true);
                    addMergedCell(6, 3, 7, 3, "ATTIVITA'", worksheet, true);
                    addMergedCell(6, 4, 6, 5, "Risorse esterne", worksheet, true);
                    addCell(7, 4, "CONS", worksheet, false);
                    addCell(7, 5, "FORN", worksheet, false);
                    addMergedCell(6, 6, 6, 8, "Responsab. interne", worksheet, true);
                    addCell(7, 6, "RED", worksheet, false);
                    addCell(7, 7, "VER", worksheet, false);
                    addCell(7, 8, "VAL", worksheet, false);
                    addMergedCell(6, 9, 7, 9, "OUTPUT", worksheet, true);

                    // Must run before the item loop, because addDuration relies on the
                    // columnsHeader this call fills.
                    maxColumn = this.addDaysHeader(worksheet, 6, 10);

                    foreach (SeaTask ta in GanttItemSource)
                    {

                        addCell(row, 2, ta.Fase, worksheet, false);
                        addCell(row, 3, ta.Act, worksheet, false);
                        addCell(row, 4, ta.Cons, worksheet, false);
                        addCell(row, 5, ta.Forn, worksheet, false);
                        addCell(row, 6, ta.Red, worksheet, false);
                        // Column order here is RED, VER, VAL, which matches the header cells
                        // written above.
                        addCell(row, 7, ta.Ver, worksheet, false);
                        addCell(row, 8, ta.Val, worksheet, false); 
                        addCell(row, 9, ta.Output, worksheet, false); 

                        this.addDuration(row, ta, worksheet);

                        row++;
                    }

                    // row now points one past the last item. The border and autofit span from row
                    // 6 to that row and out to the timeline's last column.
                    OfficeOpenXml.Style.Border border = worksheet.Cells[6, 2, row, maxColumn].Style.Border;
                    border.Bottom.Style = border.Top.Style = border.Left.Style = border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;

                    worksheet.Cells[6, 2, row, maxColumn].AutoFitColumns();

                    worksheet.Cells[row+1, 2].Value = "Data:";

                    worksheet.Cells[row + 1, 9].Value = "Approvato dal Direttore Tecnico";

                    // The guide rows are merged across the full sheet width, so their width
                    // follows the number of timeline months.
                    addMergedCell(row + 3, 2, row + 3, maxColumn, "Guida alla compilazione", worksheet, false);
                    addMergedCell(row + 4, 2, row + 4, maxColumn, "Prevedere almeno nelle attività: PQC - Piano Qualita di commessa, sviluppo, Riesame, Verifica e Validazione,  consegna intermedia, consegna finale, archiviazione", worksheet, false);
                    addMergedCell(row + 5, 2, row + 5, maxColumn, "Prevedere negli OUTPUT: Verbale di Riesame (VdR), Verbale di Validazione (VdR). Lettera di Trasmissione (LDT_EEP), Verbale di Archiviazione (VdA)", worksheet, false);

                    // Written last and directly into fixed cells. Its merges cover rows 1 to 3,
                    // which nothing else on the sheet touches.
                    this.addHeader(worksheet);

                    pack.Save();
                    UtilsMisc.openMessageWindow("Esportazione completata");
                }

            }

        }

        /// <summary>
        /// Builds the fixed title block in rows 1 to 3: a name block, the plan title, the number
        /// label with the job code beneath it, and the revision label. It then centres and enlarges
        /// those ranges, and the alignment ranges run as far as column 38.
        /// </summary>
        private void addHeader(OfficeOpenXml.ExcelWorksheet worksheet)
        {
            
            addMergedCell(1, 2, 3, 4, "DRAVIRIO", worksheet, true);
            addMergedCell(1, 5, 3, 9, "PLANNING DI COMMESSA", worksheet, true);
            addMergedCell(1, 10, 2, 14, "N°", worksheet, true);
            // job_code comes from the dr loaded by updateData. A DBNull value gives an empty cell.
            addMergedCell(3, 10, 3, 14, this.dr["job_code"] is DBNull ? "" : Convert.ToString(this.dr["job_code"]), worksheet, true);
            addMergedCell(1, 15, 3, 20, "PLC rev 00", worksheet, true);

            worksheet.Cells[1, 2, 3, 4].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
            worksheet.Cells[1, 5, 3, 9].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
            worksheet.Cells[1, 10, 2, 25].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
            worksheet.Cells[3, 10, 3, 25].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
            worksheet.Cells[1, 26, 3, 38].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

            worksheet.Cells[1, 2, 3, 4].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
            worksheet.Cells[1, 5, 3, 9].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
            worksheet.Cells[1, 10, 2, 25].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
            worksheet.Cells[3, 10, 3, 25].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
            worksheet.Cells[1, 26, 3, 38].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;

            worksheet.Cells[1, 2, 3, 4].Style.Font.Size = 13;
            worksheet.Cells[1, 5, 3, 9].Style.Font.Size = 13;
            worksheet.Cells[1, 10, 2, 25].Style.Font.Size = 13;
            worksheet.Cells[3, 10, 3, 25].Style.Font.Size = 13;
            worksheet.Cells[1, 26, 3, 38].Style.Font.Size = 13;

           
        }

        /// <summary>
        /// Opens the detail dialog in new-item mode for this job. The chart is not reloaded here
        /// afterwards.
        /// </summary>
        public void addItem()
        {
            
            adminDocPLCDetForm det = new adminDocPLCDetForm();
            det.isNew = true;
            det.idJob = this.idJob;
            det.ShowDialog();
                
        }

        public void removeItem()
        {
            Syncfusion.Windows.Controls.Grid.GridSelectedTreeNodes vRowSelected = this.Gantt.GanttGrid.SelectedNodes;
            if (vRowSelected.Count > 0)
            {
                winMsgYesNo win = new winMsgYesNo();
                // Deletion needs an explicit yes. Closing the prompt any other way leaves the item
                // in place.
                win.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                win.ShowDialog();
                if (win.m_yes == true)
                {
                    System.Data.DataRow dr = ((SeaTask)vRowSelected[0].Item).Row;
                    Dictionary<string, object> m_Dictionary = new Dictionary<string, object>();
                    m_Dictionary.Add("docg_id", dr["docg_id"]);
                    m_Dictionary.Add("trcoper_user", Utils.user.Id);
                    // The chart reloads only when the delete reports success, so a failed delete
                    // leaves the view unchanged.
                    if (Utils.deleteGeneralDocument(m_Dictionary))
                    {
                        this.updateData();
                    }
                }
            }
            else
            {
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
            }
        }

        /// <summary>
        /// Binds a tree-grid column to the SeaTask property named by field, with the given header
        /// text.
        /// </summary>
        private void addColumn(string header, string field)
        {
            Syncfusion.Windows.Controls.Grid.GridTreeColumn column = new Syncfusion.Windows.Controls.Grid.GridTreeColumn()
            {
                MappingName = field,
                HeaderText = header
            };
            this.Gantt.GanttGrid.Columns.Add(column);
        }

        private void setColumns()
        {
            // The columns are copied to a list first, because removing them while enumerating the
            // live Columns collection would change it mid-loop.
            List<Syncfusion.Windows.Controls.Grid.GridTreeColumn> colsToDel = new List<Syncfusion.Windows.Controls.Grid.GridTreeColumn>();
            foreach (Syncfusion.Windows.Controls.Grid.GridTreeColumn ct in this.Gantt.GanttGrid.Columns)
            {
                colsToDel.Add(ct);
            }
            foreach (Syncfusion.Windows.Controls.Grid.GridTreeColumn ct in colsToDel)
            {
                this.Gantt.GanttGrid.Columns.Remove(ct);
            }

            this.addColumn("Fase", "Fase");
            this.addColumn("", "TaskName");
            this.addColumn("Attività", "Act");
            this.addColumn("Consulente", "Cons");
            this.addColumn("Fornitore", "Forn");
            this.addColumn("Red.", "Red");
            this.addColumn("Ver.", "Ver");
            this.addColumn("Val.", "Val");
            this.addColumn("Output", "Output");

            // Hides the TaskName column, which updateData always fills with "". The index depends
            // on the order of the addColumn calls above.
            this.Gantt.GanttGrid.Columns[1].Width = 0;

            // Repopulates the nodes and redraws so the rebuilt columns show against the current
            // items.
            this.Gantt.GanttGrid.InternalGrid.PopulateGridNodes(true);
            this.Gantt.GanttGrid.InternalGrid.InvalidateCells();
        }

        void Gantt_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Schedule with two rows: weeks above and single days at 20 pixels each.
        /// </summary>
        public IList<Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo> GetCustomScheduleSourceWeeks()
        {
            List<Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo> rows = new List<Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo>();
            rows.Add(new Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo() { TimeUnit = Syncfusion.Windows.Controls.Gantt.TimeUnit.Weeks, CellsPerUnit = 1, HorizontalAlignment = System.Windows.HorizontalAlignment.Left });
            rows.Add(new Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo() { TimeUnit = Syncfusion.Windows.Controls.Gantt.TimeUnit.Days, CellsPerUnit = 1, PixelsPerUnit = 20 });
            return rows;
        }

        /// <summary>
        /// Schedule with months above and weeks at 30 pixels each, paired with
        /// Gantt_ScheduleCellCreatedMonth for the week labels.
        /// </summary>
        public IList<Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo> GetCustomScheduleSourceMonth()
        {
            List<Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo> rows = new List<Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo>();
            rows.Add(new Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo() { TimeUnit = Syncfusion.Windows.Controls.Gantt.TimeUnit.Months, CellsPerUnit = 1, HorizontalAlignment = System.Windows.HorizontalAlignment.Left });
            rows.Add(new Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo() { TimeUnit = Syncfusion.Windows.Controls.Gantt.TimeUnit.Weeks, CellsPerUnit = 1, PixelsPerUnit = 30 });
            return rows;
        }

        /// <summary>
        /// Labels week cells by the day of the month of the cell's date: 1 to 7 give W 1, 8 to 14 W
        /// 2, 15 to 21 W 3, and 22 onward W 4. A cell dated the 15th shows "W 3". Backgrounds
        /// alternate dark and light gray with white text.
        /// </summary>
        private void Gantt_ScheduleCellCreatedMonth(object sender, Syncfusion.Windows.Controls.Gantt.Schedule.ScheduleCellCreatedEventArgs args)
        {
            DateTime currentDate = args.CurrentCell.CellDate;
            if (args.CurrentCell.CellTimeUnit == Syncfusion.Windows.Controls.Gantt.TimeUnit.Weeks)
            {
                args.CurrentCell.Foreground = new System.Windows.Media.SolidColorBrush(Colors.White);
                if (currentDate.Day <= 7)
                {
                    args.CurrentCell.Content = "W 1";
                    args.CurrentCell.CellToolTip = "Settimana 1";
                    args.CurrentCell.Background = new System.Windows.Media.SolidColorBrush(Colors.DarkGray);
                }
                else if (currentDate.Day > 7 && currentDate.Day <= 14)
                {
                    args.CurrentCell.Content = "W 2";
                    args.CurrentCell.CellToolTip = "Settimana 2";
                    args.CurrentCell.Background = new System.Windows.Media.SolidColorBrush(Colors.LightGray);
                }
                else if (currentDate.Day > 14 && currentDate.Day <= 21)
                {
                    args.CurrentCell.Content = "W 3";
                    args.CurrentCell.CellToolTip = "Settimana 3";
                    args.CurrentCell.Background = new System.Windows.Media.SolidColorBrush(Colors.DarkGray);
                }
                else if (currentDate.Day > 21 && currentDate.Day <= 31)
                {
                    args.CurrentCell.Content = "W 4";
                    args.CurrentCell.CellToolTip = "Settimana 4";
                    args.CurrentCell.Background = new System.Windows.Media.SolidColorBrush(Colors.LightGray);
                }
            }
        }

        /// <summary>
        /// Schedule with quarters above and months at 30 pixels each, paired with
        /// Gantt_ScheduleCellCreatedQuarter.
        /// </summary>
        public IList<Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo> GetCustomScheduleSourceQuarter()
        {
            List<Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo> rows = new List<Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo>();
            rows.Add(new Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo() { TimeUnit = Syncfusion.Windows.Controls.Gantt.TimeUnit.Quarters, CellsPerUnit = 1, HorizontalAlignment = System.Windows.HorizontalAlignment.Left });
            rows.Add(new Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo() { TimeUnit = Syncfusion.Windows.Controls.Gantt.TimeUnit.Months, CellsPerUnit = 1, PixelsPerUnit = 30 });
            return rows;
        }

        /// <summary>
        /// Labels month cells with their quarter. Months 1 to 3 give Q 1, 4 to 6 Q 2, 7 to 9 Q 3,
        /// and 10 to 12 Q 4, for example May gives "Q 2". The gray backgrounds alternate.
        /// </summary>
        private void Gantt_ScheduleCellCreatedQuarter(object sender, Syncfusion.Windows.Controls.Gantt.Schedule.ScheduleCellCreatedEventArgs args)
        {
            DateTime currentDate = args.CurrentCell.CellDate;
            if (args.CurrentCell.CellTimeUnit == Syncfusion.Windows.Controls.Gantt.TimeUnit.Months)
            {
                args.CurrentCell.Foreground = new System.Windows.Media.SolidColorBrush(Colors.White);
                if (currentDate.Month <= 3)
                {
                    args.CurrentCell.Content = "Q 1";
                    args.CurrentCell.CellToolTip = "Quarter 1";
                    args.CurrentCell.Background = new System.Windows.Media.SolidColorBrush(Colors.DarkGray);
                }
                else if (currentDate.Month > 3 && currentDate.Month <= 6)
                {
                    args.CurrentCell.Content = "Q 2";
                    args.CurrentCell.CellToolTip = "Quarter 2";
                    args.CurrentCell.Background = new System.Windows.Media.SolidColorBrush(Colors.LightGray);
                }
                else if (currentDate.Month > 6 && currentDate.Month <= 9)
                {
                    args.CurrentCell.Content = "Q 3";
                    args.CurrentCell.CellToolTip = "Quarter 3";
                    args.CurrentCell.Background = new System.Windows.Media.SolidColorBrush(Colors.DarkGray);
                }
                else if (currentDate.Month > 9 && currentDate.Month <= 12)
                {
                    args.CurrentCell.Content = "Q 4";
                    args.CurrentCell.CellToolTip = "Quarter 4";
                    args.CurrentCell.Background = new System.Windows.Media.SolidColorBrush(Colors.LightGray);
                }
            }
        }

        /// <summary>
        /// Uses the same row layout as the quarter schedule. The difference comes from
        /// Gantt_ScheduleCellCreatedSingleMonth, which labels the month cells by name.
        /// </summary>
        public IList<Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo> GetCustomScheduleSourceSingleMonth()
        {
            List<Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo> rows = new List<Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo>();
            rows.Add(new Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo() { TimeUnit = Syncfusion.Windows.Controls.Gantt.TimeUnit.Quarters, CellsPerUnit = 1, HorizontalAlignment = System.Windows.HorizontalAlignment.Left });
            rows.Add(new Syncfusion.Windows.Controls.Gantt.GanttScheduleRowInfo() { TimeUnit = Syncfusion.Windows.Controls.Gantt.TimeUnit.Months, CellsPerUnit = 1, PixelsPerUnit = 30 });
            return rows;
        }

        /// <summary>
        /// Sets each month cell's text to the Italian three-letter month name for its month number.
        /// Cells of other time units keep their default content.
        /// </summary>
        private void Gantt_ScheduleCellCreatedSingleMonth(object sender, Syncfusion.Windows.Controls.Gantt.Schedule.ScheduleCellCreatedEventArgs args)
        {
            DateTime currentDate = args.CurrentCell.CellDate;
            if (args.CurrentCell.CellTimeUnit == Syncfusion.Windows.Controls.Gantt.TimeUnit.Months)
            {
                if (currentDate.Month == 1)
                {
                    args.CurrentCell.Content = "Gen";
                }
                if (currentDate.Month == 2)
                {
                    args.CurrentCell.Content = "Feb";
                }
                if (currentDate.Month == 3)
                {
                    args.CurrentCell.Content = "Mar";
                }
                if (currentDate.Month == 4)
                {
                    args.CurrentCell.Content = "Apr";
                }
                if (currentDate.Month == 5)
                {
                    args.CurrentCell.Content = "Mag";
                }
                if (currentDate.Month == 6)
                {
                    args.CurrentCell.Content = "Giu";
                }
                if (currentDate.Month == 7)
                {
                    args.CurrentCell.Content = "Lug";
                }
                if (currentDate.Month == 8)
                {
                    args.CurrentCell.Content = "Ago";
                }
                if (currentDate.Month == 9)
                {
                    args.CurrentCell.Content = "Set";
                }
                if (currentDate.Month == 10)
                {
                    args.CurrentCell.Content = "Ott";
                }
                if (currentDate.Month == 11)
                {
                    args.CurrentCell.Content = "Nov";
                }
                if (currentDate.Month == 12)
                {
                    args.CurrentCell.Content = "Dic";
                }
            }
        }

        public void printItem()
        {
            
        }

        private void usr_BorderDetails1_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            // Marks the Unloaded event as handled so it is not processed further.
            e.Handled = true;
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
