#!/usr/bin/env python3
# Stand-in that simulates device servers for DeviceInstaller (Python 3 stdlib only). Run inside netns di-sim by
# start.sh: each device answers the UDP protocol on port 30718, telnet, TFTP (UDP 69) or FTP (XPort AR) firmware
# uploads, and a serial recovery console on a pty linked as <workdir>/<serial>.
import argparse, json, os, select, signal, socket, struct, subprocess, sys, threading, time, tty

IFACE, PORT, READY = 'di-dev', 30718, '/tmp/devicesim.ready'
TFTP_TYPES, FTP_TYPES = ('X5', 'A2', 'W1', 'W2', 'G1'), ('XA',)
IAC, DONT, DO, WONT, WILL, SB, SE, ECHO, SGA = 255, 254, 253, 252, 251, 250, 240, 1, 3
BANNER = '*** Lormerio Device Server ***\r\nMAC address %s\r\nSoftware version V%s\r\n\r\nPress Enter for Setup Mode \r\n'
MENU = b'Change Setup:\r\n  0 Server\r\n  1 Channel 1\r\n  7 Defaults\r\n  8 Exit without save\r\n  9 Save and exit\r\nYour choice ? '


def log(*a):
	print(time.strftime('%H:%M:%S'), *a, flush=True)


def pad(text, n):
	return text.encode()[:n].ljust(n, b'\0')


def sh(cmd):
	subprocess.run(cmd.split(), stderr=subprocess.DEVNULL)


def image(data):
	"""(type ID, version) from a firmware image's first line, or None."""
	f = data.split(b'\n', 1)[0].split()
	return (f[1].decode(), f[2].decode()) if len(f) == 3 and f[0] == b'LORMERIO-FW' else None


def udp(ip, port, bcast=False):
	s = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
	s.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
	if bcast:
		s.setsockopt(socket.SOL_SOCKET, socket.SO_BROADCAST, 1)
	s.bind((ip, port))
	return s


def tcp(ip, port):
	s = socket.socket()
	s.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
	s.bind((ip, port))
	s.listen(5)
	return s


def negotiate(verb, opt, mine, his):
	"""Answers a telnet DO/DONT/WILL/WONT only when it changes the option's state, so that nothing loops."""
	have, yes, no, ours = (mine, WILL, WONT, (ECHO, SGA)) if verb in (DO, DONT) else (his, DO, DONT, (SGA,))
	if verb in (DO, WILL):
		if opt not in ours:
			return bytes([IAC, no, opt])
		if opt in have:
			return b''
		have.add(opt)
		return bytes([IAC, yes, opt])
	if opt in have:
		have.discard(opt)
		return bytes([IAC, no, opt])
	return b''


def thread(target, *args):
	threading.Thread(target=target, args=args, daemon=True).start()


