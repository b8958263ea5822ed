/*
 * Lists jobs in a grid for administration and turns the selected rows into a spreadsheet of
 * commercial and management indicators. On first load, initData fetches the jobs and configures
 * the grid once per session pane. Double-click, add and delete open detail or confirmation
 * dialogs, and deleting reloads the grid through updateData. openGestione fetches dashboard data
 * for each selected job and gives each job one worksheet column starting at B. It then stacks
 * per-partner blocks whose Excel formulas refer to each other by computed row numbers; setValue,
 * applyFormula, addTotal, addHorizontalTotal and GetColumnName do the cell writes and address
 * arithmetic.
 */
using Infragistics.Windows.DataPresenter;
using CydaBex.Struct.JobsMgr;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace melnorel
{
    public partial class adminAnagJob : UserControl
    {
        /// <summary>
        /// Job table from Utils.getJob, bound to the grid through its DefaultView, replaced by
        /// every updateData call and passed to the detail window on add and edit.
        /// </summary>
        DataTable dtjobs;

        public adminAnagJob()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The session flag keyed by "cpAnJob" plus the separator is set at the end of initData, so
        /// a later Loaded event on the same pane skips setup; without it the double-click handler
        /// would be attached again and editItem would run more than once per double-click.
        /// </summary>
        private void admin_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!UtilsSession.existPaneLoaded("cpAnJob" + UtilsMisc.m_separator))
            {
               
                    initData();
            }   
        }

        /// <summary>
        /// Data is bound before setFields hides and relabels columns, and the pane is marked as
        /// loaded only after the whole setup has run.
        /// </summary>
        private void initData()
        {
            //Titolo maschera
            lblTitle.Content = "Gestione commesse";
            //Popola summary
            updateData();
            //Aggiunge evento mouse double click sulle righe della griglia
            dgrData.MouseDoubleClick += dgrData_MouseDoubleClick;
            //set fields
            setFields();

            //aggiunge il pannello tra i controlli gia'inizializzati
            UtilsSession.setCpLoaded("cpAnJob" + UtilsMisc.m_separator, true);
        }

        /// <summary>
        /// Double-clicking a row opens it in the edit dialog; editItem does nothing when no row is
        /// selected.
        /// </summary>
        void dgrData_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            editItem();
        }


        /// <summary>
        /// Writes a plain value and styles the cell: left-aligned with a two-decimal number format
        /// by default, right-aligned when isNumber is true, format replacing the number format, and
        /// color, an HTML hex string such as "#92D050", setting the fill. Row and column are
        /// zero-based, unlike the 1-based addresses inside formula text; a null color leaves the
        /// fill untouched.
        /// </summary>
        public void setValue(int row, int column, object val, Infragistics.Excel.Worksheet sheet, Boolean isNumber, String color, String format = null)
        {
            sheet.Rows[row].Cells[column].Value = val;
            sheet.Rows[row].Cells[column].CellFormat.Alignment = Infragistics.Excel.HorizontalCellAlignment.Left;
            sheet.Rows[row].Cells[column].CellFormat.FormatString = "#,##0.00";
            if (isNumber)
            {
                sheet.Rows[row].Cells[column].CellFormat.Alignment = Infragistics.Excel.HorizontalCellAlignment.Right;

            }
            if (format != null)
            {
                sheet.Rows[row].Cells[column].CellFormat.FormatString = format;
            }
            if (color != null)
            {
                sheet.Rows[row].Cells[column].CellFormat.FillPatternForegroundColor = System.Drawing.ColorTranslator.FromHtml(color);
            }
        }

        /// <summary>
        /// Same styling as setValue, but val is formula text such as "=B7/D7". References are by
        /// cell address, so the cells they point to may be filled later, which openGestione relies
        /// on for the percentage block that points at hours rows written further down.
        /// </summary>
        public void applyFormula(int row, int column, String val, Infragistics.Excel.Worksheet sheet, Boolean isNumber, String color, String format = null)
        {
            sheet.Rows[row].Cells[column].ApplyFormula(val);
            sheet.Rows[row].Cells[column].CellFormat.Alignment = Infragistics.Excel.HorizontalCellAlignment.Left;
            sheet.Rows[row].Cells[column].CellFormat.FormatString = "#,##0.00";
            if (isNumber)
            {
                sheet.Rows[row].Cells[column].CellFormat.Alignment = Infragistics.Excel.HorizontalCellAlignment.Right;

            }
            if (format != null)
            {
                sheet.Rows[row].Cells[column].CellFormat.FormatString = format;
            }
            if (color != null)
            {
                sheet.Rows[row].Cells[column].CellFormat.FillPatternForegroundColor = System.Drawing.ColorTranslator.FromHtml(color);
            }
        }

        /// <summary>
        /// Puts the sum of a row's job columns into the total column at index N+1, where N is the
        /// number of selected records, just right of the last job column. The +1 on rowNum turns
        /// the zero-based row into the 1-based Excel row of the formula. Example with 3 selected
        /// jobs and rowNum 4: cell E5 gets =Sum(B5:D5).
        /// </summary>
        public void addHorizontalTotal(int rowNum, Infragistics.Excel.Worksheet sheet, String color, String format = null)
        {
            applyFormula(rowNum, dgrData.SelectedItems.Records.Count + 1, "=Sum(" + GetColumnName(1) + (rowNum + 1) + ":" + GetColumnName(dgrData.SelectedItems.Records.Count) + (rowNum + 1) + ")", sheet, true, null);
            // applyFormula gets no color or format here, leaving the default two-decimal format,
            // which the optional arguments then override.
            if (format != null)
            {
                sheet.Rows[rowNum].Cells[dgrData.SelectedItems.Records.Count + 1].CellFormat.FormatString = format;
            }
            if (color != null)
            {
                sheet.Rows[rowNum].Cells[dgrData.SelectedItems.Records.Count + 1].CellFormat.FillPatternForegroundColor = System.Drawing.ColorTranslator.FromHtml(color);
            }
            sheet.Columns[dgrData.SelectedItems.Records.Count + 1].Width = 8000;
        }

        /// <summary>
        /// Writes a bold "Totale" label at row rowSociStart and, in each job column, sums the
        /// totSoci rows directly above it. In Excel numbering those rows run from rowSociStart -
        /// totSoci + 1 to rowSociStart, which are zero-based rows rowSociStart - totSoci to
        /// rowSociStart - 1. Example with rowSociStart 15 and totSoci 3: column B gets
        /// =Sum(B13:B15), covering zero-based rows 12 to 14.
        /// </summary>
        public void addTotal(int rowSociStart, Infragistics.Excel.Worksheet sheet, int totSoci, String format = null)
        {
            int si = 1;
            setValue(rowSociStart, 0, "Totale", sheet, false, null);
            sheet.Rows[rowSociStart].Cells[0].CellFormat.Font.Bold = Infragistics.Excel.ExcelDefaultableBoolean.True;

            foreach (DataRecord rec in dgrData.SelectedItems.Records)
            {
                String colum = GetColumnName(si);
                String col = colum + (rowSociStart - totSoci + 1);
                String coltot = colum + rowSociStart;
                applyFormula(rowSociStart, si, "=Sum(" + col + ":" + coltot + ")", sheet, true, null);
                sheet.Rows[rowSociStart].Cells[si].CellFormat.Font.Bold = Infragistics.Excel.ExcelDefaultableBoolean.True;
                if (format != null)
                {
                    sheet.Rows[rowSociStart].Cells[si].CellFormat.FormatString = format;
                }
                si++;

            }
        }

        /// <summary>
        /// With N selected jobs and S distinct partners, job j uses column j, column N+1 holds row
        /// totals and N+2, N+3 hold ratios. Rows 0 to 11 hold per-job figures. Then come shares
        /// (rows 12 to 11+S, total 12+S), amounts (13+S to 12+2S, total 13+2S), hour percentages
        /// (15+2S to 14+3S, total 15+3S), residual amounts (17+3S to 16+4S, sum row 17+4S) and
        /// hours (18+4S to 17+5S, total 18+5S). Formulas address rows by arithmetic on sriga, so
        /// resizing a block means changing every offset that refers to it.
        /// </summary>
        public void openGestione()
        {
            // With no selected rows nothing is built or opened.
            if (dgrData.SelectedItems.Records.Count > 0)
            {
                string path = UtilsMisc.GetTempFileName(".xls");
                Infragistics.Excel.Workbook book = new Infragistics.Excel.Workbook();
                Infragistics.Excel.Worksheet sheet1 = book.Worksheets.Add("Sheet1");
                // Column A carries the row labels; freezing it and the first three rows keeps
                // labels, job names and codes visible while scrolling.
                sheet1.Columns[0].Width = 9000;
                sheet1.DisplayOptions.PanesAreFrozen = true;
                sheet1.DisplayOptions.FrozenPaneSettings.FrozenColumns = 1;
                sheet1.DisplayOptions.FrozenPaneSettings.FrozenRows = 3;
                setValue(0, 0, "INDICATORE COMMERCIALE E DI GESTIONE", sheet1, false, null);
                setValue(1, 0, "Descrizione", sheet1, false, null);
                setValue(2, 0, "COMMESSA", sheet1, false, null);
                setValue(3, 0, "FATTURA", sheet1, false, null);
                setValue(4, 0, "IMPORTO", sheet1, false, null);
                setValue(5, 0, "INDICARICHI ESTERNI", sheet1, false, null);
                setValue(6, 0, "IMPORTO-INCARICHI ESTERNI", sheet1, false, null);
                setValue(8, 0, "RESIDUO DI GESTIONE", sheet1, false, null);
                setValue(9, 0, "Commesse in perdita", sheet1, false, null);
                setValue(10, 0, "Prelievo", sheet1, false, "#92D050");
                setValue(11, 0, "B INDICATORE COMMERCIALE", sheet1, false, "#E26B0A");
                // row is the current job's column index and sriga the next free partner row;
                // partner rows start at 12, right after the fixed labels in rows 0 to 11.
                int row = 1,
                     sriga = 12;
                Dictionary<string, int> dictSoci = new Dictionary<string, int>();
                // dictJob keeps each fetched Job by id so the later passes reuse it instead of
                // calling getJobDashboard again; dictSoci maps each distinct partner name to its
                // row in the share block.
                Dictionary<int, Job> dictJob = new Dictionary<int, Job>();
                foreach (DataRecord rec in dgrData.SelectedItems.Records)
                {
                    sheet1.Columns[row].Width = 8000;
                    DataRowView rowView = (DataRowView)rec.DataItem;
                    DataRow row2 = rowView.Row;
                    Job job = Utils.getJobDashboard(Convert.ToInt32(row2["job_id"]));
                    dictJob[Convert.ToInt32(row2["job_id"])] = job;


                    setValue(1, row, Convert.ToString(row2["job_name"]), sheet1, false, null);
                    setValue(2, row, Convert.ToString(row2["job_code"]), sheet1, false, null);
                    setValue(3, row, getBillsNumbers(job.Bills), sheet1, false, null);
                    setValue(4, row, job.Job_amount, sheet1, true, null);
                    setValue(5, row, job.Job_external_amount, sheet1, true, null);
                    // A missing amount or external amount counts as 0, so a job with amount 1000
                    // and no external figure shows a net of 1000.
                    setValue(6, row, (job.Job_amount ?? 0) - (job.Job_external_amount ?? 0), sheet1, true, null);
                    setValue(8, row, job.Residual_management, sheet1, true, null);
                    // The loss row is filled only when residual plus deduction plus acquisition is
                    // negative, e.g. -500 + 100 + 50 = -350; otherwise the cell stays empty.
                    if ((job.Residual_management + job.Deduction + job.Acquisition_dravirio) < 0)
                    {
                        setValue(9, row, job.Residual_management + job.Deduction + job.Acquisition_dravirio, sheet1, true, null);
                    }
                    setValue(10, row, job.Deduction + job.Acquisition_dravirio, sheet1, true, "#92D050", "_-€ * #,##0.00_-;-€ * #,##0.00_-;_-€ * \" - \"??_-;_-@_-");
                    String col4 = GetColumnName(row) + "7";
                    String colF = GetColumnName(dgrData.SelectedItems.Records.Count + 1) + "7";
                    // Job's share of the total net amount: Excel row 7 is zero-based row 6, whose
                    // column N+1 total is added by addHorizontalTotal after this loop. With 2
                    // jobs, column B gets =B7/D7.
                    applyFormula(7, row, "=" + col4 + "/" + colF, sheet1, true, null, "#,##0%");

                    foreach (System.Data.DataRow soci in job.Associate_prospectus.Rows)
                    {
                        String socioName = Convert.ToString(soci["SOCI"]);
                        // A partner already seen in an earlier job keeps its row; a new name takes
                        // the next free row, so partners met in the order X then Y get rows 12 and
                        // 13.
                        if (!dictSoci.ContainsKey(socioName))
                        {
                            dictSoci[socioName] = sriga;
                            sriga++;
                        }
                    }
                    // Row 11 holds no values, only the section colour across the job columns.
                    setValue(11, row, "", sheet1, false, "#E26B0A");


                    row++;
                }

                // Row totals for rows 4 to 10 go into column N+1; the total of row 7 sums the job
                // percentages and so comes to 100% whenever the net total is non-zero.
                addHorizontalTotal(4, sheet1, null);
                addHorizontalTotal(5, sheet1, null);
                addHorizontalTotal(6, sheet1, null);
                addHorizontalTotal(7, sheet1, null, "#,##0%");
                addHorizontalTotal(8, sheet1, null);
                addHorizontalTotal(9, sheet1, null);
                addHorizontalTotal(10, sheet1, "#92D050", "_-€ * #,##0.00_-;-€ * #,##0.00_-;_-€ * \" - \"??_-;_-@_-");
                setValue(3, dgrData.SelectedItems.Records.Count + 2, "prelievo teorico", sheet1, false, null);

                // The fixed 0.27 rate is stored in row 7, column N+2. The theoretical withdrawal
                // ("prelievo teorico") formula below reads it.
                setValue(7, dgrData.SelectedItems.Records.Count + 2, 0.27, sheet1, true, null, "#,##0.00%");
                setValue(10, dgrData.SelectedItems.Records.Count + 2, "prelievo reale", sheet1, false, "#92D050");

                String ult = GetColumnName(dgrData.SelectedItems.Records.Count + 1);
                String primop = GetColumnName(dgrData.SelectedItems.Records.Count + 2);
                // With 2 jobs this is =D5*E8: total amount (Excel row 5 of column N+1) times the
                // rate in Excel row 8 of column N+2.
                applyFormula(4, dgrData.SelectedItems.Records.Count + 2, "=" + ult + 5 + "*" + primop + 8, sheet1, true, "#ffff00", "_-€ * #,##0.00_-;-€ * #,##0.00_-;_-€ * \" - \"??_-;_-@_-");

                String ultt1 = GetColumnName(dgrData.SelectedItems.Records.Count + 1);
                String ultt = GetColumnName(dgrData.SelectedItems.Records.Count + 1);
                // Real withdrawal ratio in row 10, column N+3: the total withdrawal (Excel row 11)
                // divided by Excel row 2S+14, which is zero-based row 13+2S, the total row of the
                // partner-amount block. With 2 jobs and 2 partners: =D11/D18.
                applyFormula(10, dgrData.SelectedItems.Records.Count + 3, "=" + ultt1 + 11 + "/" + ultt + (dictSoci.Count * 2 + 14), sheet1, true, "#92D050", "#,##0.00%");
                row = 1;


                // Fills the share block; a share comes from column 1 of the partner's prospectus
                // row read as a percentage, so 40 becomes 0.4 and shows as 40%.
                foreach (DataRecord rec in dgrData.SelectedItems.Records)
                {
                    DataRowView rowView = (DataRowView)rec.DataItem;
                    DataRow row2 = rowView.Row;
                    Job job = dictJob[Convert.ToInt32(row2["job_id"])];
                    // Later passes place partner i at the block's first row plus i, matching the
                    // row given here only while Keys enumerates in the order the rows were handed
                    // out.
                    for (int i = 0; i < dictSoci.Keys.Count; i++)
                    {
                        DataRow dataRow = getSocioRow(dictSoci.Keys.ElementAt(i), job.Associate_prospectus);
                        Int32 valRow = dictSoci[dictSoci.Keys.ElementAt(i)];
                        if (dataRow != null)
                        {
                            double? share = null;
                            if (dataRow[1] != null && dataRow[1] != DBNull.Value)
                            {
                                share = (Convert.ToDouble(dataRow[1]) / 100);
                            }
                            // Every key came from some job's prospectus, so each partner row gets
                            // its label from at least one job.
                            setValue(valRow, 0, dictSoci.Keys.ElementAt(i), sheet1, false, "#CCFFCC");
                            setValue(valRow, row, share, sheet1, true, "#CCFFCC", "#,##0%");
                        }
                        else
                        {
                            // A partner missing from this job still gets a formatted empty cell in
                            // its row.
                            setValue(valRow, row, null, sheet1, true, "#CCFFCC", "#,##0%");
                        }
                    }

                    row++;
                }
                // Totals the S share rows per job at row 12+S; sriga then moves past that total to
                // where the amount block starts.
                addTotal(sriga, sheet1, dictSoci.Count, "#,##0.0%");
                sriga++;
                row = 1;

                foreach (DataRecord rec in dgrData.SelectedItems.Records)
                {
                    DataRowView rowView = (DataRowView)rec.DataItem;
                    DataRow row2 = rowView.Row;
                    Job job = dictJob[Convert.ToInt32(row2["job_id"])];
                    for (int i = 0; i < dictSoci.Keys.Count; i++)
                    {
                        DataRow dataRow = getSocioRow(dictSoci.Keys.ElementAt(i), job.Associate_prospectus);
                        setValue(sriga + i, 0, dictSoci.Keys.ElementAt(i), sheet1, false, "#B7DEE8");
                        String colum = GetColumnName(row);
                        String col4 = colum + 7;
                        // col5 is Excel row sriga+i-S, zero-based 12+i, the partner's share row,
                        // S+1 rows up because the share total sits between the blocks. With 2
                        // partners, partner 0 in column B at zero-based row 15 gets =B7*B13, net
                        // amount times share.
                        String col5 = colum + (sriga + i - dictSoci.Keys.Count);
                        applyFormula(sriga + i, row, "=" + col4 + "*" + col5, sheet1, true, "#B7DEE8", "_-€ * #,##0.00_-;-€ * #,##0.00_-;_-€ * \" - \"??_-;_-@_-");
                        addHorizontalTotal(sriga + i, sheet1, "#B7DEE8", "_-€ * #,##0.00_-;-€ * #,##0.00_-;_-€ * \" - \"??_-;_-@_-");
                        String colf = GetColumnName(dgrData.SelectedItems.Records.Count + 1) + (sriga + i + 1);
                        String colp = GetColumnName(dgrData.SelectedItems.Records.Count + 1) + (5);
                        // Column N+2 gives the partner's total amount as a fraction of the total
                        // amount in Excel row 5, the gross amount rather than the net one.
                        applyFormula(sriga + i, dgrData.SelectedItems.Records.Count + 2, "=" + colf + "/" + colp, sheet1, true, "#B7DEE8", "#,##0.00%");
                    }
                    row++;
                }
                // sriga now points at the amount total row 13+2S, which the real withdrawal
                // formula above divides by.
                sriga += dictSoci.Keys.Count;
                addTotal(sriga, sheet1, dictSoci.Count);
                addHorizontalTotal(sriga, sheet1, null, "_-€ * #,##0.00_-;-€ * #,##0.00_-;_-€ * \" - \"??_-;_-@_-");

                // The range covers exactly the S partner rows: Excel row sriga-S+1 is zero-based
                // sriga-S, the block's first row, and Excel row sriga is its last.
                String shareRangeStart = GetColumnName(dgrData.SelectedItems.Records.Count + 2) + (sriga - (dictSoci.Keys.Count - 1));
                String shareRangeEnd = GetColumnName(dgrData.SelectedItems.Records.Count + 2) + sriga;
                applyFormula(sriga, dgrData.SelectedItems.Records.Count + 2, "=SUM(" + shareRangeStart + ":" + shareRangeEnd + ")", sheet1, true, null, "#,##0.00%");
                sriga++;
                // This label row stays empty across the job columns except for the fill written in
                // the next pass.
                setValue(sriga, 0, "C INDICATORE DI GESTIONE %", sheet1, false, "#E26B0A");
                sriga++;
                row = 1;

                foreach (DataRecord rec in dgrData.SelectedItems.Records)
                {
                    DataRowView rowView = (DataRowView)rec.DataItem;
                    DataRow row2 = rowView.Row;
                    Job job = dictJob[Convert.ToInt32(row2["job_id"])];

                    for (int i = 0; i < dictSoci.Keys.Count; i++)
                    {
                        DataRow dataRow = getSocioRow(dictSoci.Keys.ElementAt(i), job.Associate_prospectus);
                        String colum = GetColumnName(row);
                        // Refers forward to the hours block: col4 is zero-based row 18+4S+i, the
                        // partner's hours, and col5 zero-based row 18+5S, the job's hours total.
                        // With 2 partners, partner 0 in column B gets =B27/B29.
                        String col4 = colum + (sriga + (dictSoci.Keys.Count * 2 + 4) + i);
                        String col5 = colum + (sriga + (dictSoci.Keys.Count * 3 + 4));
                        setValue(sriga + i, 0, dictSoci.Keys.ElementAt(i), sheet1, false, "#FFCC99");
                        applyFormula(sriga + i, row, "=" + col4 + "/" + col5, sheet1, true, "#FFCC99", "#,##0.0%");
                    }
                    // Colours the label row just above the block across the job columns.
                    setValue(sriga - 1, row, "", sheet1, false, "#E26B0A");
                    row++;
                }
                // Totals the hour percentages per job at row 15+3S.
                sriga += dictSoci.Keys.Count;
                addTotal(sriga, sheet1, dictSoci.Count, "#,##0.0%");
                sriga++;
                setValue(sriga, 0, "C INDICATORE DI GESTIONE I", sheet1, false, "#E26B0A");
                sriga++;

                row = 1;

                foreach (DataRecord rec in dgrData.SelectedItems.Records)
                {
                    DataRowView rowView = (DataRowView)rec.DataItem;
                    DataRow row2 = rowView.Row;
                    Job job = dictJob[Convert.ToInt32(row2["job_id"])];

                    for (int i = 0; i < dictSoci.Keys.Count; i++)
                    {
                        DataRow dataRow = getSocioRow(dictSoci.Keys.ElementAt(i), job.Associate_prospectus);
                        String colum = GetColumnName(row);
                        // col4 is the partner's hour percentage at zero-based 15+2S+i, S+1 rows
                        // up, and col5 the job's residual in Excel row 9 (zero-based row 8);
                        // column N+2 then divides the partner's total by the total residual.
                        String col4 = colum + (sriga + i - (dictSoci.Keys.Count + 1));
                        String col5 = colum + (9);
                        setValue(sriga + i, 0, dictSoci.Keys.ElementAt(i), sheet1, false, "#FFCC99");
                        applyFormula(sriga + i, row, "=" + col4 + "*" + col5, sheet1, true, "#FFCC99", "_-€ * #,##0.00_-;-€ * #,##0.00_-;_-€ * \" - \"??_-;_-@_-");
                        addHorizontalTotal(sriga + i, sheet1, "#FFCC99", "_-€ * #,##0.00_-;-€ * #,##0.00_-;_-€ * \" - \"??_-;_-@_-");
                        String colf = GetColumnName(dgrData.SelectedItems.Records.Count + 1) + (sriga + i + 1);
                        String colp = GetColumnName(dgrData.SelectedItems.Records.Count + 1) + (9);
                        applyFormula(sriga + i, dgrData.SelectedItems.Records.Count + 2, "=" + colf + "/" + colp, sheet1, true, "#FFCC99", "#,##0.00%");
                    }
                    setValue(sriga - 1, row, "", sheet1, false, "#E26B0A");
                    row++;
                }

                sriga += dictSoci.Keys.Count;

                // Sums this block's ratios at row 17+4S; the same row also receives the "h"
                // section label in column A, and no addTotal is written for this block.
                String residualShareRangeStart = GetColumnName(dgrData.SelectedItems.Records.Count + 2) + (sriga - (dictSoci.Keys.Count - 1));
                String residualShareRangeEnd = GetColumnName(dgrData.SelectedItems.Records.Count + 2) + sriga;
                applyFormula(sriga, dgrData.SelectedItems.Records.Count + 2, "=SUM(" + residualShareRangeStart + ":" + residualShareRangeEnd + ")", sheet1, true, null, "#,##0.00%");


                setValue(sriga, 0, "C INDICATORE DI GESTIONE h", sheet1, false, "#E26B0A");


                sriga++;
                row = 1;

                foreach (DataRecord rec in dgrData.SelectedItems.Records)
                {
                    DataRowView rowView = (DataRowView)rec.DataItem;
                    DataRow row2 = rowView.Row;
                    Job job = dictJob[Convert.ToInt32(row2["job_id"])];

                    for (int i = 0; i < dictSoci.Keys.Count; i++)
                    {
                        DataRow dataRow = getSocioRow(dictSoci.Keys.ElementAt(i), job.Associate_prospectus);
                        if (dataRow != null)
                        {
                            double? hours = null;
                            // Hours that are missing, DBNull or not above zero are written as
                            // empty cells.
                            if ((dataRow["Ore"] != null) && (dataRow["Ore"] != DBNull.Value) && (Convert.ToDouble(dataRow["Ore"]) > 0))
                            {
                                hours = Convert.ToDouble(dataRow["Ore"]);
                            }
                            setValue(sriga + i, 0, dictSoci.Keys.ElementAt(i), sheet1, false, "#FFCC99");
                            setValue(sriga + i, row, hours, sheet1, true, "#FFCC99");
                            addHorizontalTotal(sriga + i, sheet1, "#FFCC99");
                            String col1 = GetColumnName(dgrData.SelectedItems.Records.Count + 1) + (1);
                            String col2 = GetColumnName(dgrData.SelectedItems.Records.Count + 1) + (sriga + i + 1);
                            String col3 = GetColumnName(dgrData.SelectedItems.Records.Count + 1) + (sriga + i - dictSoci.Keys.Count);
                            String col4 = GetColumnName(dgrData.SelectedItems.Records.Count + 1) + 4;
                            String col5 = GetColumnName(dgrData.SelectedItems.Records.Count + 2) + (sriga + i - dictSoci.Keys.Count);
                            // In the total column, this combines Excel row 1, the row's hours
                            // total (col2), the partner's residual-block total (col3, zero-based
                            // 17+3S+i) and Excel row 4 times the partner's residual ratio in
                            // column N+2 (col5). With 2 jobs and 2 partners, partner 0 at
                            // zero-based row 26 gets =D1*D27+D24+(D4*E24).
                            applyFormula(sriga + i, dgrData.SelectedItems.Records.Count + 2, "=" + col1 + "*" + col2 + "+" + col3 + "+(" + col4 + "*" + col5 + ")", sheet1, true, "#FFCC99", "_-€ * #,##0.00_-;-€ * #,##0.00_-;_-€ * \" - \"??_-;_-@_-");
                            String amountCell = GetColumnName(dgrData.SelectedItems.Records.Count + 2) + (sriga + i + 1);
                            String hoursCell = GetColumnName(dgrData.SelectedItems.Records.Count + 1) + (sriga + i + 1);
                            // Column N+3 divides that amount by the row's total hours, giving an
                            // amount per hour; with zero total hours Excel shows a division error.
                            applyFormula(sriga + i, dgrData.SelectedItems.Records.Count + 3, "=" + amountCell + "/" + hoursCell, sheet1, true, "#FFCC99", "_-€ * #,##0.00_-;-€ * #,##0.00_-;_-€ * \" - \"??_-;_-@_-");
                        }
                        else
                        {
                            // If the partner is absent from this job only the hours cell is
                            // written; the label and ratio columns come from jobs that list the
                            // partner.
                            setValue(sriga + i, row, null, sheet1, true, "#FFCC99");
                        }
                    }
                    setValue(sriga - 1, row, "", sheet1, false, "#E26B0A");
                    row++;
                }

                // Hours total at row 18+5S per job and across jobs; columns N+2 and N+3 then get
                // sums over the S partner rows.
                sriga += dictSoci.Keys.Count;
                addTotal(sriga, sheet1, dictSoci.Count);
                addHorizontalTotal(sriga, sheet1, null);
                String amountRangeStart = GetColumnName(dgrData.SelectedItems.Records.Count + 2) + (sriga - (dictSoci.Keys.Count - 1));
                String amountRangeEnd = GetColumnName(dgrData.SelectedItems.Records.Count + 2) + sriga;
                applyFormula(sriga, dgrData.SelectedItems.Records.Count + 2, "=SUM(" + amountRangeStart + ":" + amountRangeEnd + ")", sheet1, true, null, "_-€ * #,##0.00_-;-€ * #,##0.00_-;_-€ * \" - \"??_-;_-@_-");
                sheet1.Columns[dgrData.SelectedItems.Records.Count + 2].Width = 8000;
                String perHourRangeStart = GetColumnName(dgrData.SelectedItems.Records.Count + 3) + (sriga - (dictSoci.Keys.Count - 1));
                String perHourRangeEnd = GetColumnName(dgrData.SelectedItems.Records.Count + 3) + sriga;
                applyFormula(sriga, dgrData.SelectedItems.Records.Count + 3, "=SUM(" + perHourRangeStart + ":" + perHourRangeEnd + ")", sheet1, true, null, "_-€ * #,##0.00_-;-€ * #,##0.00_-;_-€ * \" - \"??_-;_-@_-");
                sheet1.Columns[dgrData.SelectedItems.Records.Count + 3].Width = 8000;
                // The workbook goes to a temporary .xls path from UtilsMisc.GetTempFileName and is
                // then passed to Process.Start; a failure to start shows the exception text
                // instead of propagating.
                book.Save(path);
                try
                {
                    Process process = new Process();
                    process.StartInfo.FileName = path;
                    process.Start();
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.ToString());
                }
            }

        }
        /// <summary>
        /// Converts a zero-based column index to letters: 0 gives A, 25 gives Z, and from 26 on a
        /// first letter is prefixed from index / 26 - 1, so 27 gives AB (27 / 26 - 1 = 0, 27 % 26 =
        /// 1). Only one- and two-letter names are produced.
        /// </summary>
        public string GetColumnName(int index)
        {
            const string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string value = "";
            if (index >= letters.Length)
            {
                value += letters[index / letters.Length - 1];
            }
            value += letters[index % letters.Length];
            return value;
        }

        /// <summary>
        /// Returns the first row whose SOCI value equals name exactly, with ordinal case-sensitive
        /// comparison, or null when no row matches.
        /// </summary>
        public DataRow getSocioRow(string name, DataTable dt)
        {
            foreach (DataRow socioRow in dt.Rows)
            {
                String socio = Convert.ToString(socioRow["SOCI"]);
                if (socio == name)
                {
                    return socioRow;
                }
            }
            return null;
        }
        /// <summary>
        /// Joins the first column of each bill row with semicolons, so three bills give three
        /// values separated by ";" and no rows give an empty string.
        /// </summary>
        public String getBillsNumbers(DataTable dt)
        {
            String numbers = "";
            foreach (DataRow billRow in dt.Rows)
            {
                if (numbers != "")
                {
                    numbers += ";";
                }
                numbers += Convert.ToString(billRow[0]);
            }
            return numbers;
        }

        /// <summary>
        /// Needs an active record; otherwise a message asks the user to choose a job.
        /// </summary>
        public void openDashboard()
        {
            if (dgrData.ActiveRecord != null)
            {
                var selectedJob = UtilsMisc.getSelectedRow(dgrData);
                // The job id goes into the session before the pane is created, so it is already in
                // place when the dashboard pane is built.
                UtilsSession.idJob = Convert.ToInt32(selectedJob["job_id"]);
                UtilsMisc.createContentPane("cpJobDashboard", "Dashboard " + Convert.ToString(selectedJob["job_name"]) + "(" + Convert.ToString(selectedJob["job_code"]) + ")", UtilsSession.cpCont, true, true, Convert.ToString(selectedJob["job_id"]), null);
            }
            else
            {
                UtilsMisc.openMessageWindow("Selezionare una commessa");
            }
        }

        /// <summary>
        /// Opens the detail dialog in edit mode for the selected row, passing the shared job table;
        /// ShowDialog blocks until it closes, and the grid is not reloaded here.
        /// </summary>
        public void editItem()
        {
            var selectedJob = UtilsMisc.getSelectedRow(dgrData);
            if (selectedJob != null)
            {
                adminAnagJobDet usrWin = new adminAnagJobDet();
                usrWin.isNew = false;
                usrWin.rowdet = selectedJob;
                usrWin.dtjobs = dtjobs;
                usrWin.ShowDialog();
            }
        }

        /// <summary>
        /// Asks for confirmation before deleting; the job id and current user id go to
        /// Utils.deletJob, and the grid is reloaded only when that call returns true.
        /// </summary>
        public void removeItem()
        {
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                winMsgYesNo msgwin = new winMsgYesNo();
                msgwin.message = Utils.phrases[(long)Utils.Phr.DELETETHEITEM];
                msgwin.ShowDialog();
                if (msgwin.m_yes)
                {
                    DataRow selectedRow = UtilsMisc.getSelectedRow(dgrData);
                    Dictionary<String, Object> param = new Dictionary<String, Object>();
                    param.Add("job_id", selectedRow["job_id"]);
                    param.Add("trcoper_user", Utils.user.Id);
                    var deleted = Utils.deletJob(param);
                    if (deleted)
                    {
                        updateData();
                    }
                }
            }
            else
            {
                UtilsMisc.openMessageWindow(Utils.phrases[(long)Utils.Phr.NOITEMSELECTED]);
            }
        }

        /// <summary>
        /// Opens the detail dialog in new mode with no row, sharing the job table.
        /// </summary>
        public void addItem()
        {
            adminAnagJobDet usrWin = new adminAnagJobDet();
            usrWin.isNew = true;
            usrWin.dtjobs = dtjobs;
            usrWin.ShowDialog();
        }

        /// <summary>
        /// Reloads all jobs, active or not, with ignore_user set, and rebinds the grid.
        /// </summary>
        public void updateData()
        {
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param["usr_id"] = Utils.user.Id;
            param["only_active"] = false;
            param["ignore_user"] = true;
            this.dtjobs = Utils.getJob(param);
            // Clearing DataSource first makes the grid drop the previous view before the new one
            // is bound.
            dgrData.DataSource = null;
            dgrData.DataSource = this.dtjobs.DefaultView;
        }
        //Setta il formato per le colonne
        private void setFields()
        {
            //nasconde colonne
            UtilsMisc.hideColumns(dgrData, "job_id");
            UtilsMisc.hideColumns(dgrData, "job_label");
            UtilsMisc.hideColumns(dgrData, "job_timestart");
            UtilsMisc.hideColumns(dgrData, "job_content");

            //Etichette
            UtilsMisc.setLabel(dgrData, "job_code", "Codice commessa");
            UtilsMisc.setLabel(dgrData, "job_code_year", "Anno");
            UtilsMisc.setLabel(dgrData, "job_name", "Nome commessa");
            UtilsMisc.setLabel(dgrData, "job_customer_dummy", "Committente");
            UtilsMisc.setLabel(dgrData, "job_user_reference_dummy", "Socio referente");
            UtilsMisc.setLabel(dgrData, "job_amount", "Imponibile");
            UtilsMisc.setLabel(dgrData, "job_user_create", "Creata da");
            UtilsMisc.setLabel(dgrData, "job_timecreate", "Data creazione");
            UtilsMisc.setLabel(dgrData, "job_ended", "Terminata?");

            //Imposta il formato dei campi numerici
            UtilsMisc.setFieldType(dgrData, "job_amount", "C2");
            // Forces a layout pass so the hidden columns, labels and the C2 currency format set
            // above show at once.
            dgrData.UpdateLayout();
        }

        public void setFlatTable()
        {
            UtilsMisc.setFlatTable(dgrData);
        }

        public void setFreeGroup()
        {
            UtilsMisc.setFreeGroup(dgrData);
        }

        public void exportExcel()
        {
            UtilsMisc.exportExcel(dgrData);
        }

        public void setFitMode()
        {
            UtilsMisc.setFitMode(dgrData);
        }

        private void usr_BorderDetails1_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Marking the routed Unloaded event handled stops it from reaching handlers further up
        /// that do not ask for handled events.
        /// </summary>
        private void user1_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            e.Handled = true;
        }

        private void btnSubmit_Click(object sender, System.Windows.RoutedEventArgs e)
        {

        }
    }
}
