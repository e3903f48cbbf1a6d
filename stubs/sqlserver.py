"""Stand-in for the POS's SQL Server, which can't be had here: a small TDS 7.4 server on 127.0.0.1:1433.
No encryption, any login; each SQL batch runs on an SQLite database loaded from pos.sql (TOP n becomes LIMIT n),
rows go back as NVARCHAR columns and an SQLite error as a TDS error."""
import os, re, socket, sqlite3, struct, threading

db = sqlite3.connect(':memory:', check_same_thread=False)
db.executescript(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), 'pos.sql')).read())
lock = threading.Lock()
u = lambda s: s.encode('utf-16-le')
bvar = lambda s: bytes([len(s)]) + u(s)
done = lambda status=0, count=0: struct.pack('<BHHQ', 0xFD, status, 0xC1, count)
# PRELOGIN answer: VERSION 12.0, ENCRYPTION 2 (not supported)
PRELOGIN = bytes.fromhex('00000b0006' '0100110001' 'ff' '0c0000000000' '02')
ack = b'\x01' + bytes.fromhex('74000004') + bvar('stub') + bytes([12, 0, 0, 0])
LOGIN = struct.pack('<BH', 0xAD, len(ack)) + ack + done()


def batch(data):
    sql = data[struct.unpack('<I', data[:4])[0]:].decode('utf-16-le')
    top = re.search(r'\btop\s+(\d+)\s', sql, re.I)
    if top:
        sql = sql[:top.start()] + sql[top.end():] + ' LIMIT ' + top.group(1)
    try:
        with lock:
            cur = db.execute(sql)
            rows = cur.fetchall()
    except sqlite3.Error as e:
        err = struct.pack('<IBBH', 50000, 1, 16, len(str(e))) + u(str(e)) + bvar('stub') + bvar('') + struct.pack('<I', 1)
        return struct.pack('<BH', 0xAA, len(err)) + err + done(2)
    if not cur.description:
        return done(0x10, cur.rowcount)
    out = struct.pack('<BH', 0x81, len(cur.description))
    for d in cur.description:  # nullable NVARCHAR(4000), collation Latin1_General
        out += struct.pack('<IHBH', 0, 1, 0xE7, 8000) + bytes.fromhex('0904d00034') + bvar(d[0])
    for r in rows:
        out += b'\xd1' + b''.join(b'\xff\xff' if v is None else struct.pack('<H', len(u(str(v)))) + u(str(v)) for v in r)
    return out + done(0x10, len(rows))


def serve(c):
    with c:
        while True:
            data = b''
            while True:
                head = c.recv(8, socket.MSG_WAITALL)
                if len(head) < 8:
                    return
                data += c.recv(struct.unpack('>H', head[2:4])[0] - 8, socket.MSG_WAITALL)
                if head[1] & 1:
                    break
            answer = {0x12: PRELOGIN, 0x10: LOGIN, 1: batch(data) if head[0] == 1 else b''}.get(head[0], done())
            c.sendall(struct.pack('>BBHHBB', 4, 1, len(answer) + 8, 0, 1, 0) + answer)


server = socket.create_server(('127.0.0.1', 1433))
while True:
    threading.Thread(target=serve, args=(server.accept()[0],), daemon=True).start()
