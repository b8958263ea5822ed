using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using Microsoft.Win32;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    /// Logica di interazione per AdminAnagProcurerRatesDet.xaml
    /// </summary>

    public partial class adminAnagProcurerRatesDet : Window
    {
        /// <summary>
        /// Row being edited; read only when isNew is false, and its prorate_id identifies the
        /// record on save.
        /// </summary>
        public DataRow dr;
        public bool isNew;
        public bool toModify;

        public adminAnagProcurerRatesDet()
        {
            this.InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            setFields();
            btnSave.Content = Utils.phrases[(int)Utils.FR.SAVE];
            btnUndo.Content = Utils.phrases[(int)Utils.FR.UNDO];
            lblDetails.Content = Utils.phrases[(int)Utils.FR.LBL_DETAILS];
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnAdminProcurer").IsReadonly;
        }

        private void setFields()
        {
            // A new rate keeps the controls' initial values; a DBNull column in an existing row
            // shows as 0.
            if (!isNew)
            {
                prorate_range_min.Value = dr["prorate_range_min"] is DBNull ? 0 : Convert.ToDouble(dr["prorate_range_min"]);
                prorate_range_max.Value = dr["prorate_range_max"] is DBNull ? 0 : Convert.ToDouble(dr["prorate_range_max"]);
                prorate_rate.Value = dr["prorate_rate"] is DBNull ? 0 : Convert.ToDouble(dr["prorate_rate"]);
            }
        }

        /// <summary>
        /// Controlli sulla validità delle informazioni inserite. In caso di errore viene restituita la stringa
        /// di errore.
        /// </summary>
        /// <returns>Stringa di errore</returns>
        private string checkData()
        {

            string error = "";

            return error;
        }

        /// <summary>
        /// Procede al salvataggio delle informazioni sul fornitore
        /// </summary>
        private void proceedToSave()
        {
            //per aggiornare il data grid, devo passargli la modifica, non posso modificare la riga del datagrid e
            //poi passargli la riga invariata, perchè va a fare il confronto tra le due righe che sono già modificate
            //e non viene rieseguita la modifica
            Dictionary<string, object> paramsQuery = new Dictionary<string, object>();
            if (!isNew)
            {
                paramsQuery.Add("prorate_id", dr["prorate_id"]);
            }
            paramsQuery.Add("prorate_range_min", prorate_range_min.Value);
            paramsQuery.Add("prorate_range_max", prorate_range_max.Value);
            paramsQuery.Add("prorate_rate", prorate_rate.Value);
            // Each range or rate save sends the current user's id along with the values.
            paramsQuery.Add("trcoper_user", Utils.user.Id);//specifico lo user
            
            if (Utils.saveProcurerRates(paramsQuery, isNew))
            {
                
                Close();
            }
        }

        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        #region clickBtnEvents

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Set before the save so that closing the window after a successful save refreshes the
            // rates list in Window_Closing.
            toModify = true;
            // checkData always returns an empty string, so every save goes through.
            if (UtilsMisc.checkSavedData(checkData))
            {
                proceedToSave();
            }
        }

        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            toModify = false;
            Close();
        }

        #endregion

        /// <summary>
        /// Refresh runs only when Save was pressed; Undo and the close image leave toModify as it
        /// was.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //UI utente di sola lettura non salvino nulla
            if (toModify)
            {
                // Assumes the shared content pane currently hosts the rates list; any other
                // content makes this cast throw.
                adminAnagProcurerRates aa = (adminAnagProcurerRates)UtilsSession.m_cp.Content;
                aa.updateData();
            }
        }
    }
}