class Dev:
	def __init__(self, d):
		self.hw, self.ip, self.id, self.ver = bytes.fromhex(d['hw'].replace('-', '')), d['ip'], d['id'], d['version']
		self.product, self.pw, self.serial = d['product'], d.get('password'), d.get('serial')
		r = bytearray(120)
		r[0:12] = socket.inet_aton(d['ip']) + socket.inet_aton(d.get('subnet', '255.255.255.0')) + socket.inet_aton(d.get('gateway', '10.77.0.1'))
		r[12:19] = struct.pack('>HHBBB', d.get('telnet', 9999), d.get('web', 80), d.get('flags', 3), d.get('ports', 1), d.get('cob', 0))
		if 'caps' in d:
			r[19:22] = struct.pack('>BH', 1, d['caps'])
		r[38:70] = pad(d.get('company', ''), 32)
		self.rec = [r]
		if 'names' in d:
			r2 = bytearray(126)
			for off, name in zip((27, 60, 93), d['names']):
				r2[off:off + 33] = pad(name, 33)
			self.rec += [bytearray(126), r2, bytearray(126)]
		self.set_version(self.ver)
		self.down, self.sessions, self.socks = 0, set(), []
		self.name = '%s/%s' % (self.id, d['hw'])

	def set_version(self, ver):
		self.ver = ver
		self.rec[0][22:38] = pad('V' + ver, 16)

	def up(self):
		return time.time() >= self.down

	def reboot(self):
		log(self.name, 'reboots')
		self.down = time.time() + 2
		self.drop()

	def drop(self):
		for s in list(self.sessions):
			try:
				s.shutdown(socket.SHUT_RDWR)
			except OSError:
				pass

	def bind(self):
		self.udp = udp(self.ip, PORT)
		self.socks = [(self.udp, self.on_udp), (tcp(self.ip, struct.unpack('>H', self.rec[0][12:14])[0]), self.on_telnet)]
		if self.id in TFTP_TYPES:
			self.socks.append((udp(self.ip, 69), self.on_tftp))
		if self.id in FTP_TYPES:
			self.socks.append((tcp(self.ip, 21), self.on_ftp))

	def move(self, ip):
		log(self.name, 'moves to', ip)
		sh('ip addr del %s/24 dev %s' % (self.ip, IFACE))
		sh('ip addr add %s/24 brd + dev %s' % (ip, IFACE))
		for s, _ in self.socks:
			s.close()
		self.drop()
		self.ip = ip
		self.bind()

	# UDP protocol
	def on_udp(self, s):
		data, addr = s.recvfrom(2048)
		self.command(data, addr, False)

	def command(self, data, addr, bcast):
		if len(data) < 4 or data[:3] != b'\0\0\0' or not self.up():
			return
		cmd, p, then = data[3], data[4:], None
		if bcast and cmd not in (0xF6, 0xF4):
			return
		if cmd == 0xF6:
			if p and p[:6] != self.hw:
				return
			reply = self.hw + pad(self.id, 4) + bytes([len(self.ver)]) + self.ver.encode() + bytes([len(self.product)]) + self.product.encode() + self.rec[0]
		elif cmd == 0xF8:
			reply = self.rec[0]
		elif cmd in (0xFA, 0xF4):
			if cmd == 0xF4:
				if p[:6] != self.hw:
					return
				p = p[6:]
			if len(p) < 121:
				return
			ok = self.auth(p[121:])
			reply = b'\0' if ok else b'\1'
			if ok:
				then = lambda: self.take(p[:120], p[120])
		elif cmd == 0x04:
			reply, then = b'', self.reboot
		elif 0xE0 <= cmd <= 0xEF:
			n = cmd - 0xE0
			reply = self.rec[n] if n < len(self.rec) else b''
		elif 0xC0 <= cmd <= 0xCF:
			n = cmd - 0xC0
			if n < len(self.rec):
				self.rec[n][:] = p[:len(self.rec[n])].ljust(len(self.rec[n]), b'\0')
			reply = b'\0' if n < len(self.rec) else b'\1'
		else:
			return
		log(self.name, 'cmd %02X from %s:%d%s' % (cmd, addr[0], addr[1], ' (broadcast)' if bcast else ''))
		self.udp.sendto(bytes([0, 0, 0, (cmd + 1) & 255]) + bytes(reply), addr)
		if then:
			then()

	def auth(self, c):
		try:
			pw = c[c[0] + 2:c[0] + 2 + c[c[0] + 1]].decode()
		except IndexError:
			pw = ''
		return self.pw is None or pw == self.pw

	def take(self, rec, sysfn):
		self.rec[0][:] = rec
		ip = socket.inet_ntoa(rec[:4])
		if rec[0] and not rec[16] & 0x38 and ip != self.ip:
			self.move(ip)
		if sysfn & 8:
			self.reboot()

	def check(self, data):
		img = image(data)
		return 'Not a firmware image' if not img else 'Wrong firmware type' if img[0] != self.id else None

	def flash(self, data, how):
		"""Takes a firmware image and reboots; returns None when taken, else the reason it was refused."""
		err = self.check(data)
		log(self.name, 'firmware by', how + ':', err or image(data)[1])
		if not err:
			self.set_version(image(data)[1])
			self.reboot()
		return err

	# Telnet
	def on_telnet(self, s):
		c, _ = s.accept()
		if self.up():
			thread(self.telnet, c)
		else:
			c.close()

	def telnet(self, c):
		self.sessions.add(c)
		mine, his, state, verb, line, menu, last = {ECHO, SGA}, set(), 0, 0, '', False, 0
		c.sendall(bytes([IAC, WILL, ECHO, IAC, WILL, SGA]) + (BANNER % (self.hw.hex().upper(), self.ver)).encode())
		try:
			while True:
				data = c.recv(1024)
				if not data:
					break
				out = bytearray()
				for b in data:
					if state == 1:
						verb, state = b, 2 if b in (WILL, WONT, DO, DONT) else 3 if b == SB else 0
					elif state == 2:
						out += negotiate(verb, b, mine, his)
						state = 0
					elif state >= 3:
						state = 4 if b == IAC else 0 if state == 4 and b == SE else 3
					elif b == IAC:
						state = 1
					elif b in (10, 0) and last == 13:
						last = b
					else:
						last = b
						if b in (13, 10):
							out += b'\r\n'
							if menu and line.strip() in ('8', '9'):
								c.sendall(bytes(out) + b'Exiting...\r\n')
								return
							menu, line = True, ''
							out += MENU
						elif b in (8, 127) and line:
							line, out = line[:-1], out + b'\b \b'
						elif 32 <= b < 127:
							line += chr(b)
							out.append(b)
				c.sendall(bytes(out))
		except OSError:
			pass
		finally:
			self.sessions.discard(c)
			c.close()

	# TFTP write (RFC 1350, octet mode)
	def on_tftp(self, s):
		data, addr = s.recvfrom(2048)
		if self.up() and data[:2] == b'\0\2':
			thread(self.tftp, addr)
		elif self.up():
			s.sendto(b'\0\5\0\4Only write requests\0', addr)

	def tftp(self, addr):
		s = udp(self.ip, 0)
		s.settimeout(1)
		buf, block, last, tries = bytearray(), 0, b'\0\4\0\0', 0
		try:
			while True:
				s.sendto(last, addr)
				if last[:2] == b'\0\5':
					return
				try:
					pkt, frm = s.recvfrom(1024)
				except socket.timeout:
					tries += 1
					if tries > 5:
						return
					continue
				if frm != addr or pkt[:2] != b'\0\3':
					continue
				tries, n = 0, struct.unpack('>H', pkt[2:4])[0]
				if n == (block + 1) & 0xFFFF:
					block = n
					buf += pkt[4:]
					last = struct.pack('>HH', 4, n)
					err = self.check(buf) if block == 1 else None
					if err:
						last = b'\0\5\0\0' + err.encode() + b'\0'
					elif len(pkt) < 516:
						s.sendto(last, addr)
						self.flash(buf, 'TFTP')
						return
		finally:
			s.close()

	# FTP (XPort AR)
	def on_ftp(self, s):
		c, _ = s.accept()
		if self.up():
			thread(self.ftp, c)
		else:
			c.close()

	def ftp(self, c):
		f, pasv = c.makefile('rb'), None
		send = lambda r: c.sendall(r.encode() + b'\r\n')
		try:
			send('220 XPort AR FTP server ready')
			for raw in f:
				cmd, _, arg = raw.decode('latin-1').strip().partition(' ')
				cmd = cmd.upper()
				log(self.name, 'FTP', cmd, arg if cmd != 'PASS' else '***')
				if cmd == 'PASV':
					pasv = tcp(self.ip, 0)
					pasv.settimeout(10)
					p = pasv.getsockname()[1]
					send('227 Entering Passive Mode (%s,%d,%d).' % (self.ip.replace('.', ','), p >> 8, p & 255))
				elif cmd == 'STOR' and pasv:
					send('150 Opening BINARY mode data connection')
					d, _ = pasv.accept()
					data = bytearray()
					while True:
						b = d.recv(65536)
						if not b:
							break
						data += b
					d.close()
					pasv.close()
					pasv = None
					err = self.flash(data, 'FTP')
					send('550 ' + err if err else '226 Transfer complete')
				elif cmd == 'QUIT':
					send('221 Goodbye')
					break
				else:
					send({'USER': '331 Password required', 'PASS': '230 Logged in', 'TYPE': '200 Type set', 'SYST': '215 UNIX Type: L8',
						'PWD': '257 "/" is current directory', 'FEAT': '211 No features', 'OPTS': '200 OK', 'CWD': '250 OK',
						'NOOP': '200 OK', 'STOR': '425 Use PASV first'}.get(cmd, '502 Command not implemented'))
		except OSError:
			pass
		finally:
			c.close()


