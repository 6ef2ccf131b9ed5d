#!/bin/bash
# Builds SolutionCenter and starts it under Mono and Xvfb as a user does (see README.md).
set -e
cd "$(dirname "$0")"
dotnet build src -c Release -nologo -v q
cd src/bin/Release/net48
run=()
if [ "$(id -u)" = 0 ]; then
    # The program refuses logins of four letters or fewer, such as root: as root, it runs as
    # the account "anwender", from /home/anwender/SolutionCenter.
    id anwender >/dev/null 2>&1 || useradd -m anwender
    mkdir -p /home/anwender/SolutionCenter
    cp -r . /home/anwender/SolutionCenter
    cd /home/anwender/SolutionCenter
    run=(runuser -u anwender -- env HOME=/home/anwender)
fi
# The plain system configuration, read while there is no SysConfig.dat yet.
mkdir -p c:/Temp
[ -e c:/Temp/SysConfig.xml ] || [ -e SysConfig.dat ] || echo '<SysConfig />' > c:/Temp/SysConfig.xml
[ -z "$run" ] || chown -R anwender .
exec "${run[@]}" env LANG=de_DE.UTF-8 MONO_IOMAP=all xvfb-run -a mono SolutionCenter.exe
