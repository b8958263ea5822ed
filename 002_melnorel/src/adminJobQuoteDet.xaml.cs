/*
 * A WPF dialog for creating or editing one job quote, driven by the isNew and dr fields, which
 * must be set before the window loads. On load the job and associate combo boxes are filled from
 * Utils lookups, and for an edit the controls are then copied from dr. Choosing both a job and an
 * associate fetches a suggested amount from Utils.getAssociateAmount. Save checks that both are
 * chosen, packs the control values into a dictionary for Utils.saveJobQuote, and refreshes the
 * adminJobQuote list held in UtilsSession.m_cp.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using OfficeOpenXml;
using System.Data;
using Telerik.Windows.Data;
using Microsoft.Reporting.WinForms;

namespace melnorel
{
	/// <summary>
	/// Interaction logic for adminJobQuoteDet.xaml
	/// </summary>
	public partial class adminJobQuoteDet : Window
	{
		/// <summary>
		/// Row being edited; read only when isNew is false.
		/// </summary>
		public DataRow dr;
		public bool isNew;
        /// <summary>
        /// Set true by Save and false by Undo; Window_Closing refreshes the parent list only when
        /// it is true, including after a failed save.
        /// </summary>
        public bool toModify;
        /// <summary>
        /// Last amount produced by calculateAmount; it is not read in this class.
        /// </summary>
        public double? suggested = null;
        /// <summary>
        /// Job table kept so btnSelectJob_Click can give the picker window the same rows the combo
        /// shows.
        /// </summary>
        public DataTable dtj;

		public adminJobQuoteDet()
		{
			this.InitializeComponent();
		}

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// setData must run first, because SelectedValue in setFields only matches an item once
			// ItemsSource is filled.
			setData();
			setFields();

			btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];

            // Save is disabled when the user's btnJobQuote resource is read-only.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnJobQuote").IsReadonly;
		}

        private void setData()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            Dictionary<string, object> dict2 = new Dictionary<string, object>();

            dict["usr_id"] = Utils.user.Id;
            dict["only_active"] = isNew;
            dict["ignore_user"] = true;

            // WPF rejects setting ItemsSource while Items still holds entries.
            quot_job.Items.Clear();
            dtj = Utils.getJob(dict);
            // GetList returns a view of the table's rows, so the member paths below bind to column
            // names.
            quot_job.ItemsSource = (((IListSource)dtj).GetList());
            quot_job.DisplayMemberPath = "job_label";
            quot_job.SelectedValuePath = "job_id";

            dict2["only_associate"] = true;

            quot_associate.Items.Clear();
            DataTable dt2 = Utils.getUserListForJob(dict2);
            quot_associate.ItemsSource = (((IListSource)dt2).GetList());
            quot_associate.DisplayMemberPath = "usr_name";
            quot_associate.SelectedValuePath = "usr_id";
        }

        private void setFields()
        {
            if (!isNew)
            {
                quot_notes.Text = (dr["quot_notes"] is DBNull) ? "" : Convert.ToString(dr["quot_notes"]);

                // A null associate or job becomes -1, which leaves the combo unselected unless
                // some row has that id.
                quot_associate.SelectedValue = (dr["quot_associate"] is DBNull) ? -1 : Convert.ToInt32(dr["quot_associate"]);
                // A null date leaves the picker empty.
                quot_dateoperation.SelectedDate = (dr["quot_dateoperation"] is DBNull) ? (DateTime?)null : Convert.ToDateTime(dr["quot_dateoperation"]);
                // With the associate already set, selecting the job fires calculateAmount, so the
                // stored amount below has to be applied after this to replace the suggestion.
                quot_job.SelectedValue = (dr["quot_job"] is DBNull) ? -1 : Convert.ToInt32(dr["quot_job"]);
                // A null amount is not assigned, so any suggested amount is kept.
                if (!(dr["quot_amount"] is DBNull))
                    quot_amount.Value = Convert.ToDouble(dr["quot_amount"]);
            }
            else
            {
                quot_dateoperation.SelectedDate = DateTime.Today;
            }
        }

        /// <summary>
        /// Collects one line per missing selection; the empty result is the pass case, and the
        /// method is handed to checkSavedData as a delegate.
        /// </summary>
        private string checkData()
        {
            string errMsg = "";

            if (quot_associate.SelectedItem == null)
            {
                errMsg += "Socio: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            if (quot_job.SelectedItem == null)
            {
                errMsg += "Commessa: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            return errMsg;
        }

        private void proceedToSave()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();

            if (!isNew)
            {
                // Only edits carry quot_id; new records are sent without it.
                dict.Add("quot_id", dr["quot_id"]);
            }

            dict.Add("quot_notes", quot_notes.Text);
            dict.Add("quot_associate", quot_associate.SelectedValue);
            dict.Add("quot_dateoperation", quot_dateoperation.SelectedDate);
            dict.Add("quot_job", quot_job.SelectedValue);
            dict.Add("quot_amount", quot_amount.Value);

            dict.Add("trcoper_user", Utils.user.Id);                        

            if (Utils.saveJobQuote(dict, isNew))
            {

                // An edit closes, and Window_Closing then refreshes the list because toModify is
                // true. A new record keeps the window open for further entries and refreshes at
                // once, so closing it later refreshes again.
                if (!isNew)
                {
                    this.Close();
                }
                else
                {
                    try
                    {
                        // Any failure in the message or in refreshing the list is ignored.
                        UtilsMisc.openMessageWindow("Salvataggio completato");

                        adminJobQuote ctrl = (adminJobQuote)(UtilsSession.m_cp.Content);

                        ctrl.updateData();
                    }
                    catch (Exception) { }
                }
            }
        }


		private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.Close();
		}

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            toModify = true;

            if (UtilsMisc.checkSavedData(checkData))
                proceedToSave();
        }

        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            toModify = false;
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (toModify)
            {
                adminJobQuote ctrl = (adminJobQuote)(UtilsSession.m_cp.Content);
                ctrl.updateData();
            }
        }

        private void quot_job_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            calculateAmount();
        }

        private void quot_associate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            calculateAmount();
        }

        private void calculateAmount()
        {
            // Each combo's SelectionChanged calls this, but an amount is only fetched once both
            // have a value.
            if (quot_job.SelectedValue != null && quot_associate.SelectedValue != null)
            {
                double am = Utils.getAssociateAmount(Convert.ToInt32(quot_job.SelectedValue), Convert.ToInt32(quot_associate.SelectedValue));
                quot_amount.Value = am;
                suggested = am;
            }
        }

        private void btnSelectJob_Click(object sender, RoutedEventArgs e)
        {
            winSelectAccountVoice main = new winSelectAccountVoice();
            main.dt = dtj;
            main.ShowDialog();

            // A cancelled picker leaves the job unchanged; a picked row sets job_id, which fires
            // SelectionChanged and recomputes the amount.
            if (main.selectedRow != null)
                quot_job.SelectedValue = Convert.ToInt32(main.selectedRow["job_id"]);
        }
	}
}
