#!/bin/sh
# Stand-in for tools\apk-install.bat (installs the given package on the connected set-top box): adds its name and arguments to calls.log at the top of the tools folder, exits 0.
echo "apk-install.bat $*" >> "$(dirname "$(readlink -f "$0")")/calls.log"
