#!/usr/bin/env bash
# Starts the app on the stand-in device: the stand-in data server on a free loopback port, then the device program.
# Type "back" or "quit"; arguments go to the device ("--log" prints the app's log too).
set -euo pipefail
cd "$(dirname "$0")/../.."
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
python3 stubs/DataServer/serve.py --port "$port" 2>/dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until python3 -c "import socket; socket.create_connection(('127.0.0.1', $port), 1)" 2>/dev/null; do sleep 0.2; done
export ABFALLRATGEBER_FILES_URL="http://127.0.0.1:$port/"
dotnet run --project stubs/Device -- "$@"
