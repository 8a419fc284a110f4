#!/bin/bash
# Builds every part into out/ and runs all tests under Mono (window tests under Xvfb).
# Ends with the line "N passed, N failed"; exits non-zero when a test fails.
set -o pipefail
cd "$(dirname "$0")"
dotnet build WinSync.slnx -nologo -v q || exit 1
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
cd out
MONO_IOMAP=all xvfb-run -a mono --debug "$runner" Tests.exe -noshadow 2>&1 | tee ../test-output.txt
status=$?
summary=$(grep -oE 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+' ../test-output.txt | tail -1)
total=$(echo "$summary" | sed -E 's/Total: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+)/\1/')
[ -n "$summary" ] || { total=1; errors=0; failed=1; }
echo "$((total - failed)) passed, $((failed + errors)) failed"
exit $status
