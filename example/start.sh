#!/bin/bash
# Starts the example site under Mono (fastcgi-mono-server4 behind nginx on 127.0.0.1:${PORT:-8080});
# "start.sh stop" stops it.
cd "$(dirname "$0")"
SITE=$(pwd)
PORT=${PORT:-8080}
RUN=/tmp/welvira-example
if [ -f $RUN/fastcgi.pid ]; then kill $(cat $RUN/fastcgi.pid) 2>/dev/null; nginx -p $RUN -c $RUN/nginx.conf -s stop 2>/dev/null; rm -f $RUN/fastcgi.pid; fi
[ "$1" = stop ] && exit 0
set -e
dotnet build ../src -c Release -nologo -v q -o bin
mkdir -p $RUN/logs
cat > $RUN/nginx.conf <<CONF
daemon on;
pid $RUN/nginx.pid;
error_log $RUN/logs/error.log;
events {}
http {
  access_log off;
  server {
    listen 127.0.0.1:$PORT;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME $SITE\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$((PORT + 1));
    }
  }
}
CONF
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:$SITE /socket=tcp:127.0.0.1:$((PORT + 1)) > $RUN/logs/fastcgi.log 2>&1 &
echo $! > $RUN/fastcgi.pid
nginx -p $RUN -c $RUN/nginx.conf
for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:$PORT/Default.aspx && break; sleep 1; done
echo "Example site: http://127.0.0.1:$PORT/Default.aspx"
