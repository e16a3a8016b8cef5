#!/bin/bash
# Builds and serves the guestbook at http://localhost:8080/ with the REST service's stand-in behind it.
# With arguments, runs them as a command once all is up (the tests: ./start.sh dotnet test tests).
# Whatever ends it stops all that it started.
cd "$(dirname "$0")"
dotnet build src && dotnet build stubs || exit 1
mkdir -p .run
trap 'kill $(jobs -p) 2>/dev/null' EXIT
dotnet stubs/bin/Debug/net10.0/UslugaWpisow.dll &
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/" -c nginx.conf -e stderr &
for port in 5591 9000 8080
do
    timeout 60 bash -c "until (: > /dev/tcp/127.0.0.1/$port) 2>/dev/null; do sleep 1; done" || exit 1
done
if [ $# -gt 0 ]
then
    "$@"
else
    echo "Księga gości: http://localhost:8080/"
    wait
fi
