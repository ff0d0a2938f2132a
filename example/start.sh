#!/usr/bin/env bash
# The start: builds, starts the stand-in game server, runs the example host against it, stops the server.
# Usage: example/start.sh [nickname] [--host ADDR] [--agent PASSWORD=Name ...]   (the server binds port 80: run as root)
set -eu
cd "$(dirname "$0")/.."
dotnet build Game.slnx -v q -nologo > /dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "${@:2}" > /dev/null &
server=$!
trap 'kill $server' EXIT
sleep 1
host=127.0.0.1 prev=
for arg in "${@:2}"; do [ "$prev" = --host ] && host=$arg; prev=$arg; done
dotnet example/bin/Debug/net10.0/Example.dll "${1:-Player}" "$host"