class Serial:
	"""Recovery console of a device's serial port, on a pty."""

	def __init__(self, dev, link):
		self.dev, self.link, self.buf, self.left = dev, link, bytearray(), 0
		self.fd, self.slave = os.openpty()
		tty.setraw(self.slave)
		tty.setraw(self.fd)
		os.set_blocking(self.fd, False)
		if os.path.islink(link):
			os.remove(link)
		os.symlink(os.ttyname(self.slave), link)
		log(dev.name, 'serial port', link, '->', os.ttyname(self.slave))

	def write(self, text):
		try:
			os.write(self.fd, text.encode())
		except OSError:
			pass

	def on_read(self, _):
		data = os.read(self.fd, 65536)
		while data:
			if self.left:
				n = min(self.left, len(data))
				self.buf += data[:n]
				data, self.left = data[n:], self.left - n
				if not self.left:
					err = self.dev.flash(self.buf, 'serial')
					self.write('ERR %s\r\n>' % err if err else 'OK %s\r\n>' % self.dev.ver)
					self.buf = bytearray()
				continue
			b, data = data[0], data[1:]
			if b == 27:
				self.buf = bytearray()
				self.write('\r\n>')
			elif b == 13:
				line, self.buf = self.buf.decode('latin-1'), bytearray()
				log(self.dev.name, 'serial', repr(line))
				if line in ('EA', 'EF'):
					self.write('OK\r\n>')
				elif line[:1] == 'L' and line[1:].isdigit() and int(line[1:]) > 0:
					self.left = int(line[1:])
					self.write('READY\r\n')
				elif line == 'G':
					self.write('BOOT\r\n')
					self.dev.reboot()
				else:
					self.write('?\r\n>')
			elif b != 10:
				self.buf.append(b)


def main():
	ap = argparse.ArgumentParser()
	ap.add_argument('devices')
	ap.add_argument('--workdir', default='.')
	a = ap.parse_args()
	devs = [Dev(d) for d in json.load(open(a.devices))]
	for d in devs:
		sh('ip addr add %s/24 brd + dev %s' % (d.ip, IFACE))
		d.bind()
	bcast = udp('0.0.0.0', PORT, True)

	def on_bcast(s):
		data, addr = s.recvfrom(2048)
		for d in devs:
			d.command(data, addr, True)
	serials = [Serial(d, os.path.join(a.workdir, d.serial)) for d in devs if d.serial]
	signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
	open(READY, 'w').close()
	log('ready:', ', '.join('%s %s' % (d.name, d.ip) for d in devs))
	try:
		while True:
			handlers = {s: h for d in devs for s, h in d.socks}
			handlers[bcast] = on_bcast
			handlers.update({x.fd: x.on_read for x in serials})
			for s in select.select(list(handlers), [], [], 1)[0]:
				try:
					handlers[s](s)
				except Exception as e:
					log('error:', repr(e))
	finally:
		for x in serials:
			os.remove(x.link)
		os.remove(READY)


if __name__ == '__main__':
	main()
