#!/usr/bin/env bash
# PROJ for CoordSystem's transforms: Debian's libproj25 and proj-data, installed when missing.
set -eu
need=""
for p in libproj25 proj-data; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get -o DPkg::Lock::Timeout=600 install -y -qq $need >/dev/null
fi
