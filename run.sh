#!/bin/bash
# Builds Cylerio.Support, its tests and the example into bin/, then runs the tests (./run.sh) or the example (./run.sh example).
set -e
cd "$(dirname "$0")"
xbuild /nologo /v:minimal Cylerio.Support.sln
export MONO_IOMAP=all
if [ "$1" = example ]; then
	mono bin/Example.exe
else
	# the trace log is written beside the program: run the test runner from bin/
	cp /usr/lib/nunit/nunit-console.exe /usr/lib/nunit/nunit-console.exe.config bin/
	xvfb-run -a mono bin/nunit-console.exe -nothread -noshadow -noresult bin/Tests.dll
fi
