/*
 * A modal picker that lists the rows of the caller-supplied table `dt` in the grid `dgrData` and
 * hides the job bookkeeping columns. A double-click or the confirm button stores the selected row
 * in `selectedRow` and closes the window. Clicking `image1` closes it with `selectedRow` set to
 * null. The caller reads `selectedRow` after the window closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;

namespace melnorel
{
	/// <summary>
	/// Interaction logic for winSelectAccountVoice.xaml
	/// </summary>
    public partial class winSelectAccountVoice : Window
    {

        public Dictionary<string, object> rec;
        /// <summary>
        /// This is the result for the caller. It stays null unless a row was picked by double-click
        /// or confirm.
        /// </summary>
        public DataRow selectedRow;
        /// <summary>
        /// Must be assigned before the window loads, because `Window_Loaded` binds its
        /// `DefaultView` without a null check.
        /// </summary>
        public DataTable dt;
        public string type = "";
		public winSelectAccountVoice()
		{

				this.InitializeComponent();
		}


		private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.DragMove();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
		    // The order matters: `setFields` indexes `FieldLayouts[0]` and named fields, so the
		    // grid must be bound first.
		    updateData();

		    setFields();
		    
		}

		public void updateData()
		{
		    // Clearing the source before reassigning makes the grid rebind even when the same view
		    // is passed again.
		    dgrData.DataSource = null;
		    dgrData.DataSource = dt.DefaultView;

		    dgrData.MouseDoubleClick += dgrData_MouseDoubleClick;
		}

		void dgrData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
		    if (UtilsMisc.getSelectedRow(dgrData) != null)
		    {
		        selectedRow = UtilsMisc.getSelectedRow(dgrData);
		        this.Close();
		    }
		    else
		    {
		        UtilsMisc.openMessageWindow("Selezionare un elemento");
		    }
		}

		private void setFields()
		{
		    UtilsMisc.hideColumns(dgrData, "job_id");
            UtilsMisc.hideColumns(dgrData, "job_label");
            UtilsMisc.hideColumns(dgrData, "job_timestart");
            UtilsMisc.hideColumns(dgrData, "job_customer_dummy");
            UtilsMisc.hideColumns(dgrData, "job_user_reference_dummy");
            UtilsMisc.hideColumns(dgrData, "job_amount");
            UtilsMisc.hideColumns(dgrData, "job_user_create");
            UtilsMisc.hideColumns(dgrData, "job_timecreate");
            UtilsMisc.hideColumns(dgrData, "job_ended");
            UtilsMisc.hideColumns(dgrData, "job_amount");
            


            // One settings object is shared by `job_code` and `job_code_year`, fixing both at 120
            // pixels wide.
            FieldSettings f = new FieldSettings();
            f.CellMinWidth = 10;
            f.LabelMinWidth = 10;
            f.Width = new FieldLength(120);

            f.CellMaxWidth = 120;
            f.LabelMaxWidth = 120;

            dgrData.FieldLayouts[0].Fields["job_code"].Settings = f;
            dgrData.FieldLayouts[0].Fields["job_code_year"].Settings = f;

            UtilsMisc.setLabel(dgrData, "job_code", "Codice commessa");
            UtilsMisc.setLabel(dgrData, "job_code_year", "Anno");
            UtilsMisc.setLabel(dgrData, "job_name", "Nome commessa");

		    dgrData.UpdateLayout();
		}

        private void image1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Acts as cancel: the caller sees null and knows nothing was chosen.
            selectedRow = null;
            this.Close();
        }
        /// <summary>
        /// Same selection rule as the double-click handler: with no selected row, the window stays
        /// open and shows a prompt.
        /// </summary>
        private void btConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (UtilsMisc.getSelectedRow(dgrData) != null)
            {
                selectedRow = UtilsMisc.getSelectedRow(dgrData);
                this.Close();
            }
            else
            {
                UtilsMisc.openMessageWindow("Selezionare un elemento");
            }
        }
    }
}
