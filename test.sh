#!/usr/bin/env bash
# Builds the library, its tests and the example, then runs the tests under Xvfb and Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build BelreTo.sln -nologo -v q
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
set +e
FONTCONFIG_FILE="$PWD/fonts.conf" xvfb-run -a mono "$runner" tests/BelreTo.Tests/bin/Debug/net48/BelreTo.Tests.dll -noshadow "$@" | tee /tmp/belreto-tests.log
status=${PIPESTATUS[0]}
set -e
summary=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' /tmp/belreto-tests.log | tail -n 1)
if [ -n "$summary" ]; then
  read -r total errors failed skipped <<<"$(echo "$summary" | tr -dc '0-9 ' | tr -s ' ')"
  echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"
fi
exit "$status"
