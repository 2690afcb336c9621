#!/usr/bin/env bash
# Starts the replacement web API on a loopback port and the app in the stand-in phone, pointed at it.
set -eu
cd "$(dirname "$0")"
port=${OBJECTION_PORT:-5080}
dotnet build ObjectionApp.slnx -v q -nologo >&2
dotnet stubs/ObjectionServer/bin/Debug/net10.0/ObjectionServer.dll --urls "http://127.0.0.1:$port" >&2 &
trap 'kill $!' EXIT
sleep 2
OBJECTION_API_URL="http://127.0.0.1:$port" dotnet stubs/Phone/bin/Debug/net10.0/Phone.dll
