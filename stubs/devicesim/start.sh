#!/bin/sh
# Starts the device stand-in (as root): netns di-sim, veth di-host (10.77.0.1/24) <-> di-dev, devicesim.py
# (which adds the device addresses and links ${DI_WORKDIR:-$PWD}/COM1), and the program's adapter setting.
W=$(cd "${DI_WORKDIR:-$PWD}" && pwd)
D=$(cd "$(dirname "$0")" && pwd)
"$D/stop.sh" >/dev/null 2>&1
set -e
ip netns add di-sim
ip link add di-host type veth peer name di-dev
ip link set di-dev netns di-sim
ip addr add 10.77.0.1/24 brd + dev di-host
ip link set di-host up
ip netns exec di-sim sh -c 'ip link set lo up && ip link set di-dev up && sysctl -qw net.ipv4.conf.di-dev.promote_secondaries=1'
ip netns exec di-sim python3 "$D/devicesim.py" "$D/devices.json" --workdir "$W" >/tmp/devicesim.log 2>&1 &
echo $! >/tmp/devicesim.pid
i=0
until [ -e /tmp/devicesim.ready ]; do
	i=$((i + 1)); [ $i -le 100 ] || { echo "devicesim did not start, see /tmp/devicesim.log" >&2; exit 1; }
	sleep 0.1
done
R=$HOME/.mono/registry/CurrentUser/software/deviceinstaller4.2
mkdir -p "$R"
python3 - "$R/values.xml" <<'PY'
import os, sys, xml.etree.ElementTree as E
p = sys.argv[1]
r = E.parse(p).getroot() if os.path.exists(p) else E.Element('values')
for v in r.findall('value[@name="NetworkIface0"]'):
	r.remove(v)
E.SubElement(r, 'value', name='NetworkIface0', type='string').text = 'di-host (10.77.0.1)'
E.ElementTree(r).write(p)
PY
