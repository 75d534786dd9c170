#!/usr/bin/python3
"""Stand-in for the telephone guidance unit (TS-500F): its TCP command port and its FTP storage.

The unit is a device these machines lack. This program keeps a storage folder and a small state of
its own and answers the PC program from them; no reply is fixed in advance. It listens on 127.0.0.1
only. FTP is served by pyftpdlib (Debian: python3-pyftpdlib, run with /usr/bin/python3) and accepts
any account, including an empty one.

    /usr/bin/python3 stubs/unit.py --root DIR [--port 10001] [--ftp-port 21] [--mode 2]

The folder DIR holds:
    state.json        operating mode (ActionMode number, 0-5) and state (status byte 4, 1-8)
    calls.txt         the calls the unit has recorded, one per line, written by a person or a test:
                        C,YYYY-MM-DD HH:MM:SS,line,group,seconds,channel   a call (channel: the
                            message listened to in select mode: 1-30 information, 80 guidance,
                            90 end guidance, 0 none)
                        B,YYYY-MM-DD HH:MM:SS,group,seconds               all lines of the group busy
    period.txt        start of the counting period (written by the call-data clear)
    ftp/              what FTP reads (a new unit holds the message list of its mode, no sound):
                      SETTING.xml, SCHEDULE.xml, MESSAGE.xml, MESSAGE/*.wav,
                      SYUKEI/ts500syu.bin (made at a start command with the FOLDER_CHG bit)
    ftp/UPLOAD/       where the PC uploads; the upload-end command applies it

TCP protocol (both sides; all numbers big-endian):
    frame    = length (4 bytes, of the payload) + payload
    request  = command (2 bytes) + body
    reply    = command (2 bytes) + result code (1 byte, 0 = success) + 0 (1 byte) + data
  command  body                       data of the reply
  30001    -                          status: 32 bytes, [0] state (reply byte 4), [1] mode (byte 5)
  30002    -                          message status: 4 lists (needed channels, channels held, -, -),
                                      each a count (2 bytes) and that many channels (2 bytes each)
  30010    flags (2 bytes or none)    start of a download (PC reads); flags[0] 0x01 settings,
                                      0x02 messages / folder change (makes SYUKEI), 0x04 schedule
  30011    flags (2 bytes or none)    start of an upload (PC writes)
  30012    completed (1 byte)         end of a download
  30013    [0] sections, [1] 0x01     end of an upload: applies UPLOAD/ (sections as for 30010;
           replaces all messages      [1] = 0x01 deletes every message sound first)
  30020    option (1 byte)            clears the recorded calls: a new counting period starts
  30030    -                          keep-alive
  30103    -                          monitor counts, 184 bytes: start time (8), end time (8),
                                      all-lines-busy count (4), busy seconds (4), then 10 groups of
                                      calls (4), busy count (4), busy seconds (4), reserved (4)
  30104    -                          select counts, 144 bytes: start time (8), end time (8), guidance
                                      count (4), 30 information counts (4 each), end guidance count (4)
  A time is year (2), month, day, hour, minute, second, 0 (1 byte each).
  Result codes: 0xD0 unknown command, 0xD8 upload data missing, 0xD9 uploaded data of another mode.

ts500syu.bin (the statistics file, read by CDataAccess.ReadStatisticDataFile):
    "TS5S" + mode (1) + record count (4) + records of 17 bytes:
    time (8) + line (1) + group (1) + seconds (4) + channel (2) + busy (1: 0 call, 1 all lines busy)
"""
import argparse
import datetime
import json
import os
import re
import shutil
import socketserver
import struct
import threading

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer

GROUPS = 10
CHANNELS = 30


