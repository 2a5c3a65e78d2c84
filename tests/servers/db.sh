#!/usr/bin/env bash
# PostgreSQL with PostGIS and MariaDB on 127.0.0.1 for the database layer tests: installs what is
# missing, starts what is not running, and makes the database "mirevo" (user mirevo, password
# mirevo) in both, once. Its tables hold the features of tests/data in SRID 4326: points, polylines,
# polygons (geometry column geom, attributes name, code, value, flag, day), xy_points (x, y
# columns), wkb_polygons (WKB in column wkb) and shp_polygons (shapefile record bytes in shp).
set -eu
cd "$(dirname "$0")/../data"
need=""
for p in postgresql postgresql-15-postgis-3 mariadb-server; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq -o DPkg::Lock::Timeout=600 $need >/dev/null
fi

# Start the servers (listening on 127.0.0.1 only by their Debian defaults).
pg_lsclusters -h | grep -q . || pg_createcluster 15 main >/dev/null
pg_lsclusters -h | grep -q online || pg_ctlcluster 15 main start
mysqladmin ping >/dev/null 2>&1 || service mariadb start >/dev/null
for i in $(seq 30); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done

# The content of each record of a .shp file as hex, one record a line.
shp_records() {
  local size off words
  size=$(stat -c %s "$1"); off=100
  while [ "$off" -lt "$size" ]; do
    words=$((16#$(od -An -tx1 -j $((off + 4)) -N4 "$1" | tr -d ' \n')))
    od -An -tx1 -v -j $((off + 8)) -N $((words * 2)) "$1" | tr -d ' \n'; echo
    off=$((off + 8 + words * 2))
  done
}

cols="gid, name, code, value, flag, day"
rows() {
  local n=1 sep=""
  while [ $# -gt 0 ]; do
    printf "%s(%d, '%s', %s, %s, %s, '%s', ST_GeomFromText('%s', 4326))" "$sep" $n "$1" "$2" "$3" "$4" "$5" "$6"
    sep=","; n=$((n + 1)); shift 6
  done
  echo ";"
}
inserts="INSERT INTO points ($cols, geom) VALUES $(rows Alpha 100 1.5 true 2020-01-01 'POINT(5 5)' Beta 200 2.5 false 2020-01-01 'POINT(25 5)' Gamma 300 3.5 true 2020-01-01 'POINT(15 30)' Delta 400 4.5 false 2020-01-01 'POINT(6 5)')
INSERT INTO polylines ($cols, geom) VALUES $(rows Road 10 30 true 2020-01-01 'LINESTRING(0 15,30 15)' River 11 50 false 2020-01-01 'LINESTRING(15 -5,15 45)' Path 12 8.5 true 2020-01-01 'LINESTRING(2 2,8 8)')
INSERT INTO polygons ($cols, geom) VALUES $(rows West 1 100.5 true 2020-01-01 'POLYGON((0 0,0 10,10 10,10 0,0 0))' East 2 200.25 false 2020-01-02 'POLYGON((20 0,20 10,30 10,30 0,20 0))' North 3 300 true 2020-01-03 'POLYGON((0 20,0 40,30 40,30 20,0 20),(10 25,20 25,20 35,10 35,10 25))')
CREATE TABLE xy_points AS SELECT $cols, ST_X(geom) AS x, ST_Y(geom) AS y FROM points;
CREATE TABLE wkb_polygons AS SELECT $cols, ST_AsBinary(geom) AS wkb FROM polygons;
CREATE TABLE shp_polygons AS SELECT $cols, ST_AsBinary(geom) AS shp FROM polygons;"
shp_updates() {  # $1: printf format of a hex literal
  local n=1
  shp_records polygons.shp | while read -r hex; do
    printf "UPDATE shp_polygons SET shp = $1 WHERE gid = %d;\n" "$hex" $n; n=$((n + 1))
  done
}
attrs="gid INT PRIMARY KEY, name VARCHAR(20), code INT, value DOUBLE PRECISION, flag BOOLEAN, day DATE"

pg() { su postgres -c "psql -qtAX -v ON_ERROR_STOP=1 -d $1"; }
if [ "$(echo "SELECT 1 FROM pg_database WHERE datname = 'mirevo'" | pg postgres)" != 1 ]; then
  echo "CREATE ROLE mirevo LOGIN PASSWORD 'mirevo'" | pg postgres 2>/dev/null || true
  echo "CREATE DATABASE mirevo OWNER mirevo" | pg postgres
fi
if [ "$(echo "SELECT to_regclass('shp_polygons') IS NOT NULL" | pg mirevo)" != t ]; then
  { echo "BEGIN; CREATE EXTENSION IF NOT EXISTS postgis; SET ROLE mirevo;"
    for t in points:Point polylines:LineString polygons:Polygon; do
      echo "CREATE TABLE ${t%%:*} ($attrs, geom geometry(${t#*:}, 4326));"
    done
    echo "$inserts"; shp_updates "decode('%s', 'hex')"; echo "COMMIT;"
  } | pg mirevo >/dev/null 2>&1
fi

my() { mysql -uroot -N "$@"; }
if [ -z "$(my -e "SELECT 1 FROM information_schema.tables WHERE table_schema = 'mirevo' AND table_name = 'shp_polygons'")" ]; then
  { echo "DROP DATABASE IF EXISTS mirevo; CREATE DATABASE mirevo;"
    echo "CREATE USER IF NOT EXISTS 'mirevo'@'%' IDENTIFIED BY 'mirevo'; GRANT ALL ON mirevo.* TO 'mirevo'@'%'; USE mirevo;"
    for t in points:POINT polylines:LINESTRING polygons:POLYGON; do
      echo "CREATE TABLE ${t%%:*} ($attrs, geom ${t#*:} REF_SYSTEM_ID=4326);"
    done
    echo "$inserts"; shp_updates "X'%s'"
  } | my
fi
