#!/bin/bash
# Stand-in host for the card jobs: starts pcscd (with Debian's vsmartcard-vpcd reader driver) and the TCOS card
# stand-in (stubs/tcoscard, connects to "Virtual PCD 00 00"), waits until the reader reports the card, runs
# the given command, then stops exactly the processes it started and exits with the command's status.
# Usage: bash stubs/host.sh CMD [ARGS...]      (one host at a time on a machine: it waits for /tmp/tcos-host.lock)
cd "$(dirname "$0")/.." || exit 1
[ $# -gt 0 ] || { echo "usage: bash stubs/host.sh CMD [ARGS...]" >&2; exit 2; }

exec 9>/tmp/tcos-host.lock
flock -w 900 9 || { echo "host.sh: /tmp/tcos-host.lock is held by another host" >&2; exit 1; }
if ps -C pcscd -o stat= | grep -qv Z; then
  echo "host.sh: a pcscd that this script did not start is running; stop it first" >&2
  exit 1
fi

CARD=stubs/tcoscard/bin/Debug/net48/tcoscard.exe
[ -f "$CARD" ] || dotnet build stubs/tcoscard/tcoscard.csproj >/dev/null || exit 1

LOG=/tmp/tcos-host.$$.log
PIDS=()
stop() {
  for pid in "${PIDS[@]}"; do kill "$pid" 2>/dev/null; done
  for pid in "${PIDS[@]}"; do wait "$pid" 2>/dev/null; done
  rm -f "$LOG"
}
trap stop EXIT
trap 'exit 130' INT TERM

mkdir -p /run/pcscd
pcscd -f >>"$LOG" 2>&1 &
PIDS+=($!)
mono "$CARD" >>"$LOG" 2>&1 &
PIDS+=($!)

# the card is present once scriptor can connect to the reader and the card answers SELECT MF
for i in $(seq 1 60); do
  if echo "00 A4 00 0C 02 3F 00" | timeout 5 scriptor -r "Virtual PCD 00 00" 2>/dev/null | grep -q "^< 90 00"; then
    READY=1
    break
  fi
  sleep 0.5
done
if [ -z "$READY" ]; then
  echo "host.sh: the card stand-in did not come up in the reader" >&2
  cat "$LOG" >&2
  exit 1
fi

"$@"
