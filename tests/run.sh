#!/usr/bin/env bash
# The download job against stubs/aoc_server.py: bash tests/run.sh
set -u
cd "$(dirname "$0")/.."
dotnet build src -v q -nologo >/dev/null || { echo "build failed"; exit 1; }
app=$PWD/src/bin/Debug/net10.0/AOC_DL.dll
tmp=$(mktemp -d)
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
mkdir -p "$tmp/inputs/2020/day/1" "$tmp/inputs/2021/day/25" "$tmp/work"
printf '1721\n979\n366\n' > "$tmp/inputs/2020/day/1/input"
printf 'v...>>.vv>\n.vv>>.vv..\n' > "$tmp/inputs/2021/day/25/input"
python3 stubs/aoc_server.py "$port" secret "$tmp/inputs" & server=$!
trap 'kill $server; rm -rf "$tmp"' EXIT
until python3 -c "import socket; socket.create_connection(('127.0.0.1', $port))" 2>/dev/null; do sleep 0.1; done
export AOC_URL=http://127.0.0.1:$port/
cd "$tmp/work"
passed=0 failed=0
check() { if eval "$2"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAILED: $1"; fi; }
session='c:\source\adventofcode\session.txt'

echo secret > "$session"
dotnet "$app" year 2020 day 1 output out && dotnet "$app" output out day 25 year 2021
check "the job saves each served input" \
  'cmp "$tmp/inputs/2020/day/1/input" "out\2020\input1.txt" && cmp "$tmp/inputs/2021/day/25/input" "out\2021\input25.txt"'

echo wrong > "$session"
error=$(dotnet "$app" year 2020 day 1 output wrong 2>&1); code=$?
check "a wrong token saves nothing and is an error" '[ $code != 0 ] && [[ $error == *"400"* ]] && [ ! -e "wrong\2020\input1.txt" ]'

rm "$session"
error=$(dotnet "$app" year 2020 day 1 output none 2>&1); code=$?
check "no session file is an error" '[ $code != 0 ] && [[ $error == *"session.txt not found"* ]]'

echo "$passed passed, $failed failed"
[ $failed = 0 ]
