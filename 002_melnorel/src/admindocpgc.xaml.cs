/*
 * Loads open jobs into a read-only Gantt chart and can export the same list to an Excel sheet.
 * updateData groups the document rows returned by Utils.getPLCAllJob by their docg_type key and
 * looks up each job's details. It skips ended jobs and builds one SeaTask per remaining job,
 * spanning the earliest start and latest end found in its documents' serialized content. That
 * collection feeds both the chart and exportExcel, which writes a title block, four text columns,
 * a month header split into three ten-day columns per month, and a red bar for each task.
 * addDaysHeader must run before addDuration, because it fills the month-to-column map that
 * addDuration reads. The schedule-row builders and cell-created handlers define alternative
 * timeline scales and label their cells.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Media;
using System.Windows;
using System.Windows.Media;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using Syncfusion.Windows.Controls.Gantt;
using Syncfusion.Windows.Controls.Grid;
using Syncfusion.Windows.Controls.Gantt.Schedule;
using Syncfusion.Windows.Controls;
using Microsoft.Win32;
using Color = System.Windows.Media.Color;
using Border = OfficeOpenXml.Style.Border;
using System.Windows.Controls;

namespace melnorel
{
    /// <summary>
    /// Logica di interazione per adminDocPGC.xaml
    /// </summary>
    public partial class adminDocPGC : UserControl
    {
        /// <summary>
        /// Replaced by a new collection on every updateData call and bound to the chart.
        /// exportExcel reads whatever list the last updateData produced, so an export reflects the
        /// last load, not the database at export time.
        /// </summary>
        ObservableCollection<SeaTask> GanttItemSource = new ObservableCollection<SeaTask>();
        /// <summary>
        /// Maps a month key in "MM/yy" form to the sheet column where that month's three ten-day
        /// columns begin. It is rebuilt by addDaysHeader on each export and read by addDuration;
        /// before the first export it is empty.
        /// </summary>
        Dictionary<string, int> columnsHeader = new Dictionary<string, int>();

        #region Costruttore
        public adminDocPGC()
        {
            InitializeComponent();
        }
        #endregion

        #region Init data
        /// <summary>
        /// Loaded can fire each time the control re-enters the visual tree. The session flag keyed
        /// on "cpDocPGC" plus the separator keeps the data from being loaded again while the flag
        /// is set.
        /// </summary>
        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            if (!UtilsSession.existPaneLoaded("cpDocPGC" + UtilsMisc.m_separator))
                initData();
        }

        /// <summary>
        /// The flag is set only after updateData returns, so if loading throws, the next Loaded
        /// event tries again.
        /// </summary>
        private void initData()
        {
            lblTitle.Content = "Piano Generale Commesse";
            Gantt.Loaded += new RoutedEventHandler(Gantt_Loaded);
            Gantt.GanttGrid.ReadOnly = true;
            updateData();
            UtilsSession.setCpLoaded("cpDocPGC" + UtilsMisc.m_separator, true);
        }

        /// <summary>
        /// For each worker row, scans Utils.users for the same usr_id and appends that user's
        /// abbreviation, separated by commas. Workers with no matching user are left out, a worker
        /// listed twice appears twice, and an empty table gives "". The cost is workers times users
        /// comparisons.
        /// </summary>
        private string getPersons(DataTable worker)
        {            
            string workerList = "";
            foreach (DataRow rowWorker in worker.Rows)
            {
                foreach (DataRow rowUser in Utils.users.Rows)
                {
                    // Convert.ToInt32 throws on a DBNull usr_id in either table, and that
                    // exception is not caught here.
                    if (Convert.ToInt32(rowWorker["usr_id"]) == Convert.ToInt32(rowUser["usr_id"]))
                    {
                        if (workerList != "") 
                            workerList += ",";
                        workerList += Convert.ToString(rowUser["usr_abbreviation"]);
                        break;
                    }
                }                    
            }
            return workerList;
        }

        /// <summary>
        /// Returns the abbreviation of the first user whose usr_id matches, or "" when none does.
        /// </summary>
        private string getRgc(int usr_id)
        {            
            string rgc = "";
            foreach (DataRow rowUser in Utils.users.Rows)
            {
                if (usr_id == Convert.ToInt32(rowUser["usr_id"]))
                {
                    rgc = Convert.ToString(rowUser["usr_abbreviation"]);
                    break;
                }
            }
            return rgc;
        }

        /// <summary>
        /// Rebuilds the task list from scratch, rebinds it to the chart, recreates the grid columns
        /// and clears the selection.
        /// </summary>
        public void updateData()
        {            
            GanttItemSource = new ObservableCollection<SeaTask>();
            DataTable jobs = Utils.getPLCAllJob();            
            // getPersons and getRgc scan Utils.users, so Utils.getUsers is called first whenever
            // that table is still null.
            if (Utils.users == null)
                Utils.getUsers();

            // Groups document rows by docg_type, so each key yields exactly one task and its list
            // holds all the documents whose dates make up that task's span.
            Dictionary<string, List<DataRow>> jobslist = new Dictionary<string, List<DataRow>>();
            foreach (DataRow row in jobs.Rows)
            {
                string type = Convert.ToString(row["docg_type"]);
                if (jobslist.ContainsKey(type))
                    jobslist[type].Add(row);
                else
                {
                    jobslist[type] = new List<DataRow>();
                    jobslist[type].Add(row);
                }
            }
            

            foreach (string job_doc_ref in jobslist.Keys)
            {
                // The key must have at least four leading characters followed by an integer job
                // id. A shorter key throws ArgumentOutOfRangeException and a non-numeric tail
                // throws FormatException, and neither is caught inside updateData.
                int job_ref = Convert.ToInt32(job_doc_ref.Substring(4));                                
                // Jobs whose details come back null are dropped from the chart.
                Dictionary<string, object> jobDetail = Utils.getJobDetails(job_ref);
                if (jobDetail != null)
                {
                    // A null job_ended counts as not ended, so such jobs are shown.
                    bool job_ended = jobDetail["job_ended"] is System.DBNull ? false : Convert.ToBoolean(jobDetail["job_ended"]);
                    if (!job_ended)
                    {                        
                        DataTable worker = (DataTable)jobDetail["worker"];
                        string job_code = jobDetail["job_code"] is System.DBNull ? "" : Convert.ToString(jobDetail["job_code"]);
                        // Keeps only the text before the first hyphen: "123-AB" becomes "123".
                        // With no hyphen, IndexOf gives -1 and Substring throws; the catch then
                        // leaves the whole code, including an empty one, unchanged.
                        try
                        {
                            job_code = Convert.ToString(job_code.Substring(0, job_code.IndexOf("-")));
                        }
                        catch (ArgumentOutOfRangeException) { }
                        string job_name = jobDetail["job_name"] is System.DBNull ? "" : Convert.ToString(jobDetail["job_name"]);

                        DateTime? date_start = null;
                        DateTime? date_end = null;
                        // Nothing in this method assigns cons after this line, so every task's
                        // Cons is empty.
                        string cons = "";
                        string persons = getPersons(worker);
                        // A null value in job_user_reference leaves the order manager empty.
                        string rgc = jobDetail["job_user_reference"] is System.DBNull ? "" : getRgc(Convert.ToInt32(jobDetail["job_user_reference"]));

                        // Every list in jobslist holds at least one row, so date_start and
                        // date_end always have values when the loop ends.
                        foreach (DataRow rowDoc in jobslist[job_doc_ref])
                        {
                            Dictionary<string, object> docgContent = new Dictionary<string, object>();
                            // A null docg_content leaves an empty dictionary; the dates are then
                            // whatever GetValueDict and Convert.ToDateTime make of a missing key.
                            if (!(rowDoc["docg_content"] is System.DBNull))
                                docgContent = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(rowDoc["docg_content"]));

                            DateTime date_start_doc = Convert.ToDateTime(UtilsMisc.GetValueDict(docgContent, "docg_date_start"));
                            DateTime date_end_doc = Convert.ToDateTime(UtilsMisc.GetValueDict(docgContent, "docg_date_end"));

                            // The first document seeds both bounds, so the comparisons below only
                            // ever widen the span.
                            if (!date_start.HasValue)
                                date_start = date_start_doc;
                            if (!date_end.HasValue)
                                date_end = date_end_doc;

                            // Start is the earliest and end the latest across documents, taken
                            // independently. Documents ending in March and starting in May still
                            // give one continuous span.
                            if (date_start_doc < date_start)
                                date_start = date_start_doc;
                            if (date_end_doc > date_end)
                                date_end = date_end_doc;
                        }

                        // TaskId is the job number parsed from the group key, and TaskName stays
                        // empty because setColumns hides its column.
                        GanttItemSource.Add(new SeaTask()
                        {
                            TaskId = job_ref,
                            TaskName = "",                            
                            StartDate = Convert.ToDateTime(date_start),
                            FinishDate = Convert.ToDateTime(date_end),
                            Fase = job_code,
                            Act = job_name,
                            Cons = cons,
                            Forn = persons,
                            Red = rgc
                        });
                    }
                }
            }

            Gantt.ItemsSource = GanttItemSource;
            // setColumns runs after the new source is bound, and rebuilds the grid nodes against
            // it.
            setColumns();
            Gantt.GanttGrid.SelectedNodes.Clear();
        }

        #region export_excel
        /// <summary>
        /// Writes one cell with thin borders on all four sides, 10-point Arial, and optional bold.
        /// Any earlier value or style on that cell is overwritten.
        /// </summary>
        public void addCell(int row, int column, string text, ExcelWorksheet worksheet, bool isBold)
        {
            Border border = worksheet.Cells[row, column].Style.Border;
            border.Bottom.Style = border.Top.Style = border.Left.Style = border.Right.Style = ExcelBorderStyle.Thin;
            worksheet.Cells[row, column].Value = text;            
            worksheet.Cells[row, column].Style.Font.Bold = isBold;
            worksheet.Cells[row, column].Style.Font.Size = 10;
            worksheet.Cells[row, column].Style.Font.Name = "Arial";
        }


        /// <summary>
        /// Borders are set on the whole range, but the text and font go only to the top-left cell
        /// before the range is merged. The merge must cover cells that are not already part of
        /// another merge.
        /// </summary>
        public void addMergedCell(int row, int column, int rowto, int columnto, string text, ExcelWorksheet worksheet, bool isBold)
        {           
            Border border = worksheet.Cells[row, column, rowto, columnto].Style.Border;
            border.Bottom.Style = border.Top.Style = border.Left.Style = border.Right.Style = ExcelBorderStyle.Thin;                        
            worksheet.Cells[row, column].Value = text;
            worksheet.Cells[row, column].Style.Font.Bold = isBold;
            worksheet.Cells[row, column].Style.Font.Size = 10;
            worksheet.Cells[row, column].Style.Font.Name = "Arial";
            worksheet.Cells[row, column, rowto, columnto].Merge = true;
        }

        /// <summary>
        /// Spans the months from one month before the earliest task start to one month after the
        /// latest task finish. It writes a merged month label over three columns, with the labels
        /// 1d, 2d and 3d beneath it. It returns the last column it wrote.
        /// </summary>
        public int addDaysHeader(ExcelWorksheet worksheet, int row, int col)
        {
            int lastCol = col;

            DateTime minDate = DateTime.Today;
            DateTime maxDate = DateTime.Today;
            // Counts tasks that have both dates set, so the first valid task seeds the bounds even
            // if earlier ones were skipped for holding DateTime.MinValue.
            int i = 0;
            // The first task with stored dates seeds both bounds. With none, both stay at today's
            // date.
            foreach (SeaTask task in GanttItemSource)
            {
                if (task.StartDate == DateTime.MinValue || task.FinishDate == DateTime.MinValue)
                    continue;
                if (i == 0)
                {
                    minDate = task.StartDate;
                    maxDate = task.FinishDate;
                }

                if (task.StartDate < minDate)
                    minDate = task.StartDate;

                if (task.FinishDate > maxDate)
                    maxDate = task.FinishDate;
                i++;
            }            

            // This widens the range by one month at each end. minDate is then moved to the first
            // of its month. maxDate goes forward one more month, back to the first of that month,
            // then back one day, ending on the last day of the padded month. Example: an earliest
            // start in March and a latest finish in June give 1 February to 31 July.
            minDate = minDate.AddMonths(-1);
            maxDate = maxDate.AddMonths(1);

            minDate = new DateTime(minDate.Year, minDate.Month, 1);
            maxDate = maxDate.AddMonths(1);
            maxDate = new DateTime(maxDate.Year, maxDate.Month, 1);
            maxDate = maxDate.AddDays(-1);
            double days = maxDate.Subtract(minDate).TotalDays;
            List<DateTime> listDays = new List<DateTime>();
            // The loop stops before the last day, but since all earlier days of that month are
            // listed, the final month still gets its columns.
            for (int j = 0; j < days; j++)
            {
                listDays.Add(minDate.AddDays(j));
            }

            // Only the keys matter here. Each day overwrites its month's entry, so there is one
            // key per distinct month and year.
            Dictionary<string, DateTime> headers = new Dictionary<string, DateTime>();
            foreach (DateTime day in listDays)
            {
                // Builds "MM/yy" by zero-padding the month and taking the year from its third
                // character on. Example: a day in March of a four-digit year ending 24 gives
                // "03/24". addDuration builds the same key, so both must stay in step.
                string keyheader = (day.Month.ToString().Length != 1 ? day.Month.ToString() : "0" + day.Month.ToString()) + "/" + day.Year.ToString().Substring(2);
                headers[keyheader] = day;
            }

            columnsHeader = new Dictionary<string, int>();
            foreach (string header in headers.Keys)
            {
                // Starting at column 6, the first month takes columns 6 to 8, the second 9 to 11,
                // and so on.
                columnsHeader[header] = col;
                addMergedCell(row, col, row, col + 2, header, worksheet, true);
                addCell(row + 1, col, "1d", worksheet, true);
                addCell(row + 1, col + 1, "2d", worksheet, true);
                addCell(row + 1, col + 2, "3d", worksheet, true);
                lastCol = col + 2;
                col = col + 3;
            }
            return lastCol;
        }

        /// <summary>
        /// Splits a month into thirds: days 1 to 10 give 0, days 11 to 20 give 1, and day 21 onward
        /// gives 2, so days 29 to 31 also land in the third column.
        /// </summary>
        private int getOffsetDays(int numDay)
        {
            if (numDay <= 10) return 0;
            if (numDay > 10 && numDay <= 20) return 1;
            return 2;
        }

        /// <summary>
        /// Paints one red cell for every started ten days of the task, beginning at the start
        /// month's column plus the third of the month the start day falls in. Example: start on day
        /// 15, span 25 days: ceil(2.5) = 3 cells, from the month's column plus 1.
        /// </summary>
        private void addDuration(int row, SeaTask task, ExcelWorksheet worksheet)
        {
            double days = task.FinishDate.Subtract(task.StartDate).TotalDays;
            // A task whose start equals its finish spans 0 days and paints no cells. Columns count
            // ten-day steps regardless of month length, so long bars can drift against the month
            // headers.
            double numCol = Math.Ceiling(days / 10.0);
            int firstCol = 0;
            string keyheader = (task.StartDate.Month.ToString().Length != 1 ? task.StartDate.Month.ToString() : "0" + task.StartDate.Month.ToString()) + "/" + task.StartDate.Year.ToString().Substring(2);
            // A start month with no header column leaves the row without a bar; columnsHeader must
            // already have been filled by addDaysHeader.
            if (columnsHeader.ContainsKey(keyheader))
            {
                firstCol = columnsHeader[keyheader];
                firstCol = firstCol + getOffsetDays(task.StartDate.Day);
                for (int i = 0; i < numCol; i++)
                {
                    addCell(row, firstCol + i, " ", worksheet, false);
                    System.Drawing.Color color = System.Drawing.Color.Red;
                    worksheet.Cells[row, firstCol + i].Style.Fill.PatternType = ExcelFillStyle.Solid;
                    worksheet.Cells[row, firstCol + i].Style.Fill.BackgroundColor.SetColor(color);
                    worksheet.Cells[row, firstCol + i].AutoFitColumns();
                }
            }                    
        }

        /// <summary>
        /// Asks for a file path and writes the sheet named "PGC". Rows 1 to 3 hold the title block,
        /// rows 6 and 7 hold the column headers, and one row per task follows from row 8.
        /// Cancelling the dialog writes nothing.
        /// </summary>
        public void exportExcel()
        {
            int i = 8;
            int lastCol = 0;

            // Create the SaveFileDialog object and configure it
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = "xlsx";
            saveFileDialog.Filter = "Excel Files (*.xlsx)|*.xlsx";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.FileName = "PGC.xlsx";

            // Launch the SaveFileDialog by calling its ShowDialog method                        
            bool? result = saveFileDialog.ShowDialog();
            // Get the selected file name
            if (result == true && result.HasValue)
            {
                // Save document
                FileInfo outputFile = new FileInfo(saveFileDialog.FileName);                
                // ExcelPackage on a FileInfo opens the file if it exists, or starts a new workbook
                // saved to that path.
                using (ExcelPackage excelPackage = new ExcelPackage(outputFile))
                {
                    // Opening an existing file keeps its other sheets, and only the "PGC" sheet is
                    // rebuilt. Delete is called only when the workbook already has a PGC sheet.
                    if (excelPackage.Workbook.Worksheets.Count > 0 && excelPackage.Workbook.Worksheets["PGC"] != null)
                        excelPackage.Workbook.Worksheets.Delete("PGC");

                    // Columns 2 to 5 hold the text fields, each merged over header rows 6 and 7,
                    // and the month grid starts at column 6.
                    ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets.Add("PGC");                    
                    addMergedCell(6, 2, 7, 2, "Num. Commessa", worksheet, true);
                    addMergedCell(6, 3, 7, 3, "Descrizione", worksheet, true);
                    addMergedCell(6, 4, 7, 4, "Persone coinvolte", worksheet, true);
                    addMergedCell(6, 5, 7, 5, "RGC", worksheet, true);
                    // Must run before the task loop: it rebuilds columnsHeader, which addDuration
                    // reads for every task.
                    lastCol = addDaysHeader(worksheet, 6, 6);

                    foreach (SeaTask task in GanttItemSource)
                    {
                        addCell(i, 2, task.Fase, worksheet, false);
                        addCell(i, 3, task.Act, worksheet, false);
                        addCell(i, 4, task.Forn, worksheet, false);
                        addCell(i, 5, task.Red, worksheet, false);
                        addDuration(i, task, worksheet);
                        i++;
                    }

                    // After the loop, i is one row past the last task, so the bordered and
                    // autofitted range includes one blank row. The footer goes in the row after
                    // that.
                    Border border = worksheet.Cells[6, 2, i, lastCol].Style.Border;
                    border.Bottom.Style = border.Top.Style = border.Left.Style = border.Right.Style = ExcelBorderStyle.Thin;
                    worksheet.Cells[6, 2, i, lastCol].AutoFitColumns();
                    worksheet.Cells[i + 1, 2].Value = "Data:";
                    worksheet.Cells[i + 1, 5].Value = "Approvato dal Direttore Tecnico";
                    // The title block is added after the body autofit, so its merged cells do not
                    // take part in sizing the columns.
                    addHeader(worksheet);
                    excelPackage.Save();
                    UtilsMisc.openMessageWindow("Esportazione completata");
                }
            }
        }

        /// <summary>
        /// Builds three merged title blocks over rows 1 to 3, covering columns 2 to 4, 5 to 11 and
        /// 12 to 16. It centres them and raises their font to 13, overriding the 10-point size
        /// addMergedCell set.
        /// </summary>
        private void addHeader(ExcelWorksheet worksheet)
        {
            addMergedCell(1, 2, 3, 4, "ALFA SERVIZI", worksheet, true);
            addMergedCell(1, 5, 3, 11, "PROGRAMMA GENERALE COMMESSE APERTE", worksheet, true);
            addMergedCell(1, 12, 3, 16, "PGC rev 00", worksheet, true);
            worksheet.Cells[1, 2, 3, 4].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[1, 5, 3, 11].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[1, 12, 3, 16].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[1, 2, 3, 4].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
            worksheet.Cells[1, 5, 3, 11].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
            worksheet.Cells[1, 12, 3, 16].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
            worksheet.Cells[1, 2, 3, 4].Style.Font.Size = 13;
            worksheet.Cells[1, 5, 3, 11].Style.Font.Size = 13;
            worksheet.Cells[1, 12, 3, 16].Style.Font.Size = 13;
        }
        #endregion

        #endregion

        #region Gestione tabelle e colonne

        private void addColumn(string header, string field)
        {
            GridTreeColumn column = new GridTreeColumn()
            {
                MappingName = field,
                HeaderText = header
            };
            Gantt.GanttGrid.Columns.Add(column);
        }

        /// <summary>
        /// Columns are copied to a list before removal, because removing items from a collection
        /// while a foreach walks it throws InvalidOperationException.
        /// </summary>
        private void setColumns()
        {            
            var cols = new List<GridTreeColumn>();
            foreach (GridTreeColumn col in Gantt.GanttGrid.Columns)
                cols.Add(col);
            foreach (GridTreeColumn col in cols)
                Gantt.GanttGrid.Columns.Remove(col);
            // Each MappingName must match a SeaTask property name for the column to show data.
            addColumn("Numero commessa", "Fase");
            addColumn("", "TaskName");
            addColumn("Descrizione", "Act");
            addColumn("Persone coinvolte", "Forn");
            addColumn("RGC", "Red");
            // Index 1 is the TaskName column just added. A zero width hides it while keeping it in
            // the grid.
            Gantt.GanttGrid.Columns[1].Width = 0;
            // Rebuilds the tree nodes and redraws the cells, so the new columns show the currently
            // bound items.
            Gantt.GanttGrid.InternalGrid.PopulateGridNodes(true);
            Gantt.GanttGrid.InternalGrid.InvalidateCells();
        }
        #endregion

        #region Gestione gantt

        private void Gantt_Loaded(object sender, RoutedEventArgs e)
        {            
        }

        /// <summary>
        /// Builds a two-level timeline: a month row on top and a week row below, with each week 30
        /// pixels wide.
        /// </summary>
        public IList<GanttScheduleRowInfo> GetCustomScheduleSourceMonth()
        {
            var objRowInfo = new List<GanttScheduleRowInfo>();

            // first level row - set to Month
            objRowInfo.Add(new GanttScheduleRowInfo
            {
                TimeUnit = TimeUnit.Months,
                CellsPerUnit = 1d,
                HorizontalAlignment = HorizontalAlignment.Left,
            });

            // second level row - set to Week
            objRowInfo.Add(new GanttScheduleRowInfo
            {
                TimeUnit = TimeUnit.Weeks,
                CellsPerUnit = 1,
                PixelsPerUnit = 30d
            });

            return objRowInfo;
        }

        /// <summary>
        /// Only week cells are relabelled. The label comes from the day of the month the cell
        /// starts on: days 1 to 7 give W 1, up to day 14 give W 2, up to day 21 give W 3, and 22 to
        /// 31 give W 4. The backgrounds alternate dark and light grey, with white text.
        /// </summary>
        private void Gantt_ScheduleCellCreatedMonth(object sender, ScheduleCellCreatedEventArgs args)
        {
            DateTime cellDate = args.CurrentCell.CellDate;
            if (args.CurrentCell.CellTimeUnit == TimeUnit.Weeks)
            {
                args.CurrentCell.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                if (cellDate.Day <= 7)
                {
                    args.CurrentCell.Content = "W 1";
                    args.CurrentCell.CellToolTip = "Settimana 1";
                    args.CurrentCell.Background = new SolidColorBrush(System.Windows.Media.Colors.DarkGray);
                }
                else if (cellDate.Day > 7 && cellDate.Day <= 14)
                {
                    args.CurrentCell.Content = "W 2";
                    args.CurrentCell.CellToolTip = "Settimana 2";
                    args.CurrentCell.Background = new SolidColorBrush(System.Windows.Media.Colors.LightGray);
                }
                else if (cellDate.Day > 14 && cellDate.Day <= 21)
                {
                    args.CurrentCell.Content = "W 3";
                    args.CurrentCell.CellToolTip = "Settimana 3";
                    args.CurrentCell.Background = new SolidColorBrush(System.Windows.Media.Colors.DarkGray);
                }
                else if (cellDate.Day > 21 && cellDate.Day <= 31)
                {
                    args.CurrentCell.Content = "W 4";
                    args.CurrentCell.CellToolTip = "Settimana 4";
                    args.CurrentCell.Background = new SolidColorBrush(System.Windows.Media.Colors.LightGray);
                }
            }
        }


        /// <summary>
        /// Builds a year row over a month row, with each month 30 pixels wide. The matching cell
        /// handler relabels the months as quarters.
        /// </summary>
        public IList<GanttScheduleRowInfo> GetCustomScheduleSourceQuarter()
        {
            var objRowInfo = new List<GanttScheduleRowInfo>();

            // first level row - set to Year
            objRowInfo.Add(new GanttScheduleRowInfo
            {
                TimeUnit = TimeUnit.Years,
                CellsPerUnit = 1d,
                HorizontalAlignment = HorizontalAlignment.Left,
            });

            // second level row - set to Month
            objRowInfo.Add(new GanttScheduleRowInfo
            {
                TimeUnit = TimeUnit.Months,
                CellsPerUnit = 1,
                PixelsPerUnit = 30d
            });

            return objRowInfo;
        }

        /// <summary>
        /// Each month cell is labelled with its quarter, so three neighbouring cells read Q 1 and
        /// so on. The quarters alternate dark and light grey.
        /// </summary>
        private void Gantt_ScheduleCellCreatedQuarter(object sender, ScheduleCellCreatedEventArgs args)
        {
            DateTime cellDate = args.CurrentCell.CellDate;
            if (args.CurrentCell.CellTimeUnit == TimeUnit.Months)
            {
                args.CurrentCell.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                if (cellDate.Month <= 3)
                {
                    args.CurrentCell.Content = "Q 1";
                    args.CurrentCell.CellToolTip = "Quarter 1";
                    args.CurrentCell.Background = new SolidColorBrush(System.Windows.Media.Colors.DarkGray);
                }
                else if (cellDate.Month > 3 && cellDate.Month <= 6)
                {
                    args.CurrentCell.Content = "Q 2";
                    args.CurrentCell.CellToolTip = "Quarter 2";
                    args.CurrentCell.Background = new SolidColorBrush(System.Windows.Media.Colors.LightGray);
                }
                else if (cellDate.Month > 6 && cellDate.Month <= 9)
                {
                    args.CurrentCell.Content = "Q 3";
                    args.CurrentCell.CellToolTip = "Quarter 3";
                    args.CurrentCell.Background = new SolidColorBrush(System.Windows.Media.Colors.DarkGray);
                }
                else if (cellDate.Month > 9 && cellDate.Month <= 12)
                {
                    args.CurrentCell.Content = "Q 4";
                    args.CurrentCell.CellToolTip = "Quarter 4";
                    args.CurrentCell.Background = new SolidColorBrush(System.Windows.Media.Colors.LightGray);
                }
            }
        }

        /// <summary>
        /// Same layout as the quarter source, but with 60-pixel months, wide enough for the full
        /// month names set by the matching handler.
        /// </summary>
        public IList<GanttScheduleRowInfo> GetCustomScheduleSourceSingleMonth()
        {
            var objRowInfo = new List<GanttScheduleRowInfo>();

            // first level row - set to Year
            objRowInfo.Add(new GanttScheduleRowInfo
            {
                TimeUnit = TimeUnit.Years,
                CellsPerUnit = 1d,
                HorizontalAlignment = HorizontalAlignment.Left,
            });

            // second level row - set to Month
            objRowInfo.Add(new GanttScheduleRowInfo
            {
                TimeUnit = TimeUnit.Months,
                CellsPerUnit = 1,
                PixelsPerUnit = 60d
            });

            return objRowInfo;
        }

        /// <summary>
        /// Replaces each month cell's content with the Italian month name for its month number;
        /// cells of other time units keep their default content.
        /// </summary>
        private void Gantt_ScheduleCellCreatedSingleMonth(object sender, ScheduleCellCreatedEventArgs args)
        {
            DateTime cellDate = args.CurrentCell.CellDate;
            if (args.CurrentCell.CellTimeUnit == TimeUnit.Months)
            {
                if (cellDate.Month == 1)
                    args.CurrentCell.Content = "Gennaio";
                if (cellDate.Month == 2)
                    args.CurrentCell.Content = "Febbraio";
                if (cellDate.Month == 3)
                    args.CurrentCell.Content = "Marzo";
                if (cellDate.Month == 4)
                    args.CurrentCell.Content = "Aprile";
                if (cellDate.Month == 5)
                    args.CurrentCell.Content = "Maggio";
                if (cellDate.Month == 6)
                    args.CurrentCell.Content = "Giugno";
                if (cellDate.Month == 7)
                    args.CurrentCell.Content = "Luglio";
                if (cellDate.Month == 8)
                    args.CurrentCell.Content = "Agosto";
                if (cellDate.Month == 9)
                    args.CurrentCell.Content = "Settembre";
                if (cellDate.Month == 10)
                    args.CurrentCell.Content = "Ottobre";
                if (cellDate.Month == 11)
                    args.CurrentCell.Content = "Novembre";
                if (cellDate.Month == 12)
                    args.CurrentCell.Content = "Dicembre";
            }
        }

        #endregion
        #region Stampa report
        public void printItem()
        {

        }
        #endregion

        private void usr_BorderDetails1_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            
            // Marking the routed Unloaded event handled stops ancestor handlers registered without
            // handledEventsToo from running for it.
            e.Handled = true;
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {

        }

    }
}
