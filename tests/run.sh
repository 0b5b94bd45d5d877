#!/bin/bash
# Builds the plug-in, the host stand-in and the tests, then runs the tests under Mono.
set -e
cd "$(dirname "$0")/.."
dotnet build tests -c Release -nologo -v q
mono ~/.nuget/packages/nunit.consolerunner/3.22.0/tools/nunit3-console.exe --inprocess --noresult tests/bin/Release/net48/WelviRa.TimeControlledLinkCollection.Tests.dll
