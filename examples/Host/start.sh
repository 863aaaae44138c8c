#!/usr/bin/env bash
# Builds the example host into out/Brilerel with the module, libiphlpapi.so and
# spectral/SocketServer.exe, then starts it laid out as on Windows: through a copy of the Mono
# runtime named 'Brilerel\Brilerel.exe', so that the module finds its folder at the last backslash.
set -euo pipefail
root=$(cd "$(dirname "$0")/../.." && pwd)
dotnet build "$root/examples/Host/Host.csproj" -nologo -v q >&2
rm -rf "$root/out"
mkdir -p "$root/out/Brilerel"
cp -r "$root/examples/Host/bin/Debug/net48/." "$root/out/Brilerel/"
runtime=$(readlink -f "$(command -v mono)")
cp "$runtime" "$root/out/Brilerel\\Brilerel.exe"
ln -s "$runtime" "$root/out/Brilerel/Brilerel.exe"
cd "$root/out"
# Mono's loader does not map the backslash in the service's folder; MONO_PATH names it.
MONO_PATH="$root/out/Brilerel/spectral" MONO_IOMAP=all exec "$root/out/Brilerel\\Brilerel.exe" "$root/out/Brilerel/Host.exe"
