"""Part of the SQL Server stand-in (see sqlserver_standin.py): the T-SQL that the project uses, turned into SQLite SQL.

A batch is cut into statements (at ';' and where a new statement keyword starts, as T-SQL allows), and each statement
is rewritten token by token. Only these constructs are translated; anything else goes to SQLite as written:

  [name], "name"                 -> "name"            dbo.X, [dbo].[X], Db.dbo.X -> X
  N'text'                        -> 'text'            0xABCD                     -> X'ABCD'
  GETUTCDATE(), SYSUTCDATETIME() -> UTC now as 'yyyy-mm-dd hh:mm:ss.fff' (datetime values are stored as this text)
  GETDATE(), SYSDATETIME()       -> local now, same form
  ISNULL(a,b) -> IFNULL(a,b)     LEN(x), DATALENGTH(x) -> LENGTH(x) (counts trailing spaces)   NEWID() -> GUID text
  CONVERT(type, x[, style])      -> CAST(x AS type)  (the style is ignored)
  SCOPE_IDENTITY(), @@IDENTITY   -> last_insert_rowid()   @@ROWCOUNT -> changes()
  @@VERSION, @@SERVERNAME, @@SPID, @@TRANCOUNT, DB_NAME(), SERVERPROPERTY('...') -> this stand-in's own values
  SELECT [DISTINCT] TOP n / TOP (n) / TOP (@p) ... -> ... LIMIT n
  x + 'literal', 'literal' + x   -> x || 'literal'  (only a '+' next to a string literal is a concatenation)
  INSERT ... OUTPUT INSERTED.a, INSERTED.b VALUES ... -> INSERT ... VALUES ... RETURNING a, b (UPDATE/DELETE alike)
  INSERT t ... -> INSERT INTO t ...   DELETE t ... -> DELETE FROM t ...   TRUNCATE TABLE t -> DELETE FROM t
  WITH (NOLOCK) and other table hints -> dropped
  BEGIN TRAN[SACTION], COMMIT TRAN[SACTION], ROLLBACK TRAN[SACTION] -> BEGIN IMMEDIATE, COMMIT, ROLLBACK
  SET NOCOUNT / FMTONLY ON|OFF   -> kept by the session; other SET options, SET IDENTITY_INSERT, USE, PRINT -> no-ops
  SET @p = expr, SELECT @p = expr -> assigns a parameter (for output parameters)
CREATE TABLE / CREATE INDEX:
  col INT|BIGINT|... IDENTITY(s,1) [..] PRIMARY KEY -> col INTEGER [..] PRIMARY KEY AUTOINCREMENT (the declared
      type is remembered in the table __standin_identity, so results still say int or bigint); the IDENTITY column
      must be the primary key (inline, or as the only column of the table's PRIMARY KEY constraint)
  NVARCHAR(MAX), VARCHAR(MAX), VARBINARY(MAX) -> NVARCHAR(-1), ...   (-1 is read back as MAX)
  char types get COLLATE NOCASE (SQL Server's usual case-insensitive collation); COLLATE x_CI_.. -> NOCASE
  DEFAULT func() -> DEFAULT (func())   CLUSTERED, NONCLUSTERED, ON [PRIMARY], TEXTIMAGE_ON [PRIMARY], WITH (opts) dropped
Not translated: DECLARE, IF, WHILE, EXEC of procedures, ALTER TABLE ... ADD CONSTRAINT (write foreign keys inside
CREATE TABLE), DATEADD/DATEDIFF, OFFSET/FETCH, MERGE, SqlCommand.Prepare (sp_prepexec).
"""

import re


class TranslateError(Exception):
    """A T-SQL error found while translating: SQL Server error number and message."""

    def __init__(self, number, message):
        Exception.__init__(self, message)
        self.number = number
        self.message = message


class Tok:
    __slots__ = ("kind", "text", "ws")

    def __init__(self, kind, text, ws=""):
        self.kind = kind
        self.text = text
        self.ws = ws

    def up(self):
        return self.text.upper() if self.kind == "word" else None

    def name(self):
        """Identifier name without quotes (for words and quoted identifiers)."""
        if self.kind == "id":
            return self.text[1:-1].replace('""', '"')
        return self.text


