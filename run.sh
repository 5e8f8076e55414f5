#!/usr/bin/env bash
# Usage: bash run.sh test   - builds everything and runs the tests
#        bash run.sh start  - builds and starts the program (its services at http://127.0.0.1:8733/<Service>.svc)
set -euo pipefail
cd "$(dirname "$0")"

# Mono runs the net48 build; MariaDB holds the data.
if ! command -v mono >/dev/null || ! command -v mariadbd >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete mariadb-server
fi
if ! mariadb-admin ping --silent 2>/dev/null; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  (mariadbd-safe --user=mysql --bind-address=127.0.0.1 >/dev/null 2>&1 &)
  for _ in $(seq 60); do mariadb-admin ping --silent 2>/dev/null && break; sleep 1; done
fi
# The user the App.config connection strings name; it may create the program's and the tests' databases.
mariadb -e "CREATE USER IF NOT EXISTS 'raldalio'@'127.0.0.1' IDENTIFIED BY 'raldalio';
            CREATE USER IF NOT EXISTS 'raldalio'@'localhost' IDENTIFIED BY 'raldalio';
            GRANT ALL PRIVILEGES ON *.* TO 'raldalio'@'127.0.0.1';
            GRANT ALL PRIVILEGES ON *.* TO 'raldalio'@'localhost';"

case "${1:-}" in
  test)
    dotnet build Raldalio.sln -nologo -v q
    dotnet test tests/Raldalio.Tests/Raldalio.Tests.csproj --no-build -nologo -v q --logger "console;verbosity=normal"
    ;;
  start)
    dotnet build 003_RaldalioWCF/Raldalio.WCF.csproj -nologo -v q
    exec mono 003_RaldalioWCF/bin/Debug/net48/Raldalio.WCF.exe
    ;;
  *)
    echo "usage: bash run.sh test|start" >&2; exit 2 ;;
esac
