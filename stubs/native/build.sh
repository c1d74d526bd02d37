#!/bin/sh
# Builds the stand-in of the host's bridge libraries (host.c) into OUTDIR under every name the
# library imports, and puts host.ini and the addendum files it names (adr/) beside it. Usage: build.sh OUTDIR
set -e
out="${1:?usage: build.sh OUTDIR}"
here="$(cd "$(dirname "$0")" && pwd)"
mkdir -p "$out"
case "$(uname -s)" in
MINGW*|MSYS*|CYGWIN*)
	# Windows (MinGW-w64), 32-bit as the host's process; --kill-at keeps the stdcall names plain.
	# Names are not case-sensitive there and wininet is the system's.
	i686-w64-mingw32-gcc -shared -O2 -Wall -o "$out/FeaturesBridge.dll" "$here/host.c" -static -lpthread -lole32 -loleaut32 -Wl,--kill-at
	cp "$out/FeaturesBridge.dll" "$out/RealmMgmt.DLL" ;;
*)
	gcc -shared -fPIC -O2 -Wall -fvisibility=hidden -o "$out/FeaturesBridge.dll" "$here/host.c" -ldl -lpthread
	# Links, not copies: the loader then sees one file and the names share one host state.
	for name in FeaturesBridge.DLL RealmMgmt.DLL wininet.dll; do
		ln -f "$out/FeaturesBridge.dll" "$out/$name" 2>/dev/null || cp "$out/FeaturesBridge.dll" "$out/$name"
	done ;;
esac
cp "$here/host.ini" "$out/host.ini"
cp -r "$here/adr" "$out/"
