/*
 * Edits one charge-reason record in a modal window. The owner sets isNew, and for an existing
 * record also dr, before showing it; on load, setFields copies the row's name into the text box.
 * Saving validates through checkData, sends a parameter dictionary to Utils.saveChargeReason and
 * closes the window only on success. On close, Window_Closing asks the adminAnagCharge page held
 * in UtilsSession.m_cp to reload its grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminAnagChargeDet.xaml
    /// </summary>
    public partial class adminAnagChargeDet : Window
    {
        /// <summary>
        /// The row being edited; it is read only when isNew is false, so it can stay unset for a
        /// new record.
        /// </summary>
        public DataRow dr;
        public bool isNew;
        /// <summary>
        /// Set by the Save and Undo buttons and read in Window_Closing to decide whether the owning
        /// page reloads.
        /// </summary>
        public bool toModify;

        public adminAnagChargeDet()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }   

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            setFields();

            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            lblName.Content = "Descrizione";
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnAdminCharge").IsReadonly;
 
        }

        private void setFields()
        {
            if (!isNew)
            {
                // A DBNull name becomes an empty box, which checkData then rejects until text is
                // entered.
                chreason_name.Text = dr["chreason_name"] is DBNull ? "" : Convert.ToString(dr["chreason_name"]);
            }
        }

        private string checkData()
        {
            // An empty result means every check passed; each failed check appends one line ending
            // in CRLF.
            string message = "";


            if (chreason_name.Text == "")
            {
                message += "Descrizione: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";
            }

         
           
            return message;
        }

        private void proceedToSave()
        {
           
            Dictionary<string, object> par = new Dictionary<string, object>();
            // Only an existing row sends its id; isNew is passed to saveChargeReason alongside the
            // parameters.
            if (!isNew)
            {
                par.Add("chreason_id", dr["chreason_id"]);
            }
            par.Add("chreason_name", chreason_name.Text);
            par.Add("trcoper_user", Utils.user.Id);

            if (Utils.saveChargeReason(par, isNew))
                this.Close();
        }

        #region field events

        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            this.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before validation, so it stays true if validation fails and the
            // window is later closed another way.
            toModify = true;
            if (UtilsMisc.checkSavedData(checkData)) proceedToSave();
        }

        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            toModify = false;
            this.Close();
        }

        #endregion

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (toModify)
            {
                // The cast requires the main content pane to hold an adminAnagCharge page; any
                // other content throws InvalidCastException here.
                adminAnagCharge p = (adminAnagCharge)UtilsSession.m_cp.Content;
                p.updateData();
            }
        }

    }
}
