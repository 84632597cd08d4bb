#!/usr/bin/env bash
# Builds src/, stubs/ and tests/, starts stubs/Api on 127.0.0.1:5055 (the port App.config names),
# runs the tests under mono inside a virtual X display, and stops the stub.
set -eu
cd "$(dirname "$0")/.."

dotnet build tests/MelbeVel.Tests.csproj
dotnet build stubs/Api/Api.csproj

dotnet stubs/Api/bin/Debug/net10.0/Api.dll --urls http://127.0.0.1:5055 > stubs/Api/bin/api.log 2>&1 &
api=$!
trap 'kill $api' EXIT
for i in $(seq 50); do
  curl -s -o /dev/null http://127.0.0.1:5055/ && break
  sleep 0.2
done

packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/MelbeVel.Tests.dll
