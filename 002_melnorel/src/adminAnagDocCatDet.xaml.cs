/*
 * Dialog that edits or creates one record of the kind named by the type string. The caller sets
 * isNew and, when editing, dr before ShowDialog. Window_Loaded fills the group list and then
 * copies the row into the fields. Save validates with checkData, sends a dictionary to
 * Utils.saveDocCat and closes when that returns true. Closing then reloads the list shown in
 * UtilsSession.m_cp if Save was pressed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace melnorel
{
	public partial class adminAnagDocCatDet : Window
	{
		#region Inizializzazione
		public adminAnagDocCatDet(string type)
		{
            // Loading, validation and saving all compare this against "CATEGORY" to decide whether
            // the group field applies.
            this.mtype = type;
			this.InitializeComponent();
		}
		private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// DragMove needs the left button held down, which this handler's event guarantees, and
			// lets the user move the window by dragging.
			this.DragMove();
		}

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Carica dati e setta i campi
            this.setData();
            // setData must run first so the combo already has its items when setFields assigns
            // SelectedValue from the row.
            this.setFields();
            //Impagina il testo secondo la lingua
            this.btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            this.btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            this.lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            //Setta abilitazioni utenti
            this.btnSave.IsEnabled = !Utils.user.getResourceByName("btnAdminDocCat").IsReadonly;

            // Other types have no group, so the group label and combo are hidden and the name
            // field and its label move up into the freed space.
            if (mtype != "CATEGORY")
            {
                lblGroup.Visibility = Visibility.Collapsed;
                doct_group.Visibility = Visibility.Collapsed;
                doct_name.Margin = new Thickness(4, 63, 0, 0);
                label3.Margin = new Thickness(0, 59, 4, 0);
            }
        }

        /// <summary>
        /// Carica tutti i dati necessari nelle varie tabelle
        /// </summary>
        private void setData()
        {

             // WPF raises an exception when ItemsSource is set while Items still holds entries, so
             // the collection is emptied first.
             this.doct_group.Items.Clear();
             DataTable dt = Utils.getDocGroup();
             // IListSource.GetList returns the table's DataView, so the items are DataRowViews and
             // the two paths below name columns.
             this.doct_group.ItemsSource = ((IListSource)dt).GetList();
             this.doct_group.DisplayMemberPath = "docg_name";
             this.doct_group.SelectedValuePath = "docg_id";
        }

		/// <summary>
		/// Setta i valori dei campi in base allo stato della tabella (nuovo o modifica)
		/// </summary>
		private void setFields()
		{
            if (!isNew)
            {
                // A null group becomes -1 instead of making Convert.ToInt32 fail on DBNull.
                this.doct_group.SelectedValue = dr["doct_group"] is DBNull ? -1 : Convert.ToInt32(dr["doct_group"]);
                this.doct_name.Text = Convert.ToString(dr["doct_name"]);
            }
        }
		#endregion

		#region Controllo dati
		/// <summary>
		/// Controlla che tutti i campi abbiano dati
		/// </summary>
		/// <returns></returns>
		private string checkData()
		{
            string error = "";
            // The group is required only for CATEGORY. Each missing field adds one line, and an
            // empty result means the data is valid.
            if (doct_group.SelectedItem == null && mtype == "CATEGORY")
                error += "Gruppo: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            if (doct_name.Text == "")
                error += "Descrizione: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
		
			return error;
		}
		#endregion

		#region Salvataggio
		private void proceedToSave()
		{
			//Inserisce i dati nelle tabelle
			Dictionary<string,object> data = new Dictionary<string,object>();
            // A doct_id of -1 marks a new record. In edit mode the row's existing id is sent
            // instead.
            if (!isNew)
            {
                data.Add("doct_id", dr["doct_id"]);
            }
            else
            {
                data.Add("doct_id", -1);
            }
            data.Add("doct_group", this.doct_group.SelectedValue);
            data.Add("doct_name", this.doct_name.Text);
            data.Add("doct_type", mtype);
            data.Add("trcoper_user", Utils.user.Id);

			if (Utils.saveDocCat(data))
				this.Close();
		}

		#endregion

		#region Informazioni utils
		public DataRow dr = null;
		public bool isNew = false;
        public bool toModify = false;
		private string mtype = "";
        #endregion

		#region Tasti
		private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.Close();
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
            // This is set before validation, so Window_Closing reloads the list whenever Save was
            // pressed, even if the window is later closed another way.
            toModify = true;
            if (UtilsMisc.checkSavedData(checkData))
                proceedToSave();
		}

		private void btnUndo_Click(object sender, RoutedEventArgs e)
		{
            toModify = false;
            this.Close();
		}
		#endregion

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(toModify)
            {
                // The cast expects the shared content pane to hold an adminAnagDocCat.
                adminAnagDocCat tmpList = (adminAnagDocCat)((ContentControl)UtilsSession.m_cp).Content;
                tmpList.updateData();
            }
        }

	}

}
