#!/usr/bin/env bash
# Builds the solution and runs every test project in it.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet test NORRIRA.Forms.sln
