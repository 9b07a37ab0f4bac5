# SQL Server stand-in, database side: each database is one SQLite file in the data folder;
# T-SQL is translated to SQLite with sqlglot (Debian's python3-sqlglot). SQL Server's own
# commands (BACKUP/RESTORE DATABASE, DBCC SHRINKDATABASE/SHRINKFILE, TRUNCATE TABLE, USE,
# CREATE/DROP DATABASE, master.dbo.sysdatabases, sys.databases, sysobjects, OBJECT_ID) are done
# for real on those files.
import datetime
import decimal
import os
import re
import sqlite3
import uuid

import sqlglot
from sqlglot import exp


_parse_limit = sqlglot.dialects.tsql.TSQL.Parser._parse_limit


def _parse_top(self, this=None, top=False):
    """TOP (expression): SQL Server takes any expression in the parentheses (TOP (@n)); sqlglot 10 a number only."""
    if top and self._curr and self._curr.token_type == sqlglot.TokenType.TOP \
            and self._next and self._next.token_type == sqlglot.TokenType.L_PAREN:
        self._advance(2)
        limit = self.expression(exp.Limit, this=this, expression=self._parse_conjunction())
        self._match_r_paren()
        return limit
    return _parse_limit(self, this, top)


sqlglot.dialects.tsql.TSQL.Parser._parse_limit = _parse_top


class SqlError(Exception):
    """A statement that fails; sent to the client as an ERROR token."""

    def __init__(self, message, number=50000, cls=16, state=1):
        super().__init__(message)
        self.number, self.cls, self.state = number, cls, state


class Result:
    """One statement's outcome: columns [(name, tsql type)] and rows, or only a row count."""

    def __init__(self, columns=None, rows=None, count=None, cmd=0):
        self.columns, self.rows, self.count, self.cmd = columns, rows, count, cmd


CMD_SELECT, CMD_INSERT, CMD_DELETE, CMD_UPDATE = 0xC1, 0xC3, 0xC4, 0xC5

_IDENT = r'(?:\[[^\]]*(?:\]\][^\]]*)*\]|"[^"]*"|[\w@#$]+)'
_NAME = _IDENT + r'(?:\s*\.\s*(?:' + _IDENT + r')?)*'


def unquote(name):
    name = name.strip()
    if name.startswith('[') and name.endswith(']'):
        return name[1:-1].replace(']]', ']')
    if name.startswith('"') and name.endswith('"'):
        return name[1:-1]
    return name


def split_name(name):
    """'[a].dbo.[b]' -> ['a', 'dbo', 'b']"""
    return [unquote(p) for p in re.findall(_IDENT + r'|(?<=\.)(?=\.)', name)]


def now_text():
    return datetime.datetime.now().strftime('%Y-%m-%d %H:%M:%S.%f')[:23]


def parse_datetime(v):
    if isinstance(v, datetime.datetime):
        return v
    if isinstance(v, datetime.date):
        return datetime.datetime(v.year, v.month, v.day)
    s = str(v).strip().replace('T', ' ')
    m = re.match(r'^(\d{4})-?(\d{2})-?(\d{2})(?:\s+(\d{1,2}):(\d{2})(?::(\d{2})(?:\.(\d+))?)?)?$', s)
    if not m:
        raise ValueError('not a date: ' + s)
    y, mo, d, h, mi, se, fr = m.groups()
    us = int((fr or '0')[:6].ljust(6, '0'))
    return datetime.datetime(int(y), int(mo), int(d), int(h or 0), int(mi or 0), int(se or 0), us)


# CONVERT(varchar, date, style) formats the stand-in knows (sqlglot hands them on as strftime text).
def _time_to_str(value, fmt):
    if value is None:
        return None
    try:
        return parse_datetime(value).strftime(fmt.replace('%f', '%f'))
    except ValueError:
        return str(value)


def _objname(name):
    if name is None:
        return None
    parts = split_name(str(name))
    return parts[-1] if parts else str(name)


def _number(v):
    if isinstance(v, (int, float)):
        return v
    t = str(v).strip()
    return int(t) if re.match(r'^[-+]?\d+$', t) else float(t)


def _add(a, b):
    """T-SQL '+': text joins text; a number and numeric text add; a date and a number add days."""
    if a is None or b is None:
        return None
    if isinstance(a, str) and isinstance(b, str):
        return a + b
    if isinstance(a, bytes) and isinstance(b, bytes):
        return a + b
    if isinstance(a, str) or isinstance(b, str):
        t, n = (a, b) if isinstance(a, str) else (b, a)
        try:
            return _number(t) + n
        except ValueError:
            pass
        try:
            return _datepart_add('ms', round(n * 86400000), t)
        except ValueError:
            raise ValueError("Conversion failed when converting the varchar value '%s' to data type int." % t)
    return a + b


def _todt(v, kind):
    if v is None:
        return None
    d = parse_datetime(v)
    if kind == 'date':
        return d.strftime('%Y-%m-%d')
    if kind == 'time':
        return d.strftime('%H:%M:%S.%f')[:12]
    return d.strftime('%Y-%m-%d %H:%M:%S.%f')[:23]


def _datepart_add(unit, number, value):
    if value is None or number is None:
        return None
    d = parse_datetime(value)
    unit = str(unit).lower()
    n = int(number)
    if unit in ('year', 'yy', 'yyyy', 'month', 'mm', 'm', 'quarter', 'qq', 'q'):
        months = n * (12 if unit in ('year', 'yy', 'yyyy') else 3 if unit in ('quarter', 'qq', 'q') else 1)
        y, m = divmod(d.month - 1 + months, 12)
        y += d.year
        import calendar
        day = min(d.day, calendar.monthrange(y, m + 1)[1])
        d = d.replace(year=y, month=m + 1, day=day)
    else:
        secs = {'day': 86400, 'dd': 86400, 'd': 86400, 'week': 604800, 'wk': 604800, 'ww': 604800,
                'hour': 3600, 'hh': 3600, 'minute': 60, 'mi': 60, 'n': 60, 'second': 1, 'ss': 1, 's': 1,
                'millisecond': 0.001, 'ms': 0.001}.get(unit)
        if secs is None:
            raise ValueError('date part ' + unit)
        d = d + datetime.timedelta(seconds=n * secs)
    return d.strftime('%Y-%m-%d %H:%M:%S.%f')[:23]


