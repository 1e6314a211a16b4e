#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono in a virtual X display.
set -u
cd "$(dirname "$0")/.."
dotnet build tests/PSTConverterWizard.Tests/PSTConverterWizard.Tests.csproj -nologo -v q || exit 1
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe) || exit 1
export MONO_IOMAP=all PATH="$PWD/stubs/bin:$PATH"
log=$(mktemp)
for attempt in 1 2; do
    xvfb-run -a mono "$runner" tests/PSTConverterWizard.Tests/bin/Debug/net48/PSTConverterWizard.Tests.dll -parallel none -noshadow 2>&1 | tee "$log"
    status=${PIPESTATUS[0]}
    # Mono's WinForms under Xvfb now and then dies in native code before the summary; that run is made again once.
    grep -q "TEST EXECUTION SUMMARY" "$log" && break
    echo "The test runner ended without its summary (exit $status); running the tests again."
done
summary=$(grep -o "Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*" "$log" | tail -n 1)
rm -f "$log"
if [ -n "$summary" ]; then
    read -r total errors failed skipped <<<"$(echo "$summary" | tr -dc '0-9 ' | tr -s ' ')"
    echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed, $skipped skipped"
fi
exit $status
