#!/usr/bin/env bash
# Starts or stops the licensing service's console host (002_BelmebexLicensingService/host, built
# beforehand) on the private MariaDB instance of scripts/db.sh, which also holds `interweb`.
# Usage: scripts/licensing-service.sh start | stop
set -e
top=$(cd "$(dirname "$0")/.." && pwd)
dir=${BELMEBEX_DB_DIR:-$top/.db}
pidfile=$dir/licensing-service.pid
exe=$top/002_BelmebexLicensingService/host/bin/Debug/net48/BelmebexLicensingServiceHost.exe
case ${1:-start} in
start)
	if [ -f "$pidfile" ] && kill -0 "$(cat "$pidfile")" 2>/dev/null; then exit 0; fi
	"$top/scripts/db.sh" start
	"$top/scripts/db.sh" sql -e 'CREATE DATABASE IF NOT EXISTS interweb'
	"$top/scripts/db.sh" sql interweb <"$top/002_BelmebexLicensingService/sql/interweb.sql"
	# The service's own login, as its App.config names it; it only reads.
	"$top/scripts/db.sh" sql -e "CREATE USER IF NOT EXISTS 'licensing'@'127.0.0.1' IDENTIFIED BY 'licensing';
		GRANT SELECT ON interweb.* TO 'licensing'@'127.0.0.1'"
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
