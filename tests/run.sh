#!/bin/bash
# Builds the plug-in, the host stand-in and the tests, starts the example site, and runs the tests
# under Mono.
cd "$(dirname "$0")/.."
dotnet build tests -c Release -nologo -v q || exit 1
rm -f example/App_Data/links.xml
bash example/start.sh || exit 1
mono ~/.nuget/packages/nunit.consolerunner/3.22.0/tools/nunit3-console.exe --inprocess --noresult tests/bin/Release/net48/WelviRa.TimeControlledLinkCollection.Tests.dll
result=$?
bash example/start.sh stop
exit $result
