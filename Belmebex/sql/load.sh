#!/usr/bin/env bash
# Loads the spec server's schema into the private MariaDB instance that scripts/db.sh runs: creates
# each database that is missing from its file(s) (a database already present is left alone), and
# the SQL login the library's caller uses (BELMEBEX_SQL_LOGIN / BELMEBEX_SQL_PASSWORD).
# Usage: Belmebex/sql/load.sh   (after scripts/db.sh start)
set -e
here=$(cd "$(dirname "$0")" && pwd)
sql() { "$here/../../scripts/db.sh" sql "$@"; }
login=${BELMEBEX_SQL_LOGIN:-sa}
password=${BELMEBEX_SQL_PASSWORD:-Belmebex-dev1}

load() { # database, files...
	local db=$1; shift
	[ "$(sql -N -e "SELECT COUNT(*) FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = '$db'")" = 0 ] || return 0
	sql -e "CREATE DATABASE \`$db\` CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci"
	if ! cat "$@" | sql "$db"; then
		sql -e "DROP DATABASE \`$db\`"
		echo "load.sh: loading $db failed" >&2
		exit 1
	fi
}
load ESPECS_SYSTEM "$here/especs_system.sql"
load especs_library_template "$here/library_template.sql"
load ESPECS "$here/especs.sql" "$here/especs_procs.sql"

q=${password//\'/\'\'}
for host in 127.0.0.1 localhost; do
	sql -e "CREATE OR REPLACE USER '$login'@'$host' IDENTIFIED BY '$q'; GRANT ALL PRIVILEGES ON *.* TO '$login'@'$host' WITH GRANT OPTION;"
done
