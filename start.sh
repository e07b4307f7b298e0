#!/usr/bin/env bash
# Starts a program: ./start.sh "<program>" [arguments]
# It runs bin/Debug/<program>.exe through a copy of the mono binary named <program>, so that the
# process name and MainModule are the program's, with MONO_IOMAP=all, under xvfb-run -a
# when no display is set.
set -euo pipefail
cd "$(dirname "$0")"
prog=${1:?usage: ./start.sh "<program>" [arguments]}; shift
BIN=$(pwd)/bin/Debug
[ -f "$BIN/$prog.exe" ] || bash build.sh
# A running instance keeps its copy: /STOP finds it by name.
mono=$(readlink -f "$(command -v mono)")
cmp -s "$mono" "$BIN/$prog" || cp -f "$mono" "$BIN/$prog"
export MONO_IOMAP=all
for s in stubs/*/start.sh; do [ -f "$s" ] && bash "$s"; done
cd "$BIN"
if [ "$prog" = LorvoNo.Synchronizer.Service ]; then
  # The service runs under mono-service, through a copy of mono whose name ends in "Service.exe",
  # as the code tells the service by its module name. kill <pid> stops it through OnStop.
  cmp -s "$mono" "LorvoNo Synchronizer Service.exe" || cp -f "$mono" "LorvoNo Synchronizer Service.exe"
  # Its object server worker is a hidden form, which needs a display under Mono.
  x=(); [ -n "${DISPLAY:-}" ] || x=(xvfb-run -a)
  exec "${x[@]}" "./LorvoNo Synchronizer Service.exe" /usr/lib/mono/4.5/mono-service.exe -d:"$BIN" -l:"${TMPDIR:-/tmp}/$prog.lock" "$prog.exe" "$@"
fi
if [ -z "${DISPLAY:-}" ]; then exec xvfb-run -a "./$prog" "$prog.exe" "$@"; fi
exec "./$prog" "$prog.exe" "$@"
