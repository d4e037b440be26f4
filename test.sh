#!/bin/bash
# Builds the service and its tests, starts the server with its stand-ins (serve.sh), runs the NUnit tests
# under Mono against it, and stops the web server again.
set -e
cd "$(dirname "$0")"
bash serve.sh
dotnet build tests/DorvoTor.Tests -nologo -v q
RUNNER=$(ls -d "$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')"/nunit.consolerunner/3.16.3/tools/nunit3-console.exe)
set +e
mono "$RUNNER" tests/DorvoTor.Tests/bin/Debug/net48/DorvoTor.Tests.dll --noresult --labels=Off "$@" | tee .run/nunit.log
rc=${PIPESTATUS[0]}
sed -n 's/^ *Test Count: [0-9]*, Passed: \([0-9]*\), Failed: \([0-9]*\).*Skipped: \([0-9]*\).*/\1 passed, \2 failed, \3 skipped/p' .run/nunit.log
bash serve.sh stop
exit $rc
