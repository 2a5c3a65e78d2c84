#!/usr/bin/env bash
# The test WMS: Debian's MapServer CGI over tests/wms/test.map, served on 127.0.0.1:8089 by
# python3's CGI web server (http://127.0.0.1:8089/cgi-bin/mapserv). Installs what is missing and
# starts the server only if it is not running.
set -eu
cd "$(dirname "$0")/../wms"
need=""
for p in cgi-mapserver python3 curl; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
url="http://127.0.0.1:8089/cgi-bin/mapserv?SERVICE=WMS&REQUEST=GetCapabilities"
if ! curl -sf "$url" 2>/dev/null | grep -q WMS_Capabilities; then
  nohup /usr/bin/python3 -m http.server --cgi --bind 127.0.0.1 8089 >/tmp/mirevo-wms.log 2>&1 &
  for i in $(seq 50); do
    curl -sf "$url" 2>/dev/null | grep -q WMS_Capabilities && break
    sleep 0.2
  done
fi
curl -sf "$url" | grep -q WMS_Capabilities || { echo "The test WMS did not start (/tmp/mirevo-wms.log)" >&2; exit 1; }
