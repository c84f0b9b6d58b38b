// Stand-in for the Unity SQLite plug-in (SQLiteKit): SQLiteDB and SQLiteQuery as GameManager uses
// them, handing on to SQLitePCLRaw. Global namespace, as the scripts use it without a using.
using System;
using System.IO;
using System.Runtime.InteropServices;
using SQLitePCL;

public class SQLiteDB {
	static bool inited;
	internal sqlite3 handle;

	public SQLiteDB () {
		if (!inited) {
			Batteries_V2.Init ();
			inited = true;
		}
	}

	// Opens the file, creating it if missing.
	public void Open (string path) {
		Check (raw.sqlite3_open (path, out handle));
	}

	// Opens a copy of the stream's bytes (a whole database file) in memory.
	public void OpenStream (string name, Stream stream) {
		MemoryStream ms = new MemoryStream ();
		stream.Position = 0;
		stream.CopyTo (ms);
		byte[] bytes = ms.ToArray ();
		Check (raw.sqlite3_open (":memory:", out handle));
		IntPtr buf = raw.sqlite3_malloc64 (bytes.Length);
		Marshal.Copy (bytes, 0, buf, bytes.Length);
		Check (raw.sqlite3_deserialize (handle, "main", buf, bytes.Length, bytes.Length,
			raw.SQLITE_DESERIALIZE_FREEONCLOSE | raw.SQLITE_DESERIALIZE_RESIZEABLE));
	}

	public void Close () {
		if (handle != null) {
			raw.sqlite3_close_v2 (handle);
			handle = null;
		}
	}

	internal void Check (int rc) {
		if (rc != raw.SQLITE_OK && rc != raw.SQLITE_ROW && rc != raw.SQLITE_DONE) {
			throw new Exception ("SQLite error " + rc + ": " + (handle != null ? raw.sqlite3_errmsg (handle).utf8_to_string () : string.Empty));
		}
	}
}

public class SQLiteQuery {
	SQLiteDB db;
	sqlite3_stmt stmt;
	int bindIndex;

	public SQLiteQuery (SQLiteDB db, string sql) {
		this.db = db;
		if (db.handle == null) {
			throw new Exception ("SQLite database not open");
		}
		db.Check (raw.sqlite3_prepare_v2 (db.handle, sql, out stmt));
	}

	// Binds the next ? parameter.
	public void Bind (object value) {
		bindIndex++;
		int rc;
		if (value == null) {
			rc = raw.sqlite3_bind_null (stmt, bindIndex);
		} else if (value is int || value is long) {
			rc = raw.sqlite3_bind_int64 (stmt, bindIndex, Convert.ToInt64 (value));
		} else if (value is float || value is double) {
			rc = raw.sqlite3_bind_double (stmt, bindIndex, Convert.ToDouble (value));
		} else {
			rc = raw.sqlite3_bind_text (stmt, bindIndex, value.ToString ());
		}
		db.Check (rc);
	}

	// Runs the statement, or moves to the next row; true while a row is there.
	public bool Step () {
		int rc = raw.sqlite3_step (stmt);
		db.Check (rc);
		return rc == raw.SQLITE_ROW;
	}

	public void Release () {
		stmt?.Dispose ();
		stmt = null;
	}

	public int GetInteger (string column) {
		return raw.sqlite3_column_int (stmt, Column (column));
	}

	public double GetDouble (string column) {
		return raw.sqlite3_column_double (stmt, Column (column));
	}

	// null for a NULL value
	public string GetString (string column) {
		return raw.sqlite3_column_text (stmt, Column (column)).utf8_to_string ();
	}

	int Column (string name) {
		int n = raw.sqlite3_column_count (stmt);
		for (int i = 0; i < n; i++) {
			if (string.Equals (raw.sqlite3_column_name (stmt, i).utf8_to_string (), name, StringComparison.OrdinalIgnoreCase)) {
				return i;
			}
		}
		throw new Exception ("SQLite column not found: " + name);
	}
}
