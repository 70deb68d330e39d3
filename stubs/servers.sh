#!/bin/bash
# Stand-in for the launcher's version and update servers, which can't be had. As root, it starts
# Debian's MariaDB with the launcher's schema (004_GARRENOLauncher/VersionsDS.sql) and the rows of
# stubs/versions.sql, builds the stand-in updater (stubs/update) into updates/, and serves that
# folder over FTP on 127.0.0.1:2121 with Debian's pyftpdlib, for the user and password that the
# launcher's frmUpdates sends. Servers already running are left as they are.
set -euo pipefail
cd "$(dirname "$0")/.."

if ! mysqladmin ping --silent >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    (setsid mysqld_safe --user=mysql >/dev/null 2>&1 &)
    for i in $(seq 30); do mysqladmin ping --silent >/dev/null 2>&1 && break; sleep 1; done
fi
mysql -uroot < 004_GARRENOLauncher/VersionsDS.sql
mysql -uroot < stubs/versions.sql

dotnet build stubs/update/update.csproj -v quiet -nologo
if ! (exec 3<>/dev/tcp/127.0.0.1/2121) 2>/dev/null; then
    (setsid /usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p 2121 -d updates -u YOUR_USERNAME -P YOUR_PASSWORD >/dev/null 2>&1 &)
    for i in $(seq 20); do (exec 3<>/dev/tcp/127.0.0.1/2121) 2>/dev/null && break; sleep 0.5; done
fi
