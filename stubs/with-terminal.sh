#!/usr/bin/env bash
# Part of the 8000L terminal's stand-in: starts stubs/terminal.py on COM3 in the current directory
# (seeded with $SEED, or stubs/terminal.seed), then runs the given program under Mono with the
# ioctl shim of stubs/ptyioctl.c, inside xvfb-run when there is no display; stops the stand-in after.
set -e
stubs="$(cd "$(dirname "$0")" && pwd)"
gcc -shared -fPIC -o "$stubs/ptyioctl.so" "$stubs/ptyioctl.c" -ldl
python3 "$stubs/terminal.py" 3 "${SEED:-$stubs/terminal.seed}" &
trap "kill $!" EXIT
while [ ! -e COM3 ]; do sleep 0.1; done
if [ -n "$DISPLAY" ]; then run=(); else run=(xvfb-run -a); fi
LD_PRELOAD="$stubs/ptyioctl.so" "${run[@]}" mono "$@"
