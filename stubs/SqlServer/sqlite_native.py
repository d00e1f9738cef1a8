"""Part of the SQL Server stand-in (see sqlserver_standin.py): a thin ctypes binding to the system libsqlite3.

Python's sqlite3 module does not expose sqlite3_column_decltype, and the stand-in must answer with column types
taken from the declared column types (BIT -> bool, DATETIME -> DateTime, ...). So the stand-in talks to the same
libsqlite3 that Python's sqlite3 module uses, through ctypes (standard library), with only the calls it needs.
"""

import ctypes
import ctypes.util

SQLITE_OK = 0
SQLITE_ROW = 100
SQLITE_DONE = 101
SQLITE_INTEGER, SQLITE_FLOAT, SQLITE_TEXT, SQLITE_BLOB, SQLITE_NULL = 1, 2, 3, 4, 5
SQLITE_TRANSIENT = ctypes.c_void_p(-1)


def _load():
    for name in ("libsqlite3.so.0", ctypes.util.find_library("sqlite3")):
        if name:
            try:
                return ctypes.CDLL(name)
            except OSError:
                pass
    raise OSError("libsqlite3 not found")


_lib = _load()
_db_p = ctypes.c_void_p
_st_p = ctypes.c_void_p


def _fn(name, restype, *argtypes):
    f = getattr(_lib, name)
    f.restype = restype
    f.argtypes = list(argtypes)
    return f


_open = _fn("sqlite3_open_v2", ctypes.c_int, ctypes.c_char_p, ctypes.POINTER(_db_p), ctypes.c_int, ctypes.c_char_p)
_close = _fn("sqlite3_close_v2", ctypes.c_int, _db_p)
_errmsg = _fn("sqlite3_errmsg", ctypes.c_char_p, _db_p)
_ext_errcode = _fn("sqlite3_extended_errcode", ctypes.c_int, _db_p)
_busy_timeout = _fn("sqlite3_busy_timeout", ctypes.c_int, _db_p, ctypes.c_int)
_prepare = _fn("sqlite3_prepare_v2", ctypes.c_int, _db_p, ctypes.c_char_p, ctypes.c_int,
               ctypes.POINTER(_st_p), ctypes.POINTER(ctypes.c_char_p))
_step = _fn("sqlite3_step", ctypes.c_int, _st_p)
_finalize = _fn("sqlite3_finalize", ctypes.c_int, _st_p)
_changes = _fn("sqlite3_changes", ctypes.c_int, _db_p)
_autocommit = _fn("sqlite3_get_autocommit", ctypes.c_int, _db_p)
_col_count = _fn("sqlite3_column_count", ctypes.c_int, _st_p)
_col_name = _fn("sqlite3_column_name", ctypes.c_char_p, _st_p, ctypes.c_int)
_col_decltype = _fn("sqlite3_column_decltype", ctypes.c_char_p, _st_p, ctypes.c_int)
_col_table = _fn("sqlite3_column_table_name", ctypes.c_char_p, _st_p, ctypes.c_int)
_col_origin = _fn("sqlite3_column_origin_name", ctypes.c_char_p, _st_p, ctypes.c_int)
_col_type = _fn("sqlite3_column_type", ctypes.c_int, _st_p, ctypes.c_int)
_col_int64 = _fn("sqlite3_column_int64", ctypes.c_int64, _st_p, ctypes.c_int)
_col_double = _fn("sqlite3_column_double", ctypes.c_double, _st_p, ctypes.c_int)
_col_text = _fn("sqlite3_column_text", ctypes.c_void_p, _st_p, ctypes.c_int)
_col_blob = _fn("sqlite3_column_blob", ctypes.c_void_p, _st_p, ctypes.c_int)
_col_bytes = _fn("sqlite3_column_bytes", ctypes.c_int, _st_p, ctypes.c_int)
_bind_count = _fn("sqlite3_bind_parameter_count", ctypes.c_int, _st_p)
_bind_name = _fn("sqlite3_bind_parameter_name", ctypes.c_char_p, _st_p, ctypes.c_int)
_bind_null = _fn("sqlite3_bind_null", ctypes.c_int, _st_p, ctypes.c_int)
_bind_int64 = _fn("sqlite3_bind_int64", ctypes.c_int, _st_p, ctypes.c_int, ctypes.c_int64)
_bind_double = _fn("sqlite3_bind_double", ctypes.c_int, _st_p, ctypes.c_int, ctypes.c_double)
_bind_text = _fn("sqlite3_bind_text", ctypes.c_int, _st_p, ctypes.c_int, ctypes.c_char_p, ctypes.c_int, ctypes.c_void_p)
_bind_blob = _fn("sqlite3_bind_blob", ctypes.c_int, _st_p, ctypes.c_int, ctypes.c_char_p, ctypes.c_int, ctypes.c_void_p)


