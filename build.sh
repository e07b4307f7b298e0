#!/usr/bin/env bash
# Builds every part and runs all the tests under Mono; installs what is missing first.
# Prints last: "tests: N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)

need=()
for pkg in mono-complete xvfb xauth unixodbc odbc-postgresql postgresql libsqlite3-0 libmspack0 imagemagick openssl; do
  dpkg -s "$pkg" >/dev/null 2>&1 || need+=("$pkg")
done
if [ ${#need[@]} -gt 0 ]; then
  echo "installing: ${need[*]}"
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null || { echo "install failed"; exit 1; }
fi

export MONO_IOMAP=all
dotnet build LorvoNo.sln -c Debug -nologo -v:q -clp:ErrorsOnly || { echo "build failed"; echo "tests: 0 passed, 1 failed"; exit 1; }

# The stand-ins' services (the CRM database and others) start here, after the build, when they exist.
for s in stubs/*/start.sh; do
  [ -f "$s" ] && { bash "$s" || { echo "stand-in failed: $s"; exit 1; }; }
done


RUNNER=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe 2>/dev/null | head -1)
rm -rf .test-results && mkdir -p .test-results
rc=0
for proj in $(grep -o 'tests[\\/][^"]*\.csproj' LorvoNo.sln | tr '\\' '/'); do
  name=$(basename "$proj" .csproj)
  dll="$(dirname "$proj")/bin/Debug/$name.dll"
  echo "== $name"
  ( cd "$(dirname "$dll")" && timeout 900 xvfb-run -a mono "$RUNNER" "$name.dll" -noshadow -parallel none -xml "$ROOT/.test-results/$name.xml" ) || rc=1
  [ -f ".test-results/$name.xml" ] || { echo "$name: no results"; rc=1; echo "<assemblies><assembly passed=\"0\" failed=\"1\"/></assemblies>" > ".test-results/$name.xml"; }
done
python3 - <<'PY'
import glob, xml.etree.ElementTree as ET
p = f = 0
for x in glob.glob(".test-results/*.xml"):
    for a in ET.parse(x).getroot().iter("assembly"):
        p += int(a.get("passed", 0)); f += int(a.get("failed", 0)) + int(a.get("errors", 0) or 0)
print(f"tests: {p} passed, {f} failed")
PY
exit $rc
