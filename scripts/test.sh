#!/usr/bin/env bash
# Builds the solution and runs every test project in it, after starting what the tests need
# (PostgreSQL and the Mongo stand-in on 127.0.0.1, see scripts/start-stores.sh).
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/start-stores.sh
dotnet build NORRIRA.Forms.sln
dotnet test NORRIRA.Forms.sln --no-build
