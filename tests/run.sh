#!/usr/bin/env bash
# Builds Barc with its tests and runs them under Mono and Xvfb; the tests start the terminal
# stand-in (stubs/terminal.py) themselves, with the ioctl shim of stubs/ptyioctl.c preloaded.
set -eo pipefail
cd "$(dirname "$0")/.."
gcc -shared -fPIC -o stubs/ptyioctl.so stubs/ptyioctl.c -ldl
dotnet build tests/Tests.csproj -nologo -v q
LD_PRELOAD="$PWD/stubs/ptyioctl.so" xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Debug/net48/Tests.dll -noshadow -parallel none "$@"
