#!/usr/bin/env bash
# The project's test command: starts a throw-away PostgreSQL on 127.0.0.1:5432 (the address in
# 002_melnorel/config.xml), loads 003_CydaBex/db/schema.sql and db/phrases.sql, builds the
# solution, runs the tests and stops the server. Exit code = test result.
# If a server already listens on 127.0.0.1:5432, the script stops, unless PG_REUSE=1: then it
# drops and recreates database "melnorel" on that server (trust login as postgres) and leaves it running.
set -euo pipefail
cd "$(dirname "$0")/.."
# Commands run at exit; tests/services.sh may prepend its own: ON_EXIT="kill $PID; $ON_EXIT"
ON_EXIT=""
trap 'eval "$ON_EXIT"' EXIT
DB=melnorel

PGBIN=$(ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -1 || true)
if [ -z "$PGBIN" ] || [ ! -x "$PGBIN/initdb" ]; then
    export DEBIAN_FRONTEND=noninteractive
    # no default cluster: the script makes its own
    mkdir -p /etc/postgresql-common && echo "create_main_cluster = false" > /etc/postgresql-common/createcluster.conf
    apt-get update -qq
    apt-get install -y -qq -o Dpkg::Options::=--force-confold postgresql >/dev/null
    PGBIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
fi
PSQL="$PGBIN/psql -h 127.0.0.1 -p 5432 -U postgres -v ON_ERROR_STOP=1 -q"

as_pg() { if [ "$(id -u)" = 0 ]; then su postgres -s /bin/sh -c "cd / && $1"; else sh -c "$1"; fi; }

if "$PGBIN/pg_isready" -q -h 127.0.0.1 -p 5432; then
    if [ "${PG_REUSE:-0}" != 1 ]; then
        echo "run.sh: a server already listens on 127.0.0.1:5432; stop it or run with PG_REUSE=1 (recreates database $DB there)." >&2
        exit 2
    fi
    $PSQL -c "DROP DATABASE IF EXISTS $DB WITH (FORCE)"
else
    PGTMP=$(mktemp -d /tmp/cydabex-pg.XXXXXX)
    [ "$(id -u)" = 0 ] && chown postgres "$PGTMP"
    ON_EXIT='as_pg "$PGBIN/pg_ctl -D $PGTMP/data -m fast -w stop" >/dev/null 2>&1 || true; rm -rf "$PGTMP"'
    as_pg "$PGBIN/initdb -D $PGTMP/data -U postgres --auth=trust -E UTF8 --locale=C.UTF-8 >$PGTMP/initdb.log 2>&1" || { cat "$PGTMP/initdb.log" >&2; exit 1; }
    as_pg "$PGBIN/pg_ctl -D $PGTMP/data -l $PGTMP/server.log -w start -o \"-c listen_addresses=127.0.0.1 -p 5432 -k $PGTMP\"" >/dev/null || { cat "$PGTMP/server.log" >&2; exit 1; }
fi
$PSQL -c "CREATE DATABASE $DB"
$PSQL -d $DB -f 003_CydaBex/db/schema.sql
if [ -f 003_CydaBex/db/phrases.sql ]; then $PSQL -d $DB -f 003_CydaBex/db/phrases.sql; fi

# ---- hook: other local services the tests need (mail server, weather stand-in, /etc/hosts) ----
if [ -f tests/services.sh ]; then . tests/services.sh; fi
# ---- end hook ----

dotnet build melnorel.sln
dotnet test tests/CydaBex.Tests/CydaBex.Tests.csproj --no-build
