#!/usr/bin/env python3
# Stand-in for SAP HANA's SQL port (30015): a relay that passes the PostgreSQL wire protocol
# through to the PostgreSQL that holds the stand-in company database, rewriting in the SQL text
# of Query and Parse messages only what PostgreSQL can't parse as HANA reads it:
#   SELECT [DISTINCT] TOP n ...  ->  SELECT [DISTINCT] ... LIMIT n  (parenthesised inside UNIONs)
#   NVARCHAR / NCHAR / NCLOB     ->  VARCHAR / CHAR / TEXT
# Everything else (IFNULL, TO_VARCHAR, DUMMY, ...) lives in functions.sql as SQL functions.
# Usage: relay.py [listen_port [pg_port]]   (both on 127.0.0.1; defaults 30015 and 5432)
#        relay.py --rewrite < query.sql      (prints the rewritten SQL)
import asyncio, re, struct, sys

ARGS = sys.argv[1:]
REWRITE_ONLY = ARGS[:1] == ['--rewrite']  # relay.py --rewrite < file.sql prints the rewritten SQL
LISTEN = int(ARGS[0]) if ARGS and not REWRITE_ONLY else 30015
PG = int(ARGS[1]) if len(ARGS) > 1 else 5432

TOKEN = re.compile(r"""
    (?P<ws>\s+) | (?P<com>--[^\n]*|/\*.*?\*/) | (?P<str>'(?:[^']|'')*'?) | (?P<qid>"(?:[^"]|"")*"?)
  | (?P<word>[A-Za-z_][A-Za-z0-9_$#]*) | (?P<num>\d+(?:\.\d*)?) | (?P<op>.)""", re.S | re.X)
TYPES = {'NVARCHAR': 'VARCHAR', 'NCHAR': 'CHAR', 'NCLOB': 'TEXT'}
SETOPS = {'UNION', 'INTERSECT', 'EXCEPT', 'MINUS'}


def tokenize(sql):
    return [[m.lastgroup, m.group()] for m in TOKEN.finditer(sql)]


def significant(toks, i, step):
    """Index of the next token from i (exclusive) in direction step that is not space or comment."""
    i += step
    while 0 <= i < len(toks) and toks[i][0] in ('ws', 'com'):
        i += step
    return i


def up(toks, i):
    return toks[i][1].upper() if 0 <= i < len(toks) and toks[i][0] == 'word' else None


def rewrite_top(toks):
    """Rewrite the first SELECT ... TOP n found; return False when there is none left."""
    for s, (kind, text) in enumerate(toks):
        if kind != 'word' or text.upper() != 'SELECT':
            continue
        t = significant(toks, s, 1)
        if up(toks, t) in ('DISTINCT', 'ALL'):
            t = significant(toks, t, 1)
        n = significant(toks, t, 1)
        if up(toks, t) != 'TOP' or n >= len(toks) or toks[n][0] != 'num':
            continue
        limit = toks[n][1]
        del toks[t:significant(toks, n, 1)]
        # the scope of this SELECT ends at the closing parenthesis, ';', a set operator or the end
        depth, e = 0, s + 1
        while e < len(toks):
            k, v = toks[e]
            if k == 'op' and v == '(':
                depth += 1
            elif k == 'op' and v == ')':
                if depth == 0:
                    break
                depth -= 1
            elif depth == 0 and ((k == 'op' and v == ';') or (k == 'word' and v.upper() in SETOPS)):
                break
            e += 1
        wrap = up(toks, e) in SETOPS or up(toks, significant(toks, s, -1)) in SETOPS | {'ALL', 'DISTINCT'}
        while e > s and toks[e - 1][0] in ('ws', 'com'):
            e -= 1
        toks[e:e] = [['op', ' LIMIT ' + limit + (')' if wrap else '')]]
        if wrap:
            toks.insert(s, ['op', '('])
        return True
    return False


def rewrite(sql):
    toks = tokenize(sql)
    for tok in toks:
        if tok[0] == 'word' and tok[1].upper() in TYPES:
            tok[1] = TYPES[tok[1].upper()]
    while rewrite_top(toks):
        pass
    return ''.join(v for _, v in toks)


def cstr(body, pos):
    end = body.index(b'\0', pos)
    return body[pos:end], end + 1


def rewrite_message(kind, body):
    try:
        if kind == b'Q':
            sql, _ = cstr(body, 0)
            return rewrite(sql.decode()).encode() + b'\0'
        if kind == b'P':
            name, pos = cstr(body, 0)
            sql, pos = cstr(body, pos)
            return name + b'\0' + rewrite(sql.decode()).encode() + b'\0' + body[pos:]
    except (ValueError, UnicodeDecodeError) as ex:
        print('relay: left unchanged:', ex, file=sys.stderr, flush=True)
    return body


async def pipe_server(reader, writer):
    try:
        while data := await reader.read(65536):
            writer.write(data)
            await writer.drain()
    except ConnectionError:
        pass
    finally:
        writer.close()


async def client(creader, cwriter):
    swriter = None
    try:
        while True:  # untyped startup packets: answer SSL/GSS encryption requests with 'N'
            head = await creader.readexactly(8)
            length, code = struct.unpack('!II', head)
            rest = await creader.readexactly(length - 8)
            if code in (80877103, 80877104):
                cwriter.write(b'N')
                await cwriter.drain()
                continue
            break
        sreader, swriter = await asyncio.open_connection('127.0.0.1', PG)
        swriter.write(head + rest)
        to_client = asyncio.ensure_future(pipe_server(sreader, cwriter))  # keep a reference to the task
        while True:
            kind = await creader.readexactly(1)
            (length,) = struct.unpack('!I', await creader.readexactly(4))
            body = await creader.readexactly(length - 4)
            if kind in (b'Q', b'P'):
                body = rewrite_message(kind, body)
            swriter.write(kind + struct.pack('!I', len(body) + 4) + body)
            await swriter.drain()
    except (asyncio.IncompleteReadError, ConnectionError):
        pass
    finally:
        for w in (swriter, cwriter):
            if w:
                w.close()


async def main():
    server = await asyncio.start_server(client, '127.0.0.1', LISTEN)
    print('relay: 127.0.0.1:%d -> 127.0.0.1:%d' % (LISTEN, PG), flush=True)
    async with server:
        await server.serve_forever()


if __name__ == '__main__':
    if REWRITE_ONLY:
        print(rewrite(sys.stdin.read()))
    else:
        asyncio.run(main())
