#!/bin/bash
# Starts the stand-in for SAP HANA (the company database DORVOTOR) and the mail server:
# PostgreSQL 15 (Debian cluster 15/main) with role SYSTEM/manager and a fresh database DORVOTOR
# loaded from functions.sql, schema.sql, schema_di.sql, views.sql, seed.sql (those that exist);
# relay.py on 127.0.0.1:30015 (HANA's port, HANA dialect -> PostgreSQL); a mail catcher
# (mail.py) on 127.0.0.1:2525 writing mail to .run/mail.log. Pids and logs go to .run/ at the repo root.
# Idempotent: run it again to get a fresh database and restarted relay and mail catcher.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
run="$here/../../.run"
mkdir -p "$run"
run=$(cd "$run" && pwd)

as_postgres() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }

pg_lsclusters -h | grep '^15 main ' >/dev/null || pg_createcluster 15 main
pg_lsclusters -h | grep '^15 main .* online' >/dev/null || pg_ctlcluster 15 main start
for _ in $(seq 60); do pg_isready -q -h 127.0.0.1 -p 5432 && break; sleep 0.5; done

as_postgres psql -X -q -v ON_ERROR_STOP=1 -p 5432 -d postgres <<'SQL'
SELECT 'CREATE ROLE "SYSTEM" LOGIN SUPERUSER' WHERE NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'SYSTEM') \gexec
ALTER ROLE "SYSTEM" LOGIN SUPERUSER PASSWORD 'manager';
DROP DATABASE IF EXISTS "DORVOTOR" WITH (FORCE);
CREATE DATABASE "DORVOTOR" OWNER "SYSTEM" ENCODING 'UTF8' TEMPLATE template0;
SQL

export PGOPTIONS='-c client_min_messages=warning'
for f in functions schema schema_di views seed; do
    [ -f "$here/$f.sql" ] || continue
    PGPASSWORD=manager psql -X -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p 5432 -U SYSTEM -d DORVOTOR -f "$here/$f.sql" >/dev/null
done

# start_bg NAME PORT COMMAND...: (re)start a background process, pid in .run/NAME.pid, wait for its port
start_bg() {
    local name=$1 port=$2 pid; shift 2
    if [ -f "$run/$name.pid" ]; then
        pid=$(cat "$run/$name.pid")
        grep -qa -e relay.py -e mail.py "/proc/$pid/cmdline" 2>/dev/null && kill "$pid" 2>/dev/null || true
        rm -f "$run/$name.pid"
        for _ in $(seq 20); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null || break; sleep 0.25; done
    fi
    nohup "$@" >>"$run/$name.log" 2>&1 </dev/null &
    echo $! >"$run/$name.pid"
    for _ in $(seq 40); do
        (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && return 0
        sleep 0.25
    done
    echo "start.sh: $name does not accept connections on 127.0.0.1:$port (see .run/$name.log)" >&2
    return 1
}

start_bg relay 30015 /usr/bin/python3 -u "$here/relay.py" 30015 5432
# the mail server's certificate, made for 127.0.0.1 and trusted by Mono (the code sends with EnableSsl = true);
# its subject is new each time, as cert-sync drops a trusted certificate whose subject a new one repeats
if [ ! -f "$run/mail-cert.pem" ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -keyout "$run/mail-key.pem" -out "$run/mail-cert.pem" -days 3650 \
        -subj "/CN=127.0.0.1/O=DorvoTor mail stand-in $(date +%s%N)" -addext "subjectAltName=IP:127.0.0.1" 2>/dev/null
fi
cert-sync --user "$run/mail-cert.pem" >/dev/null
OPENSSL_CONF="$here/mail-openssl.cnf" start_bg mail 2525 /usr/bin/python3 -u "$here/mail.py" 2525 \
    "$run/mail-cert.pem" "$run/mail-key.pem" invoices@dorvotor.example mailpass "$run/mail.log"
echo "HANA stand-in: DORVOTOR on 127.0.0.1:30015 (relay) -> 127.0.0.1:5432; mail catcher on 127.0.0.1:2525"
