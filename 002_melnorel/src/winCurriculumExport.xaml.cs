/*
 * Writes one worksheet named Curriculum with a row per job, optionally only the jobs tagged with
 * the key chosen in the cvkey combo. exportExcel loads the jobs and fetches each job's details
 * with Utils.getJobDetails. That dictionary serves both the key filter in hasKey and the
 * curriculum columns. Five fixed columns come first, then one column per cvFields entry. EPPlus
 * saves the file to the path picked in the save dialog, and the window then closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using OfficeOpenXml;

namespace melnorel
{
    /// <summary>
    /// Exports the curriculum data of the jobs to an Excel file, one row per job: every job, or
    /// only the jobs tagged with the chosen curriculum key.
    /// </summary>
    public partial class winCurriculumExport : Window
    {
        /// <summary>
        /// Column headers and the job detail keys written under them, in sheet order.
        /// </summary>
        static readonly string[,] cvFields = {
            { "Descrizione curriculum", "job_description_curriculum" },
            { "Oggetto curriculum", "job_object_curriculum" },
            { "Direttiva", "job_cv_direttiva" },
            { "Importo globale", "job_cv_amount_global" },
            { "Quota RTI", "job_cv_quote_rti" },
            { "I a", "job_cv_ia" },
            { "I b", "job_cv_ib" },
            { "I d", "job_cv_id" },
            { "6 a", "job_cv_6a" },
            { "6 b", "job_cv_6b" },
            { "7 a", "job_cv_7a" },
            { "Certificato", "job_cv_certificate" }
        };

        public winCurriculumExport()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            // Reloads Utils.cv_keys before binding, so the combo lists each key by label with
            // cvkey_id as its value.
            Utils.getCvKeys();
            cvkey.ItemsSource = Utils.cv_keys.DefaultView;
            cvkey.DisplayMemberPath = "cvkey_label";
            cvkey.SelectedValuePath = "cvkey_id";
        }

        /// <summary>
        /// True when no key is chosen, or when the job's curriculum keys include the chosen one.
        /// </summary>
        private bool hasKey(DataTable keys)
        {
            // With no key chosen, every job passes and the export covers all jobs.
            if (cvkey.SelectedValue == null) return true;
            foreach (DataRow row in keys.Rows)
            {
                // Both ids go through Convert.ToInt32, so the comparison does not depend on the
                // boxed numeric type.
                if (Convert.ToInt32(row["cvkey_id"]) == Convert.ToInt32(cvkey.SelectedValue)) return true;
            }
            return false;
        }

        private void exportExcel(string fileName)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["usr_id"] = Utils.user.Id;
            dic["only_active"] = false;
            dic["ignore_user"] = true;
            DataTable jobs = Utils.getJob(dic);

            // The package exists only in memory until SaveAs, and the using block disposes it
            // after the file is written.
            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets.Add("Curriculum");
                worksheet.Cells[1, 1].Value = "Codice commessa";
                worksheet.Cells[1, 2].Value = "Anno";
                worksheet.Cells[1, 3].Value = "Nome commessa";
                worksheet.Cells[1, 4].Value = "Committente";
                worksheet.Cells[1, 5].Value = "Chiavi";
                // cvFields headers start at column 6: entry 0 goes to column 6 and the twelfth,
                // Certificato, to column 17.
                for (int f = 0; f < cvFields.GetLength(0); f++)
                {
                    worksheet.Cells[1, 6 + f].Value = cvFields[f, 0];
                }
                worksheet.Row(1).Style.Font.Bold = true;

                int r = 2;
                foreach (DataRow job in jobs.Rows)
                {
                    // getJobDetails is called once per job, before the filter, so a job is fetched
                    // even when it is then skipped.
                    Dictionary<string, object> det = Utils.getJobDetails(Convert.ToInt32(job["job_id"]));
                    // The details must hold job_cv_keys as a DataTable and every key listed in
                    // cvFields, since the cast and the dictionary indexer throw otherwise.
                    DataTable keys = (DataTable)det["job_cv_keys"];
                    if (!hasKey(keys)) continue;

                    string keyCodes = "";
                    foreach (DataRow key in keys.Rows)
                    {
                        // Codes are joined with a comma and a space, so keys A and B give "A, B";
                        // a job without keys gets an empty cell.
                        keyCodes += (keyCodes == "" ? "" : ", ") + Convert.ToString(key["cvkey_code"]);
                    }
                    worksheet.Cells[r, 1].Value = Convert.ToString(job["job_code"]);
                    worksheet.Cells[r, 2].Value = Convert.ToString(job["job_code_year"]);
                    worksheet.Cells[r, 3].Value = Convert.ToString(job["job_name"]);
                    worksheet.Cells[r, 4].Value = Convert.ToString(job["job_customer_dummy"]);
                    worksheet.Cells[r, 5].Value = keyCodes;
                    for (int f = 0; f < cvFields.GetLength(0); f++)
                    {
                        worksheet.Cells[r, 6 + f].Value = Convert.ToString(det[cvFields[f, 1]]);
                    }
                    // r is always the next free row, so after the loop it points one row past the
                    // last job.
                    r++;
                }
                // Autofits columns 1 to 5 + 12 = 17 over rows 1 to r, which covers the headers and
                // every written job.
                worksheet.Cells[1, 1, r, 5 + cvFields.GetLength(0)].AutoFitColumns();
                excelPackage.SaveAs(new FileInfo(fileName));
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = "xlsx";
            saveFileDialog.Filter = "Excel Files (*.xlsx)|*.xlsx";
            saveFileDialog.FileName = "Curriculum.xlsx";
            // When the dialog is cancelled, nothing is written and the window stays open.
            if (saveFileDialog.ShowDialog() == true)
            {
                exportExcel(saveFileDialog.FileName);
                Close();
            }
        }

        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
