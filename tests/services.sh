# Sourced by tests/run.sh (needs root): local servers for the hosts the code names. /etc/hosts points
# smtp.mail.example (Mailer.cs, port 25) and www.google.com (Weather.cs, port 80) at 127.0.0.1, where
# stubs/smtp/smtp_sink.py stores each mail it receives as JSON in $SMTP_SINK_DIR (the tests read it)
# and stubs/weather/weather_server.py answers the weather requests. Both stop when run.sh exits.
for h in smtp.mail.example www.google.com; do
    grep -qE "^127\.0\.0\.1[[:space:]].*\b$h\b" /etc/hosts || echo "127.0.0.1 $h" >> /etc/hosts
done
for p in 25 80; do
    if (exec 3<>/dev/tcp/127.0.0.1/$p) 2>/dev/null; then echo "services.sh: port $p is taken" >&2; exit 1; fi
done
export SMTP_SINK_DIR=$(mktemp -d /tmp/cydabex-mail.XXXXXX)
python3 stubs/smtp/smtp_sink.py "$SMTP_SINK_DIR" 25 > "$SMTP_SINK_DIR.log" 2>&1 &
SMTP_PID=$!
python3 stubs/weather/weather_server.py 80 > "$SMTP_SINK_DIR.weather.log" 2>&1 &
WEATHER_PID=$!
ON_EXIT="kill $SMTP_PID $WEATHER_PID 2>/dev/null || true; rm -rf $SMTP_SINK_DIR*; $ON_EXIT"
for i in $(seq 50); do
    (exec 3<>/dev/tcp/127.0.0.1/25 && exec 4<>/dev/tcp/127.0.0.1/80) 2>/dev/null && break
    sleep 0.2
done
kill -0 $SMTP_PID $WEATHER_PID || { cat "$SMTP_SINK_DIR"*.log >&2; exit 1; }
