#!/usr/bin/env python3
"""Stand-in for Microsoft SQL Server (the program's cloud database), for runs and tests on this machine.

SQL Server can't be installed here. This is a small TDS 7.4 server on 127.0.0.1 that runs the statements it
receives on a SQLite file, so that Mono's real System.Data.SqlClient and the program's real SQL work unchanged.

    python3 stubs/SqlServer/sqlserver_standin.py --port N --db path.sqlite [--schema script.sql]

--port 0 picks a free port. With --schema and no file at --db, the database is first made from the T-SQL script
(batches separated by GO lines; a folder: its *.sql scripts in name order). When ready it prints "listening on 127.0.0.1:N".

Connection string: "Data Source=127.0.0.1,N;Initial Catalog=AnyName;User ID=any;Password=any;Encrypt=False".
No encryption (the pre-login answer is ENCRYPT_NOT_SUP, so Encrypt=True fails with error 20); any user name and
password are accepted; the Initial Catalog is what DB_NAME() returns. Pooling works (the reset flag rolls back an
open transaction and resets SET NOCOUNT). MARS is not offered.

What it does:
* SQL batches and RPC sp_executesql with int, bigint, smallint, tinyint, bit, float, real, decimal, money,
  datetime, date, datetime2, nvarchar, varchar, nchar, char, ntext, text, varbinary, binary, image,
  uniqueidentifier parameters, (max) ones, NULLs and output parameters (SET @p = ... / SELECT @p = ...).
* Result sets: column types from the declared column types of the SQLite tables (BIT -> bool, INT/BIGINT/SMALLINT/
  TINYINT, FLOAT/REAL, DECIMAL, DATETIME/DATETIME2/DATE -> DateTime, NVARCHAR/VARCHAR/NTEXT -> string, VARBINARY
  -> byte[], UNIQUEIDENTIFIER -> Guid); for expressions from the function (COUNT -> int, SCOPE_IDENTITY() -> decimal,
  GETUTCDATE() -> DateTime, CAST(x AS t) -> t, MAX(col) -> col's type), else from the values.
* Row counts in DONE tokens, several statements and result sets per batch, transactions through the TDS
  transaction manager request (SqlConnection.BeginTransaction, Commit, Rollback), attention (Cancel).
* SQLite errors become SqlException with SQL Server numbers: 2627 unique/primary key, 547 foreign key or check,
  515 NOT NULL, 208 invalid object, 207 invalid column, 102/156 syntax, 195 unknown function, 2714 object exists,
  137 undeclared variable, 2812 unknown procedure, 1222 lock timeout, 50000 anything else. A batch stops at its first error.
* Datetime values are stored as text 'yyyy-mm-dd hh:mm:ss.fff'; GUIDs as upper-case text; bit as 0/1.
The T-SQL translation is described at the top of tsql_translate.py; sqlite_native.py binds libsqlite3 (the
library under Python's own sqlite3 module) because Python's module does not give the declared type of a result column.
"""

import argparse
import datetime
import decimal
import os
import socket
import socketserver
import struct
import sys
import threading
import traceback
import uuid

sys.dont_write_bytecode = True
sys.path.insert(0, os.path.dirname(os.path.abspath(__file__)))

from sqlite_native import Database, SqliteError  # noqa: E402
from tsql_translate import Context, TranslateError, translate_batch  # noqa: E402

PRODUCT_VERSION = (16, 0, 1)
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
DONE_MORE, DONE_ERROR, DONE_COUNT, DONE_ATTN = 0x01, 0x02, 0x10, 0x20
TOKEN_DONE, TOKEN_DONEPROC, TOKEN_DONEINPROC = 0xFD, 0xFE, 0xFF
EPOCH_1900 = datetime.datetime(1900, 1, 1)
SQLITE_VERSION = None
IDENTITY_TABLE = "__standin_identity"


