/*
 * Checks that Weather.init fills one current and four forecast Conditions from a reply, and that a
 * reply for an empty city name leaves them at their defaults. In both cases init returns true, so
 * a failed lookup shows only in the field values.
 */
using System;
using Xunit;
using CydaBex.Struct.WeatherInfo;

namespace CydaBex.Tests
{
    /// <summary>
    /// Weather asks the host named in Weather.cs, which tests/services.sh points at the local
    /// weather stand-in (stubs/weather). Language 1 is 'it' in the seed.
    /// </summary>
    public class WeatherTests
    {
        [Fact]
        public void InitFillsCurrentAndForecastConditionsFromTheReply()
        {
            Weather meteo = new Weather("San Lazzaro di Savena", 1);

            Assert.True(meteo.init());

            Conditions now = meteo.CurrentConditions;
            Assert.Equal("San Lazzaro di Savena", now.City);
            // Temp must be a bare integer, possibly negative, with no unit or degree sign.
            Assert.Matches(@"^-?\d+$", now.Temp);
            Assert.StartsWith("Umidità: ", now.Humidity);
            Assert.EndsWith(".gif", now.Icon);
            Assert.NotEqual(Weather.NO_DATA_LABEL, now.Condition);
            Assert.NotEqual(Weather.NO_DATA_LABEL, now.Wind);
            Assert.Equal(4, meteo.ForecastConditions.Count);
            for (int i = 0; i < 4; i++)
            {
                Conditions day = meteo.ForecastConditions[i];
                Assert.Equal("San Lazzaro di Savena", day.City);
                // Forecast day i must fall i days after today on the test machine, wrapping past
                // Saturday: on a Friday (5), i = 2 gives (5 + 2) % 7 = 0, which is Sunday.
                Assert.Equal(((int)DateTime.Now.DayOfWeek + i) % 7, day.NumericDayOfWeek);
                // A non-numeric Low or High makes int.Parse throw FormatException, which fails the
                // test.
                Assert.True(int.Parse(day.Low) < int.Parse(day.High));
                Assert.EndsWith(".gif", day.Icon);
                Assert.NotEqual(Weather.NO_DATA_LABEL, day.Condition);
                Assert.NotEqual(Weather.NO_DATA_LABEL, day.DayOfWeek);
            }
        }

        [Fact]
        public void ReplyWithProblemCauseLeavesConditionsUnfilled()
        {
            Weather meteo = new Weather("", 1);

            Assert.True(meteo.init());

            Assert.Equal(Weather.NO_DATA_LABEL, meteo.CurrentConditions.City);
            Assert.Equal(Weather.NOT_AVAILABLE_ICON, meteo.CurrentConditions.Icon);
            // The four forecast entries exist even though none were filled.
            Assert.Equal(4, meteo.ForecastConditions.Count);
            Assert.All(meteo.ForecastConditions, day => Assert.Equal(Weather.NO_DATA_LABEL, day.Condition));
        }
    }
}
