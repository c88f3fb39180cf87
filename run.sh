#!/usr/bin/env bash
# Starts JalveDor as its ClickOnce link does, against the stand-ins: the web service stand-in on a copy of
# stubs/EZServer/sample-data.json and QuickBooks on a copy of stubs/QBFC13/sample-company.json, both in
# /tmp/jalvedor (kept between runs; delete the folder to start again).
# ./run.sh ENTITY [DOWNLOADALL]   e.g. ./run.sh s      ./run.sh with no entity starts without a link.
set -e
cd "$(dirname "$0")"
dotnet build src -nologo -v q
dotnet build stubs/EZServer -nologo -v q
dir=/tmp/jalvedor
mkdir -p $dir
[ -f $dir/data.json ] || cp stubs/EZServer/sample-data.json $dir/data.json
[ -f $dir/company.json ] || cp stubs/QBFC13/sample-company.json $dir/company.json
api=$(sed -n 's/.*key="apiUrl" value="\([^"]*\)".*/\1/p' src/App.config)
mono stubs/EZServer/bin/Debug/net48/EZServer.exe "$api" $dir/data.json &
server=$!
trap 'kill $server' EXIT
sleep 2
link=${1:+"http://localhost/JalveDor.application?SiteCode=DEMO&SiteKey=demo-key&FolderName=demo&Entity=$1&DownloadAll=${2:-0}&UserId=7"}
export QB_COMPANY_FILE=$dir/company.json dir
# Without a display: the program runs under Xvfb, and each message box is saved as a picture, then answered with OK.
answer() {
    mono src/bin/Debug/net48/JalveDor.exe "$@" & app=$!
    n=$(ls $dir/message-*.png 2>/dev/null | wc -l)
    while kill -0 $app 2>/dev/null; do
        sleep 1
        ok=$(xdotool search --onlyvisible --name '^OK$' 2>/dev/null | head -1)
        [ -n "$ok" ] || continue
        n=$((n + 1)); sleep 1
        import -window root $dir/message-$n.png && echo $dir/message-$n.png
        xdotool mousemove --window $ok 2 2 click 1
    done
    wait $app
}
status=0
if [ -n "$DISPLAY" ]; then mono src/bin/Debug/net48/JalveDor.exe $link || status=$?
else xvfb-run -a bash -c "$(declare -f answer); answer \"\$@\"" answer $link || status=$?; fi
exit $status
