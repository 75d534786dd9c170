#!/usr/bin/env bash
# 全体を構築し、テストを Xvfb 上の Mono で実行する（HOME は一時フォルダ）
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build TS-500F.sln -nologo -v q
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
home="$(mktemp -d)"
trap 'rm -rf "$home"' EXIT
status=0
HOME="$home" timeout 1800 xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll -parallel none -noshadow "$@" | tee "$home/out.txt" || status=$?
summary=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' "$home/out.txt" | tail -1 | tr -dc '0-9 ')
if [ -n "$summary" ]; then
  read -r total errors failed skipped <<<"$summary"
  echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed, $skipped skipped"
fi
exit $status
