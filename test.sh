#!/bin/bash
# Starts the site as ./start.sh does, checks each job with curl, then stops it.
cd "$(dirname "$0")"
Site=http://127.0.0.1:8080
Saved=$(mktemp) Log=$(mktemp)
cp src/task.txt $Saved
printf '\n%s\n' "$Site/Runtime?task" >> src/task.txt
trap 'kill $Pid; wait $Pid; cp $Saved src/task.txt; rm $Saved' EXIT
Start()
{
  ./start.sh >> $Log 2>&1 & Pid=$!
  until curl -s $Site > /dev/null || ! kill -0 $Pid 2>/dev/null; do sleep 1; done
}
Start
Passed=0 Failed=0
Page() { curl -s "$Site/$1"; }
Line() { Page Runtime | grep -o "[^>]*$Site/Runtime?$1<"; }
Check()  # a name, then a command that must succeed within 20 s
{
  for Try in {1..20}; do
    eval "$2" && { Passed=$((Passed + 1)); return; }
    sleep 1
  done
  echo "FAIL: $1"; Failed=$((Failed + 1))
}
Check "/ answers AutoTask" '[ "$(Page)" = AutoTask ]'
Check "/Runtime lists the own address at UTC+8" 'Page Runtime | grep -q "$(date -u -d "8 hour" "+%F %H:%M"):..&nbsp;&nbsp;$Site<"'
Check "/Runtime lists the URL of task.txt" '[ -n "$(Line task)" ]'
Check "/Add without a url" '[ "$(Page Add)" = "No param url" ]'
Check "/Add with time=abc" '[ "$(Page "Add?url=$Site/Runtime%3Fabc&time=abc")" = "add success,ticker time:30s" ]'
Page "Add?url=$Site/Runtime%3Fone&time=1" > /dev/null
Check "/Runtime lists the added URL" '[ -n "$(Line one)" ]'
First=$(Line one)
Check "/Add with time=1 requests it every second" '[ "$(Line one)" != "$First" ]'
Check "/Nope answers 404 naming Nope" '[ "$(curl -s -o /dev/null -w %{http_code} $Site/Nope)" = 404 ] && Page Nope | grep -q Nope'
for N in {1..300}; do Page "Add?url=$Site/Add%3F$N&time=1"; done > /dev/null
Errors=$(for N in {1..100}; do curl -s -o /dev/null -w "%{http_code}\n" $Site/Runtime; done | grep -c 500)
Check "/Runtime while 300 URLs are requested each second" '[ $Errors = 0 ]'
kill $Pid; wait $Pid
HomeUrl=$Site/Runtime?home Start
Check "/ takes the home address from HomeUrl" 'Page > /dev/null; [ -n "$(Line home)" ]'
[ $Failed = 0 ] && rm $Log || echo "The site's output: $Log"
echo "$Passed passed, $Failed failed"
[ $Failed = 0 ]
