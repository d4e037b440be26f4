#!/bin/bash
# Stops what start.sh started for the SAP HANA stand-in: the relay, the mail server (by their
# pids in .run/) and the PostgreSQL cluster 15/main.
here=$(cd "$(dirname "$0")" && pwd)
run="$here/../../.run"
for name in relay mail; do
    pid=$(cat "$run/$name.pid" 2>/dev/null) || continue
    grep -qa -e relay.py -e mail.py "/proc/$pid/cmdline" 2>/dev/null && kill "$pid" 2>/dev/null
    rm -f "$run/$name.pid"
done
pg_lsclusters -h | grep '^15 main .* online' >/dev/null && pg_ctlcluster 15 main stop
exit 0
