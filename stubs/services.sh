# Sourced by ./start and ./test: builds the back-end stand-in and the Android stand-in (with the
# app), starts the back end and Azurite on free ports of 127.0.0.1, exports VALTARA_SERVICES, and
# stops both when the sourcing script exits. Expects $root, the repository's folder. Their data
# (VALTARA_DATA and Azurite's folder) is kept beside the server's binary from one run to the next,
# or, when $fresh is set (./test), starts empty in a temporary folder removed at the end.
logs="$(mktemp -d)"
server=""
azurite=""

cleanup() {
    [ -n "$server" ] && kill "$server" 2>/dev/null && wait "$server" 2>/dev/null
    [ -n "$azurite" ] && kill "$azurite" 2>/dev/null && wait "$azurite" 2>/dev/null
    rm -rf "$logs"
}
trap cleanup EXIT
trap 'exit 130' INT TERM

quietly() {
    "$@" </dev/null >"$logs/step.txt" 2>&1 || { cat "$logs/step.txt" >&2; echo "failed: $*" >&2; exit 1; }
}

free_port() {
    local port=$1
    while (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do port=$((port + 1)); done
    echo "$port"
}

wait_for() {
    local log=$1 text=$2 pid=$3
    for _ in $(seq 600); do
        grep -q "$text" "$log" 2>/dev/null && return 0
        kill -0 "$pid" 2>/dev/null || break
        sleep 0.1
    done
    cat "$log" >&2
    echo "$log did not say \"$text\"" >&2
    exit 1
}

quietly dotnet build "$root/stubs/Server" -nologo -v q -nodeReuse:false
quietly dotnet build "$root/stubs/Android" -nologo -v q -nodeReuse:false
[ -d "$root/stubs/Azurite/node_modules" ] || quietly npm ci --prefix "$root/stubs/Azurite" --no-audit --no-fund

export VALTARA_OUTBOX="${VALTARA_OUTBOX:-$root/stubs/Server/bin/Debug/net10.0/outbox.txt}"
data="$root/stubs/Server/bin/Debug/net10.0"
[ -n "${fresh:-}" ] && data="$logs"
export VALTARA_DATA="$data/data.json"
blob_port=$(free_port 10000)
# What `npm start --prefix stubs/Azurite` runs, on a free port.
"$root/stubs/Azurite/node_modules/.bin/azurite-blob" --blobHost 127.0.0.1 --blobPort "$blob_port" \
    --location "$data/azurite" --skipApiVersionCheck --disableTelemetry >"$logs/azurite.txt" 2>&1 &
azurite=$!
server_port=$(free_port 5080)
VALTARA_BLOB_ENDPOINT="http://127.0.0.1:$blob_port/devstoreaccount1" \
    dotnet "$root/stubs/Server/bin/Debug/net10.0/Server.dll" --urls "http://127.0.0.1:$server_port" >"$logs/server.txt" 2>&1 &
server=$!
wait_for "$logs/azurite.txt" "successfully listens on" "$azurite"
wait_for "$logs/server.txt" "Now listening on" "$server"

export VALTARA_SERVICES="http://127.0.0.1:$server_port/"