def b_varchar(text):
    data = text.encode("utf-16-le")
    return bytes([len(data) // 2]) + data


def us_varchar(text):
    data = text.encode("utf-16-le")
    return struct.pack("<H", len(data) // 2) + data


# ---------------------------------------------------------------------------------------------------------------
# Types: one TdsType per result column or output parameter.

class TdsType:
    """kind: int, bit, float, decimal, datetime, nvarchar, varbinary, guid; size in bytes (-1 = MAX)."""

    def __init__(self, kind, size=4, precision=38, scale=0):
        self.kind = kind
        self.size = size
        self.precision = precision
        self.scale = scale

    def type_info(self):
        k = self.kind
        if k == "int":
            return bytes([0x26, self.size])
        if k == "bit":
            return b"\x68\x01"
        if k == "float":
            return bytes([0x6D, self.size])
        if k == "decimal":
            return bytes([0x6A, 17, self.precision, self.scale])
        if k == "datetime":
            return b"\x6F\x08"
        if k == "datetime2":
            return b"\x2A\x07"
        if k == "date":
            return b"\x28"
        if k == "guid":
            return b"\x24\x10"
        if k == "nvarchar":
            return b"\xE7" + struct.pack("<H", 0xFFFF if self.size < 0 else self.size) + COLLATION
        return b"\xA5" + struct.pack("<H", 0xFFFF if self.size < 0 else self.size)

    def convert(self, value):
        """SQLite value -> the Python value this type sends (None for NULL)."""
        if value is None:
            return None
        k = self.kind
        try:
            if k == "int":
                return int(value) if not isinstance(value, str) else int(float(value))
            if k == "bit":
                if isinstance(value, str):
                    return value.strip().lower() in ("1", "true")
                return bool(value)
            if k == "float":
                return float(value)
            if k == "decimal":
                return decimal.Decimal(str(value))
            if k in ("datetime", "datetime2", "date"):
                return parse_datetime(value)
            if k == "guid":
                return uuid.UUID(bytes_le=value) if isinstance(value, bytes) else uuid.UUID(str(value))
            if k == "nvarchar":
                if isinstance(value, bytes):
                    return value.decode("utf-8", "replace")
                if isinstance(value, float) and value.is_integer():
                    return str(value)
                return str(value)
            if isinstance(value, str):
                return value.encode("utf-8")
            if isinstance(value, (int, float)):
                return str(value).encode("ascii")
            return bytes(value)
        except (ValueError, TypeError, ArithmeticError):
            return None

    def encode(self, value):
        """Converted value -> TDS bytes."""
        k = self.kind
        if k == "nvarchar" or k == "varbinary":
            data = None if value is None else (value.encode("utf-16-le") if k == "nvarchar" else value)
            if self.size < 0:
                if data is None:
                    return b"\xFF" * 8
                return struct.pack("<Q", len(data)) + (struct.pack("<I", len(data)) + data if data else b"") + \
                    b"\x00\x00\x00\x00"
            if data is None:
                return b"\xFF\xFF"
            return struct.pack("<H", len(data)) + data
        if value is None:
            return b"\x00"
        if k == "int":
            return bytes([self.size]) + value.to_bytes(self.size, "little", signed=True)
        if k == "bit":
            return b"\x01" + (b"\x01" if value else b"\x00")
        if k == "float":
            return b"\x08" + struct.pack("<d", value) if self.size == 8 else b"\x04" + struct.pack("<f", value)
        if k == "decimal":
            scaled = int((value * (decimal.Decimal(10) ** self.scale)).to_integral_value())
            return bytes([17, 1 if scaled >= 0 else 0]) + abs(scaled).to_bytes(16, "little")
        if k == "datetime":
            delta = value - EPOCH_1900
            days = delta.days
            ticks = round((delta.seconds + delta.microseconds / 1e6) * 300)
            if ticks >= 300 * 86400:
                days, ticks = days + 1, 0
            return b"\x08" + struct.pack("<iI", days, ticks)
        if k == "datetime2":
            time = ((value.hour * 60 + value.minute) * 60 + value.second) * 10000000 + value.microsecond * 10
            return b"\x08" + time.to_bytes(5, "little") + (value - datetime.datetime(1, 1, 1)).days.to_bytes(3, "little")
        if k == "date":
            return b"\x03" + (value.date() - datetime.date(1, 1, 1)).days.to_bytes(3, "little")
        return b"\x10" + value.bytes_le

    def fits(self, value):
        if value is None:
            return True
        if self.kind == "int":
            return -(1 << (8 * self.size - 1)) <= value < (1 << (8 * self.size - 1))
        if self.kind == "nvarchar" and self.size >= 0:
            return len(value) * 2 <= self.size
        if self.kind == "varbinary" and self.size >= 0:
            return len(value) <= self.size
        return True

    def widened(self):
        if self.kind == "int":
            return TdsType("int", 8)
        if self.kind in ("nvarchar", "varbinary"):
            return TdsType(self.kind, -1)
        return self


def parse_datetime(value):
    if isinstance(value, datetime.datetime):
        return value
    text = str(value).strip().replace("T", " ")
    if text.endswith("Z"):
        text = text[:-1]
    if "." in text:
        head, frac = text.split(".", 1)
        text = head + "." + (frac + "000000")[:6]
    return datetime.datetime.fromisoformat(text)


def format_datetime(dt):
    return dt.strftime("%Y-%m-%d %H:%M:%S.") + "%03d" % (dt.microsecond // 1000)


def type_from_declaration(decl):
    """TdsType for a declared SQL type such as 'NVARCHAR(50)', 'BIT', 'DECIMAL(18,2)'; None when unknown."""
    if not decl:
        return None
    text = decl.upper().replace(" ", "")
    base = text.split("(", 1)[0]
    args = []
    if "(" in text:
        for a in text.split("(", 1)[1].rstrip(")").split(","):
            args.append(-1 if a in ("MAX", "-1") else int(a) if a.lstrip("-").isdigit() else None)
    n = args[0] if args else None
    if base == "BIT":
        return TdsType("bit", 1)
    if base == "TINYINT":
        return TdsType("int", 1)
    if base == "SMALLINT":
        return TdsType("int", 2)
    if base in ("INT", "INTEGER"):
        return TdsType("int", 4)
    if base == "BIGINT":
        return TdsType("int", 8)
    if base in ("FLOAT", "DOUBLE", "DOUBLEPRECISION"):
        return TdsType("float", 8)
    if base == "REAL":
        return TdsType("float", 4)
    if base in ("DECIMAL", "NUMERIC"):
        return TdsType("decimal", 17, n if n and n > 0 else 18, args[1] if len(args) > 1 and args[1] else 0)
    if base in ("MONEY", "SMALLMONEY"):
        return TdsType("decimal", 17, 19, 4)
    if base in ("DATETIME", "SMALLDATETIME", "DATETIMEOFFSET"):
        return TdsType("datetime", 8)
    if base == "DATETIME2":
        return TdsType("datetime2", 8)
    if base == "DATE":
        return TdsType("date", 3)
    if base == "UNIQUEIDENTIFIER":
        return TdsType("guid", 16)
    if base in ("NVARCHAR", "VARCHAR", "NCHAR", "CHAR", "SYSNAME", "TIME"):
        if n is None:
            n = 128 if base == "SYSNAME" else 30 if base in ("NVARCHAR", "VARCHAR", "TIME") else 1
        return TdsType("nvarchar", -1 if n < 0 or n > 4000 else n * 2)
    if base in ("NTEXT", "TEXT", "XML", "CLOB"):
        return TdsType("nvarchar", -1)
    if base in ("VARBINARY", "BINARY"):
        if n is None:
            n = 30 if base == "VARBINARY" else 1
        return TdsType("varbinary", -1 if n < 0 or n > 8000 else n)
    if base in ("IMAGE", "BLOB"):
        return TdsType("varbinary", -1)
    return None


def type_from_values(values):
    kinds = set(type(v) for v in values if v is not None)
    if kinds == {int}:
        return TdsType("int", 4)
    if kinds <= {int, float} and kinds:
        return TdsType("float", 8)
    if kinds == {bytes}:
        return TdsType("varbinary", 8000)
    return TdsType("nvarchar", 8000)


# ---------------------------------------------------------------------------------------------------------------
# RPC parameters (client -> server).

class Reader:
    def __init__(self, data, pos=0):
        self.data = data
        self.pos = pos

    def take(self, n):
        if self.pos + n > len(self.data):
            raise ValueError("truncated request")
        chunk = self.data[self.pos:self.pos + n]
        self.pos += n
        return chunk

    def u8(self):
        return self.take(1)[0]

    def u16(self):
        return struct.unpack("<H", self.take(2))[0]

    def u32(self):
        return struct.unpack("<I", self.take(4))[0]

    def u64(self):
        return struct.unpack("<Q", self.take(8))[0]

    def b_varchar(self):
        return self.take(self.u8() * 2).decode("utf-16-le")

    def done(self):
        return self.pos >= len(self.data)


FIXED_TYPES = {0x1F: 0, 0x30: 1, 0x32: 1, 0x34: 2, 0x38: 4, 0x3A: 4, 0x3B: 4, 0x3C: 8, 0x3D: 8, 0x3E: 8, 0x7A: 4,
               0x7F: 8}


def read_type_info(r):
    """Reads a TYPE_INFO; returns (type byte, maxlen, precision, scale, has collation)."""
    t = r.u8()
    if t in FIXED_TYPES:
        return (t, FIXED_TYPES[t], 0, 0)
    if t in (0x24, 0x26, 0x68, 0x6D, 0x6E, 0x6F):
        return (t, r.u8(), 0, 0)
    if t in (0x6A, 0x6C, 0x37, 0x3F):
        maxlen = r.u8()
        return (t, maxlen, r.u8(), r.u8())
    if t == 0x28:
        return (t, 3, 0, 0)
    if t in (0x29, 0x2A, 0x2B):
        return (t, 0, 0, r.u8())
    if t in (0xA5, 0xAD, 0xA7, 0xAF, 0xE7, 0xEF):
        maxlen = r.u16()
        if t in (0xA7, 0xAF, 0xE7, 0xEF):
            r.take(5)
        return (t, maxlen, 0, 0)
    if t in (0x22, 0x23, 0x63):
        maxlen = r.u32()
        if t != 0x22:
            r.take(5)
        return (t, maxlen, 0, 0)
    raise ValueError("parameter type 0x%02X is not supported by the stand-in" % t)


def read_value(r, info):
    """Reads a parameter value; returns the SQLite value (None for NULL)."""
    t, maxlen, precision, scale = info
    if t in FIXED_TYPES:
        raw = r.take(maxlen)
        return None if t == 0x1F else decode_fixed(t, raw)
    if t in (0xA5, 0xAD, 0xA7, 0xAF, 0xE7, 0xEF):
        if maxlen == 0xFFFF:
            total = r.u64()
            if total == 0xFFFFFFFFFFFFFFFF:
                return None
            parts = []
            while True:
                n = r.u32()
                if n == 0:
                    break
                parts.append(r.take(n))
            raw = b"".join(parts)
        else:
            n = r.u16()
            if n == 0xFFFF:
                return None
            raw = r.take(n)
        return decode_variable(t, raw)
    if t in (0x22, 0x23, 0x63):
        n = r.u32()
        if n == 0xFFFFFFFF:
            return None
        return decode_variable({0x22: 0xA5, 0x23: 0xA7, 0x63: 0xE7}[t], r.take(n))
    n = r.u8()
    if n == 0:
        return None
    raw = r.take(n)
    if t == 0x24:
        return str(uuid.UUID(bytes_le=raw)).upper()
    if t == 0x26:
        return int.from_bytes(raw, "little", signed=True)
    if t == 0x68:
        return 1 if raw[0] else 0
    if t == 0x6D:
        return struct.unpack("<d" if n == 8 else "<f", raw)[0]
    if t == 0x6E:
        return decode_fixed(0x3C if n == 8 else 0x7A, raw)
    if t == 0x6F:
        return decode_fixed(0x3D if n == 8 else 0x3A, raw)
    if t in (0x6A, 0x6C, 0x37, 0x3F):
        magnitude = int.from_bytes(raw[1:], "little")
        value = decimal.Decimal(magnitude if raw[0] else -magnitude).scaleb(-scale)
        return int(value) if scale == 0 else float(value)
    if t == 0x28:
        return (datetime.date(1, 1, 1) + datetime.timedelta(days=int.from_bytes(raw, "little"))).isoformat() + \
            " 00:00:00.000"
    if t in (0x29, 0x2A, 0x2B):
        tlen = len(raw) - (3 if t == 0x2A else 5 if t == 0x2B else 0)
        seconds = int.from_bytes(raw[:tlen], "little") / (10 ** scale)
        if t == 0x29:
            return str(datetime.timedelta(seconds=seconds))
        days = int.from_bytes(raw[tlen:tlen + 3], "little")
        return format_datetime(datetime.datetime(1, 1, 1) + datetime.timedelta(days=days, seconds=seconds))
    raise ValueError("parameter type 0x%02X is not supported by the stand-in" % t)


def decode_fixed(t, raw):
    if t in (0x30,):
        return raw[0]
    if t == 0x32:
        return 1 if raw[0] else 0
    if t in (0x34, 0x38, 0x7F):
        return int.from_bytes(raw, "little", signed=True)
    if t == 0x3B:
        return struct.unpack("<f", raw)[0]
    if t == 0x3E:
        return struct.unpack("<d", raw)[0]
    if t == 0x3C:
        hi, lo = struct.unpack("<iI", raw)
        return ((hi << 32) | lo) / 10000.0
    if t == 0x7A:
        return struct.unpack("<i", raw)[0] / 10000.0
    if t == 0x3D:
        days, ticks = struct.unpack("<iI", raw)
        ms = round(ticks * 10 / 3)
        return format_datetime(EPOCH_1900 + datetime.timedelta(days=days, milliseconds=ms))
    if t == 0x3A:
        days, minutes = struct.unpack("<HH", raw)
        return format_datetime(EPOCH_1900 + datetime.timedelta(days=days, minutes=minutes))
    raise ValueError("type 0x%02X" % t)


def decode_variable(t, raw):
    if t in (0xE7, 0xEF):
        return raw.decode("utf-16-le", "replace")
    if t in (0xA7, 0xAF):
        return raw.decode("cp1252", "replace")
    return raw


def tds_type_of_parameter(info):
    """TdsType for sending an output parameter back with the type the client declared."""
    t, maxlen, precision, scale = info
    if t in (0x26, 0x30, 0x34, 0x38, 0x7F):
        return TdsType("int", {0x30: 1, 0x34: 2, 0x38: 4, 0x7F: 8}.get(t, maxlen))
    if t in (0x68, 0x32):
        return TdsType("bit", 1)
    if t in (0x6D, 0x3B, 0x3E):
        return TdsType("float", 4 if maxlen == 4 else 8)
    if t in (0x6A, 0x6C, 0x37, 0x3F):
        return TdsType("decimal", 17, precision, scale)
    if t in (0x6E, 0x3C, 0x7A):
        return TdsType("decimal", 17, 19, 4)
    if t in (0x6F, 0x3D, 0x3A, 0x2B):
        return TdsType("datetime", 8)
    if t == 0x2A:
        return TdsType("datetime2", 8)
    if t == 0x28:
        return TdsType("date", 3)
    if t == 0x24:
        return TdsType("guid", 16)
    if t in (0xA5, 0xAD, 0x22):
        return TdsType("varbinary", -1 if maxlen > 8000 else maxlen)
    return TdsType("nvarchar", -1 if maxlen > 8000 else maxlen if t in (0xE7, 0xEF) else min(8000, 2 * maxlen))


# ---------------------------------------------------------------------------------------------------------------
# Errors.

def error_of(exc, database, sql=""):
    """(number, class, message) of a SqliteError or TranslateError, in SQL Server's terms."""
    if isinstance(exc, TranslateError):
        return exc.number, 16 if exc.number != 105 else 15, exc.message
    code = exc.code
    message = exc.message
    primary = code & 0xFF
    detail = message.split(":", 1)[1].strip() if ":" in message else ""
    table = detail.split(".")[0] if detail else ""
    if code in (1555, 2067):
        kind = "PRIMARY KEY" if code == 1555 else "UNIQUE KEY"
        return 2627, 14, ("Violation of %s constraint on %s. Cannot insert duplicate key in object 'dbo.%s'. "
                          "The statement has been terminated." % (kind, detail, table))
    if code == 787:
        return 547, 16, ("The statement conflicted with the FOREIGN KEY constraint. The conflict occurred in database "
                         "'%s'. The statement has been terminated." % database)
    if code == 275:
        return 547, 16, "The statement conflicted with the CHECK constraint %s. The statement has been terminated." \
            % detail
    if code == 1299:
        column = detail.split(".")[-1]
        return 515, 16, ("Cannot insert the value NULL into column '%s', table '%s.dbo.%s'; column does not allow "
                         "nulls. The statement has been terminated." % (column, database, table))
    if primary in (5, 6):
        return 1222, 16, "Lock request time out period exceeded."
    if message.startswith("no such table"):
        name = detail.split(".")[-1]
        return 208, 16, "Invalid object name '%s'." % name
    if message.startswith("no such function"):
        return 195, 15, "'%s' is not a recognized built-in function name." % detail
    if message.startswith("no such column"):
        return 207, 16, "Invalid column name '%s'." % detail.split(".")[-1]
    if "already exists" in message:
        name = message.split(" ")[1].strip('"') if message.startswith(("table", "index")) else message
        return 2714, 16, "There is already an object named '%s' in the database." % name
    if "syntax error" in message or message.startswith("incomplete input"):
        near = message.split('"')[1] if message.count('"') >= 2 else (sql.split() or [""])[-1]
        if near.upper() in KEYWORDS:
            return 156, 15, "Incorrect syntax near the keyword '%s'." % near
        return 102, 15, "Incorrect syntax near '%s'." % near
    if primary == 20:
        return 245, 16, "Conversion failed: %s" % message
    return 50000, 16, "SQLite: " + message


KEYWORDS = {"SELECT", "FROM", "WHERE", "INSERT", "INTO", "VALUES", "UPDATE", "SET", "DELETE", "CREATE", "TABLE",
            "DROP", "ALTER", "ORDER", "GROUP", "BY", "HAVING", "JOIN", "ON", "AND", "OR", "NOT", "NULL", "IS", "IN",
            "AS", "UNION", "ALL", "DISTINCT", "PRIMARY", "KEY", "FOREIGN", "REFERENCES", "DEFAULT", "CHECK",
            "UNIQUE", "INDEX", "BEGIN", "COMMIT", "ROLLBACK", "TRANSACTION", "CASE", "WHEN", "THEN", "ELSE", "END",
            "LIKE", "BETWEEN", "EXISTS", "TOP", "INNER", "LEFT", "RIGHT", "OUTER", "CROSS", "WITH", "DESC", "ASC"}


def error_token(number, klass, message, server_name):
    body = struct.pack("<iBB", number, 1, klass) + us_varchar(message) + b_varchar(server_name) + b_varchar("") + \
        struct.pack("<i", 1)
    return b"\xAA" + struct.pack("<H", len(body)) + body


# ---------------------------------------------------------------------------------------------------------------
# One session: one client connection, one SQLite connection.

class Outcome:
    """What a batch produced: for each statement (token bytes, DONE status, curcmd, row count)."""

    def __init__(self):
        self.parts = []
        self.failed = False
        self.error = None

    def add(self, tokens, status, curcmd, rows):
        self.parts.append((tokens, status, curcmd, rows))


class Session:
    def __init__(self, db_path, database="", spid=51, server_name="127.0.0.1"):
        self.db = Database(db_path)
        self.db.execute("PRAGMA foreign_keys = ON")
        self.database = database
        self.spid = spid
        self.server_name = server_name
        self.nocount = False
        self.fmtonly = False
        self.transaction = 0
        self.schema_cache = {}

    def reset(self):
        if self.db.in_transaction():
            self.db.execute("ROLLBACK")
        self.transaction = 0
        self.nocount = False
        self.fmtonly = False

    def context(self):
        return Context(version=version_text(), server_name=self.server_name, spid=self.spid, database=self.database,
                       in_transaction=self.db.in_transaction(), properties=server_properties(self.server_name))

    def declared_type(self, table, column):
        """TdsType of table.column from the schema (IDENTITY columns from __standin_identity)."""
        key = (table or "").lower()
        if key not in self.schema_cache:
            columns = {}
            try:
                for row in self.db.execute("SELECT name, type FROM pragma_table_info(@t)", {"@t": table}):
                    columns[row[0].lower()] = row[1]
                for row in self.db.execute("SELECT col, type FROM %s WHERE tbl = @t" % IDENTITY_TABLE, {"@t": table}):
                    columns[row[0].lower()] = row[1]
            except SqliteError:
                pass
            if not columns:
                return None
            self.schema_cache[key] = columns
        return type_from_declaration(self.schema_cache[key].get((column or "").lower()))

    def run_batch(self, sql, params=None, out=None):
        """Runs a T-SQL batch; params maps lower-case '@name' to values and is updated by assignments."""
        out = out or Outcome()
        params = params if params is not None else {}
        try:
            plans = translate_batch(sql, self.context())
        except TranslateError as e:
            self.fail(out, e)
            return out
        for plan in plans:
            try:
                self.run_plan(plan, params, out)
            except (SqliteError, TranslateError) as e:
                self.fail(out, e, plan.sql)
                break
        return out

    def fail(self, out, exc, sql=""):
        number, klass, message = error_of(exc, self.database, sql)
        out.add(error_token(number, klass, message, self.server_name), DONE_ERROR, 0, 0)
        out.failed = True
        out.error = "%d: %s" % (number, message)

    def run_plan(self, plan, params, out):
        if plan.kind == "noop":
            return
        if plan.kind == "error":
            raise TranslateError(50000, plan.sql)
        if plan.kind == "option":
            name, on = plan.option
            if name == "NOCOUNT":
                self.nocount = on
            else:
                self.fmtonly = on
            return
        if plan.kind == "assign":
            rows = self.query(plan.sql, params)
            params[plan.variable.lower()] = rows[0][0] if rows else None
            return
        sql = plan.sql
        while sql.strip():
            stmt, sql = self.db.prepare(sql)
            if stmt is None:
                continue
            try:
                self.run_statement(stmt, plan, params, out)
            finally:
                stmt.finalize()
        if plan.ddl:
            self.after_ddl(plan)

    def query(self, sql, params):
        stmt, _ = self.db.prepare(sql)
        try:
            self.bind(stmt, params)
            rows = []
            while True:
                row = stmt.step()
                if row is None:
                    return rows
                rows.append(row)
        finally:
            stmt.finalize()

    def bind(self, stmt, params):
        for i, name in enumerate(stmt.parameter_names(), 1):
            key = name.lower()
            if key not in params:
                raise TranslateError(137, 'Must declare the scalar variable "%s".' % name)
            stmt.bind(i, params[key])

    def run_statement(self, stmt, plan, params, out):
        self.bind(stmt, params)
        columns = stmt.columns()
        count_flag = 0 if self.nocount else DONE_COUNT
        if not columns:
            while stmt.step() is not None:
                pass
            if plan.dml:
                out.add(b"", count_flag, plan.curcmd, self.db.changes())
            else:
                out.add(b"", 0, plan.curcmd, 0)
            return
        rows = []
        if not self.fmtonly:
            while True:
                row = stmt.step()
                if row is None:
                    break
                rows.append(row)
        types = []
        for i, (name, decl, table, origin) in enumerate(columns):
            t = None
            if decl and decl.strip().upper() == "INTEGER" and table and origin:
                t = self.declared_type(table, origin)
            if t is None:
                t = type_from_declaration(decl)
            hint = plan.hints[i] if plan.hints and i < len(plan.hints) else None
            if t is None and hint:
                if hint[0] == "type":
                    t = type_from_declaration(hint[1])
                else:
                    for tb in hint[2]:
                        t = t or self.declared_type(tb, hint[1])
            if t is None:
                t = type_from_values([r[i] for r in rows])
            types.append(t)
        converted = []
        for row in rows:
            values = []
            for i, v in enumerate(row):
                c = types[i].convert(v)
                if not types[i].fits(c):
                    types[i] = types[i].widened()
                values.append(c)
            converted.append(values)
        meta = bytearray(b"\x81" + struct.pack("<H", len(columns)))
        for n, ((name, decl, table, origin), t) in enumerate(zip(columns, types)):
            meta += struct.pack("<IH", 0, 0x0009) + t.type_info() + b_varchar("" if n in plan.unnamed else name[:128])
        data = bytearray(meta)
        for values in converted:
            data += b"\xD1"
            for t, v in zip(types, values):
                data += t.encode(v)
        rowcount = self.db.changes() if plan.dml else len(rows)
        out.add(bytes(data), count_flag, plan.curcmd or 0xC1, rowcount)

    def after_ddl(self, plan):
        self.schema_cache = {}
        if plan.created_table:
            self.db.execute("DELETE FROM %s WHERE tbl = @t" % IDENTITY_TABLE, {"@t": plan.created_table})
            for table, column, decl, seed in plan.identities:
                self.db.execute("INSERT INTO %s (tbl, col, type) VALUES (@t, @c, @d)" % IDENTITY_TABLE,
                                {"@t": table, "@c": column, "@d": decl})
                if seed != 1:
                    self.db.execute("INSERT INTO sqlite_sequence (name, seq) VALUES (@t, @s)",
                                    {"@t": table, "@s": seed - 1})
        if plan.dropped_table:
            self.db.execute("DELETE FROM %s WHERE tbl = @t" % IDENTITY_TABLE, {"@t": plan.dropped_table})

    def close(self):
        try:
            self.reset()
        except SqliteError:
            pass
        self.db.close()


def version_text():
    return ("SQL Server stand-in (TDS 7.4 over SQLite %s, Python %s) - a test stand-in for Microsoft SQL Server, "
            "not Microsoft SQL Server" % (SQLITE_VERSION, sys.version.split()[0]))


def server_properties(server_name):
    return {"productversion": "%d.%d.%d" % PRODUCT_VERSION, "productlevel": "stand-in",
            "edition": "Stand-in (SQLite %s)" % SQLITE_VERSION, "engineedition": "SQLite stand-in",
            "machinename": socket.gethostname(), "servername": server_name, "instancename": None,
            "collation": "SQL_Latin1_General_CP1_CI_AS", "productmajorversion": str(PRODUCT_VERSION[0])}


def serialize(outcome, token, final_status=0):
    """The DONE-terminated parts of an outcome; the last one without DONE_MORE unless more follows."""
    data = bytearray()
    parts = outcome.parts or [(b"", 0, 0, 0)]
    for n, (tokens, status, curcmd, rows) in enumerate(parts):
        more = DONE_MORE if (n < len(parts) - 1 or final_status & DONE_MORE) else 0
        data += tokens + struct.pack("<BHHQ", token, status | more, curcmd, rows)
    return bytes(data)


# ---------------------------------------------------------------------------------------------------------------
# The TDS connection.

class Handler(socketserver.BaseRequestHandler):
    def setup(self):
        self.packet_size = 4096
        self.session = None
        self.descriptor_counter = 0

    def recv_exact(self, n):
        data = bytearray()
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                raise ConnectionError("closed")
            data += chunk
        return bytes(data)

    def read_message(self):
        """(type, first packet's status, body) of the next client message."""
        body = bytearray()
        first_status = None
        while True:
            header = self.recv_exact(8)
            ptype, status, length = struct.unpack(">BBH", header[:4])
            if first_status is None:
                first_status = status
            body += self.recv_exact(length - 8)
            if status & 0x01:
                return ptype, first_status, bytes(body)

    def send(self, data, ptype=0x04):
        size = self.packet_size - 8
        chunks = [data[i:i + size] for i in range(0, len(data), size)] or [b""]
        out = bytearray()
        for n, chunk in enumerate(chunks):
            last = n == len(chunks) - 1
            out += struct.pack(">BBHHBB", ptype, 0x01 if last else 0x00, len(chunk) + 8, self.server.spid_of(self),
                               (n + 1) % 256, 0) + chunk
        self.request.sendall(bytes(out))

    def handle(self):
        try:
            while True:
                ptype, status, body = self.read_message()
                try:
                    if status & 0x08 and self.session:
                        self.session.reset()
                    if ptype == 0x12:
                        self.prelogin()
                    elif ptype == 0x10:
                        self.login(body)
                    elif ptype == 0x01:
                        self.sql_batch(body)
                    elif ptype == 0x03:
                        self.rpc(body)
                    elif ptype == 0x0E:
                        self.transaction_manager(body)
                    elif ptype == 0x06:
                        self.send(struct.pack("<BHHQ", TOKEN_DONE, DONE_ATTN, 0, 0))
                    else:
                        return
                except (ConnectionError, OSError):
                    raise
                except Exception as e:
                    traceback.print_exc()
                    if not self.session:
                        return
                    message = "SQL Server stand-in: %s: %s" % (type(e).__name__, e)
                    self.send(error_token(50000, 16, message, self.server.display_name) +
                              struct.pack("<BHHQ", TOKEN_DONE, DONE_ERROR, 0, 0))
        except (ConnectionError, OSError):
            pass
        finally:
            if self.session:
                self.session.close()
            self.server.forget(self)

    def prelogin(self):
        options = [(0x00, bytes(PRODUCT_VERSION[:2]) + struct.pack(">H", PRODUCT_VERSION[2]) + b"\x00\x00"),
                   (0x01, b"\x02"), (0x02, b"\x00"), (0x03, b""), (0x04, b"\x00")]
        offset = 5 * len(options) + 1
        head = bytearray()
        data = bytearray()
        for token, value in options:
            head += struct.pack(">BHH", token, offset + len(data), len(value))
            data += value
        self.send(bytes(head) + b"\xFF" + bytes(data))

    def login(self, body):
        requested = struct.unpack("<I", body[8:12])[0]
        ib_db, cch_db = struct.unpack("<HH", body[68:72])
        database = body[ib_db:ib_db + 2 * cch_db].decode("utf-16-le") or "master"
        self.session = Session(self.server.db_path, database, self.server.spid_of(self), self.server.display_name)
        out = bytearray()
        env = b"\x01" + b_varchar(database) + b_varchar("master")
        out += b"\xE3" + struct.pack("<H", len(env)) + env
        env = b"\x07" + bytes([len(COLLATION)]) + COLLATION + b"\x00"
        out += b"\xE3" + struct.pack("<H", len(env)) + env
        ack = b"\x01" + bytes([0x74, 0x00, 0x00, 0x04]) + b_varchar("SQL Server stand-in") + \
            bytes([PRODUCT_VERSION[0], PRODUCT_VERSION[1], PRODUCT_VERSION[2] >> 8, PRODUCT_VERSION[2] & 0xFF])
        out += b"\xAD" + struct.pack("<H", len(ack)) + ack
        if 512 <= requested <= 32767:
            env = b"\x04" + b_varchar(str(requested)) + b_varchar(str(self.packet_size))
            out += b"\xE3" + struct.pack("<H", len(env)) + env
        out += struct.pack("<BHHQ", TOKEN_DONE, 0, 0, 0)
        self.send(bytes(out))
        if 512 <= requested <= 32767:
            self.packet_size = requested

    @staticmethod
    def skip_all_headers(body):
        return struct.unpack("<I", body[:4])[0]

    def sql_batch(self, body):
        sql = body[self.skip_all_headers(body):].decode("utf-16-le", "replace")
        self.server.log(sql)
        outcome = self.session.run_batch(sql)
        self.send(serialize(outcome, TOKEN_DONE))

    def rpc(self, body):
        r = Reader(body, self.skip_all_headers(body))
        data = bytearray()
        while not r.done():
            name_len = r.u16()
            if name_len == 0xFFFF:
                proc_id = r.u16()
                proc = {10: "sp_executesql"}.get(proc_id, "procedure #%d" % proc_id)
            else:
                proc = r.take(name_len * 2).decode("utf-16-le")
            r.u16()
            params = []
            while not r.done() and r.data[r.pos] not in (0x80, 0xFF, 0xFE):
                name = r.b_varchar()
                status = r.u8()
                info = read_type_info(r)
                params.append((name, status, info, read_value(r, info)))
            if not r.done():
                r.u8()
            data += self.run_rpc(proc, params, more=not r.done())
        self.send(bytes(data))

    def run_rpc(self, proc, params, more):
        session = self.session
        if proc.lower().split(".")[-1] == "sp_reset_connection":
            session.reset()
            return b"\x79" + struct.pack("<i", 0) + struct.pack("<BHHQ", TOKEN_DONEPROC, DONE_MORE if more else 0,
                                                                  0xE0, 0)
        if proc.lower().split(".")[-1] != "sp_executesql":
            out = Outcome()
            session.fail(out, TranslateError(2812, "Could not find stored procedure '%s'." % proc))
            return serialize(out, TOKEN_DONEPROC, DONE_MORE if more else 0)
        sql = params[0][3] if params else ""
        values = {}
        named = params[2:] if len(params) > 1 else []
        for name, status, info, value in named:
            values[name.lower()] = value
        self.server.log(sql, values)
        outcome = session.run_batch(sql or "", values)
        data = bytearray()
        if outcome.failed:
            data += serialize(outcome, TOKEN_DONEINPROC, DONE_MORE)
            data += b"\x79" + struct.pack("<i", 0)
            data += struct.pack("<BHHQ", TOKEN_DONEPROC, DONE_ERROR | (DONE_MORE if more else 0), 0xE0, 0)
            return bytes(data)
        if outcome.parts:
            data += serialize(outcome, TOKEN_DONEINPROC, DONE_MORE)
        for ordinal, (name, status, info, value) in enumerate(named, 2):
            if status & 0x01:
                t = tds_type_of_parameter(info)
                v = t.convert(values.get(name.lower()))
                if not t.fits(v):
                    t = t.widened()
                data += b"\xAC" + struct.pack("<H", ordinal) + b_varchar(name) + b"\x01" + \
                    struct.pack("<IH", 0, 0x0009) + t.type_info() + t.encode(v)
        data += b"\x79" + struct.pack("<i", 0)
        data += struct.pack("<BHHQ", TOKEN_DONEPROC, DONE_MORE if more else 0, 0xE0, 0)
        return bytes(data)

    def transaction_manager(self, body):
        r = Reader(body, self.skip_all_headers(body))
        request = r.u16()
        session = self.session
        out = bytearray()
        try:
            if request == 5:
                session.db.execute("BEGIN IMMEDIATE")
                self.descriptor_counter += 1
                session.transaction = (self.server.spid_of(self) << 32) | self.descriptor_counter
                env = b"\x08\x08" + struct.pack("<Q", session.transaction) + b"\x00"
                out += b"\xE3" + struct.pack("<H", len(env)) + env
            elif request in (7, 8):
                if session.db.in_transaction():
                    session.db.execute("COMMIT" if request == 7 else "ROLLBACK")
                env = bytes([9 if request == 7 else 10]) + b"\x00\x08" + struct.pack("<Q", session.transaction)
                out += b"\xE3" + struct.pack("<H", len(env)) + env
                session.transaction = 0
            else:
                raise TranslateError(50000, "The SQL Server stand-in does not support transaction request %d."
                                     % request)
            out += struct.pack("<BHHQ", TOKEN_DONE, 0, 0, 0)
        except (SqliteError, TranslateError) as e:
            outcome = Outcome()
            session.fail(outcome, e)
            out = bytearray(serialize(outcome, TOKEN_DONE))
        self.send(bytes(out))


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True

    def __init__(self, port, db_path, verbose):
        socketserver.ThreadingTCPServer.__init__(self, ("127.0.0.1", port), Handler)
        self.db_path = db_path
        self.verbose = verbose
        self.spids = {}
        self.spid_lock = threading.Lock()
        self.next_spid = 51
        self.display_name = "127.0.0.1,%d" % self.server_address[1]

    def spid_of(self, handler):
        with self.spid_lock:
            if handler not in self.spids:
                self.spids[handler] = self.next_spid
                self.next_spid += 1
            return self.spids[handler]

    def forget(self, handler):
        with self.spid_lock:
            self.spids.pop(handler, None)

    def log(self, sql, params=None):
        if self.verbose:
            sys.stderr.write("sql: %s %s\n" % (sql.strip(), params or ""))
            sys.stderr.flush()


def prepare_database(db_path, schema):
    """Makes the database file from the T-SQL schema script when it does not exist yet; sets it up for the server."""
    if schema and not os.path.exists(db_path):
        scripts = [schema]
        if os.path.isdir(schema):
            scripts = [os.path.join(schema, n) for n in sorted(os.listdir(schema)) if n.lower().endswith(".sql")]
        text = ""
        for script in scripts:
            with open(script, "rb") as f:
                raw = f.read()
            text += (raw.decode("utf-16") if raw[:2] in (b"\xff\xfe", b"\xfe\xff") else raw.decode("utf-8-sig"))
            text += "\nGO\n"
        creating = db_path + ".creating"
        for suffix in ("", "-wal", "-shm", "-journal"):
            if os.path.exists(creating + suffix):
                os.remove(creating + suffix)
        setup(creating)
        session = Session(creating, "master")
        batches = []
        current = []
        for line in text.splitlines():
            if line.strip().upper() == "GO":
                batches.append("\n".join(current))
                current = []
            else:
                current.append(line)
        batches.append("\n".join(current))
        for batch in batches:
            if not batch.strip():
                continue
            outcome = session.run_batch(batch)
            if outcome.failed:
                sys.stderr.write("schema script failed in batch:\n%s\nerror %s\n" % (batch.strip(), outcome.error))
                session.close()
                os.remove(creating)
                sys.exit(1)
        session.db.execute("PRAGMA wal_checkpoint(TRUNCATE)")
        session.close()
        os.replace(creating, db_path)
    setup(db_path)


def setup(db_path):
    db = Database(db_path)
    try:
        db.execute("PRAGMA journal_mode = WAL")
        db.execute("CREATE TABLE IF NOT EXISTS %s (tbl TEXT COLLATE NOCASE, col TEXT COLLATE NOCASE, type TEXT, "
                   "PRIMARY KEY (tbl, col))" % IDENTITY_TABLE)
        global SQLITE_VERSION
        SQLITE_VERSION = db.execute("SELECT sqlite_version()")[0][0]
    finally:
        db.close()


def main():
    parser = argparse.ArgumentParser(description="Stand-in for Microsoft SQL Server: TDS on 127.0.0.1 over SQLite.")
    parser.add_argument("--port", type=int, required=True, help="TCP port on 127.0.0.1 (0 = pick a free one)")
    parser.add_argument("--db", required=True, help="SQLite database file")
    parser.add_argument("--schema", help="T-SQL script (or folder of *.sql scripts, run in name order) that makes "
                                         "the database when the file does not exist")
    parser.add_argument("--verbose", action="store_true", help="log every statement to stderr")
    args = parser.parse_args()
    prepare_database(os.path.abspath(args.db), args.schema)
    server = Server(args.port, os.path.abspath(args.db), args.verbose)
    print("listening on 127.0.0.1:%d" % server.server_address[1], flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass
    finally:
        server.server_close()


if __name__ == "__main__":
    main()
