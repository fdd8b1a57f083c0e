#!/usr/bin/env bash
# Builds the solution and runs the tests on a clean checkout: installs what is missing,
# starts the services the tests need, runs xunit under a virtual display.
set -e
cd "$(dirname "$0")/.."
bash scripts/setup.sh
dotnet build Belmebex.sln -nologo -v q -clp:NoSummary
xvfb-run -a dotnet test tests/Belmebex.Tests.csproj --no-build -nologo
