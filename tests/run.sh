#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono in a virtual X display.
set -eu
cd "$(dirname "$0")/.."
dotnet build tests/PSTConverterWizard.Tests/PSTConverterWizard.Tests.csproj -nologo -v q
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
export MONO_IOMAP=all PATH="$PWD/stubs/bin:$PATH"
xvfb-run -a mono "$runner" tests/PSTConverterWizard.Tests/bin/Debug/net48/PSTConverterWizard.Tests.dll -parallel none -noshadow
