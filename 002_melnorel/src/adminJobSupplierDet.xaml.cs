/*
 * Provides a dialog to create or edit one record that links a supplier bill to a job.
 * Window_Loaded fills the job and supplier combos first and then copies values from the DataRow dr
 * into the controls. Save builds a name/value dictionary for Utils.saveJobSupplier. The toModify
 * flag decides whether closing the window refreshes the adminJobSupplier list shown in the
 * session's content pane.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.ComponentModel;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminJobSupplierDet.xaml
    /// </summary>
    public partial class adminJobSupplierDet : Window
    {

        /// <summary>
        /// dr is read only when isNew is false and must contain the jobsup_ columns used by
        /// setFields and proceedToSave.
        /// </summary>
        public DataRow dr;
        public Boolean isNew = false;
        public Boolean toModify = false;
        /// <summary>
        /// dtj holds the job table loaded for the combo, and the same table is passed to the
        /// job-selection dialog.
        /// </summary>
        public DataTable dtj;

        public adminJobSupplierDet()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // setData must run before setFields, because the combos need their ItemsSource before
            // SelectedValue can pick an item by id.
            setData();
            setFields();
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            // Save stays enabled unless the user's btnJobBillSupplier resource is read-only.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnJobBillSupplier").IsReadonly;
        }

        private void setData()
        {
       
            Dictionary<String, Object> searchValues = new Dictionary<String, Object>();
            searchValues["usr_id"] = Utils.user.Id;
            // The only_active flag follows isNew: new records pass true, existing ones pass false.
            searchValues["only_active"] = isNew;
            searchValues["ignore_user"] = true;

            // In WPF, ItemsSource can only be set while Items is empty, so the combo is cleared
            // first.
            jobsup_job.Items.Clear();
            dtj = Utils.getJob(searchValues);
            jobsup_job.ItemsSource = (dtj).DefaultView;
            jobsup_job.DisplayMemberPath = "job_label";
            jobsup_job.SelectedValuePath = "job_id";

            jobsup_supplier.Items.Clear();
            // getSuppliers is called for its effect on Utils.suppliers, which is bound on the next
            // line.
            Utils.getSuppliers();
            jobsup_supplier.ItemsSource = (Utils.suppliers).DefaultView;
            jobsup_supplier.DisplayMemberPath = "sup_name";
            jobsup_supplier.SelectedValuePath = "sup_id";
            
        }

        private void setFields()
        {
            if (isNew == false)
            {
                // DBNull values fall back to defaults: amount 0, empty description, and -1 for the
                // supplier and job ids.
                jobsup_amount.Value = dr["jobsup_amount"] is DBNull ? 0 : Convert.ToDouble(dr["jobsup_amount"]);

                jobsup_bill_description.Text = dr["jobsup_bill_description"] is DBNull ? "" : Convert.ToString(dr["jobsup_bill_description"]);
 
                jobsup_supplier.SelectedValue = (dr["jobsup_supplier"] is DBNull ? -1 : Convert.ToInt32(dr["jobsup_supplier"]));

                // A stored bill without an invoice date leaves the date picker empty.
                jobsup_timebill.SelectedDate = dr["jobsup_timebill"] is DBNull ? (DateTime?)null : Convert.ToDateTime(dr["jobsup_timebill"]);

                jobsup_job.SelectedValue = (dr["jobsup_job"] is DBNull ? -1 : Convert.ToInt32(dr["jobsup_job"]));




            }
            else
            {
                jobsup_timebill.SelectedDate = DateTime.Today;
            }
        }

        private String checkData()
        {
            // The result is one line per missing field, so an empty string means the form is
            // valid. The amount and the bill date are not checked.
            String toret = "";

            if (jobsup_supplier.SelectedItem == null)
            {
                toret += "Fornitore: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            if (jobsup_job.SelectedItem == null)
            {
                toret += "Commessa: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

            if (String.IsNullOrEmpty(jobsup_bill_description.Text))
            {
                toret += "Descrizione fattura: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }


            return toret;
        }

        private void proceedToSave()
        {
            Dictionary<String, Object> toSave = new Dictionary<String, Object>();

            if (!isNew)
            {
                // jobsup_id is sent only for an existing record; its absence together with isNew
                // marks an insert.
                toSave.Add("jobsup_id", dr["jobsup_id"]);
            }
            
            toSave.Add("jobsup_amount", jobsup_amount.Value);

            toSave.Add("jobsup_bill_description", jobsup_bill_description.Text);
      
            toSave.Add("jobsup_timebill", jobsup_timebill.SelectedDate);
            
            toSave.Add("jobsup_job", jobsup_job.SelectedValue);

            toSave.Add("jobsup_supplier", jobsup_supplier.SelectedValue);

            toSave.Add("trcoper_user", Utils.user.Id);

            if (Utils.saveJobSupplier (toSave,isNew) )
            {
                if (!isNew)
                {
                    // Closing runs Window_Closing, which refreshes the list because btnSave set
                    // toModify.
                    this.Close();
                }
                else
                {
                    // After an insert, the window stays open: the list is refreshed and the form
                    // is reset for the next entry. Any exception raised in this block is caught
                    // and ignored.
                    try
                    {
                        UtilsMisc.openMessageWindow("Salvataggio completato");
                        adminJobSupplier temp = (adminJobSupplier)(UtilsSession.m_cp.Content);
                        temp.updateData();

                        jobsup_amount.Value = 0;

                        jobsup_bill_description.Text = "";

                        jobsup_job.SelectedItem = null;

                        jobsup_supplier.SelectedItem = null;

                        jobsup_timebill.SelectedDate = DateTime.Today;
                    }
                    catch (Exception)
                    {
      
                    }
                }
            }
        }

        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // toModify is set before validation, so closing through imgClose after a failed save
            // still refreshes the list. Only Undo clears the flag.
            toModify = true;
            if (UtilsMisc.checkSavedData(checkData))
            {
                proceedToSave();
            }

        }

        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            toModify = false;
            this.Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (toModify)
            {
                adminJobSupplier temp = (adminJobSupplier)(UtilsSession.m_cp.Content);
                temp.updateData();
            }
        }

        private void btnSelectJob_Click(object sender, RoutedEventArgs e)
        {
            winSelectAccountVoice w = new winSelectAccountVoice();
            w.dt = dtj;
            w.ShowDialog();
            if (w.selectedRow != null)
            {
                // The chosen row's job_id selects the matching combo item. If the dialog closes
                // with no row selected, the current choice is kept.
                jobsup_job.SelectedValue = Convert.ToInt32(w.selectedRow["job_id"]);
            }
        }


    }
}