class Unit:
    """The unit's state and storage."""

    def __init__(self, root, mode):
        self.root = root
        self.ftp = os.path.join(root, "ftp")
        self.lock = threading.Lock()
        os.makedirs(os.path.join(self.ftp, "UPLOAD"), exist_ok=True)
        os.makedirs(os.path.join(self.ftp, "MESSAGE"), exist_ok=True)
        if not os.path.exists(self.path("state.json")):
            self.save_state({"mode": mode, "state": 1})
        if not os.path.exists(self.path("period.txt")):
            self.write("period.txt", now())
        if not os.path.exists(os.path.join(self.ftp, "MESSAGE.xml")):
            self.factory_messages(mode)

    def factory_messages(self, mode):
        """The message list a new unit holds for its mode: every channel, default name, no sound."""
        rows = [(300, 300, "挨拶メッセージ")]
        if MODES[mode] in ("TS500_Basic", "TS500F_Basic"):
            rows += [(n, n, "メッセージ%d" % n) for n in range(1, 100)]
        elif MODES[mode] in ("TS500B_Basic", "TS500B_Select"):
            rows += [(100 + n, n, "メッセージ%d" % n) for n in range(1, 11)]
        elif MODES[mode] == "TS500F_Select":
            rows += [(150 + n, n, "情報メッセージ%d" % n) for n in range(1, 31)]
            rows += [(310, 80, "案内メッセージ"), (320, 90, "終了案内")]
        xml = '<TS500 model="TS-500F" mode="%s">\n' % MODES[mode]
        for mid, ch, name in sorted(rows):
            xml += ('  <T_MESSAGE MessageId="%d" MessageChannelId="%d" MessageChannelName="%s" MessageChannelNamePBS="" '
                    'WaveFile="M%03d.wav" RecordLength="0" ViewColor="16777215" ObnovikFlag="0" UseFlag="0" '
                    'ExistFlag="0" Format="0" />\n') % (mid, ch, name, mid)
        with open(os.path.join(self.ftp, "MESSAGE.xml"), "w", encoding="utf-8") as f:
            f.write(xml + "</TS500>\n")

    def path(self, name):
        return os.path.join(self.root, name)

    def write(self, name, text):
        with open(self.path(name), "w", encoding="utf-8") as f:
            f.write(text)

    def state(self):
        with open(self.path("state.json"), encoding="utf-8") as f:
            return json.load(f)

    def save_state(self, state):
        self.write("state.json", json.dumps(state))

    def period(self):
        with open(self.path("period.txt"), encoding="utf-8") as f:
            return parse_time(f.read().strip())

    def records(self, since=None):
        """(kind, time, line, group, seconds, channel) of every recorded call since the time given."""
        out = []
        if os.path.exists(self.path("calls.txt")):
            with open(self.path("calls.txt"), encoding="utf-8") as f:
                for line in f:
                    p = [x.strip() for x in line.split(",")]
                    if p[0] == "C" and len(p) == 6:
                        rec = ("C", parse_time(p[1]), int(p[2]), int(p[3]), int(p[4]), int(p[5]))
                    elif p[0] == "B" and len(p) == 4:
                        rec = ("B", parse_time(p[1]), 0, int(p[2]), int(p[3]), 0)
                    else:
                        continue
                    if since is None or rec[1] >= since:
                        out.append(rec)
        return out

    def file_mode(self, name):
        """Mode name written in an XML file of the storage (None when the file is missing)."""
        if not os.path.exists(name):
            return None
        with open(name, encoding="utf-8") as f:
            m = re.search(r'<TS500 [^>]*mode="(\w+)"', f.read())
        return m.group(1) if m else None

    # --- commands -------------------------------------------------------------------------------

    def status(self):
        st = self.state()
        return 0, bytes([st["state"], st["mode"]]) + bytes(30)

    def message_status(self):
        needed = set()
        held = set()
        setting = self.read_text("SETTING.xml")
        for m in re.finditer(r'<T_LINEGROUP [^>]*MessageChannelId="(\d+)"', setting):
            if int(m.group(1)) > 0:
                needed.add(int(m.group(1)))
        if re.search(r'<stSetting [^>]*PreMessage="1"', setting):
            needed.add(300)
        for m in re.finditer(r'<T_MESSAGE ([^>]*)/>', self.read_text("MESSAGE.xml")):
            attrs = dict(re.findall(r'(\w+)="([^"]*)"', m.group(1)))
            if os.path.exists(os.path.join(self.ftp, "MESSAGE", attrs.get("WaveFile", ""))) and attrs.get("WaveFile"):
                held.add(int(attrs["MessageChannelId"]))
        data = b""
        for lst in (sorted(needed), sorted(held), [], []):
            data += struct.pack(">H", len(lst)) + b"".join(struct.pack(">h", c) for c in lst)
        return 0, data

    def read_text(self, name):
        p = os.path.join(self.ftp, name)
        if not os.path.exists(p):
            return ""
        with open(p, encoding="utf-8") as f:
            return f.read()

    def start_download(self, body):
        if body and body[0] & 0x02:
            self.make_statistics()
        return 0, b""

    def upload_end(self, body):
        sections = body[0] if body else 0
        replace_all = len(body) > 1 and body[1] == 0x01
        up = os.path.join(self.ftp, "UPLOAD")
        files = [(0x01, "SETTING.xml"), (0x04, "SCHEDULE.xml"), (0x02, "MESSAGE.xml")]
        for bit, name in files:
            if sections & bit and not os.path.exists(os.path.join(up, name)):
                return 0xD8, b""
        st = self.state()
        mode = st["mode"]
        if sections & 0x01:
            mode = MODES.index(self.file_mode(os.path.join(up, "SETTING.xml")))
        for bit, name in files[1:]:
            if sections & bit and MODES.index(self.file_mode(os.path.join(up, name))) != mode:
                return 0xD9, b""
        if sections & 0x02:
            msg = os.path.join(self.ftp, "MESSAGE")
            if replace_all:
                shutil.rmtree(msg)
            os.makedirs(msg, exist_ok=True)
            upmsg = os.path.join(up, "MESSAGE")
            if os.path.isdir(upmsg):
                for f in os.listdir(upmsg):
                    shutil.move(os.path.join(upmsg, f), os.path.join(msg, f))
        for bit, name in files:
            if sections & bit:
                shutil.move(os.path.join(up, name), os.path.join(self.ftp, name))
        st["mode"] = mode
        self.save_state(st)
        return 0, b""

    def clear(self):
        self.write("period.txt", now())
        return 0, b""

    def monitor(self):
        start = self.period()
        data = pack_time(start) + pack_time(datetime.datetime.now())
        recs = self.records(start)
        busy = [r for r in recs if r[0] == "B"]
        data += struct.pack(">II", len(busy), sum(r[4] for r in busy))
        for g in range(1, GROUPS + 1):
            calls = [r for r in recs if r[0] == "C" and r[3] == g]
            gbusy = [r for r in busy if r[3] == g]
            data += struct.pack(">IIII", len(calls), len(gbusy), sum(r[4] for r in gbusy), 0)
        return 0, data

    def select_counts(self):
        start = self.period()
        calls = [r for r in self.records(start) if r[0] == "C"]
        data = pack_time(start) + pack_time(datetime.datetime.now())
        data += struct.pack(">I", sum(1 for r in calls if r[5] == 80))
        for ch in range(1, CHANNELS + 1):
            data += struct.pack(">I", sum(1 for r in calls if r[5] == ch))
        data += struct.pack(">I", sum(1 for r in calls if r[5] == 90))
        return 0, data

    def make_statistics(self):
        recs = self.records()
        out = b"TS5S" + bytes([self.state()["mode"]]) + struct.pack(">I", len(recs))
        for kind, t, line, group, seconds, channel in recs:
            out += pack_time(t) + bytes([line, group]) + struct.pack(">Ih", seconds, channel) + bytes([1 if kind == "B" else 0])
        os.makedirs(os.path.join(self.ftp, "SYUKEI"), exist_ok=True)
        with open(os.path.join(self.ftp, "SYUKEI", "ts500syu.bin"), "wb") as f:
            f.write(out)

    def handle(self, command, body):
        with self.lock:
            if command == 30001:
                return self.status()
            if command == 30002:
                return self.message_status()
            if command == 30010:
                return self.start_download(body)
            if command in (30011, 30012, 30030):
                return 0, b""
            if command == 30013:
                return self.upload_end(body)
            if command == 30020:
                return self.clear()
            if command == 30103:
                return self.monitor()
            if command == 30104:
                return self.select_counts()
            return 0xD0, b""


