#!/bin/bash
# Builds Cylerio.Support, its tests and example into bin/, then runs the tests: ./run.sh
set -e
cd "$(dirname "$0")"
xbuild /nologo /v:minimal Cylerio.Support.sln
# the trace log is written beside the program: run the test runner from bin/
cp /usr/lib/nunit/nunit-console.exe /usr/lib/nunit/nunit-console.exe.config bin/
export MONO_IOMAP=all
xvfb-run -a mono bin/nunit-console.exe -nothread -noshadow -noresult bin/Tests.dll
