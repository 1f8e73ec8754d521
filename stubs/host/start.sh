#!/usr/bin/env bash
# Starts the server stand-in and the host on the sample application's main page. The port is the
# first argument (8123 by default); the server's log is stubs/server/server.log, the client's log
# the file that BROWSER_CLIENT_LOG names (stubs/host/client.log by default).
set -euo pipefail
cd "$(dirname "$0")/../.."
port=${1:-8123}
export MONO_IOMAP=all
export BROWSER_CLIENT_LOG=${BROWSER_CLIENT_LOG:-$PWD/stubs/host/client.log}
dotnet build BrowserClient.sln -v q -nologo >&2
out=$(mktemp)
mono stubs/server/bin/Debug/net48/AppServer.exe "$port" stubs/server/server.log stubs/server/app > "$out" &
server=$!
trap 'kill $server 2>/dev/null; rm -f "$out"' EXIT
until grep -q listening "$out"; do sleep 0.1; done
# Windows Forms needs a display: Xvfb gives one when there is none
display=()
[ -n "${DISPLAY:-}" ] || display=(xvfb-run -a)
"${display[@]}" mono stubs/host/bin/Debug/net48/Host.exe "http://127.0.0.1:$port/main.html"
