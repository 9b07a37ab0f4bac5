#!/usr/bin/python3
# SQL Server stand-in: a small TDS 7.4 server (the protocol SqlClient speaks) over SQLite files,
# so the program's SqlClient code runs on a machine without SQL Server. See tsql.py for the
# database side. It speaks PRELOGIN (no encryption), LOGIN7 with a SQL login, SQL batches, RPC
# sp_executesql with parameters, transaction manager requests, attention; it answers SQL Server
# Browser (UDP 1434) so "host\INSTANCE" data sources find the port.
#
#   sqlserver.py [--host 127.0.0.1] [--port 1433] [--data DIR] [--login sa=PASSWORD]
#                [--init AWS_V5=script.sql ...]
#
# --init NAME=SCRIPT creates database NAME from the T-SQL script when its file is not yet in the
# data folder. --login limits the accepted logins (without it any SQL login is accepted).
import argparse
import datetime
import decimal
import os
import socket
import socketserver
import struct
import sys
import threading
import uuid

sys.dont_write_bytecode = True
sys.path.insert(0, os.path.dirname(os.path.abspath(__file__)))
import tsql  # noqa: E402
from tsql import SqlError  # noqa: E402

SERVER_NAME = 'SQLSTANDIN'
INSTANCE = 'MSSQLSERVER'
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # SQL_Latin1_General_CP1_CI_AS
TDS74 = 0x74000004


def bvarchar(s):
    b = s.encode('utf-16-le')
    return struct.pack('<B', len(s)) + b


