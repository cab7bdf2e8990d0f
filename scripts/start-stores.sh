#!/usr/bin/env bash
# Starts what the web API needs on 127.0.0.1, reading ports and names from the API's appsettings.json:
# the PostgreSQL cluster (and the role the connection string names; the API creates its database and schema
# at start) and the Mongo stand-in (stubs/MongoStandIn, in memory, saved to a file). Already running ones are left as they are.
set -euo pipefail
cd "$(dirname "$0")/.."
SETTINGS=NORRIRA.Forms.Web.Application/appsettings.json
setting() { python3 -c "
import json, sys
d = json.load(open('$SETTINGS'))
for k in sys.argv[1].split(':'): d = d[k]
print(d)" "$1"; }
conn_part() { setting ConnectionStrings:SqlConnection | tr ';' '\n' | sed -n "s/^$1=//Ip" | head -1; }

# PostgreSQL
PG_PORT=$(conn_part Port); PG_USER=$(conn_part Username); PG_PASS=$(conn_part Password)
if ! command -v pg_lsclusters >/dev/null; then echo "PostgreSQL is not installed (apt-get install -y postgresql)" >&2; exit 1; fi
read -r PG_VER PG_CLUSTER PG_CPORT PG_STATUS _ < <(pg_lsclusters -h | head -1)
if [ "$PG_CPORT" != "$PG_PORT" ]; then echo "PostgreSQL cluster $PG_VER/$PG_CLUSTER listens on $PG_CPORT, settings say $PG_PORT" >&2; exit 1; fi
if [ "$PG_STATUS" != "online" ]; then pg_ctlcluster "$PG_VER" "$PG_CLUSTER" start; fi
# The user and password go in as psql variables, quoted by format(); \gexec runs the statement it builds.
runuser -u postgres -- psql -q -p "$PG_PORT" -v ON_ERROR_STOP=1 -v user="$PG_USER" -v pass="$PG_PASS" <<'SQL'
SELECT format('CREATE ROLE %I LOGIN CREATEDB PASSWORD %L', :'user', :'pass')
WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = :'user') \gexec
SQL

# Mongo stand-in
MONGO_PORT=$(setting ConnectionStrings:MongoConnection | sed -E 's#.*:([0-9]+)/?.*#\1#')
MONGO_DATA=NORRIRA.Forms.Web.Application/$(setting Mongo:DataFile)
if ! (exec 3<>"/dev/tcp/127.0.0.1/$MONGO_PORT") 2>/dev/null; then
  dotnet build -v q stubs/MongoStandIn/MongoStandIn.csproj >/dev/null
  mkdir -p "$(dirname "$MONGO_DATA")"
  nohup dotnet stubs/MongoStandIn/bin/Debug/net10.0/MongoStandIn.dll --port "$MONGO_PORT" --data "$MONGO_DATA" > "${MONGO_DATA%.*}.log" 2>&1 &
  for _ in $(seq 1 50); do (exec 3<>"/dev/tcp/127.0.0.1/$MONGO_PORT") 2>/dev/null && break; sleep 0.2; done
fi
echo "PostgreSQL on 127.0.0.1:$PG_PORT, Mongo stand-in on 127.0.0.1:$MONGO_PORT"
