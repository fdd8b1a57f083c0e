#!/usr/bin/env bash
# Builds the solution and runs the tests on a clean checkout: installs what is missing, starts the
# private MariaDB instance with the spec server's schema (the tests start the SQL Server stand-in
# themselves), runs xunit under a virtual display, and stops the instance again if it started it.
set -e
cd "$(dirname "$0")/.."
bash scripts/setup.sh
dotnet build Belmebex.sln -nologo -v q -clp:NoSummary
if ! bash scripts/db.sh sql -e 'select 1' >/dev/null 2>&1; then
	bash scripts/db.sh start
	trap 'bash scripts/db.sh stop' EXIT   # stop only the instance this script started
fi
bash Belmebex/sql/load.sh
bash BelmebexLicensingService/sql/load.sh
xvfb-run -a dotnet test tests/Belmebex.Tests.csproj --no-build -nologo
