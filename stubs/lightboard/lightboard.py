#!/usr/bin/env python3
# Stand-in for the light board, a serial device. Opens a pseudo-terminal, links it under a USB
# serial port name (default /dev/ttyUSB9, which needs root), answers "?" with its pattern list and
# an empty line, and prints every pattern it is sent. Stop it with Ctrl-C or kill; the link is
# removed.
# The dashboard needs modemlines.so preloaded to open the port (see modemlines.c).
import os
import pty
import signal
import sys
import tty

PATTERNS = ["1 - Rainbow", "2 - Fire", "3 - Team colours"]

signal.signal(signal.SIGTERM, lambda number, frame: sys.exit(0))

link = sys.argv[1] if len(sys.argv) > 1 else "/dev/ttyUSB9"
master, slave = pty.openpty()
tty.setraw(slave)
if os.path.lexists(link):
    os.remove(link)
os.symlink(os.ttyname(slave), link)
print("light board stand-in on " + link, flush=True)
try:
    while True:
        text = os.read(master, 256).decode(errors="replace")
        if text == "?":
            os.write(master, ("\n".join(PATTERNS) + "\n\n").encode())
        else:
            print("pattern: " + text, flush=True)
except KeyboardInterrupt:
    pass
finally:
    os.remove(link)
