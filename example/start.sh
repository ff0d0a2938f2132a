#!/usr/bin/env bash
# The start: builds, starts the stand-in game server, runs the example host against it, stops the server.
# Usage: example/start.sh [nickname] [server options...]   (the server binds port 80: run as root)
set -eu
cd "$(dirname "$0")/.."
dotnet build Game.slnx -v q -nologo > /dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "${@:2}" > /dev/null &
server=$!
trap 'kill $server' EXIT
sleep 1
dotnet example/bin/Debug/net10.0/Example.dll "${1:-Player}"
