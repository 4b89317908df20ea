#!/bin/bash
# Starts the program as a user does, with what it needs from stubs/: the stub server (the feed-cache
# relay, the product site with its web service, and the program's HTTP proxy, on 127.0.0.1:$NI3P_PORT,
# 8741 by default) and the stand-in browser. Run from anywhere: bash stubs/start.sh (under Xvfb here:
# xvfb-run -a bash stubs/start.sh). The program's data folder is the folder under $HOME named after
# AppSettings.PRODUCT_NAME.
set -u
here=$(cd "$(dirname "$0")" && pwd)
port=${NI3P_PORT:-8741}
dotnet build "$here/../BeldeRia.NI3.Pocket.Client" -nologo -v q || exit 1

python3 "$here/server.py" "$port" &
server=$!
trap 'kill $server' EXIT
until python3 -c "import socket; socket.create_connection(('127.0.0.1', $port))" 2>/dev/null; do sleep 0.2; done

# The browser's path must survive the lower-casing of Helper.GetDefaultBrowserFilePath.
mkdir -p /tmp/ni3p /etc/mono/registry/ClassesRoot/http/shell/open/command
install -m 755 "$here/browser.exe" /tmp/ni3p/browser.exe
cat > /etc/mono/registry/ClassesRoot/http/shell/open/command/values.xml <<'XML'
<values><value name="" type="string">"/tmp/ni3p/browser.exe" "%1"</value></values>
XML

cd "$here/../BeldeRia.NI3.Pocket.Client/bin/Debug/net48"
MONO_IOMAP=all http_proxy=http://127.0.0.1:$port mono BeldeRia.NI3.Pocket.Client.exe
