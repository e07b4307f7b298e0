#!/usr/bin/env bash
# Stand-in for a Domino server install, for a try of the 027 set-up wizard: copies this folder to
# TARGET (default /tmp/domino) and points Mono's registry key HKLM\SOFTWARE\Lotus\Domino\1 at it
# (Path = TARGET, where notes.ini is; DataPath = TARGET/data, where servlets.properties is).
set -euo pipefail
target=${1:-/tmp/domino}
mkdir -p "$target"
cp -r "$(dirname "$0")"/notes.ini "$(dirname "$0")"/data "$target"/
target=$(readlink -f "$target")
csharp -e "var k = @\"HKEY_LOCAL_MACHINE\SOFTWARE\Lotus\Domino\1\"; Microsoft.Win32.Registry.SetValue(k, \"Path\", @\"$target\"); Microsoft.Win32.Registry.SetValue(k, \"DataPath\", @\"$target/data\");"
echo "HKLM\\SOFTWARE\\Lotus\\Domino\\1: Path=$target DataPath=$target/data"
