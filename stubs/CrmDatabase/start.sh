#!/usr/bin/env bash
# Stand-in for the SuperOffice CRM database server: a PostgreSQL 15 cluster of its own on
# 127.0.0.1:55432 (data in $CRMDB_DIR, default /tmp/lorvono-crmdb), database "superoffice", login
# crm/crm, the CRM tables in schema "crm7" (schema.sql), reached through unixODBC and psqlODBC as
# the data source "LorvoNoCRM". Idempotent: quick when the cluster already runs.
set -euo pipefail
HERE=$(cd "$(dirname "$0")" && pwd)
DIR=${CRMDB_DIR:-/tmp/lorvono-crmdb}
PORT=55432 DB=superoffice DBUSER=crm DBPASS=crm SCHEMA=crm7 DSN=LorvoNoCRM
BIN=/usr/lib/postgresql/15/bin

# PostgreSQL refuses to run as root: root runs the cluster as the postgres user.
if [ "$(id -u)" = 0 ]; then
  as() { runuser -u postgres -- "$@"; }
  mkdir -p "$DIR" && chown postgres "$DIR"
else
  as() { "$@"; }
  mkdir -p "$DIR"
fi

if [ ! -f "$DIR/data/PG_VERSION" ]; then
  as "$BIN/initdb" -D "$DIR/data" -U postgres -A trust -E UTF8 >/dev/null
  as sh -c "cat >> '$DIR/data/postgresql.conf'" <<CONF
listen_addresses = '127.0.0.1'
port = $PORT
unix_socket_directories = '$DIR'
CONF
  as sh -c "cat > '$DIR/data/pg_hba.conf'" <<HBA
local all postgres trust
host  all all 127.0.0.1/32 scram-sha-256
HBA
fi

as "$BIN/pg_ctl" -D "$DIR/data" status >/dev/null 2>&1 ||
  as "$BIN/pg_ctl" -D "$DIR/data" -l "$DIR/server.log" -w start >/dev/null

admin() { as "$BIN/psql" -h "$DIR" -p "$PORT" -U postgres -d postgres -qAtX -v ON_ERROR_STOP=1 "$@"; }
[ "$(admin -c "SELECT 1 FROM pg_roles WHERE rolname = '$DBUSER'")" = 1 ] ||
  admin -c "CREATE ROLE $DBUSER LOGIN PASSWORD '$DBPASS'"
[ "$(admin -c "SELECT 1 FROM pg_database WHERE datname = '$DB'")" = 1 ] ||
  admin -c "CREATE DATABASE $DB OWNER $DBUSER"

export PGPASSWORD=$DBPASS
crm() { psql -h 127.0.0.1 -p "$PORT" -U "$DBUSER" -d "$DB" -qAtX -v ON_ERROR_STOP=1 "$@"; }
# CRMDB_FRESH=1 (CI) starts from the schema alone, whatever earlier runs left in the data folder.
[ "${CRMDB_FRESH:-}" = 1 ] && crm -c "DROP SCHEMA IF EXISTS $SCHEMA CASCADE" >/dev/null 2>&1
if [ "$(crm -c "SELECT 1 FROM information_schema.schemata WHERE schema_name = '$SCHEMA'")" != 1 ]; then
  { echo "BEGIN; CREATE SCHEMA $SCHEMA; SET search_path TO $SCHEMA;"; cat "$HERE/schema.sql"; echo "COMMIT;"; } | crm >/dev/null
fi

# The data source: a system DSN as root, a user DSN otherwise.
scope=-l; [ "$(id -u)" = 0 ] || scope=-h
odbcinst -q -d -n "PostgreSQL Unicode" >/dev/null 2>&1 ||
  odbcinst -i -d -f /usr/share/psqlodbc/odbcinst.ini.template >/dev/null
odbcinst -u -s $scope -n "$DSN" >/dev/null 2>&1 || true
tmpl=$(mktemp)
cat > "$tmpl" <<INI
[$DSN]
Description=Stand-in for the SuperOffice CRM database
Driver=PostgreSQL Unicode
Servername=127.0.0.1
Port=$PORT
Database=$DB
ByteaAsLongVarBinary=1
INI
odbcinst -i -s $scope -f "$tmpl" >/dev/null
rm -f "$tmpl"
