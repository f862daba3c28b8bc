#!/usr/bin/env bash
# Builds the solution and runs every test under Mono (with Xvfb for the WinForms tests).
# Ends with one plain line: "N passed, N failed".
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build SydeLor.sln -nologo -v q || { echo "0 passed, 1 failed"; exit 1; }
runner=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe
out=$(mktemp)
# The tests keep the registry (Mono: files under HOME) in a temporary folder, and the licence
# check's UDP address and ports on this machine.
export HOME=$(mktemp -d) SYDELOR_LICENSE_ADDRESS=127.0.0.1 SYDELOR_LICENSE_PORTS=47711,47712,47713
xvfb-run -a -s '-screen 0 1024x768x24' mono "$runner" tests/SydeLor.Tests/bin/Debug/SydeLor.Tests.dll -parallel none -noappdomain 2>&1 | sed 's/^\xEF\xBB\xBF//' | tee "$out"
rc=${PIPESTATUS[0]}
total=$(grep -o 'Total: [0-9]*' "$out" | grep -o '[0-9]*' | tail -1)
failed=$(grep -o 'Failed: [0-9]*' "$out" | grep -o '[0-9]*' | tail -1)
errors=$(grep -o 'Errors: [0-9]*' "$out" | grep -o '[0-9]*' | tail -1)
rm -f "$out"
total=${total:-0}; failed=$((${failed:-0} + ${errors:-0}))
[ "$rc" -ne 0 ] && [ "$failed" -eq 0 ] && failed=1
echo "$((total - ${failed})) passed, ${failed} failed"
exit "$rc"
