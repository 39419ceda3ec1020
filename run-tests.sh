#!/usr/bin/env bash
# 安装所需（Debian 包、NuGet 还原），构建全部项目，在 Xvfb 下用 Mono 运行全部测试。
set -eu
cd "$(dirname "$0")"
need=""
for p in mono-complete xvfb xauth fonts-arphic-gbsn00lp; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y $need
fi
dotnet build QdSuite.slnx
export MONO_IOMAP=all
cd tests/bin/Debug/net48
xvfb-run -a mono xunit.console.exe Tests.dll -noappdomain -parallel none | tee /tmp/xunit-out.txt
status=${PIPESTATUS[0]}
# 汇总行：N passed, N failed
awk '/Total:/ { gsub(",", ""); for (i = 1; i <= NF; i++) { if ($i == "Total:") t = $(i+1); if ($i == "Failed:") f = $(i+1); if ($i == "Errors:") e = $(i+1) } } END { if (t != "") print (t - f) " passed, " (f + e) " failed" }' /tmp/xunit-out.txt
exit "$status"
