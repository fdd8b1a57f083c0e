#!/usr/bin/env bash
# Creates the licensing service's database `interweb` (where missing; interweb.sql only adds missing
# tables) and the service's own read-only login, as its App.config names it, in the private MariaDB
# instance that scripts/db.sh runs.
# Usage: BelmebexLicensingService/sql/load.sh   (after scripts/db.sh start)
set -e
here=$(cd "$(dirname "$0")" && pwd)
sql() { "$here/../../scripts/db.sh" sql "$@"; }
sql -e 'CREATE DATABASE IF NOT EXISTS interweb'
sql interweb <"$here/interweb.sql"
sql -e "CREATE USER IF NOT EXISTS 'licensing'@'127.0.0.1' IDENTIFIED BY 'licensing';
	GRANT SELECT ON interweb.* TO 'licensing'@'127.0.0.1'"
