#!/bin/bash
# Builds Cylerio.Support, its tests and the example into bin/, then runs the tests (./run.sh) or the example (./run.sh example).
set -e
cd "$(dirname "$0")"
xbuild /nologo /v:minimal Cylerio.Support.sln
port=8731
export MONO_IOMAP=all http_proxy=http://127.0.0.1:$port
# the web server's stand-in (stubs/WebServer.cs), which the library reaches as its web proxy
mono bin/WebServer.exe $port &
server=$!
trap 'kill $server' EXIT
for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
if [ "$1" = example ]; then
	mono bin/Example.exe
else
	# the trace log is written beside the program: run the test runner from bin/
	cp /usr/lib/nunit/nunit-console.exe /usr/lib/nunit/nunit-console.exe.config bin/
	# -noreset: Xvfb resets when its last client leaves, and drops a connection that comes during the reset
	xvfb-run -a -s "-screen 0 1280x1024x24 -noreset" mono bin/nunit-console.exe -nothread -noshadow -noresult bin/Tests.dll
fi