_TOKEN = re.compile(r"""
    (?P<ws>(?:\s+|--[^\n]*|/\*.*?\*/)+)
  | (?P<nstr>[Nn]'(?:[^']|'')*')
  | (?P<str>'(?:[^']|'')*')
  | (?P<bid>\[(?:[^\]]|\]\])*\])
  | (?P<qid>"(?:[^"]|"")*")
  | (?P<sysvar>@@\w+)
  | (?P<var>@\w+)
  | (?P<hex>0[xX][0-9A-Fa-f]*)
  | (?P<num>(?:\d+\.?\d*|\.\d+)(?:[eE][+-]?\d+)?)
  | (?P<word>[^\W\d][\w$#]*|\#[\w$#]*)
  | (?P<op><>|!=|<=|>=|\|\||.)
""", re.S | re.X)


def tokenize(sql):
    tokens = []
    ws = ""
    pos = 0
    while pos < len(sql):
        m = _TOKEN.match(sql, pos)
        kind = m.lastgroup
        text = m.group()
        pos = m.end()
        if kind == "ws":
            ws += " " if "--" in text or "/*" in text else text
            continue
        if kind == "op" and text == "'":
            raise TranslateError(105, "Unclosed quotation mark after the character string '%s'." % sql[pos:])
        if kind == "nstr":
            kind, text = "str", text[1:]
        elif kind == "bid":
            kind, text = "id", '"' + text[1:-1].replace("]]", "]").replace('"', '""') + '"'
        elif kind == "qid":
            kind = "id"
        elif kind == "hex":
            kind, text = "str", "X'" + text[2:] + ("0" if len(text) % 2 else "") + "'"
        tokens.append(Tok(kind, text, ws))
        ws = ""
    return tokens


_STARTERS = {"SELECT", "INSERT", "UPDATE", "DELETE", "SET", "BEGIN", "COMMIT", "ROLLBACK", "CREATE", "DROP",
             "ALTER", "DECLARE", "USE", "EXEC", "EXECUTE", "PRINT", "IF", "TRUNCATE", "GO", "WHILE", "RETURN"}


def split_statements(tokens):
    """Cut a token list into statements: at ';' and where T-SQL lets a new statement begin without one."""
    statements = []
    cur = []
    depth = 0
    for t in tokens:
        if t.kind == "op" and t.text == ";" and depth == 0:
            if cur:
                statements.append(cur)
            cur = []
            continue
        u = t.up()
        if depth == 0 and cur and u in _STARTERS and _starts_new(cur, u):
            statements.append(cur)
            cur = []
        if t.kind == "op" and t.text == "(":
            depth += 1
        elif t.kind == "op" and t.text == ")":
            depth = max(0, depth - 1)
        cur.append(t)
    if cur:
        statements.append(cur)
    return statements


def _starts_new(cur, u):
    first = cur[0].up()
    prev = cur[-1].up()
    if prev in ("UNION", "ALL", "EXCEPT", "INTERSECT", "AS"):
        return False
    if prev == "ON" and u in ("DELETE", "UPDATE") and first in ("CREATE", "ALTER"):
        return False
    top = [t.up() for t in _depth0(cur)]
    if first == "BEGIN" and len(cur) == 1:
        return False
    if u == "SELECT":
        if first == "INSERT" and "VALUES" not in top and "SELECT" not in top:
            return False
        if first == "WITH" and "SELECT" not in top:
            return False
        return True
    if u == "SET":
        if first == "UPDATE" and "SET" not in top:
            return False
        return not (prev in ("DELETE", "UPDATE") and first in ("CREATE", "ALTER"))
    return True


def _depth0(tokens):
    depth = 0
    for t in tokens:
        if t.kind == "op" and t.text == "(":
            depth += 1
        elif t.kind == "op" and t.text == ")":
            depth -= 1
        elif depth == 0:
            yield t


def _match_paren(tokens, i):
    """Index of the ')' that closes the '(' at tokens[i]."""
    depth = 0
    for j in range(i, len(tokens)):
        if tokens[j].kind == "op":
            if tokens[j].text == "(":
                depth += 1
            elif tokens[j].text == ")":
                depth -= 1
                if depth == 0:
                    return j
    raise TranslateError(102, "Incorrect syntax near '('.")


def _is(tokens, i, *texts):
    """True when tokens[i:] start with the given words/ops (case-insensitive)."""
    for k, text in enumerate(texts):
        if i + k >= len(tokens):
            return False
        t = tokens[i + k]
        if t.kind not in ("word", "op") or t.text.upper() != text:
            return False
    return True


