#!/usr/bin/env bash
# Stand-in for the Oracle server: starts the local MariaDB (run in sql_mode=ORACLE by the
# OracleClient stand-in) on 127.0.0.1 if it isn't running, and lays a fresh PLANTS database,
# owned by the user PLANTS with the password that the Loader sends, from the Oracle schema.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
if ! mariadb-admin ping >/dev/null 2>&1; then
    service mariadb start
fi
mariadb <<SQL
DROP DATABASE IF EXISTS PLANTS;
CREATE DATABASE PLANTS;
CREATE USER IF NOT EXISTS 'PLANTS'@'%' IDENTIFIED BY 'YOUR_PASSWORD';
GRANT ALL ON PLANTS.* TO 'PLANTS'@'%';
SQL
{ echo "SET SESSION sql_mode = 'ORACLE';"; cat "$here/../Plants.OracleDAL/sql/schema.sql"; } | mariadb PLANTS
echo "database PLANTS ready on 127.0.0.1"
