/*
 * Wraps one PostgreSQL connection made with Npgsql. ConnectDB builds a connection string from a
 * profile and opens dbCon, the query and fill methods run SQL text on that connection, and
 * DisconnectDB closes, disposes and clears it. Each failing operation returns false and stores the
 * driver's exception in errExc, which ErrExc hands out once. ExecuteReader keeps one reader in
 * dtaRdr and copies some of its properties into fields; DtaRdrRead, DtaRdrNextResult and the Get
 * accessors then use that reader until DtaRdrClose drops it. GetQuery and ReservedWords are static
 * and need no connection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using Npgsql;
using Nyx.Classes;
using NyxSettings;

namespace Nyx.Classes
{
	/// <summary>
	/// klasa pro základní databázové operace - PostgreSQL
	/// </summary>
	internal class DBHelperPgSql
	{
		/// <summary>
		/// Copies of the reader's Depth, FieldCount, HasRows and RecordsAffected, taken when
		/// ExecuteReader opens it; ExecuteNonQuery also writes recordsAffected.
		/// </summary>
		private int depth;
		private int fieldCount;
		private Boolean hasRows;
		private int recordsAffected;
		/// <summary>
		/// Set by every failing operation, so each failure replaces the previous one; read through
		/// ErrExc.
		/// </summary>
		private DBException errExc;
		/// <summary>
		/// Null before ConnectDB and after DisconnectDB; the query methods pass it to Npgsql
		/// without checking it.
		/// </summary>
		private NpgsqlConnection dbCon;
		/// <summary>
		/// The single reader shared by ExecuteReader, the Dta methods and the accessors; null when
		/// none is open.
		/// </summary>
		private NpgsqlDataReader dtaRdr;

		
		// serverVersion
		private String serverVersion = String.Empty;
		/// <summary>
		/// Empty until a ConnectDB succeeds; DisconnectDB leaves it unchanged, so it keeps the last
		/// server's version.
		/// </summary>
		public String ServerVersion
		{
			get {return serverVersion;}
		}
		
		// DataReader  Depth
		public int Depth 
		{ 
			get {return depth;} 
		} 
		
		// DataReader  FieldCount
		public int FieldCount 
		{ 
			get {return fieldCount;} 
		} 
		
		// DataReader  HasRows
		public Boolean HasRows 
		{ 
			get {return hasRows;} 
		} 
		
		// DataReader  IsClosed
		private Boolean isClosed = true;
		/// <summary>
		/// Starts true; ExecuteReader copies the reader's state when it opens, and DtaRdrClose sets
		/// it true again.
		/// </summary>
		public Boolean IsClosed 
		{ 
			get {return isClosed;} 
		} 
		 
		// DataReader  RecordsAffected
		public int RecordsAffected 
		{ 
			get {return recordsAffected;} 
		} 
		 
		// errExc
		public DBException ErrExc
		{
			// Reading hands back the stored error and clears it, so a second read returns null; a
			// caller that needs it twice must keep the first result.
			get {
				DBException tmpErr = errExc;
				errExc = null;
				return tmpErr;
			}
		}

		// reserved words, from the server's pg_get_keywords() with category R
		private static ReadOnlyCollection<String> reservedWords = new ReadOnlyCollection<String>(new String[] {
			"ALL", "ANALYSE", "ANALYZE", "AND", "ANY", "ARRAY", "AS", "ASC", "ASYMMETRIC", "BOTH", "CASE",
			"CAST", "CHECK", "COLLATE", "COLUMN", "CONSTRAINT", "CREATE", "CURRENT_CATALOG", "CURRENT_DATE",
			"CURRENT_ROLE", "CURRENT_TIME", "CURRENT_TIMESTAMP", "CURRENT_USER", "DEFAULT", "DEFERRABLE",
			"DESC", "DISTINCT", "DO", "ELSE", "END", "EXCEPT", "FALSE", "FETCH", "FOR", "FOREIGN", "FROM",
			"GRANT", "GROUP", "HAVING", "IN", "INITIALLY", "INTERSECT", "INTO", "LATERAL", "LEADING", "LIMIT",
			"LOCALTIME", "LOCALTIMESTAMP", "NOT", "NULL", "OFFSET", "ON", "ONLY", "OR", "ORDER", "PLACING",
			"PRIMARY", "REFERENCES", "RETURNING", "SELECT", "SESSION_USER", "SOME", "SYMMETRIC", "TABLE",
			"THEN", "TO", "TRAILING", "TRUE", "UNION", "UNIQUE", "USER", "USING", "VARIADIC", "WHEN", "WHERE",
			"WINDOW", "WITH" });
		/// <summary>
		/// A static, read-only list, so all instances share it and callers cannot change it.
		/// </summary>
		public static ReadOnlyCollection<String> ReservedWords
		{
			get {return reservedWords;}
		}

		// =================================
		// vrací connection string pro PostgreSQL
		// =================================
		private static String GetConStr(NyxSettings.ProfileSettings prf)
		{
			// The password is decrypted here and placed as plain text in the connection string;
			// ProfileAddString goes last so extra keywords (Port, SSL Mode, ...) can be appended.
			return String.Format(NyxMain.NyxCI,
			                     "Host={0};Database={1};Username={2};Password={3};Timeout={4};{5}",
			                     prf.ProfileTarget, prf.ProfileDB, prf.ProfileUser, NyxCrypt.DecryptPasw(prf.ProfilePasw),
			                     NyxMain.UASett.ConnectionTimeout, prf.ProfileAddString);
		}
		
		// ==============================================
		// funkce pro připojení k databázovému serveru
		// ==============================================
		public Boolean ConnectDB(NyxSettings.ProfileSettings prf)
		{
			// The string carries the decrypted password, so it stays a local and is not stored on
			// the instance.
			String connString = GetConStr(prf);
			
			// Each call builds a new connection object and assigns it to dbCon.
			dbCon = new NpgsqlConnection(connString);
			
			// No StateChange handler is hooked: this ConnectDB takes no eventStateChanged flag.
			try {
				dbCon.Open();
				// Read only after Open succeeds, so a failed connect leaves the earlier value.
				this.serverVersion = dbCon.ServerVersion;
			} catch (NpgsqlException e) {
				// dbCon stays assigned after a failure; its state is not Open, so IsConnected
				// returns false.
				if (dbCon != null) {
					if (dbCon.State == ConnectionState.Open) {
						dbCon.Close();
					}
				}
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			}
			return true;
		}
		
		// ==============================================
		// funkce pro odpojení od databázového serveru
		// ==============================================
		public Boolean DisconnectDB()
		{
			// The finally block disposes dbCon and sets it to null on every path, so a new
			// ConnectDB is needed even when Close threw.
			try {
				// close connection
				if (dbCon != null) {
					if (dbCon.State == ConnectionState.Open) {
						dbCon.Close();
					}
				}
				
			} catch (NpgsqlException e) {
				// A second Close attempt after a failed one, before the error is stored.
				if (dbCon != null) {
					if (dbCon.State == ConnectionState.Open) {
						dbCon.Close();
					}
				}
				
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} finally {
				// dispose connection
				if (dbCon != null) {
					dbCon.Dispose();
				}
				
				dbCon = null;
			}
			return true;
		}
		
		// ==============================================
		// informativní funkce pro zjištění stavu připojení
		// ==============================================
		public Boolean IsConnected()
		{
			// Any state other than Closed counts as connected, including Connecting, Executing,
			// Fetching and Broken.
			if ((dbCon != null) && (dbCon.State != ConnectionState.Closed)) {
				return true;
			}
			return false;
		}

		// ==============================================
		// funkce pro provedení příkazů - nenesoucí dotaz na data
		// ==============================================
		// vraci TRUE / FALSE
		public Boolean ExecuteNonQuery(String qry)
		{
			// qry runs as given, with no parameters and no open-connection check.
			NpgsqlCommand dbCmd = new NpgsqlCommand(qry, dbCon);
			try {
				// ThreadHelper.ExecNonQuery reads RecordsAffected right after this call.
				recordsAffected = dbCmd.ExecuteNonQuery();
			} catch (InvalidOperationException e) {
				// A null or closed connection surfaces here as InvalidOperationException;
				// exceptions of other types reach the caller.
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (NpgsqlException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			}
			return true;
		}

		/// <summary>
		/// The adapter's select text is qry, and the command builder supplies its insert, update
		/// and delete commands when Update runs.
		/// </summary>
		public Boolean Update(String qry, DataSet ds)
		{
			NpgsqlDataAdapter dbDtaAdpt = new NpgsqlDataAdapter();
			// The select text must return the key columns for NpgsqlCommandBuilder to generate the
			// INSERT, UPDATE and DELETE commands.
			dbDtaAdpt.SelectCommand = new NpgsqlCommand(qry, dbCon);
			// Constructing the builder with the adapter links the two.
			NpgsqlCommandBuilder dbCmdBlr = new NpgsqlCommandBuilder(dbDtaAdpt);
			
			try {
				// DbDataAdapter.Update(DataSet) writes the table named "Table", which is the name
				// a default Fill gives the first result, and accepts each row's changes once it is
				// written.
				dbDtaAdpt.Update(ds);
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (NpgsqlException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			}
			return true;
		}
		
		// ==============================================
		// funkce pro zápis změněných řádků DataSetu do tabulky
		// ==============================================
		// vraci TRUE / FALSE
		public Boolean AlternateDGridUpdate(String table, DataSet ds)
		{
			// Each changed row becomes its own command, run at once with no transaction. A failure
			// part way leaves earlier rows written in the database while the DataSet still marks
			// them as changed.
			try {
				// Every DataTable in the set is written to the same table argument.
				foreach (DataTable dt in ds.Tables) {
					foreach (DataRow dr in dt.Rows) {
						// Detached rows are not in Rows, so only Added, Modified and Deleted rows
						// reach the switch.
						if (dr.RowState == DataRowState.Unchanged) {
							continue;
						}
						// Needs no key: a row is found by all its original values, and the values
						// go as parameters @o0.. (original) and @n0.. (new).
						NpgsqlCommand dbCmd = new NpgsqlCommand(String.Empty, dbCon);
						// The three lists are filled in column order, so entry k of cols matches
						// entry k of vals.
						List<String> cols = new List<String>(), vals = new List<String>(), where = new List<String>();
						for (int i = 0; i < dt.Columns.Count; i++) {
							// Doubling embedded quotes keeps any column name one identifier. For
							// example, my"col becomes "my""col".
							String col = "\"" + dt.Columns[i].ColumnName.Replace("\"", "\"\"") + "\"";
							if (dr.RowState != DataRowState.Added) {
								where.Add(col + " IS NOT DISTINCT FROM @o" + i);
								// Skipped for Added rows, which have no Original version.
								dbCmd.Parameters.AddWithValue("o" + i, dr[i, DataRowVersion.Original]);
							}
							// Skipped for Deleted rows, because reading a deleted row's current
							// values throws.
							if (dr.RowState != DataRowState.Deleted) {
								cols.Add(col);
								vals.Add("@n" + i);
								dbCmd.Parameters.AddWithValue("n" + i, dr[i]);
							}
						}
						switch (dr.RowState) {
							case DataRowState.Added:
								// table goes in unquoted, so it must already be a valid SQL name.
								dbCmd.CommandText = String.Format(NyxMain.NyxCI, "INSERT INTO {0} ({1}) VALUES ({2})",
								                                  table, String.Join(", ", cols), String.Join(", ", vals));
								break;
							case DataRowState.Deleted:
								dbCmd.CommandText = String.Format(NyxMain.NyxCI, "DELETE FROM {0} WHERE {1}",
								                                  table, String.Join(" AND ", where));
								break;
							default:
								// For a modified row with columns a and b this gives UPDATE t SET
								// ("a", "b") = ROW(@n0, @n1) WHERE "a" IS NOT DISTINCT FROM @o0
								// AND "b" IS NOT DISTINCT FROM @o1. ROW keeps the list form valid
								// when there is only one column.
								dbCmd.CommandText = String.Format(NyxMain.NyxCI, "UPDATE {0} SET ({1}) = ROW({2}) WHERE {3}",
								                                  table, String.Join(", ", cols), String.Join(", ", vals), String.Join(" AND ", where));
								break;
						}
						// The affected count is not checked. A WHERE that matches no row writes
						// nothing without an error, and one that matches several identical rows
						// changes or deletes all of them.
						dbCmd.ExecuteNonQuery();
					}
				}
				// The rows written are unchanged from here on, as after a DataAdapter update.
				ds.AcceptChanges();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (NpgsqlException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			}
			return true;
		}
		
		// ==============================================
		// funkce pro naplnění DataTable daty
		// ==============================================
		// vraci TRUE / FALSE
		public Boolean FillDT(String qry, ref DataTable dt)
		{
			// Fill adds rows to whatever dt already holds. It opens dbCon if it is closed and
			// closes it again afterwards.
			NpgsqlDataAdapter dbDtaAdpt = new NpgsqlDataAdapter(qry, dbCon);
			try {
				dbDtaAdpt.Fill(dt);
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (NpgsqlException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			}
			return true;
		}

		// ==============================================
		// funkce pro naplnění DataSet daty
		// ==============================================
		// vraci TRUE / FALSE
		public Boolean FillDS(String qry, ref DataSet ds)
		{
			// The first result set fills a table named "Table", and further results fill "Table1",
			// "Table2" and so on.
			NpgsqlDataAdapter dbDtaAdpt = new NpgsqlDataAdapter(qry, dbCon);
			try {
				dbDtaAdpt.Fill(ds);
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (NpgsqlException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			}
			return true;
		}
		
		// ==============================================
		// funkce pro provedení query s plným data readerem
		// ==============================================
		// vraci TRUE / FALSE
		public Boolean ExecuteReader(String qry)
		{
			NpgsqlCommand dbCmd = new NpgsqlCommand(qry, dbCon);
			try {
				// The reader replaces dtaRdr without closing any earlier one.
				dtaRdr = dbCmd.ExecuteReader();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (NpgsqlException e) {
				errExc = new DBException(e.Message.ToString(), e);
				// The assignment did not happen, so dtaRdr still holds any earlier reader, and
				// that earlier reader is the one closed here.
				if (dtaRdr != null) {
					DtaRdrClose();
				}
				return false;
			} finally {
				// finally runs on every path, so the copied fields come from whatever dtaRdr holds
				// at that point: the new reader on success, or an older one still set after an
				// InvalidOperationException. They stay unchanged when dtaRdr is null.
				if (dtaRdr != null) {
					depth = dtaRdr.Depth; 
					fieldCount = dtaRdr.FieldCount; 
					hasRows = dtaRdr.HasRows; 
					recordsAffected = dtaRdr.RecordsAffected; 
					isClosed = dtaRdr.IsClosed; 
				}
			}

			return true;
		}
		
		// ==============================================
		// funkce pro přeskoki na další řádku s daty
		// ==============================================
		// vraci TRUE / FALSE
		public Boolean DtaRdrRead()
		{
			// Returns false both at the end of the rows and on error, so callers tell these apart
			// through ErrExc. With no reader, the NullReferenceException is not caught.
			try {
				return dtaRdr.Read();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (NpgsqlException e) {
				errExc = new DBException(e.Message.ToString(), e);
				DtaRdrClose();
				return false;
			}
		}
		
		// ==============================================
		// funkce pro přesun na další výsledný query
		// ==============================================
		// vraci TRUE / FALSE
		public Boolean DtaRdrNextResult()
		{
			// Moves to the next statement's result when qry held several statements; failures are
			// handled the same way as in DtaRdrRead.
			try {
				return dtaRdr.NextResult();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (NpgsqlException e) {
				errExc = new DBException(e.Message.ToString(), e);
				DtaRdrClose();
				return false;
			}
		}
		
		// ==============================================
		// funkce pro zrušení daného query objektu
		// ==============================================
		public void DtaRdrClose()
		{
			// Does nothing when no reader is set, so it can be called repeatedly. The connection
			// stays open.
			if (dtaRdr != null) {
				if (!dtaRdr.IsClosed) {
					dtaRdr.Close();
				}
				dtaRdr = null;
				isClosed = true;
			}
		}
		
		// ==============================================
		// funkce pro čtení hodnot aktuální řádky data readeru
		// ==============================================
		public String GetName(int index) { return dtaRdr.GetName(index); }
		/// <summary>
		/// Pass-throughs to the current row of dtaRdr, where index is the zero-based column
		/// position. Each one throws whatever the reader throws for a null reader, a DBNull value
		/// or a wrong type.
		/// </summary>
		public Boolean IsDBNull(int index) { return dtaRdr.IsDBNull(index); }
		public Type GetFieldType(int index) { return dtaRdr.GetFieldType(index); }
		public String GetDataTypeName(int index) { return dtaRdr.GetDataTypeName(index); }
		public Object GetValue(int index) { return dtaRdr.GetValue(index); }
		public int GetInt32(int index) { return dtaRdr.GetInt32(index); }
		public String GetString(int index) { return dtaRdr.GetString(index); }
		public Boolean GetBoolean(int index) { return dtaRdr.GetBoolean(index); }
		public Byte GetByte(int index) { return dtaRdr.GetByte(index); }
		/// <summary>
		/// With a null buffer, ADO.NET's GetBytes returns the field's total length instead of
		/// copying.
		/// </summary>
		public long GetBytes(int index, long dataIndex, byte[] buffer, int bufferIndex, int length) { return dtaRdr.GetBytes(index, dataIndex, buffer, bufferIndex, length); }
		public Char GetChar(int index) { return dtaRdr.GetChar(index); }
		public long GetChars(int index, long fieldOffset, char[] buffer, int bufferoffset, int length) { return dtaRdr.GetChars(index, fieldOffset, buffer, bufferoffset, length); }
		public DateTime GetDateTime(int index) { return dtaRdr.GetDateTime(index); }
		public Double GetDouble(int index) { return dtaRdr.GetDouble(index); }
		public float GetFloat(int index) { return dtaRdr.GetFloat(index); }
		/// <summary>
		/// Fills at most values.Length entries and returns how many it copied.
		/// </summary>
		public int GetValues(object[] values) { return dtaRdr.GetValues(values); }
		
		// ==============================================
		// vrací SQL dotaz daného typu
		// ==============================================
		// {0} is the table, view, index, trigger or function name that DBManagement formats in
		// ({1} the index name); a table may come as "schema.table", which ::regclass resolves.
		// "User" scope is the schemas of the search path, "all" every schema.
		public static String GetQuery(DBHelper.EnumGetQueryType queryType)
		{
			// An unhandled type falls through to String.Empty.
			switch (queryType) {
				case DBHelper.EnumGetQueryType.Databases:
					// Skips template databases such as template0 and template1.
					return "SELECT datname FROM pg_database WHERE NOT datistemplate ORDER BY datname";
				case DBHelper.EnumGetQueryType.UserTables:
					// current_schemas(false) lists the search-path schemas without implicit ones
					// such as pg_catalog.
					return "SELECT tablename FROM pg_tables WHERE schemaname = ANY (current_schemas(false)) ORDER BY tablename";
				// name, schema
				case DBHelper.EnumGetQueryType.AllTables:
					return "SELECT tablename, schemaname FROM pg_tables ORDER BY schemaname, tablename";
				// position, name, type, length, var. length, not null, default
				case DBHelper.EnumGetQueryType.TableColumns:
					// attnum > 0 leaves out system columns, which have negative numbers. atttypmod
					// is -1 when a type has no modifier and n + 4 for varchar(n), so varchar(20)
					// gives 24; attlen is -1 for variable-length types.
					return "SELECT a.attnum, a.attname, t.typname, a.attlen, a.atttypmod, a.attnotnull, pg_get_expr(d.adbin, d.adrelid) AS \"default\" "
						+ "FROM pg_attribute a JOIN pg_type t ON t.oid = a.atttypid LEFT JOIN pg_attrdef d ON d.adrelid = a.attrelid AND d.adnum = a.attnum "
						+ "WHERE a.attrelid = '{0}'::regclass AND a.attnum > 0 AND NOT a.attisdropped ORDER BY a.attnum";
				case DBHelper.EnumGetQueryType.TableCreateStm:
					// For columns id integer NOT NULL and name varchar(20), this yields CREATE
					// TABLE t (id integer NOT NULL, name character varying(20)), with no defaults
					// or constraints.
					return "SELECT '{0}' AS \"Table\", 'CREATE TABLE {0} (' || string_agg(quote_ident(a.attname) || ' ' || format_type(a.atttypid, a.atttypmod) "
						+ "|| CASE WHEN a.attnotnull THEN ' NOT NULL' ELSE '' END, ', ' ORDER BY a.attnum) || ')' AS \"Create Table\" "
						+ "FROM pg_attribute a WHERE a.attrelid = '{0}'::regclass AND a.attnum > 0 AND NOT a.attisdropped";
				case DBHelper.EnumGetQueryType.UserViews:
					return "SELECT viewname FROM pg_views WHERE schemaname = ANY (current_schemas(false)) ORDER BY viewname";
				// name, schema
				case DBHelper.EnumGetQueryType.AllViews:
					return "SELECT viewname, schemaname FROM pg_views ORDER BY schemaname, viewname";
				// "definition" is the create statement
				case DBHelper.EnumGetQueryType.ViewDetails:
					// Matches by name alone, so views with the same name in several schemas return
					// several rows.
					return "SELECT schemaname, viewname, viewowner, definition FROM pg_views WHERE viewname = '{0}'";
				case DBHelper.EnumGetQueryType.ViewDetailsStm:
					// chr(10) puts the definition on a new line after AS.
					return "SELECT viewname, 'CREATE VIEW ' || quote_ident(viewname) || ' AS' || chr(10) || definition FROM pg_views WHERE viewname = '{0}'";
				// unique, primary, clustered, name
				case DBHelper.EnumGetQueryType.Indexes:
					return "SELECT i.indisunique, i.indisprimary, i.indisclustered, c.relname FROM pg_index i JOIN pg_class c ON c.oid = i.indexrelid "
						+ "WHERE i.indrelid = '{0}'::regclass ORDER BY c.relname";
				case DBHelper.EnumGetQueryType.IndexDetails:
					// indkey is an int2vector; casting it to int2[] lets array_position order the
					// columns by their place in the index, so indkey 3 1 lists column 3 before
					// column 1.
					return "SELECT a.attname FROM pg_index i JOIN pg_class c ON c.oid = i.indexrelid JOIN pg_attribute a ON a.attrelid = i.indrelid AND a.attnum = ANY (i.indkey) "
						+ "WHERE i.indrelid = '{0}'::regclass AND c.relname = '{1}' ORDER BY array_position(i.indkey::int2[], a.attnum)";
				// column, primary, unique
				case DBHelper.EnumGetQueryType.IndexedColumns:
					// Gives one row per index and column pair, so a column that is in two indexes
					// appears twice.
					return "SELECT a.attname, i.indisprimary, i.indisunique FROM pg_index i JOIN pg_attribute a ON a.attrelid = i.indrelid AND a.attnum = ANY (i.indkey) "
						+ "WHERE i.indrelid = '{0}'::regclass";
				case DBHelper.EnumGetQueryType.UserTriggers:
					// tgisinternal leaves out triggers the system creates itself, such as those
					// behind foreign keys.
					return "SELECT t.tgname FROM pg_trigger t JOIN pg_class c ON c.oid = t.tgrelid JOIN pg_namespace n ON n.oid = c.relnamespace "
						+ "WHERE NOT t.tgisinternal AND n.nspname = ANY (current_schemas(false)) ORDER BY t.tgname";
				case DBHelper.EnumGetQueryType.AllTriggers:
					return "SELECT tgname FROM pg_trigger WHERE NOT tgisinternal ORDER BY tgname";
				// "ACTION_STATEMENT" is the create statement
				case DBHelper.EnumGetQueryType.TriggerDetails:
					// The ::regproc cast turns the trigger's function oid into its name.
					return "SELECT t.tgname AS \"TRIGGER_NAME\", c.relname AS \"EVENT_OBJECT_TABLE\", t.tgfoid::regproc::text AS \"ACTION_FUNCTION\", "
						+ "pg_get_triggerdef(t.oid) AS \"ACTION_STATEMENT\" FROM pg_trigger t JOIN pg_class c ON c.oid = t.tgrelid WHERE t.tgname = '{0}'";
				case DBHelper.EnumGetQueryType.UserProcedures:
					return "SELECT p.proname FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace WHERE n.nspname = ANY (current_schemas(false)) ORDER BY p.proname";
				case DBHelper.EnumGetQueryType.AllProcedures:
					// Lists every row of pg_proc, including the system catalog's functions.
					return "SELECT proname FROM pg_proc ORDER BY proname";
				// "Source" is the function's body
				case DBHelper.EnumGetQueryType.ProcedureDetails:
					return "SELECT p.proname AS \"Name\", n.nspname AS \"Schema\", pg_get_function_result(p.oid) AS \"Result data type\", "
						+ "pg_get_function_arguments(p.oid) AS \"Argument data types\", l.lanname AS \"Language\", p.prosrc AS \"Source\" "
						+ "FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace JOIN pg_language l ON l.oid = p.prolang WHERE p.proname = '{0}'";
				// name, arguments, create statement
				case DBHelper.EnumGetQueryType.ProcedureDetailsStm:
					// Overloaded functions with the same name return one row each.
					return "SELECT proname, pg_get_function_arguments(oid), pg_get_functiondef(oid) FROM pg_proc WHERE proname = '{0}'";
			}
			return String.Empty;
		}
		
		/* ############################ */
		
	}
}
