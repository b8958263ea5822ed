#!/usr/bin/env python3
"""Stand-in for the weather service that CydaBex Weather.cs queries: a plain HTTP server answering
GET /ig/api?weather=LOCATION&hl=LANG in the XML format Weather.cs reads (xml_api_reply/weather/...,
values in "data" attributes, temperatures in degrees Celsius). It has no real weather data: the
conditions of a location are made up from its name and the date, so the same request gives the same
reply on the same day; the four forecast days are counted from today. A location with no letter in
it (empty, say) is unknown and gets a reply with problem_cause.
Usage: weather_server.py [PORT]   (listens on 127.0.0.1, port 80 by default)"""
import datetime, random, sys, zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit
from xml.sax.saxutils import quoteattr

# Icon file names the client ships in 002_melnorel/src/Images/icons/meteo.
ICONS = ["sunny.gif", "mostly_sunny.gif", "partly_cloudy.gif", "mostly_cloudy.gif", "cloudy.gif",
         "chance_of_rain.gif", "rain.gif", "chance_of_storm.gif", "storm.gif", "snow.gif", "fog.gif"]
DAYS = {"it": "lun mar mer gio ven sab dom", "en": "Mon Tue Wed Thu Fri Sat Sun"}
LABELS = {"it": ("Umidità: %d%%", "Vento: %s a %d km/h"), "en": ("Humidity: %d%%", "Wind: %s at %d km/h")}


def field(name, value):
    return "<%s data=%s/>" % (name, quoteattr(str(value)))


def reply(location, lang):
    if not any(c.isalpha() for c in location):
        return "<xml_api_reply version=\"1\"><weather>%s</weather></xml_api_reply>" % field("problem_cause", "")
    lang = lang if lang in DAYS else "en"
    today = datetime.date.today()
    rnd = random.Random(zlib.crc32(("%s|%s" % (location.strip().lower(), today)).encode("utf-8")))
    xml = ["<xml_api_reply version=\"1\"><weather>", "<forecast_information>", field("city", location),
           field("forecast_date", today.isoformat()), field("unit_system", "SI"), "</forecast_information>"]
    days = []
    for i in range(4):
        icon, low = rnd.choice(ICONS), rnd.randint(-5, 25)
        days.append((icon, low, low + rnd.randint(2, 12), DAYS[lang].split()[(today.weekday() + i) % 7]))
    temp, humidity, wind = rnd.randint(days[0][1], days[0][2]), rnd.randint(20, 95), rnd.randint(0, 40)
    xml += ["<current_conditions>", field("condition", days[0][0][:-4].replace("_", " ")), field("temp_c", temp),
            field("temp_f", round(temp * 9 / 5 + 32)), field("humidity", LABELS[lang][0] % humidity),
            field("icon", days[0][0]), field("wind_condition", LABELS[lang][1] % (rnd.choice("NESW"), wind)),
            "</current_conditions>"]
    for icon, low, high, day in days:
        xml += ["<forecast_conditions>", field("day_of_week", day), field("low", low), field("high", high),
                field("icon", icon), field("condition", icon[:-4].replace("_", " ")), "</forecast_conditions>"]
    return "".join(xml + ["</weather></xml_api_reply>"])


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        if url.path != "/ig/api":
            self.send_error(404)
            return
        query = parse_qs(url.query)
        body = reply(query.get("weather", [""])[0], query.get("hl", ["en"])[0]).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 80), Handler).serve_forever()
