#!/usr/bin/env bash
# Starts the game: the two server stand-ins on 127.0.0.1, then the player on the game's scene.
# Options are the player's (e.g. --seconds 10 --persistent /tmp/device); see README.md.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.sln -v q -nologo >/dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll 2016 & game=$!
dotnet stubs/AccountServer/bin/Debug/net10.0/AccountServer.dll "${ACCOUNT_PORT:-8081}" & account=$!
trap 'kill $game $account 2>/dev/null' EXIT
dotnet stubs/Player/bin/Debug/net10.0/Player.dll --scene Assets/Scenes/Main.txt "$@"
