#!/usr/bin/env bash
# Runs the installer (002) under Mono through the install-tool stand-in, on a Mono registry prepared
# here: a design-time host (version 14.0) is present, but the run passes no VSIntegration parameter,
# so Install and Uninstall must log why they do nothing and leave the registry as it was.
set -euo pipefail
cd "$(dirname "$0")/../.."
dotnet build stubs/InstallTool/InstallTool.csproj -clp:ErrorsOnly -v q >/dev/null
dotnet build Teradata.Client.Provider.Install/Teradata.Client.Provider.Install.csproj -clp:ErrorsOnly -v q >/dev/null
tool=stubs/InstallTool/bin/Debug/net48/InstallTool.exe
assembly=Teradata.Client.Provider.Install/bin/Debug/net48/Teradata.Client.Provider.Install.dll
work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT
export MONO_REGISTRY_PATH="$work/registry"
key="$MONO_REGISTRY_PATH/LocalMachine/software/wow6432node/microsoft/visualstudio/14.0/setup/vs"
mkdir -p "$key"
printf '#!/bin/sh\necho "$@" >> "%s/devenv.log"\n' "$work" > "$work/devenv"
chmod +x "$work/devenv"
printf '<values>\n<value name="EnvironmentPath"\ntype="string">%s</value>\n</values>\n' "$work/devenv" > "$key/values.xml"
snapshot() { find "$MONO_REGISTRY_PATH/LocalMachine" | sort; find "$MONO_REGISTRY_PATH/LocalMachine" -type f -exec cat {} +; }
before=$(snapshot)

failed=0
check() { # name, output, expected text
    if grep -qF "$3" <<<"$2"; then echo "ok     $1"; else echo "FAILED $1: no '$3' in:"; echo "$2"; failed=$((failed+1)); fi
}
out=$(mono "$tool" "$assembly" 2>&1)
check "install finds the installer" "$out" "Installing Teradata.Client.Provider.Install.TdVSInstaller"
check "install logs why it does nothing" "$out" "as VSIntegration parameter value is not set"
out=$(mono "$tool" /u "$assembly" 2>&1)
check "uninstall logs why it does nothing" "$out" "integration will not be removed from Microsoft Visual Studio 2015 as VSIntegration parameter value is not set"
if [ "$(snapshot)" == "$before" ] && [ ! -e "$work/devenv.log" ]; then
    echo "ok     registry unchanged, no setup step run"
else
    echo "FAILED registry changed"; failed=$((failed+1))
fi
passed=$((4-failed))
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
