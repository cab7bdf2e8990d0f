#!/usr/bin/env bash
# Starts the forms web API on 127.0.0.1 with what it needs (PostgreSQL, the Mongo stand-in);
# ports, folders and connection strings come from NORRIRA.Forms.Web.Application/appsettings.json.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/start-stores.sh
cd NORRIRA.Forms.Web.Application
exec dotnet run --no-launch-profile
