#!/usr/bin/env bash
# Stops what host/start.sh started.
run=${WEBMON_RUN_DIR:-/tmp/webmonitor}
[ -f "$run/nginx.pid" ] && nginx -c "$run/nginx.conf" -s stop 2>/dev/null
if [ -f "$run/fastcgi.pid" ]; then
    kill "$(cat "$run/fastcgi.pid")" 2>/dev/null
    rm -f "$run/fastcgi.pid"
fi
exit 0
