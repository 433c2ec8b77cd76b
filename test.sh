#!/usr/bin/env bash
# Builds the whole project and runs every test assembly against a fresh host
# (pcscd, vpcd and the card stand-in, see stubs/host.sh) under Xvfb.
set -u
cd "$(dirname "$0")"
dotnet build Security.slnx -v q -nologo || exit 1
gcc -shared -fPIC -o stubs/libIfdMacV3/libIfdMacV3.so stubs/libIfdMacV3/libIfdMacV3.c || exit 1
export LD_LIBRARY_PATH="$PWD/stubs/libIfdMacV3${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
passed=0; failed=0; status=0
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
    log=$(mktemp)
    bash stubs/host.sh xvfb-run -a mono "$runner" "$dll" -parallel none -noshadow 2>&1 | tee "$log"
    [ "${PIPESTATUS[0]}" -eq 0 ] || status=1
    read -r total errors fails skipped < <(sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" | tail -n 1)
    [ -n "${total:-}" ] || { status=1; total=0; errors=1; fails=0; skipped=0; }
    passed=$((passed + total - errors - fails - skipped)); failed=$((failed + errors + fails))
    rm -f "$log"
done
echo "tests: $passed passed, $failed failed"
[ "$failed" -eq 0 ] && exit $status || exit 1