def _join(tokens):
    return "".join(t.ws + t.text for t in tokens).strip()


def _sql_literal(value):
    if value is None:
        return "NULL"
    if isinstance(value, int):
        return str(value)
    return "'" + str(value).replace("'", "''") + "'"


_NOW_UTC = "strftime('%Y-%m-%d %H:%M:%f','now')"
_NOW_LOCAL = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')"
_NEWID = ("(hex(randomblob(4))||'-'||hex(randomblob(2))||'-4'||substr(hex(randomblob(2)),2)||'-'||"
          "substr('89AB',1+abs(random())%4,1)||substr(hex(randomblob(2)),2)||'-'||hex(randomblob(6)))")
_CHAR_TYPES = ("NVARCHAR", "VARCHAR", "NCHAR", "CHAR", "NTEXT", "TEXT", "SYSNAME")
_MAX_TYPES = ("NVARCHAR", "VARCHAR", "VARBINARY")
_HINTS = {"NOLOCK", "READUNCOMMITTED", "UPDLOCK", "ROWLOCK", "HOLDLOCK", "READPAST", "TABLOCK", "TABLOCKX", "PAGLOCK",
          "SERIALIZABLE", "REPEATABLEREAD", "READCOMMITTED", "XLOCK", "NOWAIT"}


class Plan:
    """One translated statement.

    kind: 'sql' (run on SQLite), 'noop', 'option' (name, on), 'assign' (variable, sql of a SELECT), 'error'.
    curcmd: TDS command code for DONE (0xC1 select, 0xC3 insert, 0xC4 delete, 0xC5 update, 0 other).
    hints: per result column, ('type', 'INT') or ('col', name, tables) or None, when they could be worked out.
    unnamed: positions of result columns that are expressions without an alias (SQL Server names them '').
    identities: for CREATE TABLE, (table, column, declared type, seed) of IDENTITY columns.
    """

    def __init__(self, kind, sql="", curcmd=0):
        self.kind = kind
        self.sql = sql
        self.curcmd = curcmd
        self.dml = curcmd in (0xC3, 0xC4, 0xC5)
        self.hints = None
        self.unnamed = ()
        self.identities = []
        self.created_table = None
        self.dropped_table = None
        self.ddl = False
        self.option = None
        self.variable = None


class Context:
    """Values that the translation fills in for @@VERSION, DB_NAME() and the like."""

    def __init__(self, version="", server_name="", spid=51, database="", in_transaction=False, properties=None):
        self.version = version
        self.server_name = server_name
        self.spid = spid
        self.database = database
        self.in_transaction = in_transaction
        self.properties = properties or {}


def translate_batch(sql, ctx):
    """List of Plans for a T-SQL batch."""
    return [translate_statement(s, ctx) for s in split_statements(tokenize(sql))]


def translate_statement(tokens, ctx):
    tokens = _strip_schema(tokens)
    first = tokens[0].up()
    if first == "GO" and len(tokens) == 1 or first in ("USE", "PRINT"):
        return Plan("noop")
    if first == "SET":
        return _translate_set(tokens, ctx)
    if first == "SELECT" and len(tokens) > 3 and tokens[1].kind == "var" and _is(tokens, 2, "="):
        plan = Plan("assign", "SELECT " + _join(_rewrite(tokens[3:], ctx)))
        plan.variable = tokens[1].text
        return plan
    if first in ("DECLARE", "IF", "WHILE", "RETURN"):
        return Plan("error", "The SQL Server stand-in does not run %s statements." % first)
    if first in ("EXEC", "EXECUTE"):
        name = tokens[1].name() if len(tokens) > 1 else ""
        raise TranslateError(2812, "Could not find stored procedure '%s'." % name)
    if first in ("BEGIN", "COMMIT", "ROLLBACK"):
        word = {"BEGIN": "BEGIN IMMEDIATE", "COMMIT": "COMMIT", "ROLLBACK": "ROLLBACK"}[first]
        if len(tokens) > 1 and tokens[1].up() not in ("TRAN", "TRANSACTION", "WORK"):
            raise TranslateError(156, "Incorrect syntax near the keyword '%s'." % first)
        return Plan("sql", word)
    if first == "TRUNCATE" and _is(tokens, 1, "TABLE"):
        tokens = [Tok("word", "DELETE"), Tok("word", "FROM", " ")] + tokens[2:]
        first = "DELETE"
    curcmd = {"SELECT": 0xC1, "INSERT": 0xC3, "DELETE": 0xC4, "UPDATE": 0xC5}.get(first, 0)
    plan = Plan("sql", curcmd=curcmd)
    if first == "SELECT":
        plan.hints, plan.unnamed = _select_hints(tokens)
    if first in ("INSERT", "UPDATE", "DELETE"):
        tokens = _dml_fixes(tokens, plan)
    if first in ("CREATE", "ALTER", "DROP"):
        plan.ddl = True
        tokens = _ddl_fixes(tokens, plan)
    plan.sql = _join(_rewrite(tokens, ctx))
    return plan


