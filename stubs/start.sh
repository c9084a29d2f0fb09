#!/usr/bin/env bash
# Starts the game's servers (stubs/Server) in the background, then the game (stubs/Host) with http_proxy
# pointing at them. The prefs file is the first argument (default playerprefs.txt). When the servers already
# run (a second player's game on this machine), the game uses them.
cd "$(dirname "$0")/.." || exit 1
dotnet build stubs/Server -v q -nologo >/dev/null && dotnet build stubs/Host -v q -nologo >/dev/null || exit 1
if ! (: </dev/tcp/127.0.0.1/${PHOTON_PORT:-5055}) 2>/dev/null; then
	HTTP_PORT=${HTTP_PORT:-8080} PHOTON_PORT=${PHOTON_PORT:-5055} dotnet stubs/Server/bin/Debug/net10.0/Server.dll >/dev/null &
	server=$!
	trap 'kill $server 2>/dev/null' EXIT
	sleep 1
fi
http_proxy=http://127.0.0.1:${HTTP_PORT:-8080} PHOTON_SERVER=127.0.0.1:${PHOTON_PORT:-5055} dotnet stubs/Host/bin/Debug/net10.0/Host.dll "${1:-playerprefs.txt}"
