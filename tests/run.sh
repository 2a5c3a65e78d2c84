#!/usr/bin/env bash
# Installs what the tests need on a clean machine, builds, and runs the tests under mono inside
# xvfb-run. Exits non-zero when the build or a test fails.
set -eu
cd "$(dirname "$0")/.."
need=""
for p in mono-complete libgdiplus xvfb xauth; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
bash tests/servers/proj.sh
bash tests/servers/db.sh
dotnet build tests/MireVo.Tests.csproj -c Release -nologo -v q
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
log=$(mktemp)
set +e
MONO_IOMAP=all xvfb-run -a mono "$runner" tests/bin/Release/net48/MireVo.Tests.dll -noshadow -parallel none | tee "$log"
rc=${PIPESTATUS[0]}
set -e
# A plain closing line: N passed, N failed.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" | tail -1 | {
  read -r total errors failed skipped && echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"
}
exit "$rc"
