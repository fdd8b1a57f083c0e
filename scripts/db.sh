#!/usr/bin/env bash
# Starts the private MariaDB instance that holds the spec server's databases (and the licensing
# service's `interweb`): its own data folder, port and socket, table names case-insensitive.
# Usage: scripts/db.sh start | stop | sql [args for the mariadb client]
set -e
top=$(cd "$(dirname "$0")/.." && pwd)
dir=${BELMEBEX_DB_DIR:-$top/.db}
port=${BELMEBEX_DB_PORT:-13306}
sock=$dir/mysqld.sock
client() { mariadb --socket="$sock" -uroot "$@"; }
case ${1:-start} in
start)
	if [ -S "$sock" ] && client -e 'select 1' >/dev/null 2>&1; then exit 0; fi
	mkdir -p "$dir"
	if [ ! -d "$dir/data/mysql" ]; then
		mariadb-install-db --no-defaults --datadir="$dir/data" --user="$(id -un)" \
			--auth-root-authentication-method=socket --skip-test-db >"$dir/install.log" 2>&1
	fi
	mariadbd --no-defaults --datadir="$dir/data" --socket="$sock" --port="$port" \
		--bind-address=127.0.0.1 --lower-case-table-names=1 --user="$(id -un)" \
		--max-connections=500 --pid-file="$dir/mysqld.pid" --log-error="$dir/error.log" --skip-log-bin >/dev/null 2>&1 &
	for i in $(seq 60); do client -e 'select 1' >/dev/null 2>&1 && break; sleep 0.5; done
	client -e 'select 1' >/dev/null
	;;
stop)
	pid=$(cat "$dir/mysqld.pid" 2>/dev/null) || exit 0
	kill "$pid" 2>/dev/null || exit 0
	for i in $(seq 60); do kill -0 "$pid" 2>/dev/null || exit 0; sleep 0.5; done   # until the port is free
	;;
sql)
	shift; client "$@"
	;;
esac
