#!/usr/bin/env bash
# Stand-in for the licence server: starts LicenceServer.StandIn (refuses every call) in the background on the address of
# 025's LorvoNo.Licensing.Client.endpoint.config (127.0.0.1, port set there). Idempotent: returns at once when it answers.
set -euo pipefail
cd "$(dirname "$0")/../.."
port=$(grep -o 'address="http://127.0.0.1:[0-9]*' LorvoNo.Licensing.Client/LorvoNo.Licensing.Client.endpoint.config | grep -o '[0-9]*$')
up() { (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; }
up && exit 0
[ -f bin/Debug/LicenceServer.StandIn.exe ] || dotnet build stubs/LicenceServer/LicenceServer.StandIn.csproj -nologo -v:q -clp:ErrorsOnly >/dev/null
cd bin/Debug
setsid nohup mono LicenceServer.StandIn.exe >> LicenceServer.StandIn.log 2>&1 < /dev/null &
for _ in $(seq 100); do up && exit 0; sleep 0.2; done
echo "licence-server stand-in did not start (see bin/Debug/LicenceServer.StandIn.log)"; exit 1
