/*
 * Yes/no dialog: the caller sets the message and the font size, shows the window, then reads m_yes
 * once it closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace melnorel
{
    public partial class winMsgYesNo : Window
    {
        /// <summary>
        /// Stays false when the window closes any way other than the Yes button, so the image close
        /// counts as no.
        /// </summary>
        public bool m_yes = false;
        public string message = "";
        public int fontsize = 22;
        public winMsgYesNo()
        {
            InitializeComponent();
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Values are read only at load, so the caller must set them before the window appears.
            txtMsg.Text = message;
            txtMsg.FontSize = fontsize;
            btnYes.Content = Utils.phrases[34];
            btnNo.Content = Utils.phrases[35];
        }

        private void image1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            m_yes = true;
            this.Close();
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            m_yes = false;
            this.Close();
        }
    }

}
