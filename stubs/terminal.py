#!/usr/bin/env python3
"""Stand-in for the 8000L barcode terminal: not the terminal, only what lets Barc run without one.

Usage (from the directory Barc is started in):  python3 stubs/terminal.py <n> <seed file>
It opens a pseudo-terminal, links COM<n> here to it (Mono's SerialPort("COM<n>") opens that
file) and answers, until stopped, the protocol that TalvaVel/src/TalvaVel/*.cs speaks:
the speed probe byte 0x0F is echoed, the speed switch (0x07, rate, 0x51) is taken in silence,
and each command line ending in CR gets one answer line ending in CR.

Its memory starts from the seed file: one entry a line, a keyword, one space, then the line in
the terminal's own form (blank lines and lines starting with # are skipped):
  ID <terminal id>
  USER <id 1><name 16><pin 4>                                       21 characters
  ITEM <code 13|64><quantity 6><price 7><name 32><info 32><attribute 1>   91 or 142
  RECORD <code 13|64><quantity 6><user id 1><MMddHHmm>             a scan
  SN <code 13|64><refund 0|1><serial number>                       a scanned serial number
"""
import os
import pty
import signal
import sys
import tty


def code_of(line):
    """The code field of an item line (13 or 64 characters wide), without its padding."""
    return line[:64 if len(line) > 100 else 13].strip()


class Terminal:
    def __init__(self, seed):
        self.id = ''
        self.users, self.items, self.records, self.sns = [], [], [], []
        self.logged = False
        lists = {'USER': self.users, 'ITEM': self.items, 'RECORD': self.records, 'SN': self.sns}
        with open(seed, encoding='latin-1') as f:
            for line in f.read().splitlines():
                if not line.strip() or line.startswith('#'):
                    continue
                key, _, value = line.partition(' ')
                if key == 'ID':
                    self.id = value
                else:
                    lists[key].append(value)

    def answer(self, line):
        if line == 'Hallo':
            self.logged = True
            return 'OK'
        if line in ('Bay', 'Restart'):
            self.logged = False
            return '1'
        if not self.logged:
            return 'NOHALLO'
        counts = {'Items': self.items, 'Users': self.users, 'Records': self.records, 'SN': self.sns}
        if line == 'Get ID':
            return self.id
        if line.startswith('Get Count '):
            return str(len(counts[line[10:]]))
        if line.startswith('Add item ') or line.startswith('Upd item '):
            item = line[9:]
            if len(item) not in (91, 142):
                return '0'
            same = [i for i in self.items if code_of(i) == code_of(item) and i[-1] == item[-1]]
            if same and line.startswith('Add'):
                return '0'
            for i in same:
                self.items.remove(i)
            self.items.append(item)
            return '1'
        if line.startswith('Get CITEM '):
            return next((i for i in self.items if code_of(i) == line[10:].strip()), '0')
        if line == 'Get Item':
            return self.items[0] if self.items else '0'
        if line.startswith('Delete Item '):
            same = [i for i in self.items if code_of(i) == line[12:].strip()]
            for i in same:
                self.items.remove(i)
            return '1' if same else '0'
        if line.startswith('Add User '):
            user = line[9:]
            if len(user) != 21:
                return '0'
            self.users[:] = [u for u in self.users if u[0] != user[0]] + [user]
            return '1'
        if line.startswith('Get IUSER '):
            index = int(line[10:]) - 1
            return self.users[index] if 0 <= index < len(self.users) else '0'
        if line.startswith('Get CUSER '):
            return next((u for u in self.users if u[0] == line[10:]), '0')
        if line.startswith('Delete User '):
            same = [u for u in self.users if u[0] == line[12:]]
            for u in same:
                self.users.remove(u)
            return '1' if same else '0'
        if line in ('Get Record', 'Get SN'):
            found = self.records if line == 'Get Record' else self.sns
            return found[0] if found else '0'
        if line in ('Delete Record', 'Delete SN'):
            found = self.records if line == 'Delete Record' else self.sns
            return '1' if found and found.pop(0) else '0'
        if line.startswith('Delete All '):
            what = line[11:]
            if what == 'Records':
                self.sns.clear()
            counts[what].clear()
            return '1'
        return '0'


def main():
    terminal = Terminal(sys.argv[2])
    master, slave = pty.openpty()
    tty.setraw(slave)
    link = 'COM' + sys.argv[1]
    if os.path.lexists(link):
        os.remove(link)
    os.symlink(os.ttyname(slave), link)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    line, skip = b'', 0
    try:
        while True:
            for b in os.read(master, 4096):
                if skip:
                    skip -= 1
                elif not line and b == 0x0F:
                    os.write(master, b'\x0f')
                elif not line and b == 0x07:
                    skip = 2
                elif b == 0x0D:
                    try:
                        answer = terminal.answer(line.decode('latin-1'))
                    except (KeyError, ValueError):
                        answer = '0'
                    os.write(master, (answer + '\r').encode('latin-1'))
                    line = b''
                else:
                    line += bytes([b])
    finally:
        os.remove(link)


if __name__ == '__main__':
    main()
