#!/usr/bin/env bash
# Starts the server stand-in on 127.0.0.1 and the game's player together; the player reads commands from stdin.
set -euo pipefail
cd "$(dirname "$0")"
PORT="${SERVER_PORT:-5080}"
for project in stubs/Server/Server.csproj player/Player.csproj; do
    out=$(dotnet build "$project" -nologo -v q 2>&1) || { echo "$out" >&2; exit 1; }
done
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$PORT" </dev/null >/dev/null &
SERVER=$!
trap 'kill $SERVER 2>/dev/null || true' EXIT
for _ in $(seq 50); do
    (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && break
    sleep 0.2
done
export GAME_HOSTS="time.example=127.0.0.1:$PORT,scores.example=127.0.0.1:$PORT"
export PLAYERPREFS_FILE="${PLAYERPREFS_FILE:-$PWD/playerprefs.json}"
dotnet player/bin/Debug/net10.0/Player.dll
