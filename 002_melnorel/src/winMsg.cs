/*
 * Shows a movable message window: the caller sets message and fontsize before the window loads,
 * Window_Loaded copies them into txtMsg, and clicking image1 or button1 closes it.
 */
namespace melnorel {
    /// <summary>
    /// winMsg
    /// </summary>
    public partial class winMsg : System.Windows.Window {
        /// <summary>
        /// Read only in Window_Loaded, so changes made after loading are not shown.
        /// </summary>
        public string message = "";
        public int fontsize = 22;

        public winMsg() {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // DragMove moves the window while the left button stays pressed.
            this.DragMove();
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            this.txtMsg.Text = message;
            this.txtMsg.FontSize = fontsize;
        }

        private void image1_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            this.Close();
        }

        private void button1_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.Close();
        }
    }
}
