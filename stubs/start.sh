#!/usr/bin/env bash
# Starts the tool against the stand-ins of this folder (not part of the product): builds them and the
# tool, starts the stand-in device on COM<n> in the current folder, then DevelopTest.exe -com <n>
# with the options given, and stops the device when the tool ends.
# Settings: DEVICE_COM (port number, 5), DEVICE_BOOT (bootloader revision, 3400),
# DEVICE_TABLE (table version, 5); DEVICE_VERBOSE=1 logs the device's traffic.
set -euo pipefail
stubs=$(cd "$(dirname "$0")" && pwd)
top=$(dirname "$stubs")
com=${DEVICE_COM:-5}
make -s -C "$stubs"
dotnet build -v q -nologo "$top/DevelopTest.sln" >/dev/null
bin="$top/src/DevelopTest/bin/Debug/net48"
cp "$stubs/CommBrake.dll.config" "$bin/"
cp "$stubs/CommBrake.dll.config" "$bin/DevelopTest.exe.config"
"$stubs/device" "$com" "${DEVICE_BOOT:-3400}" "${DEVICE_TABLE:-5}" &
device=$!
trap 'kill $device 2>/dev/null' EXIT
while [ ! -L "COM$com" ]; do sleep 0.1; done
LD_PRELOAD="$stubs/libptyfix.so" LD_LIBRARY_PATH="$stubs" MONO_IOMAP=all mono "$bin/DevelopTest.exe" -com "$com" "$@"
