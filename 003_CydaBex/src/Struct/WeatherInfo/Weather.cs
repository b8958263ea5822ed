/*
 * Fetches current and forecast weather for a location as XML over HTTP and exposes it as
 * Conditions objects. The constructor builds the request URL from the URL-encoded location and a
 * language code looked up by id. It also fills four placeholder forecast days, so the forecast
 * list holds entries before or without a fetch. init must then be called to download and parse the
 * reply; it fills current and forecast conditions only when the reply has no problem_cause node.
 * Any field that cannot be read becomes "No Data".
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Web;
using System.Xml;

namespace CydaBex.Struct.WeatherInfo
{
    public class Weather
    {
        public const String NO_DATA_LABEL = "No Data";
        public const String NOT_AVAILABLE_ICON = "not_available.gif";
        /// <summary>
        /// WebRequest.Timeout is in milliseconds, so a request waits at most 5 seconds for a
        /// response.
        /// </summary>
        public const int REQUEST_TIMEOUT = 5000;
        private Conditions currentConditions;
        private List<Conditions> forecastConditions;

        private XmlDocument xmlConditions;
        private String url;

        public Weather(String location, int language_id)
        {
            
            this.currentConditions = new Conditions();
            this.forecastConditions = new List<Conditions>();

            this.xmlConditions = new XmlDocument();
            // With no resolver, LoadXml does not fetch DTDs or other external resources that the
            // reply refers to.
            this.xmlConditions.XmlResolver = null;
            
            this.url = "http://www.google.com/ig/api?weather=" + HttpUtility.UrlEncode(location) + "&hl=" + HttpUtility.UrlEncode(CydaBex.Operations.Category.Select.SelectOperations.getLanguageCodeByID(language_id));

            initForecastConditionsDummy();
        }

        /// <summary>
        /// Returns false only when an exception occurs during the request, read or parse. A reply
        /// carrying problem_cause still returns true and leaves the placeholder forecasts and the
        /// current conditions as constructed.
        /// </summary>
        public bool init()
        {
            try
            {
                WebRequest request = WebRequest.Create(url);
                request.Timeout = REQUEST_TIMEOUT;
                using (HttpWebResponse response = (HttpWebResponse)(request.GetResponse()))
                using (System.IO.Stream resStream = response.GetResponseStream())
                using (System.IO.StreamReader reader = new System.IO.StreamReader(resStream, Encoding.Default))
                {
                    // The body is decoded with Encoding.Default rather than with any charset the
                    // response declares.
                    this.xmlConditions.LoadXml(reader.ReadToEnd());

                    if (this.xmlConditions.SelectSingleNode("xml_api_reply/weather/problem_cause") == null)
                    {
                        this.initCurrentConditions();
                        this.initForecastConditions();
                    }

                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        private void initForecastConditionsDummy()
        {
           
            Conditions c;
            // Four entries starting today and wrapping past Saturday: on a Friday (5) they get 5,
            // 6, 0 and 1.
            for (int count = 0; count < 4; count++)
            {
               c = new Conditions();
               c.NumericDayOfWeek = ((int)DateTime.Now.DayOfWeek + count) % 7;
               this.forecastConditions.Add(c);
            }
            
        }
        private void initForecastConditions()
        {
            // Replaces the placeholder list outright, so a reply with no forecast_conditions nodes
            // leaves the forecast empty rather than keeping the four placeholders.
            forecastConditions = new List<Conditions>();
            int i = 0;
            Conditions c;
            foreach (XmlNode childrenNode in xmlConditions.SelectNodes("/xml_api_reply/weather/forecast_conditions"))
            {
                c = new Conditions();

                // Every forecast entry gets the same city, read from the shared
                // forecast_information node rather than from childrenNode.
                c.City = getXmlConditionsField("/xml_api_reply/weather/forecast_information/city");
                c.Condition = getXmlConditionsField(childrenNode, "condition");
                c.High = getXmlConditionsField(childrenNode, "high");
                c.Low = getXmlConditionsField(childrenNode, "low");
                c.DayOfWeek = getXmlConditionsField(childrenNode, "day_of_week");
                c.Icon = getXmlConditionsField(childrenNode, "icon");
                // Shifts whatever day number a new Conditions starts with by the node's position
                // i, wrapping at 7.
                c.NumericDayOfWeek = (c.NumericDayOfWeek + i) % 7;

                forecastConditions.Add(c);

                i++;
            }
        }

        private void initCurrentConditions()
        {
            currentConditions.City = getXmlConditionsField("/xml_api_reply/weather/forecast_information/city");
            currentConditions.Condition = getXmlConditionsField("/xml_api_reply/weather/current_conditions/condition");
            currentConditions.Temp = getXmlConditionsField("/xml_api_reply/weather/current_conditions/temp_c");
            currentConditions.Humidity = getXmlConditionsField("/xml_api_reply/weather/current_conditions/humidity");
            currentConditions.Wind = getXmlConditionsField("/xml_api_reply/weather/current_conditions/wind_condition");
            currentConditions.Icon = getXmlConditionsField("/xml_api_reply/weather/current_conditions/icon"); 
        }

        private String getXmlConditionsField(XmlNode node, String fieldName){
           try
           {
               // A missing child node or data attribute throws NullReferenceException, which the
               // catch turns into NO_DATA_LABEL.
               return node.SelectSingleNode(fieldName).Attributes["data"].InnerText;
           }
           catch
           {
               return NO_DATA_LABEL;
            }
        }

        private String getXmlConditionsField(String fieldName)
        {
            try
            {
                // Works like the node overload, but evaluates an absolute XPath against the whole
                // loaded document.
                return this.xmlConditions.SelectSingleNode(fieldName).Attributes["data"].InnerText;
            }
            catch
            {
                return NO_DATA_LABEL;
            }
        }

        #region AccessorsAndMutators

        public Conditions CurrentConditions
        {
            get { return this.currentConditions; }
            set { this.currentConditions = value; }
        }

        public List<Conditions> ForecastConditions
        {
            get { return this.forecastConditions; }
            set { this.forecastConditions = value; }
        }

        #endregion
    }
}
