/*
 * Shows unhandled UI-thread exceptions in a message box and keeps the app running, and ends the
 * session on exit.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;



namespace melnorel
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try {
                // Matching the full ToString text means an ArgumentNullException anywhere,
                // including inner exceptions, skips the box.
                if (!e.Exception.ToString().Contains("ArgumentNullException")) {
                    MessageBox.Show(e.Exception.ToString() + " ---- " + e.Exception.Message);
                }
            } catch (Exception ex) {
                MessageBox.Show(e.Exception.ToString() + " ---- " + e.Exception.Message);
            }
                // Marking handled stops WPF from shutting the app down.
                e.Handled = true;
                
        }


        private void Application_Exit(object sender, ExitEventArgs e)
        {
            UtilsSession.terminateMelnoRel(); 
        }
    }
}
