#!/usr/bin/env bash
# Starts the configuration tool with Mono, from this folder, which holds appsettings.json (run
# it under xvfb-run where there is no display). On Linux it first gives Mono's registry the
# ...\CurrentVersion\Run key that Windows always has, and puts here the Application.Console.exe
# that the tool's Start button runs: a launcher of the backend's console edition
# (ABS_CONSOLE, by default the console edition built beside this tool) in this folder, so that
# both read the same settings.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
cd "$here"
mkdir -p "$HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run"
console="${ABS_CONSOLE:-$(cd "$here/../../../.." && pwd)/Application.Console/bin/$(basename "$(dirname "$here")")/net10.0/Application.Console.dll}"
cat > Application.Console.exe <<LAUNCHER
#!/usr/bin/env bash
cd "$here" && exec dotnet "$console" "\$@"
LAUNCHER
chmod +x Application.Console.exe
exec mono ConfigurationUI.exe "$@"