MODES = ["TS500_Basic", "TS500_ExtSound", "TS500F_Basic", "TS500F_Select", "TS500B_Basic", "TS500B_Select"]


def now():
    return datetime.datetime.now().strftime("%Y-%m-%d %H:%M:%S")


def parse_time(text):
    return datetime.datetime.strptime(text, "%Y-%m-%d %H:%M:%S")


def pack_time(t):
    return struct.pack(">HBBBBBB", t.year, t.month, t.day, t.hour, t.minute, t.second, 0)


def read_exact(sock, n):
    data = b""
    while len(data) < n:
        chunk = sock.recv(n - len(data))
        if not chunk:
            raise ConnectionError("closed")
        data += chunk
    return data


class CommandHandler(socketserver.BaseRequestHandler):
    def handle(self):
        try:
            while True:
                (length,) = struct.unpack(">I", read_exact(self.request, 4))
                payload = read_exact(self.request, length)
                (command,) = struct.unpack(">H", payload[:2])
                code, data = self.server.unit.handle(command, payload[2:])
                reply = struct.pack(">HBB", command, code, 0) + data
                self.request.sendall(struct.pack(">I", len(reply)) + reply)
        except ConnectionError:
            pass


class AnyAccount(DummyAuthorizer):
    """Accepts every account: the account data in the PC program is hidden and stays hidden."""

    def __init__(self, home):
        super().__init__()
        self.home = home

    def validate_authentication(self, username, password, handler):
        return None

    def get_home_dir(self, username):
        return self.home

    def has_perm(self, username, perm, path=None):
        return True

    def get_msg_login(self, username):
        return "Login successful."


