#!/usr/bin/env bash
# Starts the stand-in server on a loopback port, then the game's console host with http_proxy pointing at it;
# the server stops when the host ends. Usage: ./start.sh [port]
set -euo pipefail
cd "$(dirname "$0")"
port=${1:-5600}
dotnet build -v q -nologo stubs/Server/Server.csproj >/dev/null
dotnet build -v q -nologo host/Host.csproj >/dev/null
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$port" > server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/"$port") 2>/dev/null; do sleep 0.2; done
http_proxy=http://127.0.0.1:$port dotnet host/bin/Debug/net10.0/Host.dll
