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
            sqlite3.connect(self.path('master')).close()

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
        sqlite3.connect(self.path(name)).close()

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
        self.attached = {}
        for n in self.server.databases():
            if n != real:
                self._attach(n)
        c.execute('CREATE TEMP TABLE sysdatabases (name TEXT COLLATE NOCASE, dbid INTEGER, filename TEXT, '
                  'crdate TEXT, database_id INTEGER, create_date TEXT, state INTEGER, state_desc TEXT)')
        c.execute("CREATE TEMP VIEW sysobjects AS SELECT rowid AS id, rowid AS object_id, name, "
                  "CASE type WHEN 'table' THEN 'U' WHEN 'view' THEN 'V' ELSE 'X' END AS xtype, "
                  "CASE type WHEN 'table' THEN 'U' WHEN 'view' THEN 'V' ELSE 'X' END AS type, "
                  "CASE type WHEN 'table' THEN 'USER_TABLE' ELSE 'VIEW' END AS type_desc "
                  "FROM main.sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite%'")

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
        def fix(node):
            if isinstance(node, exp.Table):
                parts = [node.args.get('catalog'), node.args.get('db'), node.this]
                names = [p.name if p is not None else None for p in parts]
                node = node.copy()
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
                return exp.Anonymous(this='getdate', expressions=[])
            if isinstance(node, exp.Column) and node.name.upper() in ('@@IDENTITY',) and not node.table:
                return exp.Anonymous(this='last_insert_rowid', expressions=[])
            if isinstance(node, exp.Anonymous) and str(node.this).upper() in ('SCOPE_IDENTITY', 'IDENT_CURRENT'):
                return exp.Anonymous(this='last_insert_rowid', expressions=[])
            if isinstance(node, exp.Anonymous) and str(node.this).upper() == 'OBJECT_ID':
                arg = node.expressions[0]
                arg = exp.Literal.string(arg.name) if isinstance(arg, exp.National) else arg
                return sqlglot.parse_one("(SELECT rowid FROM main.sqlite_master WHERE type IN ('table', 'view') "
                                         "AND name = __objname(x) COLLATE NOCASE)").transform(
                    lambda n: arg if isinstance(n, exp.Column) and n.name == 'x' else n)
            if isinstance(node, exp.DateAdd):
                unit = node.args.get('unit')
                return exp.Anonymous(this='dateadd', expressions=[exp.Literal.string(unit.name if hasattr(unit, 'name') else str(unit or 'day')), node.expression, node.this])
            if isinstance(node, exp.DateDiff):
                unit = node.args.get('unit')
                return exp.Anonymous(this='datediff', expressions=[exp.Literal.string(unit.name if hasattr(unit, 'name') else str(unit or 'day')), node.expression, node.this])
            return node
        return tree.transform(fix, copy=True).sql('sqlite')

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
        for n in re.findall(r'[@:$]([\w#$@]+)', re.sub(r"'(?:[^']|'')*'", '', sql)):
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
                    found.setdefault(row[1].lower(), row[2])
            except sqlite3.Error:
                pass
        return found

    def column_types(self, tree, names, rows):
        decl = self.declared(tree)
        projections = tree.expressions if isinstance(tree, exp.Select) else []
        types = []
        for i, n in enumerate(names):
            t = None
            p = projections[i] if i < len(projections) and not any(isinstance(x, exp.Star) for x in projections) else None
            inner = p.this if isinstance(p, exp.Alias) else p
            if isinstance(inner, exp.Cast):
                t = inner.args['to'].sql('tsql')
            elif isinstance(inner, exp.Count):
                t = 'INT'
            elif isinstance(inner, exp.CurrentTimestamp) or (isinstance(inner, exp.Anonymous) and str(inner.this).upper() in ('GETDATE', 'DATEADD')):
                t = 'DATETIME'
            elif isinstance(inner, exp.Anonymous) and str(inner.this).upper() in ('ROW_NUMBER', 'DENSE_RANK', 'RANK', 'COUNT_BIG'):
                t = 'BIGINT'
            elif isinstance(inner, exp.Window) and isinstance(inner.this, (exp.Anonymous, exp.RowNumber) if hasattr(exp, 'RowNumber') else exp.Anonymous):
                t = 'BIGINT'
            elif isinstance(inner, (exp.Column,)) or p is None:
                t = decl.get((inner.name if inner is not None else n).lower())
            elif isinstance(inner, (exp.Sum, exp.Max, exp.Min, exp.Coalesce)) and isinstance(inner.this, exp.Column):
                t = decl.get(inner.this.name.lower())
                if t and isinstance(inner, exp.Sum) and kind(t) in ('bit', 'smallint', 'tinyint'):
                    t = 'INT'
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

    def backup(self, name, disk):
        real = self.server.find(name)
        if real is None:
            raise SqlError("Database '%s' does not exist. Make sure that the name is entered correctly." % name, 911)
        path = disk_path(disk)
        if not os.path.isdir(os.path.dirname(path) or '.'):
            raise SqlError("Cannot open backup device '%s'. Operating system error 3(The system cannot find the path specified.)." % disk, 3201)
        src = sqlite3.connect(self.server.path(real), timeout=60)
        dst = sqlite3.connect(path)
        try:
            src.backup(dst)
        finally:
            dst.close()
            src.close()
        return Result()

    def restore(self, name, disk):
        path = disk_path(disk)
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


def disk_path(disk):
    """A backup path as SQL Server on this machine reads it: backslashes are separators; a
    drive letter (C:\\...) names the root of this machine's file system."""
    p = disk.replace('\\', '/')
    p = re.sub(r'^[A-Za-z]:(?=/)', '', p)
    return os.path.abspath(p)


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
            return t.upper() if k in ('decimal', 'numeric') else 'DECIMAL(19, 4)'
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
    out, start, i, depth, n = [], 0, 0, 0, len(sql)
    starters = re.compile(r'(BACKUP|RESTORE|DBCC|TRUNCATE|USE)\b', re.I)
    while i < n:
        c = sql[i]
        if c in "'\"[":
            close = ']' if c == '[' else c
            j = i + 1
            while j < n:
                if sql[j] == close:
                    if j + 1 < n and sql[j + 1] == close:
                        j += 2
                        continue
                    break
                j += 1
            i = j + 1
            continue
        if sql.startswith('--', i):
            j = sql.find('\n', i)
            i = n if j < 0 else j
            continue
        if sql.startswith('/*', i):
            j = sql.find('*/', i + 2)
            i = n if j < 0 else j + 2
            continue
        if c == '(':
            depth += 1
        elif c == ')':
            depth -= 1
        elif c == ';' and depth == 0:
            out.append(sql[start:i])
            start = i + 1
        elif depth == 0 and (i == 0 or not (sql[i - 1].isalnum() or sql[i - 1] in '_@#$.')) and starters.match(sql, i):
            if sql[start:i].strip():
                out.append(sql[start:i])
                start = i
        i += 1
    out.append(sql[start:])
    return [s for s in (x.strip() for x in out) if s]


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
    them back for the result column types); an IDENTITY column becomes INTEGER PRIMARY KEY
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
        cols.append('"%s" %s%s %s' % (name, typ, size, rest.strip()))
    if pk and identity:
        cons.insert(0, re.sub(r'^PRIMARY\s+KEY', 'UNIQUE', pk, flags=re.I))
    elif pk:
        cons.insert(0, pk)
    cons = [re.sub(r'\s+(ASC|DESC)\b', '', c, flags=re.I) for c in cons]
    return 'CREATE TABLE %s (%s)' % (session.table_sql(parts), ', '.join(cols + cons))
