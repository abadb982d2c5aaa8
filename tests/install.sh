#!/usr/bin/env bash
# Builds the installer, then runs it under mono as a user does: from a new folder holding the
# three files it copies, with Mono's registry store in a new folder of its own.
set -u
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$root/DomGrepShellExtension.csproj" -c Release -nologo -v q || exit 1

work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT
export MONO_REGISTRY_PATH="$work/registry"
mkdir "$work/run"
cd "$work/run"
printf 'DomGrep program, first version\n' > DomGrep.exe
printf '<SpecialPaths><Path>test</Path></SpecialPaths>\n' > SpecialPaths.xml
printf '<xs:schema xmlns:xs="http://www.w3.org/2001/XMLSchema"/>\n' > SpecialPaths.xsd
install() { mono "$root/bin/Release/net48/DomGrepShellExtension.exe"; }

passed=0 failed=0
check() {
  if [ "$2" = 0 ]; then echo "ok: $1"; passed=$((passed + 1)); else echo "FAILED: $1"; failed=$((failed + 1)); fi
}
installed='c:\Program Files\SolviVel\DomGrep\'
classes="$MONO_REGISTRY_PATH/LocalMachine/software/classes"
command='type="string">C:\Program Files\SolviVel\DomGrep\DomGrep.exe /we &quot;%L&quot;</value>'

install
copied=0
for f in DomGrep.exe SpecialPaths.xml SpecialPaths.xsd; do cmp -s "$f" "$installed$f" || copied=1; done
check "a first run copies the three files" $copied

registered=0
for c in folder '*'; do grep -qF "$command" "$classes/$c/shell/domgrep/command/values.xml" || registered=1; done
check "a first run registers the command for folders and for every file type" $registered

printf 'DomGrep program, second version\n' > DomGrep.exe
sed -i 's/ \/we / \/changed /' "$classes/folder/shell/domgrep/command/values.xml"
install
again=0
cmp -s DomGrep.exe "${installed}DomGrep.exe" || again=1
grep -qF '/changed &quot;%L&quot;' "$classes/folder/shell/domgrep/command/values.xml" || again=1
check "a second run replaces DomGrep.exe and leaves a registered command as it is" $again

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
