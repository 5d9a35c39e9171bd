#!/usr/bin/env bash
# The start: builds, starts the phone and GeoAR server stand-ins on 127.0.0.1, then the host,
# which reads one user action a line from standard input.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build Landmarks.sln -v q -nologo >&2
dotnet stubs/PhoneGps/bin/Debug/net10.0/PhoneGps.dll 5080 &
phone=$!
dotnet stubs/GeoArServer/bin/Debug/net10.0/GeoArServer.dll 5081 &
server=$!
trap 'kill $phone $server' EXIT
PHONE_GATEWAY=127.0.0.1 dotnet example/bin/Debug/net10.0/Host.dll http://127.0.0.1:5081
