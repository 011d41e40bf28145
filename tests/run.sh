#!/usr/bin/env bash
# Builds the solution and runs the xunit tests under Mono; prints "N passed, N failed".
set -eu
cd "$(dirname "$0")/.."
dotnet build RECOVER.sln -nologo -v q
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
set +e
MONO_IOMAP=all mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/RECOVER.Tests/bin/Debug/net48/RECOVER.Tests.dll -noshadow | tee /tmp/recover-tests.log
status=${PIPESTATUS[0]}
set -e
totals=$(grep -E "Total: [0-9]+" /tmp/recover-tests.log | tail -n 1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$totals")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$totals")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$totals")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$totals")
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
exit "$status"
