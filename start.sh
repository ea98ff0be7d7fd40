#!/bin/bash
# Installs the Debian packages AutoTask needs, builds it and serves it on http://127.0.0.1:8080 until stopped.
cd "$(dirname "$0")"
for Package in mono-fastcgi-server4 libmono-system-web-mvc3.0-cil nginx-light; do
  dpkg -s $Package >/dev/null 2>&1 || Missing="$Missing $Package"
done
[ -z "$Missing" ] || { apt-get update && apt-get install -y $Missing; } || exit 1
dotnet build src || exit 1
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 & Mono=$!
nginx -p "$PWD/src" -c "$PWD/nginx.conf" -g 'daemon off;' & Nginx=$!
trap 'kill $Mono $Nginx 2>/dev/null; wait' EXIT
trap exit INT TERM
wait -n
