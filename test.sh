#!/usr/bin/env bash
# Builds everything (the C stand-in for the pad's helper included) and runs every test under Mono.
# Ends with the plain line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
for project in examples/*/*.csproj tests/Tests.csproj; do
	dotnet build -c Release -nologo -v q "$project" || exit 1
done
# The plug-ins' dialog needs a display: with none, a virtual one runs for the tests.
if [ -z "${DISPLAY:-}" ]; then
	Xvfb :97 -screen 0 1280x1024x24 >/dev/null 2>&1 &
	xvfb=$!
	trap 'kill $xvfb' EXIT
	export DISPLAY=:97
	sleep 1
fi
packages=$(dotnet nuget locals global-packages -l | sed "s/^global-packages: //")
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
timeout 1800 mono "$runner" tests/bin/Release/net48/Tests.dll -noshadow -parallel none | tee test-output.txt
status=${PIPESTATUS[0]}
summary=$(grep -E "Total: [0-9]+" test-output.txt | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")
rm -f test-output.txt
echo "$((${total:-0} - ${failed:-0} - ${skipped:-0})) passed, $((${failed:-0} + ${errors:-0})) failed"
exit "$status"
