#!/usr/bin/env bash
# Builds the app, starts the content host stand-in on 127.0.0.1:${PORT:-8080}, waits until it answers, then
# starts the app against it. Lines "back" and "menu" on standard input are key presses.
set -euo pipefail
cd "$(dirname "$0")/.."
port=${PORT:-8080}
build() {
    local log
    log=$(dotnet build -nologo -v q "$1" 2>&1) || { echo "$log" >&2; return 1; }
}
build stubs/ContentHost
build example
dotnet stubs/ContentHost/bin/Debug/net10.0/ContentHost.dll "$port" &
host=$!
trap 'kill $host' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do
    sleep 0.2
done
dotnet example/bin/Debug/net10.0/Launcher.dll "127.0.0.1:$port"
