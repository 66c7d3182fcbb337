#!/usr/bin/env bash
# Starts the MINEVEL board stand-in: socat makes a pseudo-terminal pair, COMn in the working
# directory for the program and COMn.board for the board, which runs on it until stopped.
# Usage: start-board.sh COMn [maximum terminal quantity]   (build first with ./test.sh)
set -euo pipefail
port=${1:?usage: start-board.sh COMn [maximum terminal quantity]}
here=$(cd "$(dirname "$0")" && pwd)
socat pty,raw,echo=0,link="$port" pty,raw,echo=0,link="$port.board" &
socat_pid=$!
trap 'kill $socat_pid ${board_pid:-} 2>/dev/null' EXIT
while [ ! -e "$port" ] || [ ! -e "$port.board" ]; do sleep 0.1; done
LD_PRELOAD="$here/../ModemLineShim/libmodemlineshim.so" mono "$here/bin/Release/net48/MinevelBoard.exe" "$port.board" ${2:-} &
board_pid=$!
wait $board_pid
