#!/usr/bin/env bash
# Starts the backend stand-in with example/routes.json, runs the example against it, then ends both.
set -euo pipefail
cd "$(dirname "$0")/.."
port=${PORT:-5050}
dotnet build stubs/Server -v q -nologo >/dev/null
dotnet build example -v q -nologo >/dev/null
dotnet run --no-build --project stubs/Server -- "$port" example/routes.json &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
dotnet run --no-build --project example -- "http://127.0.0.1:$port"
