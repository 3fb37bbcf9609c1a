#!/bin/sh
# Stand-in for tools\connect.bat (connects adb to the set-top box at the given IP): adds its name and arguments to calls.log at the top of the tools folder, exits 0.
echo "connect.bat $*" >> "$(dirname "$(readlink -f "$0")")/calls.log"
