#!/usr/bin/env bash
# Starts the program on http://127.0.0.1:8080/: fastcgi-mono-server4 behind nginx, from the repo root,
# with the stand-ins of stubs/ (built by the README's build command).
cd "$(dirname "$0")"
mkdir -p host/tmp
trap 'kill $(jobs -p) 2>/dev/null' EXIT
trap exit INT TERM
mono stubs/bin/Debug/net48/Stubs.exe &
fastcgi-mono-server4 /applications=/:"$PWD" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/" -c host/nginx.conf &
wait
