/*
 * Wraps one Oracle connection and at most one current data reader for the rest of the program: it
 * connects from a profile, runs statements, fills DataTables and DataSets, writes grid edits back,
 * and lets callers walk reader rows through forwarding getters. Execution methods catch
 * InvalidOperationException and OracleException, store a DBException and return false, so callers
 * test the result and then read ErrExc, which hands the error out once and clears it. ConnectDB
 * must succeed before any execution method, and the DtaRdr methods and getters need a reader from
 * ExecuteReader. GetQuery and ReservedWords are static and need no connection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Threading;
using Nyx.AppDialogs;
using Nyx.Classes;
using NyxSettings;
using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;

namespace Nyx.Classes
{
	/// <summary>
	/// klasa pro základní databázové operace - Oracle
	/// </summary>
	internal class DBHelperOrcl
	{
		/// <summary>
		/// These fields copy reader state when ExecuteReader runs and are not refreshed by later
		/// Read or NextResult calls; ExecuteNonQuery sets recordsAffected.
		/// </summary>
		private int depth;
		private int fieldCount;
		private Boolean hasRows;
		private int recordsAffected;
		/// <summary>
		/// Last captured error; each failing method overwrites it, and reading ErrExc resets it to
		/// null.
		/// </summary>
		private DBException errExc;
		/// <summary>
		/// Created anew by each ConnectDB and disposed and nulled by DisconnectDB; every command
		/// and adapter here runs on it.
		/// </summary>
		private OracleConnection dbCon;
		/// <summary>
		/// The single current reader; the row getters at the end of the class all read from it.
		/// </summary>
		private OracleDataReader dtaRdr;

		
		// serverVersion
		private String serverVersion = String.Empty;
		public String ServerVersion
		{
			// Empty until the first successful ConnectDB; DisconnectDB does not reset it.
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
		/// True at start and after DtaRdrClose; ExecuteReader copies the new reader's own value.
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
			get {
				// Read-and-clear: after a failed FillDT, the first read returns its DBException
				// and a second read returns null unless another call has failed in between.
				DBException tmpErr = errExc;
				errExc = null;
				return tmpErr;
			}
		}

		// =================================
		// vrací connection string pro Oracle
		// =================================
		private static String GetConStr(NyxSettings.ProfileSettings prf)
		{
			// The profile's target is the Data Source (a TNS name or host[:port][/service]);
			// ProfileAddString goes last so extra keywords can be appended.
			return String.Format(NyxMain.NyxCI,
			                     "Data Source={0};User Id={1};Password={2};Connection Timeout={3};{4}",
			                     prf.ProfileTarget, prf.ProfileUser, NyxCrypt.DecryptPasw(prf.ProfilePasw),
			                     NyxMain.UASett.ConnectionTimeout, prf.ProfileAddString);
		}
		
		// ==============================================
		// funkce pro připojení k databázovému serveru
		// ==============================================
		public Boolean ConnectDB(NyxSettings.ProfileSettings prf, Boolean eventStateChanged)
		{
			String connString = GetConStr(prf);
			
			// dbCon is replaced before Open, so if Open fails, IsConnected looks at this new,
			// unopened object rather than any earlier connection.
			dbCon = new OracleConnection(connString);
			
			try {
				dbCon.Open();
				// Read only after Open succeeds, so a failed connect keeps the previous value.
				this.serverVersion = dbCon.ServerVersion;
				if (eventStateChanged) {
					// The handler is attached only on request; without it, a dropped connection is
					// noticed only when the next command fails.
					dbCon.StateChange += new System.Data.StateChangeEventHandler(dbCon_StateChange);
				}
			} catch (OracleException e) {
				// Only OracleException is caught here; other exceptions from Open reach the caller
				// with errExc unchanged.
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
			try {
				// close connection
				if (dbCon != null) {
					// Detached before Close because closing raises StateChange, which would
					// otherwise show the closed-connection warning and abort a background thread
					// during a normal disconnect; removing a handler that was never attached does
					// nothing.
					dbCon.StateChange -= new System.Data.StateChangeEventHandler(dbCon_StateChange);
					if (dbCon.State == ConnectionState.Open) {
						dbCon.Close();
					}
				}
				
			} catch (OracleException e) {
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
					// Runs on both the success and failure paths, so after DisconnectDB returns,
					// IsConnected is false either way.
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
			// Any state other than Closed counts as connected.
			if ((dbCon != null) && (dbCon.State != ConnectionState.Closed)) {
				return true;
			}
			return false;
		}

		// ==============================================
		// funkce provedená při změně na aktuálním spojení
		// ==============================================
		private void dbCon_StateChange(object sender, System.Data.StateChangeEventArgs e)
		{
			OracleConnection o = (OracleConnection) sender;
			// Only a change to Closed reacts; the error is both stored for ErrExc and shown to the
			// user at once.
			if (o.State == ConnectionState.Closed) {
				errExc = new DBException(GuiHelper.GetResourceMsg("ErrConnectionClosed"));
				MessageHandler.ShowDialog(GuiHelper.GetResourceMsg("ErrConnectionClosed"), MessageHandler.EnumMsgType.Warning);
				// Only a background job's thread is aborted, as in DBHelperOdbc.
				if (Thread.CurrentThread.IsBackground) {
					// Aborting raises ThreadAbortException in the thread that was running the
					// command, ending that job; on a foreground thread only the warning is shown.
					Thread.CurrentThread.Abort();
				}
			}
			
		}

		// ==============================================
		// funkce pro provedení příkazů - nenesoucí dotaz na data
		// ==============================================
		// vraci TRUE / FALSE
		public Boolean ExecuteNonQuery(String qry)
		{
			// Runs on the current connection; the statement text is sent as given, with no
			// parameters.
			OracleCommand dbCmd = new OracleCommand(qry, dbCon);
			try {
				// The count is read by the caller right after this call (affected rows).
				recordsAffected = dbCmd.ExecuteNonQuery();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (OracleException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes the DataSet's pending changes back through commands derived from qry, for grids
		/// filled with key information.
		/// </summary>
		public Boolean Update(String qry, DataSet ds)
		{
			OracleDataAdapter dbDtaAdpt = new OracleDataAdapter();
			// The select text must return the key columns for OracleCommandBuilder to generate the
			// INSERT, UPDATE and DELETE commands.
			dbDtaAdpt.SelectCommand = new OracleCommand(qry, dbCon);
			// The builder needs no further reference: once constructed on the adapter it supplies
			// the INSERT, UPDATE and DELETE commands during Update.
			OracleCommandBuilder dbCmdBlr = new OracleCommandBuilder(dbDtaAdpt);
			
			try {
				// Update(DataSet) works on the table mapped under the default name "Table", the
				// name Fill gives a single result.
				dbDtaAdpt.Update(ds);
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (OracleException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			}
			return true;
		}
		
		// ==============================================
		// funkce pro zápis změněných řádků zpět do tabulky
		// ==============================================
		// vraci TRUE / FALSE
		public Boolean AlternateDGridUpdate(String table, DataSet ds)
		{
			// For grids filled without key information (the preview): each changed row of the
			// first table becomes its own INSERT, UPDATE or DELETE, a row being found by the
			// values it was read with. All values are bound as parameters :p0, :p1, ...
			try {
				foreach (DataRow dr in ds.Tables[0].Rows) {
					List<Object> vals = new List<Object>();
					// The arrays and the value list are rebuilt for every row, so parameter
					// numbering restarts at :p0 for each statement.
					String[] cols = new String[dr.Table.Columns.Count];
					String[] prms = new String[cols.Length];
					String qry;
					switch (dr.RowState) {
						case DataRowState.Added: {
							for (int i = 0; i < cols.Length; i++) {
								cols[i] = dr.Table.Columns[i].ColumnName;
								// The placeholder number is the list's current size, which keeps
								// names and list positions in step; GetWhere continues from the
								// same count.
								prms[i] = ":p" + vals.Count;
								vals.Add(dr[i]);
							}
							qry = String.Format(NyxMain.NyxCI, "INSERT INTO {0} ({1}) VALUES ({2})",
							                    table, String.Join(", ", cols), String.Join(", ", prms));
							break;
						}
						case DataRowState.Modified: {
							for (int i = 0; i < cols.Length; i++) {
								// Every column is set, not only the changed ones. Example: columns
								// A and B with B originally NULL gives "SET A = :p0, B = :p1 WHERE
								// A = :p2 AND B IS NULL" with three values bound.
								cols[i] = dr.Table.Columns[i].ColumnName + " = :p" + vals.Count;
								vals.Add(dr[i]);
							}
							qry = String.Format(NyxMain.NyxCI, "UPDATE {0} SET {1} WHERE {2}",
							                    table, String.Join(", ", cols), GetWhere(dr, vals));
							break;
						}
						case DataRowState.Deleted: {
							// A deleted row has no current values, so only the original ones are
							// read, through GetWhere.
							qry = String.Format(NyxMain.NyxCI, "DELETE FROM {0} WHERE {1}", table, GetWhere(dr, vals));
							break;
						}
						// Unchanged and detached rows are skipped; continue moves to the next row
						// of the foreach, not the next switch case.
						default: continue;
					}
					OracleCommand dbCmd = new OracleCommand(qry, dbCon);
					for (int i = 0; i < vals.Count; i++) {
						// Parameters are added in the same order as their placeholders appear in
						// the text, so position and name agree.
						dbCmd.Parameters.Add("p" + i, vals[i]);
					}
					// Each row runs as its own statement and the affected count is not checked; an
					// exception stops the loop with the earlier rows already sent.
					dbCmd.ExecuteNonQuery();
				}
				// Reached only when every row succeeded; it removes deleted rows and marks the
				// rest Unchanged, so a failure leaves all rows still marked for the next attempt.
				ds.AcceptChanges();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (OracleException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			}
			return true;
		}
		
		// podmínka WHERE podle původních hodnot řádku
		private static String GetWhere(DataRow dr, List<Object> vals)
		{
			String[] cond = new String[dr.Table.Columns.Count];
			for (int i = 0; i < cond.Length; i++) {
				// Uses the values the row was read with, so the WHERE finds the row as it was
				// before editing; only Modified and Deleted rows, which have an original version,
				// reach here.
				Object val = dr[i, DataRowVersion.Original];
				// NULL never matches "=", so a null original becomes IS NULL and uses no parameter
				// number.
				if (val == DBNull.Value) {
					cond[i] = dr.Table.Columns[i].ColumnName + " IS NULL";
				} else {
					cond[i] = dr.Table.Columns[i].ColumnName + " = :p" + vals.Count;
					vals.Add(val);
				}
			}
			// Every column takes part, so one row with identical values in all columns matches all
			// such rows.
			return String.Join(" AND ", cond);
		}
		
		// ==============================================
		// funkce pro naplnění DataTable daty
		// ==============================================
		// vraci TRUE / FALSE
		public Boolean FillDT(String qry, ref DataTable dt)
		{
			// The adapter runs the query on the current connection; the outcome is reported only
			// through the return value and ErrExc.
			OracleDataAdapter dbDtaAdpt = new OracleDataAdapter(qry, dbCon);
			try {
				// Rows are added to the passed table, so rows already in it stay, and rows with a
				// matching primary key are updated in place.
				dbDtaAdpt.Fill(dt);
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (OracleException e) {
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
			OracleDataAdapter dbDtaAdpt = new OracleDataAdapter(qry, dbCon);
			try {
				// Each result set of the query becomes a table of the DataSet.
				dbDtaAdpt.Fill(ds);
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (OracleException e) {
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
			// The command is built on the current connection, and the reader it returns replaces
			// the stored one.
			OracleCommand dbCmd = new OracleCommand(qry, dbCon);
			// LONG columns are fetched up to this size; GetViewDetails raises it for a view's text.
			dbCmd.InitialLONGFetchSize = DBHelper.OrclInitLongFetchSize;
			try {
				dtaRdr = dbCmd.ExecuteReader();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (OracleException e) {
				errExc = new DBException(e.Message.ToString(), e);
				// The new reader was never assigned, so any reader closed here is the earlier one
				// still held in dtaRdr.
				if (dtaRdr != null) {
					DtaRdrClose();
				}
				return false;
			} finally {
				if (dtaRdr != null) {
					// Runs even after a failure: when an earlier reader is still held, its state
					// is copied instead of the failed query's.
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
			try {
				// Needs a reader from ExecuteReader; false means either no more rows or an error,
				// told apart by ErrExc.
				return dtaRdr.Read();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (OracleException e) {
				errExc = new DBException(e.Message.ToString(), e);
				// An Oracle error closes the reader, so further reads need a new ExecuteReader; an
				// InvalidOperationException leaves it open.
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
			try {
				// Moves to the next result set; the Depth, FieldCount and HasRows snapshot is not
				// refreshed for it.
				return dtaRdr.NextResult();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (OracleException e) {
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
			// With no reader this does nothing, so it may be called more than once.
			if (dtaRdr != null) {
				if (!dtaRdr.IsClosed) {
					dtaRdr.Close();
				}
				dtaRdr = null;
				isClosed = true;
			}
		}
		
		// ==============================================
		// funkce pro čtení hodnot aktuální řádky
		// ==============================================
		public String GetName(int index) { return dtaRdr.GetName(index); }
		/// <summary>
		/// These getters forward to the current reader with no error capture, so their exceptions
		/// reach the caller, and ErrExc is not set.
		/// </summary>
		public Boolean IsDBNull(int index) { return dtaRdr.IsDBNull(index); }
		public Type GetFieldType(int index) { return dtaRdr.GetFieldType(index); }
		public String GetDataTypeName(int index) { return dtaRdr.GetDataTypeName(index); }
		public Object GetValue(int index) { return dtaRdr.GetValue(index); }
		public int GetInt32(int index) { return dtaRdr.GetInt32(index); }
		public String GetString(int index) { return dtaRdr.GetString(index); }
		public Boolean GetBoolean(int index) { return dtaRdr.GetBoolean(index); }
		public Byte GetByte(int index) { return dtaRdr.GetByte(index); }
		public long GetBytes(int index, long dataIndex, Byte[] buffer, int bufferIndex, int length) { return dtaRdr.GetBytes(index, dataIndex, buffer, bufferIndex, length); }
		public Char GetChar(int index) { return dtaRdr.GetChar(index); }
		public long GetChars(int index, long fieldOffset, Char[] buffer, int bufferoffset, int length) { return dtaRdr.GetChars(index, fieldOffset, buffer, bufferoffset, length); }
		public DateTime GetDateTime(int index) { return dtaRdr.GetDateTime(index); }
		public Double GetDouble(int index) { return dtaRdr.GetDouble(index); }
		public float GetFloat(int index) { return dtaRdr.GetFloat(index); }
		public TimeSpan GetTimeSpan(int index) { return dtaRdr.GetTimeSpan(index); }
		public int GetValues(Object[] values) { return dtaRdr.GetValues(values); }
		/// <summary>
		/// OracleDecimal keeps up to 38 digits of a NUMBER, more than System.Decimal can hold.
		/// </summary>
		public OracleDecimal GetOracleDecimal(int index) { return dtaRdr.GetOracleDecimal(index); }
		public OracleString GetOracleString(int index) { return dtaRdr.GetOracleString(index); }
		
		// ==============================================
		// dotazy do datového slovníku Oracle
		// ==============================================
		// {0} is the table, view, trigger or procedure name, {1} the index name (IndexDetails);
		// the columns come in the positions and under the names that DBManagement reads.
		public static String GetQuery(DBHelper.EnumGetQueryType queryType)
		{
			// The name is placed inside quotes as a literal, so it must match the dictionary's
			// spelling and case; the user_ views cover only the current user's schema.
			switch (queryType) {
				case DBHelper.EnumGetQueryType.Databases:
					return "SELECT name FROM v$database";
				case DBHelper.EnumGetQueryType.UserTables:
					return "SELECT table_name FROM user_tables ORDER BY table_name";
				case DBHelper.EnumGetQueryType.AllTables:
					return "SELECT table_name FROM all_tables ORDER BY table_name";
				case DBHelper.EnumGetQueryType.TableColumns:
					return "SELECT column_name, data_type, data_length, data_precision FROM user_tab_columns WHERE table_name = '{0}' ORDER BY column_id";
				case DBHelper.EnumGetQueryType.TableCreateStm:
					return "SELECT DBMS_METADATA.GET_DDL('TABLE', '{0}') FROM dual";
				case DBHelper.EnumGetQueryType.UserViews:
					return "SELECT view_name FROM user_views ORDER BY view_name";
				case DBHelper.EnumGetQueryType.AllViews:
					return "SELECT view_name FROM all_views ORDER BY view_name";
				case DBHelper.EnumGetQueryType.ViewDetails:
					return "SELECT owner, view_name, text_length, text FROM all_views WHERE view_name = '{0}'";
				case DBHelper.EnumGetQueryType.ViewDetailsStm:
					return "SELECT view_name, text FROM all_views WHERE view_name = '{0}'";
				case DBHelper.EnumGetQueryType.Indexes:
					return "SELECT i.index_name, i.uniqueness, i.status, i.last_analyzed, c.constraint_type FROM user_indexes i LEFT JOIN user_constraints c ON c.index_name = i.index_name WHERE i.table_name = '{0}' ORDER BY i.index_name";
				case DBHelper.EnumGetQueryType.IndexDetails:
					return "SELECT c.column_name, t.data_type, c.column_position, c.descend FROM user_ind_columns c JOIN user_tab_columns t ON t.table_name = c.table_name AND t.column_name = c.column_name WHERE c.table_name = '{0}' AND c.index_name = '{1}' ORDER BY c.column_position";
				case DBHelper.EnumGetQueryType.IndexedColumns:
					return "SELECT c.column_name, k.constraint_type, i.uniqueness FROM user_ind_columns c JOIN user_indexes i ON i.index_name = c.index_name LEFT JOIN user_constraints k ON k.index_name = c.index_name WHERE c.table_name = '{0}'";
				case DBHelper.EnumGetQueryType.UserTriggers:
					return "SELECT trigger_name FROM user_triggers ORDER BY trigger_name";
				case DBHelper.EnumGetQueryType.AllTriggers:
					return "SELECT trigger_name FROM all_triggers ORDER BY trigger_name";
				case DBHelper.EnumGetQueryType.TriggerDetails:
					return "SELECT trigger_name, trigger_type, triggering_event, table_name, status, description, trigger_body FROM all_triggers WHERE trigger_name = '{0}'";
				case DBHelper.EnumGetQueryType.UserProcedures:
					return "SELECT object_name FROM user_procedures ORDER BY object_name";
				case DBHelper.EnumGetQueryType.AllProcedures:
					return "SELECT object_name FROM all_procedures ORDER BY object_name";
				case DBHelper.EnumGetQueryType.ProcedureDetails:
					return "SELECT object_name, object_type, aggregate, deterministic, authid FROM all_procedures WHERE object_name = '{0}'";
				case DBHelper.EnumGetQueryType.ProcedureDetailsStm:
					// Returns one row per source line, in line order, for the caller to join into
					// the full text.
					return "SELECT name, type, text FROM user_source WHERE name = '{0}' ORDER BY line";
			}
			// Query types not listed here yield an empty string.
			return String.Empty;
		}
		
		// Oracle's reserved words (SQL Language Reference)
		private static readonly ReadOnlyCollection<String> reservedWords = new ReadOnlyCollection<String>(new String[] {
			"ACCESS", "ADD", "ALL", "ALTER", "AND", "ANY", "AS", "ASC", "AUDIT", "BETWEEN", "BY", "CHAR",
			"CHECK", "CLUSTER", "COLUMN", "COLUMN_VALUE", "COMMENT", "COMPRESS", "CONNECT", "CREATE",
			"CURRENT", "DATE", "DECIMAL", "DEFAULT", "DELETE", "DESC", "DISTINCT", "DROP", "ELSE",
			"EXCLUSIVE", "EXISTS", "FILE", "FLOAT", "FOR", "FROM", "GRANT", "GROUP", "HAVING", "IDENTIFIED",
			"IMMEDIATE", "IN", "INCREMENT", "INDEX", "INITIAL", "INSERT", "INTEGER", "INTERSECT", "INTO",
			"IS", "LEVEL", "LIKE", "LOCK", "LONG", "MAXEXTENTS", "MINUS", "MLSLABEL", "MODE", "MODIFY",
			"NESTED_TABLE_ID", "NOAUDIT", "NOCOMPRESS", "NOT", "NOWAIT", "NULL", "NUMBER", "OF", "OFFLINE",
			"ON", "ONLINE", "OPTION", "OR", "ORDER", "PCTFREE", "PRIOR", "PRIVILEGES", "PUBLIC", "RAW",
			"RENAME", "RESOURCE", "REVOKE", "ROW", "ROWID", "ROWNUM", "ROWS", "SELECT", "SESSION", "SET",
			"SHARE", "SIZE", "SMALLINT", "START", "SUCCESSFUL", "SYNONYM", "SYSDATE", "TABLE", "THEN", "TO",
			"TRIGGER", "UID", "UNION", "UNIQUE", "UPDATE", "USER", "VALIDATE", "VALUES", "VARCHAR",
			"VARCHAR2", "VIEW", "WHENEVER", "WHERE", "WITH" });
		/// <summary>
		/// Shared by every caller as a read-only list; its entries are upper case, so a Contains
		/// check is case-sensitive.
		/// </summary>
		public static ReadOnlyCollection<String> ReservedWords
		{
			get {return reservedWords;}
		}
		
		/* ############################ */
		
	}
}
