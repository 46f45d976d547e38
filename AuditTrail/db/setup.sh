#!/usr/bin/env bash
# Installs MariaDB (Debian's mariadb-server) if missing, starts it and loads the AuditTrail
# database: bash AuditTrail/db/setup.sh (as root).
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mariadbd >/dev/null && ! command -v mysqld >/dev/null; then
    apt-get install -y -q mariadb-server mariadb-client
fi
if ! mariadb-admin ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    (mysqld_safe >/dev/null 2>&1 &)
    for i in $(seq 1 60); do mariadb-admin ping >/dev/null 2>&1 && break; sleep 1; done
fi
mariadb < audittrail.sql