def usvarchar(s):
    b = s.encode('utf-16-le')
    return struct.pack('<H', len(b) // 2) + b


class Reader:
    def __init__(self, data, pos=0):
        self.d, self.p = data, pos

    def take(self, n):
        if self.p + n > len(self.d):
            raise SqlError('The incoming tabular data stream (TDS) protocol stream is incorrect.', 8009)
        b = self.d[self.p:self.p + n]
        self.p += n
        return b

    def u8(self):
        return self.take(1)[0]

    def u16(self):
        return struct.unpack('<H', self.take(2))[0]

    def u32(self):
        return struct.unpack('<I', self.take(4))[0]

    def u64(self):
        return struct.unpack('<Q', self.take(8))[0]

    def bvarchar(self):
        return self.take(self.u8() * 2).decode('utf-16-le')

    def more(self):
        return self.p < len(self.d)


# ---- values -----------------------------------------------------------------------------------
def read_type_info(r):
    t = r.u8()
    info = {'type': t}
    if t in (0x26, 0x68, 0x6D, 0x6E, 0x6F, 0x24, 0x25, 0x2D):
        info['len'] = r.u8()
    elif t in (0x6A, 0x6C, 0x37, 0x3F):
        info['len'], info['prec'], info['scale'] = r.u8(), r.u8(), r.u8()
    elif t in (0x29, 0x2A, 0x2B):
        info['scale'] = r.u8()
    elif t in (0xA5, 0xA7, 0xAD, 0xAF, 0xE7, 0xEF):
        info['len'] = r.u16()
        if t in (0xA7, 0xAF, 0xE7, 0xEF):
            info['collation'] = r.take(5)
    elif t in (0x22, 0x23, 0x63):
        info['len'] = r.u32()
        if t in (0x23, 0x63):
            info['collation'] = r.take(5)
    elif t == 0xF1:
        if r.u8():
            r.bvarchar(), r.bvarchar()
            r.take(r.u16() * 2)
        info['len'] = 0xFFFF
    elif t in (0x1F, 0x30, 0x32, 0x34, 0x38, 0x7F, 0x3A, 0x3B, 0x3C, 0x3D, 0x3E, 0x7A, 0x28):
        pass
    else:
        raise SqlError('Parameter type 0x%02X is not supported by this stand-in.' % t, 8016)
    return info


FIXED = {0x1F: 0, 0x30: 1, 0x32: 1, 0x34: 2, 0x38: 4, 0x7F: 8, 0x3A: 4, 0x3B: 4, 0x3C: 8, 0x3D: 8, 0x3E: 8, 0x7A: 4}
BASE_DATE = datetime.datetime(1900, 1, 1)


def read_plp(r):
    total = r.u64()
    if total == 0xFFFFFFFFFFFFFFFF:
        return None
    out = b''
    while True:
        n = r.u32()
        if n == 0:
            return out
        out += r.take(n)


def read_value(r, info):
    t = info['type']
    if t in FIXED:
        raw = r.take(FIXED[t])
        n = len(raw)
        if t == 0x1F:
            return None
    elif t in (0xA5, 0xA7, 0xAD, 0xAF, 0xE7, 0xEF, 0xF1):
        if info['len'] == 0xFFFF:
            raw = read_plp(r)
        else:
            n = r.u16()
            raw = None if n == 0xFFFF else r.take(n)
        if raw is None:
            return None
    elif t in (0x22, 0x23, 0x63):
        n = r.u32()
        if n == 0xFFFFFFFF:
            return None
        raw = r.take(n)
    else:
        n = r.u8()
        if n == 0:
            return None
        raw = r.take(n)
    if t in (0x30, 0x34, 0x38, 0x7F, 0x26):
        return int.from_bytes(raw, 'little', signed=len(raw) > 1)
    if t in (0x32, 0x68):
        return raw[0] != 0
    if t in (0x3B, 0x3E, 0x6D):
        return struct.unpack('<f' if len(raw) == 4 else '<d', raw)[0]
    if t in (0x3C, 0x7A, 0x6E):
        if len(raw) == 8:
            hi, lo = struct.unpack('<iI', raw)
            v = (hi << 32) | lo
        else:
            v = struct.unpack('<i', raw)[0]
        return decimal.Decimal(v) / 10000
    if t in (0x3D, 0x3A, 0x6F):
        if len(raw) == 8:
            days, ticks = struct.unpack('<iI', raw)
            return BASE_DATE + datetime.timedelta(days=days, milliseconds=round(ticks * 10 / 3))
        days, mins = struct.unpack('<HH', raw)
        return BASE_DATE + datetime.timedelta(days=days, minutes=mins)
    if t in (0x6A, 0x6C, 0x37, 0x3F):
        v = decimal.Decimal(int.from_bytes(raw[1:], 'little')).scaleb(-info['scale'])
        return v if raw[0] == 1 else -v
    if t == 0x24:
        return uuid.UUID(bytes_le=raw)
    if t == 0x28:
        return datetime.date(1, 1, 1) + datetime.timedelta(days=int.from_bytes(raw, 'little'))
    if t in (0x29, 0x2A, 0x2B):
        tl = {0: 3, 1: 3, 2: 3, 3: 4, 4: 4, 5: 5, 6: 5, 7: 5}[info['scale']]
        units = int.from_bytes(raw[:tl], 'little')
        tm = datetime.timedelta(microseconds=units * 10 ** (6 - info['scale']) if info['scale'] <= 6 else units // 10)
        if t == 0x29:
            return (datetime.datetime(1900, 1, 1) + tm).time()
        d = datetime.datetime(1, 1, 1) + datetime.timedelta(days=int.from_bytes(raw[tl:tl + 3], 'little')) + tm
        if t == 0x2B:
            d += datetime.timedelta(minutes=struct.unpack('<h', raw[tl + 3:tl + 5])[0])
        return d
    if t in (0xE7, 0xEF, 0x63, 0xF1):
        return raw.decode('utf-16-le')
    if t in (0xA7, 0xAF, 0x23):
        try:
            return raw.decode('utf-8')
        except UnicodeDecodeError:
            return raw.decode('latin-1')
    return bytes(raw)


def col_meta(name, t):
    """COLMETADATA entry for a result column of T-SQL type t (values sent as nullable types)."""
    k = tsql.kind(t)
    out = struct.pack('<IH', 0, 0x0001)
    if k in ('int', 'smallint', 'tinyint', 'bigint'):
        out += bytes([0x26, {'int': 4, 'smallint': 2, 'tinyint': 1, 'bigint': 8}[k]])
    elif k == 'bit':
        out += bytes([0x68, 1])
    elif k == 'float':
        out += bytes([0x6D, 8])
    elif k == 'datetime':
        out += bytes([0x6F, 8])
    elif k == 'uniqueidentifier':
        out += bytes([0x24, 16])
    elif k in ('decimal', 'numeric'):
        p, s = decimal_ps(t)
        out += bytes([0x6A, dec_len(p), p, s])
    elif k == 'varbinary':
        out += bytes([0xA5]) + struct.pack('<H', 0xFFFF if t.endswith('MAX') else 8000)
    elif k == 'nvarcharmax':
        out += bytes([0xE7]) + struct.pack('<H', 0xFFFF) + COLLATION
    else:
        out += bytes([0xE7]) + struct.pack('<H', 8000) + COLLATION
    return out + bvarchar(name)


def decimal_ps(t):
    import re
    m = re.search(r'\(\s*(\d+)\s*(?:,\s*(\d+))?', t)
    return (int(m.group(1)), int(m.group(2) or 0)) if m else (18, 0)


def dec_len(p):
    return 5 if p <= 9 else 9 if p <= 19 else 13 if p <= 28 else 17


def plp(b):
    if b is None:
        return struct.pack('<Q', 0xFFFFFFFFFFFFFFFF)
    return struct.pack('<QI', len(b), len(b)) + b + (struct.pack('<I', 0) if b else b'')


def col_value(v, t):
    k = tsql.kind(t)
    if k in ('int', 'smallint', 'tinyint', 'bigint'):
        if v is None:
            return b'\x00'
        n = {'int': 4, 'smallint': 2, 'tinyint': 1, 'bigint': 8}[k]
        return bytes([n]) + int(v).to_bytes(n, 'little', signed=k != 'tinyint')
    if k == 'bit':
        return b'\x00' if v is None else bytes([1, 1 if int(v) else 0])
    if k == 'float':
        return b'\x00' if v is None else b'\x08' + struct.pack('<d', float(v))
    if k == 'datetime':
        if v is None:
            return b'\x00'
        d = tsql.parse_datetime(v)
        delta = d - BASE_DATE
        ticks = round((delta.seconds * 1000 + delta.microseconds / 1000) * 0.3)
        days = delta.days
        if ticks >= 25920000:
            days, ticks = days + 1, 0
        return b'\x08' + struct.pack('<iI', days, ticks)
    if k == 'uniqueidentifier':
        return b'\x00' if v is None else b'\x10' + uuid.UUID(str(v)).bytes_le
    if k in ('decimal', 'numeric'):
        if v is None:
            return b'\x00'
        p, s = decimal_ps(t)
        n = dec_len(p)
        d = decimal.Decimal(str(v)).scaleb(s).to_integral_value(decimal.ROUND_HALF_UP)
        return bytes([n, 1 if d >= 0 else 0]) + int(abs(d)).to_bytes(n - 1, 'little')
    if k == 'varbinary':
        if t.endswith('MAX'):
            return plp(None if v is None else bytes(v))
        return b'\xff\xff' if v is None else struct.pack('<H', len(v)) + bytes(v)
    if k == 'nvarcharmax':
        return plp(None if v is None else text(v).encode('utf-16-le'))
    if v is None:
        return b'\xff\xff'
    b = text(v).encode('utf-16-le')
    return struct.pack('<H', len(b)) + b


def text(v):
    if isinstance(v, bytes):
        return v.hex()
    if isinstance(v, float) and v.is_integer():
        return str(int(v)) if abs(v) < 1e15 else repr(v)
    return str(v)


def widen(columns, rows):
    """nvarchar/varbinary columns holding values longer than 4000 characters go as (max)."""
    out = []
    for i, (name, t) in enumerate(columns):
        if t == 'NVARCHAR' and any(v is not None and len(text(v)) > 4000 for v in (r[i] for r in rows)):
            t = 'NVARCHARMAX'
        if t == 'VARBINARY' and any(v is not None and len(v) > 8000 for v in (r[i] for r in rows)):
            t = 'VARBINARYMAX'
        out.append((name, t))
    return out


# ---- tokens -----------------------------------------------------------------------------------
DONE_MORE, DONE_ERROR, DONE_INXACT, DONE_COUNT, DONE_ATTN = 0x1, 0x2, 0x4, 0x10, 0x20


def done(status, cmd=0, count=0, token=0xFD):
    return struct.pack('<BHHQ', token, status, cmd, count)


def envchange(kind, new, old):
    if kind in (7, 8, 9, 10):
        body = bytes([kind, len(new)]) + new + bytes([len(old)]) + old
    else:
        body = bytes([kind]) + bvarchar(new) + bvarchar(old)
    return struct.pack('<BH', 0xE3, len(body)) + body


def message(token, number, state, cls, msg, line=1):
    body = struct.pack('<iBB', number, state, cls) + usvarchar(msg) + bvarchar(SERVER_NAME) + bvarchar('') + struct.pack('<i', line)
    return struct.pack('<BH', token, len(body)) + body


def result_tokens(res):
    cols = widen(res.columns, res.rows)
    out = bytearray(struct.pack('<BH', 0x81, len(cols)))
    for name, t in cols:
        out += col_meta(name, t)
    for row in res.rows:
        out.append(0xD1)
        for v, (_, t) in zip(row, cols):
            out += col_value(v, t)
    return bytes(out)


# ---- connection -------------------------------------------------------------------------------
class Handler(socketserver.BaseRequestHandler):
    def setup(self):
        self.packet_size = 4096
        self.session = None
        self.login_db = 'master'
        self.tran = 0

    def handle(self):
        try:
            while True:
                msg = self.read_message()
                if msg is None:
                    return
                ptype, status, data = msg
                try:
                    if status & 0x18 and self.session:
                        self.session.reset(self.login_db)
                        self.tran = 0
                    if ptype == 0x12:
                        self.prelogin(data)
                    elif ptype == 0x10:
                        if not self.login(data):
                            return
                    elif self.session is None:
                        return
                    elif ptype == 0x01:
                        self.batch(data)
                    elif ptype == 0x03:
                        self.rpc(data)
                    elif ptype == 0x0E:
                        self.transaction(data)
                    elif ptype == 0x06:
                        self.send(done(DONE_ATTN))
                    else:
                        self.send(message(0xAA, 8009, 1, 16, 'Unsupported TDS packet type 0x%02X.' % ptype) + done(DONE_ERROR))
                except SqlError as e:
                    self.send(self.error(e) + done(DONE_ERROR))
                except Exception as e:  # a fault of the stand-in: reported as a SQL error
                    self.send(self.error(SqlError('%s: %s' % (type(e).__name__, e))) + done(DONE_ERROR))
        except (ConnectionError, OSError):
            pass
        finally:
            if self.session:
                self.session.close()

    def read_exact(self, n):
        buf = b''
        while len(buf) < n:
            chunk = self.request.recv(n - len(buf))
            if not chunk:
                return None
            buf += chunk
        return buf

    def read_message(self):
        data, ptype, first = b'', None, None
        while True:
            h = self.read_exact(8)
            if h is None:
                return None
            t, status, length = struct.unpack('>BBH', h[:4])
            body = self.read_exact(length - 8) if length > 8 else b''
            if body is None:
                return None
            if ptype is None:
                ptype, first = t, status
            data += body
            if status & 0x01:
                return ptype, first, data

    def send(self, payload, ptype=0x04):
        size = self.packet_size - 8
        pid = 1
        chunks = [payload[i:i + size] for i in range(0, len(payload), size)] or [b'']
        out = bytearray()
        for i, c in enumerate(chunks):
            last = i == len(chunks) - 1
            out += struct.pack('>BBHHBB', ptype, 1 if last else 0, len(c) + 8, 0, pid & 0xFF, 0) + c
            pid += 1
        self.request.sendall(bytes(out))

    def error(self, e):
        return message(0xAA, e.number, e.state, e.cls, str(e))

    # PRELOGIN: version, no encryption, instance ok, no MARS
    def prelogin(self, data):
        opts = [(0, struct.pack('>IH', 0x0C000FA0, 0)), (1, b'\x02'), (2, b'\x00'), (3, b''), (4, b'\x00')]
        head_len = 5 * len(opts) + 1
        head, body = b'', b''
        for tok, val in opts:
            head += struct.pack('>BHH', tok, head_len + len(body), len(val))
            body += val
        self.send(head + b'\xff' + body)

    def login(self, data):
        r = Reader(data)
        _, tds, psize, _, _, _, f1, f2, tf, f3, _, _ = struct.unpack('<IIIIIIBBBBiI', data[:36])
        self.packet_size = max(512, min(psize or 4096, 32767))

        def field(i):
            off, n = struct.unpack('<HH', data[36 + 4 * i:40 + 4 * i])
            return data[off:off + 2 * n]

        user = field(1).decode('utf-16-le')
        pw = bytes(((b ^ 0xA5) >> 4) | (((b ^ 0xA5) & 0x0F) << 4) for b in field(2)).decode('utf-16-le')
        database = field(8).decode('utf-16-le') or 'master'
        del r
        if f2 & 0x80 or not user:
            self.send(message(0xAA, 18452, 1, 14, 'Login failed. The login is from an untrusted domain and cannot be used with Windows authentication.') + done(DONE_ERROR))
            return False
        logins = self.server.logins
        if logins is not None and logins.get(user.lower()) != pw:
            self.send(message(0xAA, 18456, 1, 14, "Login failed for user '%s'." % user) + done(DONE_ERROR))
            return False
        try:
            self.session = tsql.Session(self.server.db, database)
        except SqlError:
            self.send(message(0xAA, 4060, 1, 11, 'Cannot open database "%s" requested by the login. The login failed.' % database)
                      + message(0xAA, 18456, 1, 14, "Login failed for user '%s'." % user) + done(DONE_ERROR))
            return False
        self.login_db = self.session.database
        ack_body = b'\x01' + struct.pack('>I', TDS74) + bvarchar('Microsoft SQL Server') + bytes([12, 0, 0x07, 0xD0])
        out = (envchange(1, self.session.database, 'master')
               + message(0xAB, 5701, 2, 0, "Changed database context to '%s'." % self.session.database)
               + envchange(7, COLLATION, b'')
               + envchange(2, 'us_english', '')
               + struct.pack('<BH', 0xAD, len(ack_body)) + ack_body
               + envchange(4, str(self.packet_size), '4096')
               + done(0))
        self.send(out)
        return True

    def skip_headers(self, r):
        total = r.u32()
        r.p += total - 4

    # statements -> tokens
    def run(self, sql, params, inproc=False):
        out = bytearray()
        token = 0xFF if inproc else 0xFD
        results = []
        failed = None
        before = self.session.in_tran
        try:
            for res in self.session.execute(sql, params):
                results.append(res)
        except SqlError as e:
            failed = e
        except Exception as e:  # a fault of the stand-in: reported as a SQL error
            failed = SqlError('%s: %s' % (type(e).__name__, e))
        out += self.tran_change(before)
        for i, res in enumerate(results):
            if res.columns is not None:
                out += result_tokens(res)
            more = DONE_MORE if (i < len(results) - 1 or failed or inproc) else 0
            if res.count is not None:
                out += done(more | DONE_COUNT, res.cmd, res.count, token)
            else:
                out += done(more, res.cmd, 0, token)
        if failed:
            out += self.error(failed) + done(DONE_ERROR | (DONE_MORE if inproc else 0), 0, 0, token)
        if not results and not failed and not inproc:
            out += done(0)
        return bytes(out), failed

    def tran_change(self, before):
        """ENVCHANGE for a transaction the batch began or ended with T-SQL."""
        after = self.session.in_tran
        if after and not before:
            self.tran += 1
            return envchange(8, struct.pack('<Q', self.tran), b'')
        if before and not after:
            return envchange(9, b'', struct.pack('<Q', self.tran))
        return b''

    def batch(self, data):
        r = Reader(data)
        self.skip_headers(r)
        sql = data[r.p:].decode('utf-16-le')
        out, _ = self.run(sql, {})
        self.send(out)

    def rpc(self, data):
        r = Reader(data)
        self.skip_headers(r)
        n = r.u16()
        if n == 0xFFFF:
            pid = r.u16()
            name = {10: 'sp_executesql'}.get(pid, 'proc id %d' % pid)
        else:
            name = r.take(n * 2).decode('utf-16-le')
        r.u16()
        params = []
        while r.more():
            pname = r.bvarchar()
            r.u8()
            info = read_type_info(r)
            params.append((pname, read_value(r, info)))
        if name.lower().split('.')[-1] != 'sp_executesql':
            raise SqlError("Could not find stored procedure '%s'." % name, 2812)
        if not params:
            raise SqlError("Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.", 201)
        sql = params[0][1] or ''
        values = {p[0]: p[1] for p in params[2:]}
        out, failed = self.run(sql, values, inproc=True)
        out += struct.pack('<Bi', 0x79, 0 if not failed else -6)
        out += done(DONE_ERROR if failed else 0, 0, 0, 0xFE)
        self.send(out)

    def transaction(self, data):
        r = Reader(data)
        self.skip_headers(r)
        req = r.u16()
        s = self.session
        if req == 5:            # TM_BEGIN_XACT
            s.begin()
            self.tran += 1
            out = envchange(8, struct.pack('<Q', self.tran), b'')
        elif req in (7, 8):     # TM_COMMIT_XACT / TM_ROLLBACK_XACT
            name = r.bvarchar() if r.more() else ''
            flags = r.u8() if r.more() else 0
            if name:
                raise SqlError('Named transactions and savepoints are not supported by this stand-in.', 6401)
            (s.commit if req == 7 else s.rollback)()
            out = envchange(9 if req == 7 else 10, b'', struct.pack('<Q', self.tran))
            if flags & 0x01:    # begin a new transaction at once
                s.begin()
                self.tran += 1
                out += envchange(8, struct.pack('<Q', self.tran), b'')
        else:
            raise SqlError('Transaction manager request %d is not supported by this stand-in.' % req, 8009)
        self.send(out + done(0))


class Browser(threading.Thread):
    """SQL Server Browser (SSRP): tells clients asking for an instance the TCP port."""

    def __init__(self, host, port):
        super().__init__(daemon=True)
        self.port = port
        self.sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
        self.sock.bind((host, 1434))

    def run(self):
        while True:
            data, addr = self.sock.recvfrom(4096)
            if not data or data[0] not in (0x02, 0x03, 0x04):
                continue
            inst = data[1:].split(b'\x00')[0].decode('latin-1') if data[0] == 0x04 else INSTANCE
            text = 'ServerName;%s;InstanceName;%s;IsClustered;No;Version;12.0.2000.8;tcp;%d;;' % (SERVER_NAME, inst or INSTANCE, self.port)
            self.sock.sendto(b'\x05' + struct.pack('<H', len(text)) + text.encode('latin-1'), addr)


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    request_queue_size = 64
    daemon_threads = True


def main():
    ap = argparse.ArgumentParser(description='SQL Server stand-in (TDS over SQLite files)')
    ap.add_argument('--host', default='127.0.0.1')
    ap.add_argument('--port', type=int, default=1433)
    ap.add_argument('--data', default=os.path.join(os.path.dirname(os.path.abspath(__file__)), 'data'))
    ap.add_argument('--init', action='append', default=[], metavar='NAME=SCRIPT')
    ap.add_argument('--login', action='append', default=None, metavar='USER=PASSWORD')
    ap.add_argument('--no-browser', action='store_true', help='do not answer SQL Server Browser on UDP 1434')
    a = ap.parse_args()
    db = tsql.Server(a.data)
    for item in a.init:
        name, script = item.split('=', 1)
        if not db.find(name):
            with open(script, encoding='utf-8-sig') as f:
                db.run_script(name, f.read())
    srv = Server((a.host, a.port), Handler)
    srv.db = db
    srv.logins = None if a.login is None else {u.split('=', 1)[0].lower(): u.split('=', 1)[1] for u in a.login}
    if not a.no_browser:
        try:
            Browser(a.host, a.port).start()
        except OSError as e:
            print('SQL Server Browser not started: %s' % e, file=sys.stderr)
    print('SQL Server stand-in on %s:%d, data in %s' % (a.host, a.port, db.data), flush=True)
    srv.serve_forever()


if __name__ == '__main__':
    main()