def _datediff(unit, a, b):
    if a is None or b is None:
        return None
    a, b = parse_datetime(a), parse_datetime(b)
    unit = str(unit).lower()
    if unit in ('year', 'yy', 'yyyy'):
        return b.year - a.year
    if unit in ('month', 'mm', 'm'):
        return (b.year - a.year) * 12 + b.month - a.month
    if unit in ('day', 'dd', 'd'):
        return (b.date() - a.date()).days
    secs = {'hour': 3600, 'hh': 3600, 'minute': 60, 'mi': 60, 'n': 60, 'second': 1, 'ss': 1, 's': 1}.get(unit)
    if secs is None:
        raise ValueError('date part ' + unit)
    return int((b - a).total_seconds() // secs)


class Server:
    """The databases: one SQLite file per database in the data folder."""

    def __init__(self, data):
        self.data = os.path.abspath(data)
        os.makedirs(self.data, exist_ok=True)
        if not os.path.exists(self.path('master')):
            self.new_file('master')

    def path(self, name):
        return os.path.join(self.data, name + '.db')

    def databases(self):
        names = [f[:-3] for f in os.listdir(self.data) if f.endswith('.db')]
        return sorted(names, key=lambda n: (n.lower() != 'master', n.lower()))

    def find(self, name):
        for n in self.databases():
            if n.lower() == name.lower():
                return n
        return None

    def create(self, name):
        if self.find(name):
            raise SqlError("Database '%s' already exists. Choose a different database name." % name, 1801)
        if not re.match(r'^[\w$#@]+$', name):
            raise SqlError("Invalid database name '%s'." % name, 102)
        self.new_file(name)

    def new_file(self, name):
        c = sqlite3.connect(self.path(name))
        c.execute('PRAGMA journal_mode=WAL')  # readers and one writer at a time, as the program's threads need
        c.close()

    def run_script(self, name, script):
        """Runs a T-SQL script (batches separated by GO lines) in database name, creating it."""
        if not self.find(name):
            self.create(name)
        s = Session(self, name)
        try:
            for batch in re.split(r'^\s*GO\s*$', script, flags=re.M | re.I):
                if batch.strip():
                    for _ in s.execute(batch):
                        pass
        finally:
            s.close()


class Session:
    """One client connection: the current database, its SQLite connection and transaction."""

    def __init__(self, server, database='master'):
        self.server = server
        self.conn = None
        self.in_tran = False
        self.use(database)

    # ---- connection ------------------------------------------------------------------------
    def use(self, name):
        real = self.server.find(name)
        if real is None:
            raise SqlError("Database '%s' does not exist. Make sure that the name is entered correctly." % name, 911)
        if self.in_tran:
            raise SqlError('USE is not allowed inside a transaction in this stand-in.', 574)
        if self.conn:
            self.conn.close()
        self.database = real
        self.conn = sqlite3.connect(self.server.path(real), timeout=60, isolation_level=None,
                                    check_same_thread=False)
        c = self.conn
        c.create_function('getdate', 0, now_text)
        c.create_function('getutcdate', 0, lambda: datetime.datetime.utcnow().strftime('%Y-%m-%d %H:%M:%S.%f')[:23])
        c.create_function('newid', 0, lambda: str(uuid.uuid4()).upper())
        c.create_function('time_to_str', 2, _time_to_str)
        c.create_function('__objname', 1, _objname)
        c.create_function('dateadd', 3, _datepart_add)
        c.create_function('datediff', 3, _datediff)
        c.create_function('db_name', 0, lambda: self.database)
        c.create_function('__add', 2, _add)
        c.create_function('__left', 2, lambda v, n: None if v is None or n is None else str(v)[:max(int(n), 0)])
        c.create_function('__right', 2, lambda v, n: None if v is None or n is None else (str(v)[-int(n):] if int(n) > 0 else ''))
        c.create_function('__todt', 2, _todt)
        self.attached = {}
        for n in self.server.databases():
            if n != real and len(self.attached) < 9:
                self._attach(n)  # SQLite attaches 10 at most; the rest are attached when a statement names them
        c.execute('CREATE TEMP TABLE sysdatabases (name TEXT COLLATE NOCASE, dbid INTEGER, filename TEXT, '
                  'crdate TEXT, database_id INTEGER, create_date TEXT, state INTEGER, state_desc TEXT)')
        c.execute("CREATE TEMP VIEW sysobjects AS SELECT rowid AS id, rowid AS object_id, name, "
                  "CASE type WHEN 'table' THEN 'U' WHEN 'view' THEN 'V' ELSE 'X' END AS xtype, "
                  "CASE type WHEN 'table' THEN 'U' WHEN 'view' THEN 'V' ELSE 'X' END AS type, "
                  "CASE type WHEN 'table' THEN 'USER_TABLE' ELSE 'VIEW' END AS type_desc "
                  "FROM main.sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite%'")
        c.execute("CREATE TEMP VIEW information_schema_tables AS SELECT db_name() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, "
                  "name AS TABLE_NAME, CASE type WHEN 'table' THEN 'BASE TABLE' ELSE 'VIEW' END AS TABLE_TYPE "
                  "FROM main.sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite%'")
        c.execute("CREATE TEMP VIEW information_schema_columns AS SELECT db_name() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, "
                  "m.name AS TABLE_NAME, p.name AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION, "
                  "lower(replace(CASE WHEN instr(p.type, '(') THEN substr(p.type, 1, instr(p.type, '(') - 1) ELSE p.type END, ' REAL', '')) AS DATA_TYPE, "
                  "CASE WHEN p.\"notnull\" THEN 'NO' ELSE 'YES' END AS IS_NULLABLE, p.dflt_value AS COLUMN_DEFAULT "
                  "FROM main.sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table' AND m.name NOT LIKE 'sqlite%'")

    def _attach(self, name):
        self.conn.execute('ATTACH DATABASE ? AS "%s"' % name, (self.server.path(name),))
        self.attached[name.lower()] = name

    def close(self):
        if self.conn:
            if self.in_tran:
                self.rollback()
            self.conn.close()
            self.conn = None

    def reset(self, database):
        """sp_reset_connection (a pooled connection reused): roll back, back to the login database."""
        if self.in_tran:
            self.rollback()
        if self.database.lower() != database.lower():
            self.use(database)

    # ---- transactions ----------------------------------------------------------------------
    def begin(self):
        if not self.in_tran:
            self.conn.execute('BEGIN')
            self.in_tran = True

    def commit(self):
        if not self.in_tran:
            raise SqlError('The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.', 3902)
        self.conn.execute('COMMIT')
        self.in_tran = False

    def rollback(self):
        if not self.in_tran:
            raise SqlError('The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.', 3903)
        self.conn.execute('ROLLBACK')
        self.in_tran = False

    # ---- batches ---------------------------------------------------------------------------
    def execute(self, sql, params=None):
        """Runs a batch; yields a Result per statement. Raises SqlError on the first failure."""
        for stmt in split_batch(sql):
            yield self.statement(stmt, params or {})

    def statement(self, sql, params):
        s = re.sub(r'^(\s*(--[^\n]*|/\*.*?\*/))*', '', sql, flags=re.S).strip().rstrip(';').strip()
        if not s:
            return Result()
        u = s.upper()
        m = re.match(r'^USE\s+(' + _IDENT + r')$', s, re.I)
        if m:
            self.use(unquote(m.group(1)))
            return Result()
        m = re.match(r'^BACKUP\s+DATABASE\s+(' + _IDENT + r')\s+TO\s+DISK\s*=\s*N?\'((?:[^\']|\'\')*)\'', s, re.I)
        if m:
            return self.backup(unquote(m.group(1)), m.group(2).replace("''", "'"))
        m = re.match(r'^RESTORE\s+DATABASE\s+(' + _IDENT + r')\s+FROM\s+DISK\s*=\s*(?:N?\'((?:[^\']|\'\')*)\'|@(\w+))', s, re.I)
        if m:
            disk = m.group(2).replace("''", "'") if m.group(3) is None else \
                {k.lower().lstrip('@'): v for k, v in params.items()}[m.group(3).lower()]
            return self.restore(unquote(m.group(1)), disk)
        m = re.match(r'^DBCC\s+(SHRINKDATABASE|SHRINKFILE)\s*\(\s*(N?\'[^\']*\'|' + _IDENT + r')?', s, re.I)
        if m:
            arg = m.group(2)
            name = self.database
            if m.group(1).upper() == 'SHRINKDATABASE' and arg is not None:
                arg = re.sub(r"^N?'|'$", '', arg)
                name = self.database if arg == '0' else unquote(arg)
            return self.shrink(name)
        if re.match(r'^DBCC\b', u):
            raise SqlError('DBCC command is not supported by this stand-in: ' + s.split()[1], 2526)
        m = re.match(r'^TRUNCATE\s+TABLE\s+(' + _NAME + r')$', s, re.I)
        if m:
            table = self.table_sql(split_name(m.group(1)))
            n = self.run('DELETE FROM %s' % table, {}).count
            try:
                self.run('DELETE FROM %s WHERE name = ?' % self.table_sql(split_name(m.group(1))[:-1] + ['sqlite_sequence']),
                         [split_name(m.group(1))[-1]])
            except SqlError:
                pass
            return Result()
        m = re.match(r'^CREATE\s+DATABASE\s+(' + _IDENT + r')', s, re.I)
        if m:
            self.server.create(unquote(m.group(1)))
            if not self.in_tran:
                self._attach(self.server.find(unquote(m.group(1))))
            return Result()
        m = re.match(r'^CREATE\s+TABLE\s+(' + _NAME + r')\s*\((.*)\)$', s, re.I | re.S)
        if m:
            self.run(create_table(self, split_name(m.group(1)), m.group(2)), {})
            return Result()
        if re.match(r'^BEGIN\s+TRAN(SACTION)?\b', u):
            self.begin()
            return Result()
        if re.match(r'^COMMIT(\s+(TRAN|TRANSACTION|WORK)\b.*)?$', u):
            self.commit()
            return Result()
        if re.match(r'^ROLLBACK(\s+(TRAN|TRANSACTION|WORK)\b.*)?$', u):
            self.rollback()
            return Result()
        if re.match(r'^(SET|PRINT)\b', u) and not re.match(r'^SET\s+@', u):
            return Result()
        if re.match(r'^IF\b', u):
            return self.if_else(s[2:], params)
        if re.match(r'^BEGIN\b', u) and re.search(r'\bEND$', u):
            result = Result()
            for result in self.execute(s[5:-3], params):
                pass
            return result
        m = re.match(r'^UPDATE\s+(' + _NAME + r')\s+SET\s+', s, re.I)
        cut = find_top(s[m.end():], r'FROM\b') if m else None
        if cut is not None:
            rest = s[m.end():]
            return self.update_join(m.group(1), rest[:cut], rest[cut + 4:], params)
        m = re.match(r'^DELETE\s+(' + _IDENT + r')\s+FROM\s+(.*)$', s, re.I | re.S)
        if m and m.group(1).upper() != 'FROM':
            return self.delete_join(unquote(m.group(1)), m.group(2), params)
        try:
            trees = sqlglot.parse(s, read='tsql')
        except Exception as e:
            raise SqlError('Incorrect syntax: %s' % str(e).splitlines()[0], 102, 15)
        result = Result()
        for tree in trees:
            if tree is not None:
                result = self.run_tree(tree, params)
        return result

    # ---- translation -----------------------------------------------------------------------
    def table_sql(self, parts):
        """[database, schema, table] -> the SQLite name (attached schema for another database)."""
        parts = [p for p in parts]
        name = parts[-1]
        dbname = parts[-3] if len(parts) >= 3 and parts[-3] else None
        schema = parts[-2].lower() if len(parts) >= 2 and parts[-2] else ''
        low = name.lower()
        if low == 'sysdatabases' or (schema == 'sys' and low == 'databases'):
            self.fill_sysdatabases()
            return 'temp."sysdatabases"'
        if low == 'sysobjects' or (schema == 'sys' and low in ('objects', 'tables')):
            if dbname and dbname.lower() != self.database.lower():
                raise SqlError('sysobjects of another database is not supported by this stand-in.', 208)
            return 'temp."sysobjects"'
        if schema == 'information_schema' and low in ('tables', 'columns'):
            return 'temp."information_schema_%s"' % low
        if dbname and dbname.lower() != self.database.lower():
            real = self.attached.get(dbname.lower())
            if real is None:
                found = self.server.find(dbname)
                if found is None or self.in_tran:
                    raise SqlError("Database '%s' does not exist. Make sure that the name is entered correctly." % dbname, 911)
                self._attach(found)
                real = found
            return '"%s"."%s"' % (real, name)
        return '"%s"' % name

    def fill_sysdatabases(self):
        c = self.conn
        c.execute('DELETE FROM temp.sysdatabases')
        for i, n in enumerate(self.server.databases()):
            p = self.server.path(n)
            t = datetime.datetime.fromtimestamp(os.path.getctime(p)).strftime('%Y-%m-%d %H:%M:%S.%f')[:23]
            c.execute('INSERT INTO temp.sysdatabases VALUES (?, ?, ?, ?, ?, ?, 0, ?)', (n, i + 1, p, t, i + 1, t, 'ONLINE'))

    def translate(self, tree):
        return self._post(tree.copy()).sql('sqlite')

    def _post(self, node):
        """Children first, then the node: T-SQL forms SQLite lacks become its own or the stand-in's functions."""
        for k, v in list(node.args.items()):
            if isinstance(v, exp.Expression):
                node.set(k, self._post(v))
            elif isinstance(v, list):
                node.set(k, [self._post(x) if isinstance(x, exp.Expression) else x for x in v])
        return self._fix(node)

    def _fix(self, node):
        fn = lambda name, *args: exp.Anonymous(this=name, expressions=list(args))
        if isinstance(node, exp.Table):
            parts = [node.args.get('catalog'), node.args.get('db'), node.this]
            names = [p.name if p is not None else None for p in parts]
            node.set('catalog', None)
            node.set('db', None)
            if 'hints' in node.args:
                node.set('hints', None)
            sql = self.table_sql(names)
            if '.' in sql:
                schema, table = sql.split('.', 1)
                node.set('db', exp.to_identifier(schema.strip('"'), quoted=True))
                node.set('this', exp.to_identifier(table.strip('"'), quoted=True))
            else:
                node.set('this', exp.to_identifier(sql.strip('"'), quoted=True))
            return node
        if isinstance(node, exp.National):
            return exp.Literal.string(node.name)
        if isinstance(node, exp.CurrentTimestamp):
            return fn('getdate')
        if isinstance(node, exp.Column) and node.name.upper() == '@@IDENTITY' and not node.table:
            return fn('last_insert_rowid')
        if isinstance(node, exp.Column) and node.name.upper() == '@@ROWCOUNT' and not node.table:
            return fn('changes')
        if isinstance(node, exp.Anonymous):
            name = str(node.this).upper()
            if name in ('SCOPE_IDENTITY', 'IDENT_CURRENT'):
                return fn('last_insert_rowid')
            if name in ('LEFT', 'RIGHT'):
                return fn('__' + name.lower(), *node.expressions)
            if name == 'OBJECT_ID':
                arg = node.expressions[0]
                return sqlglot.parse_one("(SELECT rowid FROM main.sqlite_master WHERE type IN ('table', 'view') "
                                         "AND name = __objname(x) COLLATE NOCASE)").transform(
                    lambda n: arg if isinstance(n, exp.Column) and n.name == 'x' else n)
        if isinstance(node, (exp.DateAdd, exp.DateDiff)):
            unit = node.args.get('unit')
            unit = exp.Literal.string(unit.name if hasattr(unit, 'name') else str(unit or 'day'))
            return fn('dateadd' if isinstance(node, exp.DateAdd) else 'datediff', unit, node.expression, node.this)
        if isinstance(node, exp.StrPosition):
            return fn('instr', node.this, node.args['substr'])
        if isinstance(node, exp.Add):
            return fn('__add', node.this, node.expression)
        if isinstance(node, exp.Cast):
            to = node.args['to']
            k = to.this.name.lower() if hasattr(to.this, 'name') else ''
            if k in ('date', 'datetime', 'datetime2', 'smalldatetime', 'time'):
                return fn('__todt', node.this, exp.Literal.string(k))
            if k in ('varchar', 'nvarchar', 'char', 'nchar') and to.expressions:
                return fn('substr', exp.Cast(this=node.this, to=exp.DataType.build('text')),
                          exp.Literal.number(1), to.expressions[0])
        return node

    def run_tree(self, tree, params):
        if isinstance(tree, exp.Command):
            raise SqlError("Statement is not supported by this stand-in: '%s'" % tree.sql('tsql')[:60], 102, 15)
        sql = self.translate(tree)
        return self.run(sql, params, tree)

    def bind(self, sql, params):
        """@Name parameters -> SQLite named parameters."""
        if isinstance(params, (list, tuple)):
            return params
        names = {k.lower().lstrip('@'): v for k, v in params.items()}
        used = {}
        for n in re.findall(r'[@:$]([\w#$@]+)', re.sub(r"'(?:[^']|'')*'|\"(?:[^\"]|\"\")*\"", '', sql)):
            if n.lower() not in names:
                raise SqlError("Must declare the scalar variable \"@%s\"." % n, 137, 15)
            used[n] = adapt(names[n.lower()])
        return used

    def run(self, sql, params, tree=None):
        try:
            cur = self.conn.execute(sql, self.bind(sql, params))
            if cur.description is None:
                cmd = {'INSERT': CMD_INSERT, 'DELETE': CMD_DELETE, 'UPDATE': CMD_UPDATE}.get(sql.split(None, 1)[0].upper(), 0)
                return Result(count=cur.rowcount if cmd else None, cmd=cmd)
            rows = cur.fetchall()
        except sqlite3.Error as e:
            raise sql_error(e)
        names = [d[0] for d in cur.description]
        types = self.column_types(tree, names, rows)
        return Result(list(zip(names, types)), rows, len(rows), CMD_SELECT)

    # ---- result column types ---------------------------------------------------------------
    def declared(self, tree):
        """Declared T-SQL types of the columns of every table the query names: {col: type}."""
        found = {}
        if tree is None:
            return found
        for t in tree.find_all(exp.Table):
            sql = self.table_sql([t.args['catalog'].name if t.args.get('catalog') else None,
                                  t.args['db'].name if t.args.get('db') else None, t.name])
            if sql.startswith('temp.'):
                continue
            if '.' in sql:
                schema, table = sql.split('.', 1)
                q = 'PRAGMA %s.table_info(%s)' % (schema, table)
            else:
                q = 'PRAGMA table_info(%s)' % sql
            try:
                for row in self.conn.execute(q):
                    found.setdefault(row[1].lower(), row[2].replace(' REAL', ''))
            except sqlite3.Error:
                pass
        return found

    def column_types(self, tree, names, rows):
        """T-SQL types of the result columns (and SQL Server's names: none for an unnamed expression)."""
        decl = self.declared(tree)
        projections = tree.expressions if isinstance(tree, exp.Select) else []
        if any(isinstance(x, exp.Star) or (isinstance(x, exp.Column) and isinstance(x.this, exp.Star)) for x in projections):
            projections = []
        types = []
        for i, n in enumerate(names):
            p = projections[i] if i < len(projections) else None
            if p is None:
                t = decl.get(n.lower())
            else:
                t = type_of(p, decl)
                if not isinstance(p, (exp.Alias, exp.Column)) or p.name.startswith('@@'):
                    names[i] = ''
            types.append(fit_type(t, [r[i] for r in rows]))
        return types

    # ---- SQL Server's own commands ---------------------------------------------------------
    def delete_join(self, alias, rest, params):
        """DELETE alias FROM a alias, b ... WHERE ... -> DELETE FROM a WHERE rowid IN (SELECT alias.rowid ...)."""
        try:
            sel = sqlglot.parse_one('SELECT %s.rowid FROM %s' % (alias, rest), read='tsql')
        except Exception as e:
            raise SqlError('Incorrect syntax: %s' % str(e).splitlines()[0], 102, 15)
        target = None
        for t in sel.find_all(exp.Table):
            if (t.alias or t.name).lower() == alias.lower():
                target = t
        if target is None:
            raise SqlError("The object '%s' in the DELETE is not in the FROM clause." % alias, 4104)
        table = self.table_sql([target.args['catalog'].name if target.args.get('catalog') else None,
                                target.args['db'].name if target.args.get('db') else None, target.name])
        sql = 'DELETE FROM %s WHERE rowid IN (%s)' % (table, self.translate(sel))
        r = self.run(sql, params)
        r.cmd, r.count = CMD_DELETE, r.count
        return r

    def update_join(self, target, sets, rest, params):
        """UPDATE t1 SET col = expr, ... FROM a t1 JOIN b ... WHERE ...: each target row found by the
        join gets the values of its first match."""
        pairs = split_top(sets)
        cols, exprs = [], []
        for pair in pairs:
            left, _, right = pair.partition('=')
            cols.append(split_name(left.strip())[-1])
            exprs.append(right.strip())
        try:
            sel = sqlglot.parse_one('SELECT %s FROM %s' % (', '.join(exprs), rest), read='tsql')
        except Exception as e:
            raise SqlError('Incorrect syntax: %s' % str(e).splitlines()[0], 102, 15)
        parts = split_name(target)
        tgt = None
        for t in sel.find_all(exp.Table):
            if (len(parts) == 1 and (t.alias or t.name).lower() == parts[0].lower()) or \
                    (not t.alias and t.name.lower() == parts[-1].lower()):
                tgt = t
        if tgt is None:
            raise SqlError("The object '%s' in the UPDATE is not in the FROM clause." % target, 4104)
        alias = tgt.alias or tgt.name
        table = self.table_sql([tgt.args['catalog'].name if tgt.args.get('catalog') else None,
                                tgt.args['db'].name if tgt.args.get('db') else None, tgt.name])
        key = sqlglot.parse_one('"%s".rowid = __u.rowid' % alias)
        sets_sql = []
        for i, col in enumerate(cols):
            one = sel.copy()
            one.set('expressions', [sel.expressions[i].copy()])
            w = one.args.get('where')
            one.set('where', exp.Where(this=exp.and_(w.this, key) if w else key))
            sets_sql.append('"%s" = (%s LIMIT 1)' % (col, self.translate(one)))
        ids = sel.copy()
        ids.set('expressions', [sqlglot.parse_one('"%s".rowid' % alias)])
        sql = 'UPDATE %s AS __u SET %s WHERE __u.rowid IN (%s)' % (table, ', '.join(sets_sql), self.translate(ids))
        r = self.run(sql, params)
        r.cmd = CMD_UPDATE
        return r

    def if_else(self, rest, params):
        """IF condition statement [ELSE statement] (a statement may be BEGIN ... END)."""
        cut = find_top(rest, r'(SELECT|INSERT|UPDATE|DELETE|BEGIN|SET|TRUNCATE|PRINT|RETURN|IF)\b')
        if cut is None:
            raise SqlError("Incorrect syntax near 'IF'.", 102, 15)
        cond, body = rest[:cut], rest[cut:]
        try:
            tree = sqlglot.parse_one('SELECT CASE WHEN %s THEN 1 ELSE 0 END' % cond, read='tsql')
        except Exception as e:
            raise SqlError('Incorrect syntax: %s' % str(e).splitlines()[0], 102, 15)
        taken = self.run(self.translate(tree), params).rows[0][0] == 1
        m = find_top(body, r'ELSE\b')
        then, other = (body[:m], body[m + 4:]) if m is not None else (body, '')
        chosen = then if taken else other
        result = Result()
        for result in self.execute(chosen, params):
            pass
        return result

    def backup(self, name, disk):
        real = self.server.find(name)
        if real is None:
            raise SqlError("Database '%s' does not exist. Make sure that the name is entered correctly." % name, 911)
        path = disk_path(disk, self.server.data)
        if not os.path.isdir(os.path.dirname(path) or '.'):
            raise SqlError("Cannot open backup device '%s'. Operating system error 3(The system cannot find the path specified.)." % disk, 3201)
        src = sqlite3.connect(self.server.path(real), timeout=60)
        dst = sqlite3.connect(path)
        try:
            src.backup(dst)
            dst.execute('PRAGMA journal_mode=DELETE')  # one self-contained file
        finally:
            dst.close()
            src.close()
        return Result()

    def restore(self, name, disk):
        path = disk_path(disk, self.server.data)
        if not os.path.isfile(path):
            raise SqlError("Cannot open backup device '%s'. Operating system error 2(The system cannot find the file specified.)." % disk, 3201)
        real = self.server.find(name)
        if real and real.lower() == self.database.lower():
            raise SqlError('Exclusive access could not be obtained because the database is in use.', 3101)
        if real is None:
            self.server.create(name)
            real = name
        src = sqlite3.connect(path)
        dst = sqlite3.connect(self.server.path(real), timeout=60)
        try:
            src.backup(dst)
        except sqlite3.Error as e:
            raise SqlError('RESTORE DATABASE is terminating abnormally: %s' % e, 3013)
        finally:
            dst.close()
            src.close()
        return Result()

    def shrink(self, name):
        real = self.server.find(name)
        if real is None:
            raise SqlError("Database '%s' does not exist. Make sure that the name is entered correctly." % name, 911)
        if self.in_tran:
            raise SqlError('Cannot perform a shrinkdatabase operation inside a user transaction.', 3036)
        c = sqlite3.connect(self.server.path(real), timeout=60, isolation_level=None)
        try:
            before = c.execute('PRAGMA page_count').fetchone()[0]
            c.execute('VACUUM')
            after = c.execute('PRAGMA page_count').fetchone()[0]
        except sqlite3.Error as e:
            raise sql_error(e)
        finally:
            c.close()
        dbid = self.server.databases().index(real) + 1
        cols = [('DbId', 'SMALLINT'), ('FileId', 'INT'), ('CurrentSize', 'INT'), ('MinimumSize', 'INT'),
                ('UsedPages', 'INT'), ('EstimatedPages', 'INT')]
        return Result(cols, [(dbid, 1, after, 1, after, after)], 1, CMD_SELECT)


def disk_path(disk, data):
    """A backup path as the stand-in reads it: backslashes are separators; a Windows drive path
    (D:\\x\\y.BAK) lies under the data folder (data/D/x/y.BAK), where its folders are made as needed,
    since this machine has no such drive (a client that made the folder on "D:" made it elsewhere)."""
    p = disk.replace('\\', '/')
    m = re.match(r'^([A-Za-z]):/(.*)$', p)
    if m:
        p = os.path.join(data, m.group(1).upper(), m.group(2))
        os.makedirs(os.path.dirname(p), exist_ok=True)
    return os.path.abspath(p)


def type_of(e, decl):
    """The T-SQL type of a select expression, from the declared column types; None when unknown."""
    if isinstance(e, (exp.Alias, exp.Paren, exp.Neg)):
        return type_of(e.this, decl)
    if isinstance(e, exp.Column):
        if e.name.upper() == '@@IDENTITY':
            return 'NUMERIC(38, 0)'
        return decl.get(e.name.lower())
    if isinstance(e, exp.Cast):
        return e.args['to'].sql('tsql')
    if isinstance(e, (exp.Count, exp.DateDiff, exp.Length, exp.StrPosition)):
        return 'INT'
    if isinstance(e, (exp.CurrentTimestamp, exp.DateAdd)):
        return 'DATETIME'
    if isinstance(e, exp.Literal):
        if e.is_string:
            return 'NVARCHAR'
        return 'INT' if re.match(r'^\d+$', e.name) else 'DECIMAL(38, %d)' % len(e.name.split('.')[-1])
    if isinstance(e, (exp.National, exp.Substring, exp.Upper, exp.Lower, exp.Trim, exp.TimeToStr, exp.DPipe)):
        return 'NVARCHAR'
    if isinstance(e, exp.Window):
        inner = e.this
        if isinstance(inner, exp.Anonymous) or type(inner).__name__ in ('RowNumber', 'Rank', 'DenseRank'):
            return 'BIGINT' if str(getattr(inner, 'this', '')).upper() in ('ROW_NUMBER', 'RANK', 'DENSE_RANK', 'NTILE', '') \
                or type(inner).__name__ != 'Anonymous' else None
        return type_of(inner, decl)
    if isinstance(e, exp.Anonymous):
        name = str(e.this).upper()
        if name in ('SCOPE_IDENTITY', 'IDENT_CURRENT'):
            return 'NUMERIC(38, 0)'
        if name in ('GETDATE', 'GETUTCDATE', 'SYSDATETIME'):
            return 'DATETIME'
        if name in ('ROW_NUMBER', 'RANK', 'DENSE_RANK', 'COUNT_BIG'):
            return 'BIGINT'
        if name in ('LEFT', 'RIGHT', 'REPLACE', 'LTRIM', 'RTRIM', 'NEWID', 'DB_NAME', 'STUFF', 'REPLICATE'):
            return 'NVARCHAR'
        if name in ('DATEPART', 'DAY', 'MONTH', 'YEAR', 'CHARINDEX', 'LEN'):
            return 'INT'
        return None
    if isinstance(e, exp.Avg):
        t = kind(type_of(e.this, decl))
        return 'FLOAT' if t in ('float', 'real') else 'DECIMAL(38, 6)' if t in ('decimal', 'numeric', 'money') else 'INT'
    if isinstance(e, exp.Sum):
        t = type_of(e.this, decl)
        k = kind(t)
        if k in ('bit', 'tinyint', 'smallint', 'int'):
            return 'INT'
        if k in ('decimal', 'numeric'):
            return re.sub(r'\(\s*\d+', '(38', t)
        return t
    if isinstance(e, (exp.Max, exp.Min)):
        return type_of(e.this, decl)
    if isinstance(e, exp.Coalesce):
        for x in [e.this] + list(e.expressions):
            t = type_of(x, decl)
            if t:
                return t
        return None
    if isinstance(e, exp.Case):
        for x in [i.args.get('true') for i in e.args.get('ifs') or []] + [e.args.get('default')]:
            t = type_of(x, decl) if x is not None else None
            if t:
                return t
        return None
    if isinstance(e, (exp.Add, exp.Sub, exp.Mul, exp.Div, exp.Mod)):
        a, b = kind(type_of(e.this, decl)), kind(type_of(e.expression, decl))
        ks = {a, b}
        if isinstance(e, exp.Add) and ks & {'nvarchar', 'varchar', 'nchar', 'char'}:
            return 'NVARCHAR'
        if ks & {'float', 'real'}:
            return 'FLOAT'
        if ks & {'decimal', 'numeric', 'money'}:
            return 'DECIMAL(38, 6)' if isinstance(e, exp.Div) else 'DECIMAL(38, 4)'
        if ks <= {'int', 'smallint', 'tinyint', 'bit'} and None not in ks:
            return 'INT'
        if 'bigint' in ks:
            return 'BIGINT'
        if 'datetime' in ks and isinstance(e, (exp.Add, exp.Sub)):
            return 'DATETIME'
    return None


def kind(t):
    return re.match(r'\s*(\w+)', t).group(1).lower() if t else None


_INTS = {'int': 'INT', 'integer': 'INT', 'smallint': 'SMALLINT', 'tinyint': 'TINYINT', 'bigint': 'BIGINT', 'bit': 'BIT'}


def fit_type(t, values):
    """The T-SQL type a result column is sent as: the declared type when every value fits it,
    else one read from the values."""
    vals = [v for v in values if v is not None]
    k = kind(t)
    try:
        if k in _INTS:
            for v in vals:
                int(v) if not isinstance(v, float) or v.is_integer() else int('x')
            return _INTS[k]
        if k in ('decimal', 'numeric', 'money', 'smallmoney'):
            for v in vals:
                decimal.Decimal(str(v))
            if k in ('money', 'smallmoney'):
                return 'DECIMAL(19, 4)'
            return t.upper() if '(' in t else 'DECIMAL(18, 0)'
        if k in ('float', 'real', 'double'):
            for v in vals:
                float(v)
            return 'FLOAT'
        if k in ('datetime', 'smalldatetime', 'date', 'datetime2', 'time', 'datetimeoffset'):
            for v in vals:
                parse_datetime(v)
            return 'DATETIME'
        if k in ('varbinary', 'binary', 'image', 'timestamp', 'rowversion'):
            if all(isinstance(v, bytes) for v in vals):
                return 'VARBINARY'
        if k == 'uniqueidentifier':
            for v in vals:
                uuid.UUID(str(v))
            return 'UNIQUEIDENTIFIER'
        if k in ('nvarchar', 'varchar', 'nchar', 'char', 'text', 'ntext', 'uniqueidentifier', 'xml', 'sysname'):
            return 'NVARCHAR'
    except (ValueError, TypeError, decimal.InvalidOperation):
        pass
    if vals and all(isinstance(v, int) for v in vals):
        return 'INT' if all(-2 ** 31 <= v < 2 ** 31 for v in vals) else 'BIGINT'
    if vals and all(isinstance(v, (int, float)) for v in vals):
        return 'FLOAT'
    if vals and all(isinstance(v, bytes) for v in vals):
        return 'VARBINARY'
    if not vals and k is None:
        return 'INT' if values and not values[0] else 'NVARCHAR'
    return 'NVARCHAR'


def adapt(v):
    if isinstance(v, decimal.Decimal):
        return float(v) if v != v.to_integral_value() else int(v)
    if isinstance(v, datetime.datetime):
        return v.strftime('%Y-%m-%d %H:%M:%S.%f')[:23]
    if isinstance(v, datetime.date):
        return v.strftime('%Y-%m-%d')
    if isinstance(v, bool):
        return int(v)
    if isinstance(v, uuid.UUID):
        return str(v).upper()
    return v


def sql_error(e):
    msg = str(e)
    m = re.match(r'no such table: (?:\w+\.)?(.*)', msg)
    if m:
        return SqlError("Invalid object name '%s'." % m.group(1), 208)
    m = re.match(r'no such column: (.*)', msg)
    if m:
        return SqlError("Invalid column name '%s'." % m.group(1).split('.')[-1], 207)
    if msg.startswith('UNIQUE constraint failed'):
        return SqlError('Violation of PRIMARY KEY or UNIQUE KEY constraint. Cannot insert duplicate key (%s).' % msg.split(':', 1)[1].strip(), 2627, 14)
    if msg.startswith('NOT NULL constraint failed'):
        return SqlError("Cannot insert the value NULL into column '%s'; column does not allow nulls." % msg.split(':', 1)[1].strip(), 515)
    if msg.startswith('FOREIGN KEY constraint failed'):
        return SqlError('The statement conflicted with a FOREIGN KEY constraint.', 547)
    if 'syntax error' in msg:
        return SqlError('Incorrect syntax: ' + msg, 102, 15)
    if 'already exists' in msg:
        return SqlError("There is already an object named %s in the database." % msg.split()[1], 2714)
    if 'database is locked' in msg:
        return SqlError('Lock request time out period exceeded.', 1222)
    return SqlError(msg)


def split_batch(sql):
    """Splits a batch at ';' and before statements T-SQL runs without one (BACKUP, RESTORE, DBCC,
    TRUNCATE, USE) outside quotes, brackets, parentheses and comments."""
    out, start = [], 0
    starters = re.compile(r'(BACKUP|RESTORE|DBCC|TRUNCATE|USE|INSERT|UPDATE|DELETE|SELECT)\b', re.I)
    for i, depth in _scan(sql):
        if depth != 0:
            continue
        if sql[i] == ';':
            out.append(sql[start:i])
            start = i + 1
        elif i == 0 or not (sql[i - 1].isalnum() or sql[i - 1] in '_@#$.'):
            m = starters.match(sql, i)
            if m and new_statement(sql[start:i], m.group(1).upper()) and sql[start:i].strip():
                out.append(sql[start:i])
                start = i
    out.append(sql[start:])
    return [s for s in (x.strip() for x in out) if s]


def _scan(text):
    """Yields (index, depth) for each character outside quotes, brackets and comments."""
    i, depth, n = 0, 0, len(text)
    while i < n:
        c = text[i]
        if c in "'\"[":
            close = ']' if c == '[' else c
            j = i + 1
            while j < n and not (text[j] == close and not (j + 1 < n and text[j + 1] == close)):
                j += 2 if text[j] == close else 1
            i = j + 1
            continue
        if text.startswith('--', i):
            j = text.find('\n', i)
            i = n if j < 0 else j
            continue
        if text.startswith('/*', i):
            j = text.find('*/', i + 2)
            i = n if j < 0 else j + 2
            continue
        if c == '(':
            depth += 1
        elif c == ')':
            depth -= 1
        yield i, depth
        i += 1


def find_top(text, pattern):
    """Index of the first match of pattern at depth 0 starting a word (outside quotes and comments)."""
    rx = re.compile(pattern, re.I)
    for i, depth in _scan(text):
        if depth == 0 and text[i] not in '()' and (i == 0 or not (text[i - 1].isalnum() or text[i - 1] in '_@#$.')) \
                and rx.match(text, i):
            return i
    return None


def new_statement(before, word):
    """Whether word starts a new statement after the text of the current one (T-SQL needs no ';')."""
    b = before.strip()
    if not b:
        return False
    head = b.split(None, 1)[0].upper()
    last = re.findall(r'[\w@#$]+|\S', b)[-1].upper()
    if head in ('IF', 'ELSE', 'BEGIN', 'WHILE', 'WITH', 'CREATE', 'ALTER', 'DECLARE'):
        return False
    if word in ('BACKUP', 'RESTORE', 'DBCC', 'TRUNCATE', 'USE'):
        return True
    if last in ('UNION', 'ALL', 'EXCEPT', 'INTERSECT', 'ON', 'FOR', 'EXISTS', 'NOT', 'AS', 'THEN', 'ELSE'):
        return False
    if word == 'SELECT' and head == 'INSERT' and find_top(b, r'VALUES\b') is None:
        return False
    return head in ('INSERT', 'UPDATE', 'DELETE', 'SELECT', 'TRUNCATE', 'SET', 'PRINT', 'USE', 'DBCC', 'BACKUP', 'RESTORE')


# ---- CREATE TABLE ------------------------------------------------------------------------------
def split_top(text):
    parts, depth, cur, q = [], 0, '', None
    for c in text:
        if q:
            cur += c
            if c == q:
                q = None
            continue
        if c in "'[\"":
            q = ']' if c == '[' else c
        elif c == '(':
            depth += 1
        elif c == ')':
            depth -= 1
        elif c == ',' and depth == 0:
            parts.append(cur.strip())
            cur = ''
            continue
        cur += c
    if cur.strip():
        parts.append(cur.strip())
    return parts


_TYPE = re.compile(r'^(' + _IDENT + r')\s+(\[?\w+\]?)\s*(\(\s*(?:max|\d+)\s*(?:,\s*\d+\s*)?\))?(.*)$', re.I | re.S)


def create_table(session, parts, body):
    """T-SQL CREATE TABLE -> SQLite. Column types keep their T-SQL names (PRAGMA table_info gives
    them back for the result column types; decimal types get ' REAL' after the name); an IDENTITY column becomes INTEGER PRIMARY KEY
    AUTOINCREMENT; text columns compare case-insensitively as SQL Server's default collation does."""
    cols, cons, identity, pk = [], [], None, None
    for d in split_top(body):
        head = d.split(None, 1)[0].upper()
        if head in ('CONSTRAINT', 'PRIMARY', 'UNIQUE', 'FOREIGN', 'CHECK', 'INDEX'):
            d = re.sub(r'^CONSTRAINT\s+' + _IDENT + r'\s+', '', d, flags=re.I)
            d = re.sub(r'\b(NON)?CLUSTERED\b', '', d, flags=re.I)
            d = re.sub(r'\bWITH\s*\(.*?\)\s*(ON\s+' + _IDENT + r')?', '', d, flags=re.I | re.S)
            d = re.sub(r'\s+ON\s+' + _IDENT + r'\s*$', '', d, flags=re.I)
            d = re.sub(r'REFERENCES\s+(' + _NAME + r')', lambda m: 'REFERENCES "%s"' % split_name(m.group(1))[-1], d, flags=re.I)
            if d.upper().startswith('INDEX'):
                continue
            if d.upper().startswith('PRIMARY'):
                pk = d
                continue
            cons.append(d)
            continue
        m = _TYPE.match(d)
        if not m:
            raise SqlError("Incorrect syntax near '%s'." % d[:30], 102, 15)
        name, typ, size, rest = unquote(m.group(1)), unquote(m.group(2)).upper(), m.group(3) or '', m.group(4)
        size = re.sub(r'\(\s*max\s*\)', '(-1)', size.replace(' ', ''), flags=re.I)
        rest = re.sub(r'\bCONSTRAINT\s+' + _IDENT, '', rest, flags=re.I)
        rest = re.sub(r'\b(NON)?CLUSTERED\b', '', rest, flags=re.I)
        rest = re.sub(r'\bDEFAULT\s*\(*\s*getdate\s*\(\s*\)\s*\)*', "DEFAULT (strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'))", rest, flags=re.I)
        rest = re.sub(r'\bDEFAULT\s*\(*\s*newid\s*\(\s*\)\s*\)*', "DEFAULT (upper(substr(hex(randomblob(16)), 1, 8) || '-' || substr(hex(randomblob(16)), 1, 4) || '-4' || substr(hex(randomblob(16)), 1, 3) || '-A' || substr(hex(randomblob(16)), 1, 3) || '-' || substr(hex(randomblob(16)), 1, 12)))", rest, flags=re.I)
        rest = re.sub(r'\bDEFAULT\s*\(\(\s*(-?[\d.]+)\s*\)\)', r'DEFAULT \1', rest, flags=re.I)
        rest = re.sub(r"\bDEFAULT\s*\(\s*N?('(?:[^']|'')*')\s*\)", r'DEFAULT \1', rest, flags=re.I)
        rest = re.sub(r"\bDEFAULT\s+N'", "DEFAULT '", rest, flags=re.I)
        if re.search(r'\bIDENTITY\b', rest, re.I):
            rest = re.sub(r'\bIDENTITY\s*(\(\s*\d+\s*,\s*\d+\s*\))?', '', rest, flags=re.I)
            rest = re.sub(r'\bPRIMARY\s+KEY\b', '', rest, flags=re.I)
            rest = re.sub(r'\bNOT\s+NULL\b', '', rest, flags=re.I)
            identity = name
            cols.append('"%s" INTEGER PRIMARY KEY AUTOINCREMENT %s' % (name, rest.strip()))
            continue
        if typ in ('NVARCHAR', 'VARCHAR', 'NCHAR', 'CHAR', 'NTEXT', 'TEXT', 'UNIQUEIDENTIFIER', 'SYSNAME', 'XML'):
            rest = ' COLLATE NOCASE ' + rest
        if typ == 'TIMESTAMP':
            typ = 'ROWVERSION'
        if typ in ('DECIMAL', 'NUMERIC', 'MONEY', 'SMALLMONEY'):
            typ += ' REAL'  # REAL affinity: whole values stay real, so decimal division keeps the fraction
        cols.append('"%s" %s%s %s' % (name, typ, size, rest.strip()))
    if pk and identity:
        cons.insert(0, re.sub(r'^PRIMARY\s+KEY', 'UNIQUE', pk, flags=re.I))
    elif pk:
        cons.insert(0, pk)
    cons = [re.sub(r'\s+(ASC|DESC)\b', '', c, flags=re.I) for c in cons]
    return 'CREATE TABLE %s (%s)' % (session.table_sql(parts), ', '.join(cols + cons))
