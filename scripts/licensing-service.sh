#!/usr/bin/env bash
# Starts or stops the licensing service's console host (BelmebexLicensingService/host, built
# beforehand) on the private MariaDB instance of scripts/db.sh, which also holds `interweb`.
# Usage: scripts/licensing-service.sh start | stop
set -e
top=$(cd "$(dirname "$0")/.." && pwd)
dir=${BELMEBEX_DB_DIR:-$top/.db}
pidfile=$dir/licensing-service.pid
exe=$top/BelmebexLicensingService/host/bin/Debug/net48/BelmebexLicensingServiceHost.exe
case ${1:-start} in
start)
	if [ -f "$pidfile" ] && kill -0 "$(cat "$pidfile")" 2>/dev/null; then exit 0; fi
	"$top/scripts/db.sh" start
	bash "$top/BelmebexLicensingService/sql/load.sh"
	mono "$exe" >"$dir/licensing-service.log" 2>&1 &
	echo $! >"$pidfile"
	for i in $(seq 60); do grep -qs listening "$dir/licensing-service.log" || ! kill -0 $! 2>/dev/null && break; sleep 0.5; done
	grep -qs listening "$dir/licensing-service.log" || { cat "$dir/licensing-service.log" >&2; exit 1; }
	;;
stop)
	[ -f "$pidfile" ] && kill "$(cat "$pidfile")" 2>/dev/null || true
	rm -f "$pidfile"
	;;
esac
