#!/usr/bin/env bash
# Builds, then starts the XING API stand-in (stubs/XingApi) on 127.0.0.1:5080, the site under
# fastcgi-mono-server4 with XING_API_URL pointing at the stand-in, and nginx on http://127.0.0.1:8080/.
# ./run.sh stays in the foreground until Ctrl-C; ./run.sh test runs dotnet test against them instead.
set -eu
cd "$(dirname "$0")"
dotnet build
export XING_API_URL=http://127.0.0.1:5080
tmp=$(mktemp -d)
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; wait; rm -rf "$tmp"' EXIT
trap 'exit 130' INT TERM

dotnet stubs/XingApi/bin/Debug/net10.0/XingApi.dll --urls "$XING_API_URL" & pids+=($!)
fastcgi-mono-server4 /applications=/:"$PWD/MvcXingAPI" /socket=tcp:127.0.0.1:9000 & pids+=($!)
nginx -p "$PWD/" -c nginx.conf -e stderr -g "daemon off; pid $tmp/nginx.pid;" & pids+=($!)
for port in 5080 9000 8080; do
    for try in $(seq 60); do (: </dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 1; done
done

if [ "${1:-}" = test ]; then
    dotnet test --no-build
else
    echo "Open http://127.0.0.1:8080/Home/Login to sign in; Ctrl-C stops."
    wait
fi
