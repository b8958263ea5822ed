using System;

namespace CydaBex.Struct.WeatherInfo
{
    /// <summary>
    /// Weather conditions of one day, as read from the weather reply. Every text field starts as
    /// Weather.NO_DATA_LABEL; NumericDayOfWeek starts at today.
    /// </summary>
    public class Conditions
    {
        public Conditions()
        {
            City = Condition = High = Low = DayOfWeek = Temp = Humidity = Wind = Weather.NO_DATA_LABEL;
            Icon = Weather.NOT_AVAILABLE_ICON;
            NumericDayOfWeek = (int)DateTime.Now.DayOfWeek;
        }

        public String City { get; set; }

        public String Condition { get; set; }

        public String High { get; set; }

        public String Low { get; set; }

        public String DayOfWeek { get; set; }

        public String Icon { get; set; }

        public String Temp { get; set; }

        public String Humidity { get; set; }

        public String Wind { get; set; }

        public int NumericDayOfWeek { get; set; }
    }
}