def _strip_schema(tokens):
    """Drop 'dbo.' and 'Database.dbo.' qualifiers."""
    out = []
    i = 0
    while i < len(tokens):
        t = tokens[i]
        if t.kind in ("word", "id") and t.name().lower() == "dbo" and _is(tokens, i + 1, "."):
            if len(out) >= 2 and out[-1].text == "." and out[-2].kind in ("word", "id"):
                ws = out[-2].ws
                del out[-2:]
            else:
                ws = t.ws
            i += 2
            if i < len(tokens):
                tokens[i].ws = ws
            continue
        out.append(t)
        i += 1
    return out


def _translate_set(tokens, ctx):
    if len(tokens) >= 3 and tokens[1].kind == "var" and _is(tokens, 2, "="):
        plan = Plan("assign", "SELECT " + _join(_rewrite(tokens[3:], ctx)))
        plan.variable = tokens[1].text
        return plan
    option = tokens[1].up() if len(tokens) > 1 else None
    on = tokens[-1].up() == "ON"
    if option in ("NOCOUNT", "FMTONLY"):
        plan = Plan("option")
        plan.option = (option, on)
        return plan
    return Plan("noop")


def _dml_fixes(tokens, plan):
    first = tokens[0].up()
    if first == "INSERT" and tokens[1].up() != "INTO":
        tokens = tokens[:1] + [Tok("word", "INTO", " ")] + tokens[1:]
    if first == "DELETE" and tokens[1].up() != "FROM":
        tokens = tokens[:1] + [Tok("word", "FROM", " ")] + tokens[1:]
    table_index = 2 if first != "UPDATE" else 1
    table = tokens[table_index].name() if len(tokens) > table_index else None
    depth = 0
    for i, t in enumerate(tokens):
        if t.kind == "op" and t.text in "()":
            depth += 1 if t.text == "(" else -1
        if depth == 0 and t.up() == "OUTPUT":
            end = i + 1
            d = 0
            while end < len(tokens):
                e = tokens[end]
                if e.kind == "op" and e.text in "()":
                    d += 1 if e.text == "(" else -1
                if d == 0 and e.up() in ("VALUES", "SELECT", "DEFAULT", "WHERE", "FROM", "INTO"):
                    break
                end += 1
            items = []
            hints = []
            for item in _split_commas(tokens[i + 1:end]):
                if len(item) >= 3 and item[0].up() in ("INSERTED", "DELETED") and item[1].text == ".":
                    item = item[2:]
                items.append(item)
                hints.append(("col", item[0].name(), [table]) if len(item) == 1 else None)
            returning = [Tok("word", "RETURNING", " ")]
            for k, item in enumerate(items):
                if k:
                    returning.append(Tok("op", ","))
                item[0].ws = " "
                returning.extend(item)
            plan.hints = hints
            return tokens[:i] + tokens[end:] + returning
    return tokens


def _split_commas(tokens):
    items = [[]]
    depth = 0
    for t in tokens:
        if t.kind == "op" and t.text == "(":
            depth += 1
        elif t.kind == "op" and t.text == ")":
            depth -= 1
        if depth == 0 and t.kind == "op" and t.text == ",":
            items.append([])
        else:
            items[-1].append(t)
    return [i for i in items if i]