class SqliteError(Exception):
    """An error reported by SQLite: extended result code and message."""

    def __init__(self, code, message):
        Exception.__init__(self, message)
        self.code = code
        self.message = message


class Statement:
    """One prepared statement; the caller reads columns, binds, steps and finalizes."""

    def __init__(self, db, handle):
        self.db = db
        self.handle = handle

    def parameter_names(self):
        return [(_bind_name(self.handle, i) or b"").decode("utf-8") for i in range(1, _bind_count(self.handle) + 1)]

    def bind(self, index, value):
        h = self.handle
        if value is None:
            rc = _bind_null(h, index)
        elif isinstance(value, bool):
            rc = _bind_int64(h, index, int(value))
        elif isinstance(value, int):
            rc = _bind_int64(h, index, value)
        elif isinstance(value, float):
            rc = _bind_double(h, index, value)
        elif isinstance(value, (bytes, bytearray)):
            data = bytes(value)
            rc = _bind_blob(h, index, data, len(data), SQLITE_TRANSIENT)
        else:
            data = str(value).encode("utf-8")
            rc = _bind_text(h, index, data, len(data), SQLITE_TRANSIENT)
        if rc != SQLITE_OK:
            self.db.raise_error()

    def columns(self):
        """(name, declared type or None, table name or None, origin column name or None) per result column."""
        h = self.handle
        result = []
        for i in range(_col_count(h)):
            result.append(tuple(None if v is None else v.decode("utf-8")
                                for v in (_col_name(h, i), _col_decltype(h, i), _col_table(h, i), _col_origin(h, i))))
        return result

    def step(self):
        """Next row as a list of Python values, or None when done."""
        rc = _step(self.handle)
        if rc == SQLITE_DONE:
            return None
        if rc != SQLITE_ROW:
            self.db.raise_error()
        h = self.handle
        row = []
        for i in range(_col_count(h)):
            t = _col_type(h, i)
            if t == SQLITE_INTEGER:
                row.append(_col_int64(h, i))
            elif t == SQLITE_FLOAT:
                row.append(_col_double(h, i))
            elif t == SQLITE_TEXT:
                p = _col_text(h, i)
                row.append(ctypes.string_at(p, _col_bytes(h, i)).decode("utf-8", "replace"))
            elif t == SQLITE_BLOB:
                p = _col_blob(h, i)
                n = _col_bytes(h, i)
                row.append(ctypes.string_at(p, n) if n else b"")
            else:
                row.append(None)
        return row

    def finalize(self):
        if self.handle:
            _finalize(self.handle)
            self.handle = None


class Database:
    """One SQLite connection (used by one thread at a time)."""

    def __init__(self, path, busy_timeout_ms=20000):
        handle = _db_p()
        rc = _open(path.encode("utf-8"), ctypes.byref(handle), 0x00000002 | 0x00000004 | 0x00010000, None)
        self.handle = handle
        if rc != SQLITE_OK:
            message = _errmsg(handle).decode("utf-8") if handle else "cannot open"
            raise SqliteError(rc, message)
        _busy_timeout(handle, busy_timeout_ms)

    def raise_error(self):
        raise SqliteError(_ext_errcode(self.handle), (_errmsg(self.handle) or b"").decode("utf-8", "replace"))

    def prepare(self, sql):
        """Prepare the first statement of sql; returns (Statement or None for an empty text, rest of the text)."""
        data = sql.encode("utf-8")
        buf = ctypes.create_string_buffer(data)
        stmt = _st_p()
        tail = ctypes.c_char_p()
        rc = _prepare(self.handle, buf, len(data) + 1, ctypes.byref(stmt), ctypes.byref(tail))
        if rc != SQLITE_OK:
            if stmt:
                _finalize(stmt)
            self.raise_error()
        consumed = (ctypes.cast(tail, ctypes.c_void_p).value or ctypes.addressof(buf)) - ctypes.addressof(buf)
        rest = data[consumed:].decode("utf-8") if tail.value is not None else ""
        return (Statement(self, stmt) if stmt.value else None), rest

    def execute(self, sql, params=None):
        """Run every statement of sql; returns the rows of the last one."""
        rows = []
        while sql.strip():
            stmt, sql = self.prepare(sql)
            if stmt is None:
                continue
            try:
                if params:
                    for i, name in enumerate(stmt.parameter_names(), 1):
                        stmt.bind(i, params.get(name))
                rows = []
                while True:
                    row = stmt.step()
                    if row is None:
                        break
                    rows.append(row)
            finally:
                stmt.finalize()
        return rows

    def changes(self):
        return _changes(self.handle)

    def in_transaction(self):
        return _autocommit(self.handle) == 0

    def close(self):
        if self.handle:
            _close(self.handle)
            self.handle = None
