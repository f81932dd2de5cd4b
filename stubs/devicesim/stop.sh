#!/bin/sh
# Stops the device stand-in and removes its network and COM link.
P=$(cat /tmp/devicesim.pid 2>/dev/null)
if [ -n "$P" ] && kill "$P" 2>/dev/null; then
	i=0; while kill -0 "$P" 2>/dev/null && [ $i -lt 30 ]; do sleep 0.1; i=$((i + 1)); done
fi
rm -f /tmp/devicesim.pid /tmp/devicesim.ready
ip netns del di-sim 2>/dev/null
ip link del di-host 2>/dev/null
L=${DI_WORKDIR:-$PWD}/COM1
[ -L "$L" ] && rm -f "$L"
exit 0