def _select_hints(tokens):
    """Result types of the select list's expressions that SQLite can't tell (COUNT(*), SCOPE_IDENTITY(), ...)."""
    i = 1
    while i < len(tokens) and tokens[i].up() in ("DISTINCT", "ALL"):
        i += 1
    if i < len(tokens) and tokens[i].up() == "TOP":
        i += 1
        i = _match_paren(tokens, i) + 1 if _is(tokens, i, "(") else i + 1
    end = i
    depth = 0
    while end < len(tokens):
        t = tokens[end]
        if t.kind == "op" and t.text in "()":
            depth += 1 if t.text == "(" else -1
        if depth == 0 and t.up() in ("FROM", "INTO", "WHERE", "GROUP", "ORDER", "UNION", "HAVING", "EXCEPT"):
            break
        end += 1
    tables = []
    for k in range(end, len(tokens) - 1):
        if tokens[k].up() in ("FROM", "JOIN") and tokens[k + 1].kind in ("word", "id"):
            tables.append(tokens[k + 1].name())
    hints = []
    unnamed = []
    for n, item in enumerate(_split_commas(tokens[i:end])):
        if item[-1].text == "*":
            return None, ()
        hints.append(_expression_hint(item, tables))
        if not _has_name(item):
            unnamed.append(n)
    return hints, unnamed


def _has_name(item):
    """True for a column reference or an aliased expression."""
    names = ("word", "id")
    if len(item) == 1 and item[0].kind in names or len(item) == 3 and item[1].text == "." and item[2].kind in names:
        return True
    if any(t.up() == "AS" for t in _depth0(item)):
        return True
    return len(item) >= 2 and item[-1].kind in names + ("str",) and (
        item[-2].kind in names + ("str", "num") or item[-2].text == ")")


_TYPE_OF_FUNCTION = {"COUNT": "INT", "COUNT_BIG": "BIGINT", "SCOPE_IDENTITY": "DECIMAL(38,0)",
                     "IDENT_CURRENT": "DECIMAL(38,0)", "GETDATE": "DATETIME", "GETUTCDATE": "DATETIME",
                     "SYSDATETIME": "DATETIME", "SYSUTCDATETIME": "DATETIME", "LEN": "INT", "DATALENGTH": "INT",
                     "NEWID": "UNIQUEIDENTIFIER", "DB_NAME": "NVARCHAR(128)", "SERVERPROPERTY": "NVARCHAR(128)"}
_TYPE_OF_SYSVAR = {"@@IDENTITY": "DECIMAL(38,0)", "@@ROWCOUNT": "INT", "@@TRANCOUNT": "INT", "@@SPID": "SMALLINT",
                   "@@VERSION": "NVARCHAR(300)", "@@SERVERNAME": "NVARCHAR(128)"}


def _expression_hint(item, tables):
    t = item[0]
    if t.kind == "sysvar":
        return ("type", _TYPE_OF_SYSVAR.get(t.text.upper()))
    u = t.up()
    if u and len(item) > 1 and item[1].text == "(":
        if u in _TYPE_OF_FUNCTION:
            return ("type", _TYPE_OF_FUNCTION[u])
        if u == "CAST":
            close = _match_paren(item, 1)
            depth = 0
            for k in range(1, close):
                if item[k].text == "(":
                    depth += 1
                elif item[k].text == ")":
                    depth -= 1
                elif depth == 1 and item[k].up() == "AS":
                    return ("type", "".join(x.text for x in item[k + 1:close]).upper())
        if u == "CONVERT":
            close = _match_paren(item, 1)
            args = _split_commas(item[2:close])
            return ("type", "".join(x.text for x in args[0]).upper())
        if u in ("MAX", "MIN", "SUM", "AVG", "ISNULL", "COALESCE") and len(item) > 2:
            arg = item[2:]
            if len(arg) >= 3 and arg[1].text == "." and arg[0].kind in ("word", "id"):
                arg = arg[2:]
            if len(arg) > 1 and arg[1].text == "(":
                return _expression_hint(arg, tables)
            if arg[0].kind in ("word", "id"):
                return ("col", arg[0].name(), tables)
    return None


def _ddl_fixes(tokens, plan):
    if _is(tokens, 1, "TABLE") and tokens[0].up() == "CREATE":
        return _create_table(tokens, plan)
    if _is(tokens, 1, "TABLE") and tokens[0].up() == "DROP":
        plan.dropped_table = tokens[-1].name()
    return tokens


