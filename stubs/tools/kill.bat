#!/bin/sh
# Stand-in for tools\kill.bat (closes the app on the set-top box at the given IP): adds its name and arguments to calls.log at the top of the tools folder, exits 0.
echo "kill.bat $*" >> "$(dirname "$(readlink -f "$0")")/calls.log"
