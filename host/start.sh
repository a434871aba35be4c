#!/usr/bin/env bash
# Builds the console and starts it on http://127.0.0.1:8080/: mono-fastcgi-server4 runs the
# ASP.NET application in src/, nginx (config: host/nginx.conf) serves it. Logs and pid files go
# to $WEBMON_RUN_DIR (default /tmp/webmonitor); $WEBMON_PORT (8080) and $WEBMON_FASTCGI_PORT
# (9000) change the ports. Stop it with host/stop.sh.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
run=${WEBMON_RUN_DIR:-/tmp/webmonitor}
web=$root/src
port=${WEBMON_PORT:-8080}
fcgi=${WEBMON_FASTCGI_PORT:-9000}
mkdir -p "$run/logs" "$run/scanning" "$web/App_Data"

dotnet build "$web/LANDETRO.WebMonitor.UI.csproj" -nologo -v q

# The installer's part: the registry values the console reads (Mono keeps HKLM in files).
csharp -e "var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"SOFTWARE\\LANDETRO\\WebMonitor\");
k.SetValue(\"Path\", \"$web/\"); k.SetValue(\"logdir\", \"$run/logs\"); k.SetValue(\"ScanningDirectory\", \"$run/scanning/\");
if (k.GetValue(\"ID\") == null) k.SetValue(\"ID\", System.Guid.NewGuid().ToString());
k.Close();"
# The installation folder's installers of the remote agents and the relay go here, and its
# Cache folder is the proxy cache's default folder.
mkdir -p "$web/Agent" "$web/Relay" "$web/Cache"

# The directory stand-in's file: the account Web.config signs every request in as.
if [ ! -f "$web/App_Data/Directory.xml" ]; then
    cat > "$web/App_Data/Directory.xml" <<'XML'
<directory>
  <user name="LANDETRO\administrator" sid="S-1-5-21-3623811015-3361044348-30300820-500" email="administrator@landetro.example" />
  <group name="LANDETRO\Domain Admins" sid="S-1-5-21-3623811015-3361044348-30300820-512">
    <member>LANDETRO\administrator</member>
  </group>
</directory>
XML
fi

export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$web/" /socket=tcp:127.0.0.1:$fcgi \
    /logfile="$run/fastcgi.log" /loglevels=Standard > "$run/fastcgi.out" 2>&1 &
echo $! > "$run/fastcgi.pid"

sed -e "s|@WEBROOT@|$web|g" -e "s|@RUNDIR@|$run|g" -e "s|@FASTCGI@|127.0.0.1:$fcgi|g" -e "s|@PORT@|$port|g" \
    "$root/host/nginx.conf" > "$run/nginx.conf"
nginx -c "$run/nginx.conf"

# The first request compiles the views; wait until the application answers.
for i in $(seq 1 120); do
    if curl -sf -o /dev/null -m 60 http://127.0.0.1:$port/WebSiteStatus/Index; then
        echo "WebMonitor UI: http://127.0.0.1:$port/"
        exit 0
    fi
    sleep 1
done
echo "the application did not answer; see $run" >&2
exit 1
