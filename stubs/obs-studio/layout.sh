#!/usr/bin/env bash
# Lays out a portable install of the OBS Studio stand-in at each ROOT given:
# ROOT/portable_mode.txt and ROOT/bin/64bit/obs64, which runs the stand-in for that root.
# Usage: layout.sh ROOT [ROOT...]
set -euo pipefail
dll="$(cd "$(dirname "$0")" && pwd)/obs-studio.dll"
for root in "$@"; do
  mkdir -p "$root/bin/64bit"
  touch "$root/portable_mode.txt"
  cat > "$root/bin/64bit/obs64" <<SCRIPT
#!/usr/bin/env bash
# OBS Studio stand-in: serves the configuration under ../../config of this folder.
exec dotnet "$dll" --root "\$(cd "\$(dirname "\$0")/../.." && pwd)" "\$@"
SCRIPT
  chmod +x "$root/bin/64bit/obs64"
  echo "laid out $root"
done
