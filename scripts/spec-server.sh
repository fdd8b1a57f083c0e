#!/usr/bin/env bash
# Starts the spec server for the tests and the example: the private MariaDB instance (scripts/db.sh),
# the schema (Belmebex/sql/load.sh, when present) and the SQL Server stand-in
# (stubs/SqlServerStandIn, built beforehand), which listens on 127.0.0.1 (port in its App.config).
# Usage: scripts/spec-server.sh start | stop   (stop ends only what start started)
set -e
top=$(cd "$(dirname "$0")/.." && pwd)
dir=${BELMEBEX_DB_DIR:-$top/.db}
exe=$top/stubs/SqlServerStandIn/bin/Debug/net48/SqlServerStandIn.exe
port=$(sed -n 's/.*key="ListenPort" value="\([0-9]*\)".*/\1/p' "$exe.config" 2>/dev/null)
port=${port:-14330}
case ${1:-start} in
start)
	mkdir -p "$dir"
	if ! "$top/scripts/db.sh" sql -e 'select 1' >/dev/null 2>&1; then
		"$top/scripts/db.sh" start
		touch "$dir/spec-server.db-started"
	fi
	if [ -x "$top/Belmebex/sql/load.sh" ]; then "$top/Belmebex/sql/load.sh"; fi
	if [ -f "$dir/standin.pid" ] && kill -0 "$(cat "$dir/standin.pid")" 2>/dev/null; then exit 0; fi
	mono "$exe" >"$dir/standin.log" 2>&1 &
	echo $! >"$dir/standin.pid"
	for i in $(seq 40); do (exec 3<>/dev/tcp/127.0.0.1/"$port") 2>/dev/null && exit 0; sleep 0.25; done
	echo "SQL Server stand-in did not start; see $dir/standin.log" >&2
	exit 1
	;;
stop)
	if [ -f "$dir/standin.pid" ]; then kill "$(cat "$dir/standin.pid")" 2>/dev/null || true; rm -f "$dir/standin.pid"; fi
	if [ -f "$dir/spec-server.db-started" ]; then "$top/scripts/db.sh" stop; rm -f "$dir/spec-server.db-started"; fi
	;;
esac