class TcpServer(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main():
    ap = argparse.ArgumentParser(description="Stand-in for the TS-500F unit")
    ap.add_argument("--root", required=True)
    ap.add_argument("--port", type=int, default=10001)
    ap.add_argument("--ftp-port", type=int, default=21)
    ap.add_argument("--mode", type=int, default=2)
    args = ap.parse_args()
    unit = Unit(os.path.abspath(args.root), args.mode)

    tcp = TcpServer(("127.0.0.1", args.port), CommandHandler)
    tcp.unit = unit
    threading.Thread(target=tcp.serve_forever, daemon=True).start()

    handler = type("UnitFtpHandler", (FTPHandler,), {"ftp_USER": lambda self, line: FTPHandler.ftp_USER(self, line or "-")})
    handler.proto_cmds = dict(FTPHandler.proto_cmds)
    handler.proto_cmds["USER"] = dict(handler.proto_cmds["USER"], arg=None)
    handler.proto_cmds["PASS"] = dict(handler.proto_cmds["PASS"], arg=None)
    handler.authorizer = AnyAccount(unit.ftp)
    handler.passive_ports = range(60000, 60100)
    ftp = FTPServer(("127.0.0.1", args.ftp_port), handler)
    print("unit stand-in: TCP 127.0.0.1:%d, FTP 127.0.0.1:%d, storage %s" % (args.port, args.ftp_port, unit.ftp), flush=True)
    ftp.serve_forever()


if __name__ == "__main__":
    main()
