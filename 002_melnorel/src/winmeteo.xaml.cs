/*
 * A draggable window that shows a forecast for four days on four tabs. On load, setLabel fills the
 * captions and headers from Utils.phrases. The first two tabs take phrase headers, and the third
 * and fourth show the weekday names of the days two and three days after today. Clicking btnSave
 * runs setMeteo for the location typed in txtLocation, and clicking image1 closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CydaBex.Struct.WeatherInfo;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for winMeteo.xaml
    /// </summary>
    public partial class winMeteo : Window
    {
        public winMeteo()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            setLabel();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void setLabel()
        {
            label3.Content = Utils.phrases[356];
            lbl1.Text = Utils.phrases[176];
            lbl2.Text = Utils.phrases[177];
            lbl3.Text = Utils.phrases[178];

            // Each of the four day blocks shows the same three captions, so the same phrase
            // indices repeat.
            lbl12.Text = Utils.phrases[176];
            lbl22.Text = Utils.phrases[177];
            lbl32.Text = Utils.phrases[178];

            lbl13.Text = Utils.phrases[176];
            lbl23.Text = Utils.phrases[177];
            lbl33.Text = Utils.phrases[178];

            lbl14.Text = Utils.phrases[176];
            lbl24.Text = Utils.phrases[177];
            lbl34.Text = Utils.phrases[178];

            RadTabItem0.Header = Utils.phrases[179];
            RadTabItem1.Header = Utils.phrases[180];

            // Example: if today is Monday, this tab shows Wednesday's name and the next one shows
            // Thursday's, both from UtilsMisc.getDayName.
            RadTabItem2.Header = UtilsMisc.getDayName(DateTime.Today.AddDays(2).DayOfWeek);
            RadTabItem3.Header = UtilsMisc.getDayName(DateTime.Today.AddDays(3).DayOfWeek);
        }

        /// <summary>
        /// Fetches the forecast for the typed location in the language Utils.lang. The four tabs are filled
        /// only when init succeeds and exactly four entries come back. Otherwise every tab keeps
        /// what it showed before.
        /// </summary>
        private void setMeteo()
        {
            Weather meteo = new Weather(txtLocation.Text, Utils.lang);

            // The result of init is kept and tested below, after the count check.
            bool isInitialize = meteo.init();

            // The count must be exactly four, one entry per fixed tab, so indices 0 to 3 below
            // always exist.
            if (meteo != null && meteo.ForecastConditions.Count == 4)
            {
                if (isInitialize)
                {
                    mdesc.Text = meteo.ForecastConditions[0].Condition;
                    // Low and High are joined to " °C" as they come back; no unit conversion
                    // happens here.
                    mmin.Text = meteo.ForecastConditions[0].Low + " °C";
                    mmax.Text = meteo.ForecastConditions[0].High + " °C";
                    ImageSourceConverter tmp = new ImageSourceConverter();
                    try
                    {
                        // The icon is a pack URI to an application resource under
                        // Images/icons/meteo, named by the Icon value. If it can't be resolved,
                        // the exception is swallowed and the image keeps its earlier source, while
                        // the texts above are already updated.
                        mimg.Source = (ImageSource)tmp.ConvertFromString("pack://application:,,,/Images/icons/meteo/" + meteo.ForecastConditions[0].Icon);
                    }
                    catch (Exception ex) { }


                    mdesc2.Text = meteo.ForecastConditions[1].Condition;
                    mmin2.Text = meteo.ForecastConditions[1].Low + " °C";
                    mmax2.Text = meteo.ForecastConditions[1].High + " °C";
                    // Each day gets its own converter and try block, so a missing icon for one day
                    // doesn't stop the later days from filling.
                    tmp = new ImageSourceConverter();
                    try
                    {
                        mimg2.Source = (ImageSource)tmp.ConvertFromString("pack://application:,,,/Images/icons/meteo/" + meteo.ForecastConditions[1].Icon);
                    }
                    catch (Exception ex) { }



                    mdesc3.Text = meteo.ForecastConditions[2].Condition;
                    mmin3.Text = meteo.ForecastConditions[2].Low + " °C";
                    mmax3.Text = meteo.ForecastConditions[2].High + " °C";
                    tmp = new ImageSourceConverter();
                    try
                    {
                        mimg3.Source = (ImageSource)tmp.ConvertFromString("pack://application:,,,/Images/icons/meteo/" + meteo.ForecastConditions[2].Icon);
                    }
                    catch (Exception ex) { }


                    mdesc4.Text = meteo.ForecastConditions[3].Condition;
                    mmin4.Text = meteo.ForecastConditions[3].Low + " °C";
                    mmax4.Text = meteo.ForecastConditions[3].High + " °C";
                    tmp = new ImageSourceConverter();
                    try
                    {
                        mimg4.Source = (ImageSource)tmp.ConvertFromString("pack://application:,,,/Images/icons/meteo/" + meteo.ForecastConditions[3].Icon);
                    }
                    catch (Exception ex) { }
                }
            }
        }

        /// <summary>
        /// This button only fetches and shows the forecast; nothing is stored.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            setMeteo();
        }

        private void image1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