def _create_table(tokens, plan):
    k = 2
    if _is(tokens, k, "IF", "NOT", "EXISTS"):
        k += 3
    table = tokens[k].name()
    plan.created_table = table
    open_i = k + 1
    close_i = _match_paren(tokens, open_i)
    items = _split_commas(tokens[open_i + 1:close_i])
    identity_columns = {}
    table_pk = None
    for item in items:
        words = [t.up() for t in item]
        if words[0] in ("CONSTRAINT", "PRIMARY") and "PRIMARY" in words:
            p = words.index("PRIMARY")
            inner = [t for t in item[p + 2:] if t.kind in ("word", "id") and t.up() not in ("ASC", "DESC",
                                                                                         "CLUSTERED", "NONCLUSTERED")]
            if len(inner) == 1:
                table_pk = (item, inner[0].name().lower())
    new_items = []
    for item in items:
        if item[0].up() in ("CONSTRAINT", "PRIMARY", "FOREIGN", "UNIQUE", "CHECK", "INDEX"):
            if table_pk and item is table_pk[0] and table_pk[1] in identity_columns:
                continue
            new_items.append(item)
            continue
        new_items.append(_column_def(item, table, plan, identity_columns, table_pk))
    out = tokens[:open_i + 1]
    for n, item in enumerate(new_items):
        if n:
            out.append(Tok("op", ","))
        out.extend(item)
    out.append(tokens[close_i])
    return out + tokens[close_i + 1:]


def _column_def(item, table, plan, identity_columns, table_pk):
    column = item[0].name()
    j = 1
    while j < len(item) and item[j].kind == "word" and item[j].up() not in (
            "IDENTITY", "NOT", "NULL", "PRIMARY", "DEFAULT", "CONSTRAINT", "UNIQUE", "REFERENCES", "CHECK",
            "COLLATE", "FOREIGN"):
        j += 1
    if j < len(item) and _is(item, j, "("):
        j = _match_paren(item, j) + 1
    type_tokens = item[1:j]
    type_text = "".join(t.text for t in type_tokens).upper()
    rest = item[j:]
    words = [t.up() for t in rest]
    if "IDENTITY" in words:
        p = words.index("IDENTITY")
        seed = 1
        end = p + 1
        if _is(rest, p + 1, "("):
            end = _match_paren(rest, p + 1) + 1
            nums = [t.text for t in rest[p + 2:end - 1] if t.kind == "num"]
            if nums:
                seed = int(nums[0])
        rest = rest[:p] + rest[end:]
        plan.identities.append((table, column, type_text, seed))
        identity_columns[column.lower()] = True
        words = [t.up() for t in rest]
        if "PRIMARY" in words:
            p = words.index("PRIMARY") + 2
            while p < len(rest) and rest[p].up() in ("CLUSTERED", "NONCLUSTERED", "ASC", "DESC"):
                p += 1
            rest = rest[:p] + [Tok("word", "AUTOINCREMENT", " ")] + rest[p:]
        elif table_pk and table_pk[1] == column.lower():
            rest = rest + [Tok("word", "PRIMARY", " "), Tok("word", "KEY", " "), Tok("word", "AUTOINCREMENT", " ")]
        type_tokens = [Tok("word", "INTEGER", " ")]
    elif type_text.startswith(_CHAR_TYPES) and "COLLATE" not in words:
        rest = [Tok("word", "COLLATE", " "), Tok("word", "NOCASE", " ")] + rest
    out = [item[0]] + type_tokens + rest
    for k, t in enumerate(out):
        if t.up() == "DEFAULT" and k + 2 < len(out) and out[k + 1].kind == "word" and out[k + 2].text == "(":
            close = _match_paren(out, k + 2)
            out = out[:k + 1] + [Tok("op", "(", " ")] + out[k + 1:close + 1] + [Tok("op", ")")] + out[close + 1:]
            break
    return out


