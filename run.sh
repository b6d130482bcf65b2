#!/usr/bin/env bash
# Starts the app on this machine: builds the backend stand-in (stubs/PerfilApi) and the device
# program (stubs/Device), starts the backend on 127.0.0.1 in the background, and runs the device
# program in the foreground with SEGUROAPP_API_URL pointing at the backend and HOME at ./data/home
# (the app keeps its database in $HOME/Documents). Commands come from stdin, typed or from a file:
#   ./run.sh            ./run.sh < session.txt            PORT=5081 ./run.sh
set -euo pipefail
cd "$(dirname "$0")"
port="${PORT:-5080}"
url="http://127.0.0.1:$port"

dotnet build stubs/PerfilApi/PerfilApi.csproj -nologo -v q -clp:NoSummary >&2
dotnet build stubs/Device/Device.csproj -nologo -v q -clp:NoSummary >&2
backend="$(dotnet msbuild stubs/PerfilApi/PerfilApi.csproj -nologo -getProperty:TargetPath)"
device="$(dotnet msbuild stubs/Device/Device.csproj -nologo -getProperty:TargetPath)"

mkdir -p data/home/Documents
# The backend writes the sign-in codes it would send by e-mail or SMS to its console.
dotnet "$backend" --urls "$url" > >(sed -u 's/^/[backend] /') 2>&1 &
backend_pid=$!
trap 'kill "$backend_pid" 2>/dev/null || true; wait "$backend_pid" 2>/dev/null || true' EXIT
for _ in $(seq 1 100); do
    (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
    kill -0 "$backend_pid" 2>/dev/null || { echo "the backend did not start" >&2; exit 1; }
    sleep 0.2
done

HOME="$PWD/data/home" SEGUROAPP_API_URL="$url" dotnet "$device"
