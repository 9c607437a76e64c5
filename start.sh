#!/usr/bin/env bash
# Starts the game server stand-in and the Player together: type the Player's commands (tap NAME, type NAME
# TEXT, wait SECONDS, screen, quit); quitting ends both. The game's log goes to player.log, the server's to
# server.log; PlayerPrefs stay in playerprefs.json (the server starts afresh, so a stored player unknown to it
# is registered anew).
# Options are passed to the Player (--prefs PATH, --log PATH); PORT picks the server's port (3000).
set -e
cd "$(dirname "$0")"
PORT=${PORT:-3000}
dotnet build SlotExtra.sln -nologo -v q -clp:ErrorsOnly
rm -f server.log
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port "$PORT" < /dev/null > server.log 2>&1 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
# Its "listening" line, not a probe: a connection while HttpListener starts up can crash it.
until grep -qs listening server.log; do
    kill -0 $SERVER 2>/dev/null || { cat server.log; exit 1; }
    sleep 0.2
done
dotnet Player/bin/Debug/net10.0/Player.dll --server "http://127.0.0.1:$PORT" --log player.log "$@"
