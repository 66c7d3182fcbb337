#!/usr/bin/env bash
# Builds everything (the .NET projects and the native stand-ins) and runs all tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build DORRIVIO.ConfigurationTool.sln -c Release
out=tests/DORRIVIO.ConfigurationTool.Tests/bin/Release/net48
gcc -shared -fPIC -o "$out/libRockey4ND.so" stubs/Rockey4ND/rockey4nd.c
gcc -shared -fPIC -o stubs/ModemLineShim/libmodemlineshim.so stubs/ModemLineShim/modemlineshim.c -ldl
shim="$PWD/stubs/ModemLineShim/libmodemlineshim.so"
cd "$out"
status=0
LD_PRELOAD="$shim" mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
  DORRIVIO.ConfigurationTool.Tests.dll -noshadow | tee xunit.log || status=$?
# The summary again as one plain line: "N passed, N failed, N skipped".
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' xunit.log |
  awk '{ printf "%d passed, %d failed, %d skipped\n", $1 - $2 - $3 - $4, $2 + $3, $4 }'
exit $status
