#!/bin/bash
# Builds the service and starts it with what it needs from stubs/: the HANA stand-in database
# (stubs/hana/start.sh), then the web application under Mono's ASP.NET host (fastcgi-mono-server4)
# behind nginx on http://127.0.0.1:8080/. `bash serve.sh stop` stops the web server.
set -e
cd "$(dirname "$0")"
ROOT=$PWD
RUN=$ROOT/.run
WEB=$ROOT/src/HANA_WebAPI
mkdir -p "$RUN/nginx"
[ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null || true
pkill -f "fastcgi-mono-server4.*socket=tcp:127.0.0.1:9000" 2>/dev/null || true
[ "$1" = stop ] && exit 0
dotnet build src/HANA_WebAPI -nologo -v q
bash stubs/hana/start.sh
cd "$WEB"
mkdir -p Log
# The push stand-in (stubs/FirebaseAdmin) still reads a service account file: one made here, for this machine only.
if [ ! -f App_Data/firebase-service-account.json ]; then
  mkdir -p App_Data
  KEY=$(openssl genpkey -algorithm RSA -pkeyopt rsa_keygen_bits:2048 2>/dev/null | awk '{printf "%s\\n", $0}')
  printf '{"type":"service_account","project_id":"dorvotor-local","private_key_id":"local","private_key":"%s","client_email":"push@dorvotor-local.iam.gserviceaccount.com","client_id":"1","token_uri":"http://127.0.0.1:8080/token"}\n' "$KEY" > App_Data/firebase-service-account.json
fi
nohup fastcgi-mono-server4 /applications=/:"$WEB"/ /socket=tcp:127.0.0.1:9000 /printlog=true > "$RUN/fastcgi.log" 2>&1 &
cat > "$RUN/nginx.conf" <<CONF
daemon on;
pid $RUN/nginx.pid;
error_log $RUN/nginx/error.log;
events { worker_connections 64; }
http {
  access_log off;
  client_body_temp_path $RUN/nginx/body; fastcgi_temp_path $RUN/nginx/fastcgi;
  proxy_temp_path $RUN/nginx/proxy; uwsgi_temp_path $RUN/nginx/uwsgi; scgi_temp_path $RUN/nginx/scgi;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:8080;
    location / {
      root $WEB;
      fastcgi_pass 127.0.0.1:9000;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
nginx -c "$RUN/nginx.conf"
for i in $(seq 1 60); do
  curl -sf -o /dev/null http://127.0.0.1:8080/api/CategoryList && break
  sleep 1
done
echo "server: http://127.0.0.1:8080/api/<Controller>"