def _rewrite(tokens, ctx):
    """Expression-level rewrites that every statement gets."""
    out = []
    limits = {}
    depth = 0
    i = 0
    n = len(tokens)
    while i < n:
        t = tokens[i]
        u = t.up()
        nxt = tokens[i + 1] if i + 1 < n else None
        call = nxt is not None and nxt.text == "("
        if t.kind == "op" and t.text == "(":
            depth += 1
        elif t.kind == "op" and t.text == ")":
            if depth in limits:
                out.append(Tok("word", "LIMIT " + limits.pop(depth), " "))
            depth -= 1
        if t.kind == "sysvar":
            v = t.text.upper()
            if v == "@@IDENTITY":
                text = "last_insert_rowid()"
            elif v == "@@ROWCOUNT":
                text = "changes()"
            elif v == "@@VERSION":
                text = _sql_literal(ctx.version)
            elif v == "@@SERVERNAME":
                text = _sql_literal(ctx.server_name)
            elif v == "@@SPID":
                text = str(ctx.spid)
            elif v == "@@TRANCOUNT":
                text = "1" if ctx.in_transaction else "0"
            else:
                raise TranslateError(137, 'Must declare the scalar variable "%s".' % t.text)
            out.append(Tok("word", text, t.ws))
            i += 1
            continue
        if u and call and _is(tokens, i + 2, ")") and u in ("GETUTCDATE", "SYSUTCDATETIME", "GETDATE", "SYSDATETIME",
                                                           "SCOPE_IDENTITY", "NEWID", "DB_NAME"):
            text = {"GETUTCDATE": _NOW_UTC, "SYSUTCDATETIME": _NOW_UTC, "GETDATE": _NOW_LOCAL,
                    "SYSDATETIME": _NOW_LOCAL, "SCOPE_IDENTITY": "last_insert_rowid()", "NEWID": _NEWID,
                    "DB_NAME": _sql_literal(ctx.database)}[u]
            out.append(Tok("word", text, t.ws))
            i += 3
            continue
        if u == "SERVERPROPERTY" and call and i + 3 < n and tokens[i + 2].kind == "str" and tokens[i + 3].text == ")":
            prop = tokens[i + 2].text[1:-1].replace("''", "'").lower()
            out.append(Tok("word", _sql_literal(ctx.properties.get(prop)), t.ws))
            i += 4
            continue
        if u == "CONVERT" and call:
            close = _match_paren(tokens, i + 1)
            args = _split_commas(tokens[i + 2:close])
            if len(args) >= 2:
                out.append(Tok("word", "CAST", t.ws))
                out.append(Tok("op", "("))
                out.extend(_rewrite(args[1], ctx))
                out.append(Tok("word", "AS", " "))
                type_tokens = _rewrite(args[0], ctx)
                type_tokens[0].ws = " "
                out.extend(type_tokens)
                out.append(Tok("op", ")"))
                i = close + 1
                continue
        if u in ("ISNULL", "LEN", "DATALENGTH") and call:
            out.append(Tok("word", "IFNULL" if u == "ISNULL" else "LENGTH", t.ws))
            i += 1
            continue
        if u == "TOP" and out and out[-1].up() in ("SELECT", "DISTINCT", "ALL"):
            if _is(tokens, i + 1, "("):
                close = _match_paren(tokens, i + 1)
                limit = _join(_rewrite(tokens[i + 2:close], ctx))
                i = close + 1
            else:
                limit = tokens[i + 1].text
                i += 2
            limits[depth] = limit
            continue
        if u == "WITH" and call:
            close = _match_paren(tokens, i + 1)
            inner = tokens[i + 2:close]
            if inner and all(x.text == "," or x.up() in _HINTS for x in inner) or any(x.text == "=" for x in inner):
                i = close + 1
                continue
        if u in ("CLUSTERED", "NONCLUSTERED"):
            i += 1
            continue
        if u in ("ON", "TEXTIMAGE_ON") and nxt is not None and nxt.name().upper() == "PRIMARY" and \
                nxt.kind in ("word", "id") and not _is(tokens, i + 2, "KEY"):
            i += 2
            continue
        if u == "COLLATE" and nxt is not None:
            out.append(t)
            out.append(Tok("word", "NOCASE" if "_CI" in nxt.text.upper() or nxt.up() == "NOCASE" else "BINARY", " "))
            i += 2
            continue
        if u in _MAX_TYPES and call and i + 3 < n and tokens[i + 2].up() == "MAX" and tokens[i + 3].text == ")":
            out.append(Tok("word", t.text + "(-1)", t.ws))
            i += 4
            continue
        if u in ("TRAN", "TRANSACTION") and out and out[-1].up() in ("BEGIN", "COMMIT", "ROLLBACK"):
            i += 1
            continue
        if t.kind == "op" and t.text == "+" and (
                (out and out[-1].kind == "str") or (nxt is not None and nxt.kind == "str")):
            out.append(Tok("op", "||", t.ws))
            i += 1
            continue
        out.append(t)
        i += 1
    if 0 in limits:
        out.append(Tok("word", "LIMIT " + limits.pop(0), " "))
    return out
