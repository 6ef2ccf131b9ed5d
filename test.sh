#!/bin/bash
# Builds SolutionCenter and runs its tests under Mono and Xvfb (see README.md).
set -e
cd "$(dirname "$0")"
dotnet build tests/SolutionCenter.Tests -c Release -nologo -v q
cd tests/SolutionCenter.Tests/bin/Release/net48
run=()
if [ "$(id -u)" = 0 ]; then
    # The program refuses logins of four letters or fewer, such as root: as root, the tests
    # run as the account "anwender", in a copy of the output folder in its home.
    id anwender >/dev/null 2>&1 || useradd -m anwender
    rm -rf /home/anwender/SolutionCenter.Tests
    cp -r . /home/anwender/SolutionCenter.Tests
    chown -R anwender /home/anwender/SolutionCenter.Tests
    cd /home/anwender/SolutionCenter.Tests
    run=(runuser -u anwender -- env HOME=/home/anwender)
fi
timeout 300 "${run[@]}" env LANG=de_DE.UTF-8 MONO_IOMAP=all xvfb-run -a mono xunit.console.exe SolutionCenter.Tests.dll -noappdomain -parallel none
