/*
 * Login window: either the button or Enter in the password box submits the typed credentials to
 * Utils.dologin. On success it loads the user's info, opens winMain and closes itself. On failure
 * it shows a message and stays open. The window can be dragged with the left mouse button, and
 * clicking image1 closes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for winLogin.xaml
    /// </summary>
    public partial class winLogin : Window
    {
        public winLogin()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which this event guarantees.
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtUsername.Focus();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            doLogin(false);            
        }

        private void doLogin(bool toPass)
        {
            // When toPass is true, fixed demo credentials replace the typed ones. Both callers
            // here pass false.
            if (toPass)
            {
                txtUsername.Text = "utente.demo";
                txtPassword.Password = "<password>";
            }

            Boolean res = false;
            res = Utils.dologin(txtUsername.Text, txtPassword.Password);

            if (res)
            {
                // User info is loaded before winMain is created, while the credentials are still
                // in the fields.
                Utils.getUserInfo(txtUsername.Text, txtPassword.Password);
                winMain objWinMain = new winMain();                
                objWinMain.Show();
                // The main window is shown first, so closing the login window does not leave the
                // app with no open window.
                this.Close();
            }
            else
            {
                UtilsMisc.openMessageWindow("Utente non riconosciuto");                
            }
        }
                        
        private void image1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Closes the window without logging in.
            this.Close();                
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Return triggers the same login as the button.
            if (e.Key == Key.Return)
            {
                doLogin(false);
            }
        }
    }
}
