#!/usr/bin/env bash
# Installs what the machine lacks from Debian's packages; does nothing where they are there.
set -e
need=()
command -v mono >/dev/null 2>&1 && [ -d /usr/lib/mono/4.5 ] || need+=(mono-complete)
command -v mariadbd >/dev/null 2>&1 || need+=(mariadb-server)
command -v xvfb-run >/dev/null 2>&1 || need+=(xvfb)
command -v rsync >/dev/null 2>&1 || true
if [ ${#need[@]} -gt 0 ]; then
	apt-get update -qq
	DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
