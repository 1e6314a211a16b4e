#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono in a virtual X display.
set -u
cd "$(dirname "$0")/.."
dotnet build tests/PSTConverterWizard.Tests/PSTConverterWizard.Tests.csproj -nologo -v q || exit 1
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe) || exit 1
export MONO_IOMAP=all PATH="$PWD/stubs/bin:$PATH"
log=$(mktemp)
for attempt in 1 2 3; do
    # Mono's WinForms under Xvfb now and then dies in native code, or hangs in its crash reporter past SIGTERM:
    # each run is bounded, its process group (runner, Xvfb, mono) killed after it, and a run without its summary made again.
    timeout -k 10 300 xvfb-run -a mono "$runner" tests/PSTConverterWizard.Tests/bin/Debug/net48/PSTConverterWizard.Tests.dll -parallel none -noshadow >"$log" 2>&1 &
    run=$!
    tail -n +1 -f --pid=$run "$log" &
    wait $run
    status=$?
    kill -KILL -- -$run 2>/dev/null
    wait
    [ $status -ne 124 ] && [ $status -ne 137 ] && grep -q "TEST EXECUTION SUMMARY" "$log" && break
    echo "Run $attempt of 3 of the test runner died or hit the 300 s bound (exit $status)."
done
summary=$(grep -o "Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*" "$log" | tail -n 1)
rm -f "$log"
if [ -n "$summary" ]; then
    read -r total errors failed skipped <<<"$(echo "$summary" | tr -dc '0-9 ' | tr -s ' ')"
    echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed, $skipped skipped"
fi
exit $status
