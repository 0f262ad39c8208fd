#!/usr/bin/env bash
# Builds the configuration tool and its tests (net48) and runs them under Mono, on a virtual
# display.
set -euo pipefail
cd "$(dirname "$0")/.."
configuration="${1:-Debug}"
dotnet build tests/ConfigurationUI.Tests -c "$configuration" -v quiet -nologo
runner="$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48" -name xunit.console.exe)"
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" "tests/ConfigurationUI.Tests/bin/$configuration/net48/ConfigurationUI.Tests.dll" -noshadow -appdomains denied
