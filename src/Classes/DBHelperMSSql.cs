using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using Nyx.AppDialogs;
using Nyx.Classes;
using NyxSettings;

namespace Nyx.Classes
{
	/// <summary>
	/// klasa pro základní databázové operace nad MS SQL Server
	/// </summary>
	internal class DBHelperMSSql
	{
		/// <summary>
		/// These fields copy reader state when ExecuteReader runs and are not refreshed by later
		/// Read or NextResult calls.
		/// </summary>
		private int depth;
		private int fieldCount;
		private Boolean hasRows;
		private int recordsAffected;
		private DBException errExc;
		private SqlConnection dbCon;
		private SqlDataReader dtaRdr;

		
		// serverVersion
		private String serverVersion = String.Empty;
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
			// Reading the error clears it, so a second read returns null and each error is
			// reported only once.
			get {
				DBException tmpErr = errExc;
				errExc = null;
				return tmpErr;
			}
		}

		// =================================
		// vrací connection string pro MS SQL Server
		// =================================
		private static String GetConStr(NyxSettings.ProfileSettings prf)
		{
			// The password is decrypted here and placed as plain text in the connection string;
			// ProfileAddString goes last so extra keywords can be appended; a port is given in
			// ProfileTarget as server,port.
			return String.Format(NyxMain.NyxCI,
			                     "Data Source={0};Initial Catalog={1};User Id={2};Password={3};Connect Timeout={4};{5}",
			                     prf.ProfileTarget, prf.ProfileDB, prf.ProfileUser, NyxCrypt.DecryptPasw(prf.ProfilePasw),
			                     NyxMain.UASett.ConnectionTimeout, prf.ProfileAddString);
		}
		
		// ==============================================
		// funkce pro připojení k databázovému serveru
		// ==============================================
		public Boolean ConnectDB(NyxSettings.ProfileSettings prf, Boolean eventStateChanged)
		{
			String connString = GetConStr(prf);
			
			// A new connection replaces any earlier one without closing it, so DisconnectDB should
			// run before reconnecting.
			dbCon = new SqlConnection(connString);
			
			try {
				dbCon.Open();
				this.serverVersion = dbCon.ServerVersion;
				if (eventStateChanged) {
					// Hooked only when requested; the handler aborts the current thread whenever
					// the connection closes.
					dbCon.StateChange += new System.Data.StateChangeEventHandler(dbCon_StateChange);
				}
			} catch (SqlException e) {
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
					// Removing a delegate that was never added has no effect, so this is harmless
					// when ConnectDB ran without the event.
					dbCon.StateChange -= new System.Data.StateChangeEventHandler(dbCon_StateChange);
					if (dbCon.State == ConnectionState.Open) {
						dbCon.Close();
					}
				}
				
			} catch (SqlException e) {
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
			SqlConnection o = (SqlConnection) sender;
			if (o.State == ConnectionState.Closed) {
				errExc = new DBException(GuiHelper.GetResourceMsg("ErrConnectionClosed"));
				MessageHandler.ShowDialog(GuiHelper.GetResourceMsg("ErrConnectionClosed"), MessageHandler.EnumMsgType.Warning);
				// Only a background job's thread is aborted, as in DBHelperOdbc.
				if (Thread.CurrentThread.IsBackground) {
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
			SqlCommand dbCmd = new SqlCommand(qry, dbCon);
			try {
				// The affected row count is kept for RecordsAffected, as a reader would report it.
				recordsAffected = dbCmd.ExecuteNonQuery();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (SqlException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			}
			return true;
		}

		public Boolean Update(String qry, DataSet ds)
		{
			SqlDataAdapter dbDtaAdpt = new SqlDataAdapter();
			// The select text must return the key columns for SqlCommandBuilder to generate the
			// INSERT, UPDATE and DELETE commands.
			dbDtaAdpt.SelectCommand = new SqlCommand(qry, dbCon);
			SqlCommandBuilder dbCmdBlr = new SqlCommandBuilder(dbDtaAdpt);
			
			try {
				dbDtaAdpt.Update(ds);
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (SqlException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			}
			return true;
		}
		
		// ==============================================
		// funkce pro zápis změněných řádek DataSetu bez klíče
		// ==============================================
		// vraci TRUE / FALSE
		public Boolean AlternateDGridUpdate(String table, DataSet ds)
		{
			// Every changed row of the first DataTable becomes one INSERT, UPDATE or DELETE; the
			// row is found by all its original values (IS NULL where the value was NULL) and TOP (1)
			// keeps duplicates from being touched together. Values go in as parameters.
			DataTable dt = ds.Tables[0];
			try {
				foreach (DataRow dr in dt.Rows) {
					if (dr.RowState == DataRowState.Unchanged) {
						continue;
					}
					SqlCommand dbCmd = new SqlCommand(String.Empty, dbCon);
					String cols = String.Empty;
					String vals = String.Empty;
					String set = String.Empty;
					String where = String.Empty;
					for (int i = 0; i < dt.Columns.Count; i++) {
						String col = String.Format(NyxMain.NyxCI, "[{0}]", dt.Columns[i].ColumnName.Replace("]", "]]"));
						String sep = (i > 0) ? ", " : String.Empty;
						if (dr.RowState != DataRowState.Deleted) {
							cols += sep + col;
							vals += String.Format(NyxMain.NyxCI, "{0}@p{1}", sep, i);
							set += String.Format(NyxMain.NyxCI, "{0}{1} = @p{2}", sep, col, i);
							dbCmd.Parameters.AddWithValue("@p" + i, dr[i, DataRowVersion.Current]);
						}
						if (dr.RowState != DataRowState.Added) {
							where += String.Format(NyxMain.NyxCI, "{0}{1} ", (i > 0) ? " AND " : String.Empty, col);
							if (dr.IsNull(dt.Columns[i], DataRowVersion.Original)) {
								where += "IS NULL";
							} else {
								where += "= @o" + i;
								dbCmd.Parameters.AddWithValue("@o" + i, dr[i, DataRowVersion.Original]);
							}
						}
					}
					switch (dr.RowState) {
						case DataRowState.Added:
							dbCmd.CommandText = String.Format(NyxMain.NyxCI, "INSERT INTO {0} ({1}) VALUES ({2})", table, cols, vals);
							break;
						case DataRowState.Modified:
							dbCmd.CommandText = String.Format(NyxMain.NyxCI, "UPDATE TOP (1) {0} SET {1} WHERE {2}", table, set, where);
							break;
						default:
							dbCmd.CommandText = String.Format(NyxMain.NyxCI, "DELETE TOP (1) FROM {0} WHERE {1}", table, where);
							break;
					}
					dbCmd.ExecuteNonQuery();
				}
				// Rows written so far stay written when a later one fails; only full success
				// marks the DataSet as saved.
				ds.AcceptChanges();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (SqlException e) {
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
			SqlDataAdapter dbDtaAdpt = new SqlDataAdapter(qry, dbCon);
			try {
				dbDtaAdpt.Fill(dt);
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (SqlException e) {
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
			SqlDataAdapter dbDtaAdpt = new SqlDataAdapter(qry, dbCon);
			try {
				dbDtaAdpt.Fill(ds);
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (SqlException e) {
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
			SqlCommand dbCmd = new SqlCommand(qry, dbCon);
			try {
				// A connection allows only one open reader; DtaRdrClose must run before the next
				// reader query or command.
				dtaRdr = dbCmd.ExecuteReader();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (SqlException e) {
				errExc = new DBException(e.Message.ToString(), e);
				if (dtaRdr != null) {
					DtaRdrClose();
				}
				return false;
			} finally {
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
			try {
				return dtaRdr.Read();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (SqlException e) {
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
			try {
				return dtaRdr.NextResult();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (SqlException e) {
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
			if (dtaRdr != null) {
				if (!dtaRdr.IsClosed) {
					dtaRdr.Close();
				}
				dtaRdr = null;
				isClosed = true;
			}
		}
		
		// ==============================================
		// funkce pro čtení hodnot aktuální řádky readeru
		// ==============================================
		// These pass straight to the open reader; an IndexOutOfRangeException or a cast error
		// reaches the caller, which catches it (DBManagement).
		public String GetName(int index) { return dtaRdr.GetName(index); }
		public Boolean IsDBNull(int index) { return dtaRdr.IsDBNull(index); }
		public Type GetFieldType(int index) { return dtaRdr.GetFieldType(index); }
		public String GetDataTypeName(int index) { return dtaRdr.GetDataTypeName(index); }
		public Object GetValue(int index) { return dtaRdr.GetValue(index); }
		public int GetInt32(int index) { return dtaRdr.GetInt32(index); }
		public String GetString(int index) { return dtaRdr.GetString(index); }
		public Boolean GetBoolean(int index) { return dtaRdr.GetBoolean(index); }
		public Byte GetByte(int index) { return dtaRdr.GetByte(index); }
		public long GetBytes(int index, long dataIndex, byte[] buffer, int bufferIndex, int length) { return dtaRdr.GetBytes(index, dataIndex, buffer, bufferIndex, length); }
		public Char GetChar(int index) { return dtaRdr.GetChar(index); }
		public long GetChars(int index, long fieldOffset, char[] buffer, int bufferoffset, int length) { return dtaRdr.GetChars(index, fieldOffset, buffer, bufferoffset, length); }
		public DateTime GetDateTime(int index) { return dtaRdr.GetDateTime(index); }
		public Double GetDouble(int index) { return dtaRdr.GetDouble(index); }
		public float GetFloat(int index) { return dtaRdr.GetFloat(index); }
		public int GetValues(object[] values) { return dtaRdr.GetValues(values); }
		
		// ==============================================
		// SQL dotazy pro správu databáze
		// ==============================================
		// {0} is the name that DBManagement formats in. The column positions are those
		// DBManagement reads: sp_columns gives COLUMN_NAME 3, TYPE_NAME 5, PRECISION 6, LENGTH 7,
		// IS_NULLABLE 17; the index query gives name 0, status 1, the key columns 4 to 19,
		// PRIMARY 20, the fulltext key flag 21 and the descending flag 22.
		private const String IndexQuery = "SELECT i.name, CASE i.is_disabled WHEN 1 THEN 'DISABLED' ELSE 'ENABLED' END AS status, i.type_desc, i.is_unique, " +
			"INDEX_COL('{0}', i.index_id, 1), INDEX_COL('{0}', i.index_id, 2), INDEX_COL('{0}', i.index_id, 3), INDEX_COL('{0}', i.index_id, 4), " +
			"INDEX_COL('{0}', i.index_id, 5), INDEX_COL('{0}', i.index_id, 6), INDEX_COL('{0}', i.index_id, 7), INDEX_COL('{0}', i.index_id, 8), " +
			"INDEX_COL('{0}', i.index_id, 9), INDEX_COL('{0}', i.index_id, 10), INDEX_COL('{0}', i.index_id, 11), INDEX_COL('{0}', i.index_id, 12), " +
			"INDEX_COL('{0}', i.index_id, 13), INDEX_COL('{0}', i.index_id, 14), INDEX_COL('{0}', i.index_id, 15), INDEX_COL('{0}', i.index_id, 16), " +
			"CASE i.is_primary_key WHEN 1 THEN 'PRIMARY' ELSE '' END AS keytype, INDEXPROPERTY(i.object_id, i.name, 'IsFulltextKey') AS isfulltext, " +
			"INDEXKEY_PROPERTY(i.object_id, i.index_id, 1, 'IsDescending') AS isdescending " +
			"FROM sys.indexes i WHERE i.object_id = OBJECT_ID('{0}') AND i.index_id > 0";
		
		public static String GetQuery(DBHelper.EnumGetQueryType queryType)
		{
			switch (queryType) {
				case DBHelper.EnumGetQueryType.Databases: return "SELECT name FROM sys.databases";
				case DBHelper.EnumGetQueryType.UserTables: return "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE'";
				case DBHelper.EnumGetQueryType.AllTables: return "SELECT name FROM sys.objects WHERE type IN ('U', 'S')";
				case DBHelper.EnumGetQueryType.TableColumns: return "EXEC sp_columns {0}";
				case DBHelper.EnumGetQueryType.TableCreateStm: return "EXEC sp_help {0}";
				case DBHelper.EnumGetQueryType.UserViews: return "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.VIEWS";
				case DBHelper.EnumGetQueryType.AllViews: return "SELECT name FROM sys.all_views";
				case DBHelper.EnumGetQueryType.ViewDetails: return "SELECT * FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_NAME = '{0}'";
				case DBHelper.EnumGetQueryType.ViewDetailsStm: return "EXEC sp_helptext {0}";
				case DBHelper.EnumGetQueryType.Indexes:
				case DBHelper.EnumGetQueryType.IndexDetails:
				case DBHelper.EnumGetQueryType.IndexedColumns: return IndexQuery;
				case DBHelper.EnumGetQueryType.UserTriggers: return "SELECT name FROM sys.triggers WHERE parent_class = 1";
				case DBHelper.EnumGetQueryType.AllTriggers: return "SELECT name FROM sys.triggers";
				case DBHelper.EnumGetQueryType.TriggerDetails: return "SELECT name, OBJECT_NAME(parent_id) AS table_name, create_date, modify_date, is_disabled, is_instead_of_trigger, OBJECT_DEFINITION(object_id) AS definition FROM sys.triggers WHERE name = '{0}'";
				case DBHelper.EnumGetQueryType.UserProcedures: return "SELECT ROUTINE_NAME FROM INFORMATION_SCHEMA.ROUTINES WHERE ROUTINE_TYPE = 'PROCEDURE'";
				case DBHelper.EnumGetQueryType.AllProcedures: return "SELECT name FROM sys.all_objects WHERE type = 'P'";
				case DBHelper.EnumGetQueryType.ProcedureDetails: return "SELECT * FROM INFORMATION_SCHEMA.ROUTINES WHERE ROUTINE_NAME = '{0}'";
				case DBHelper.EnumGetQueryType.ProcedureDetailsStm: return "EXEC sp_helptext {0}";
			}
			return String.Empty;
		}
		
		// reserved words of Transact-SQL
		public static readonly ReadOnlyCollection<String> ReservedWords = new ReadOnlyCollection<String>((
			"ADD ALL ALTER AND ANY AS ASC AUTHORIZATION BACKUP BEGIN BETWEEN BREAK BROWSE BULK BY CASCADE CASE CHECK " +
			"CHECKPOINT CLOSE CLUSTERED COALESCE COLLATE COLUMN COMMIT COMPUTE CONSTRAINT CONTAINS CONTAINSTABLE " +
			"CONTINUE CONVERT CREATE CROSS CURRENT CURRENT_DATE CURRENT_TIME CURRENT_TIMESTAMP CURRENT_USER CURSOR " +
			"DATABASE DBCC DEALLOCATE DECLARE DEFAULT DELETE DENY DESC DISK DISTINCT DISTRIBUTED DOUBLE DROP DUMP " +
			"ELSE END ERRLVL ESCAPE EXCEPT EXEC EXECUTE EXISTS EXIT EXTERNAL FETCH FILE FILLFACTOR FOR FOREIGN " +
			"FREETEXT FREETEXTTABLE FROM FULL FUNCTION GOTO GRANT GROUP HAVING HOLDLOCK IDENTITY IDENTITY_INSERT " +
			"IDENTITYCOL IF IN INDEX INNER INSERT INTERSECT INTO IS JOIN KEY KILL LEFT LIKE LINENO LOAD MERGE " +
			"NATIONAL NOCHECK NONCLUSTERED NOT NULL NULLIF OF OFF OFFSETS ON OPEN OPENDATASOURCE OPENQUERY " +
			"OPENROWSET OPENXML OPTION OR ORDER OUTER OVER PERCENT PIVOT PLAN PRECISION PRIMARY PRINT PROC " +
			"PROCEDURE PUBLIC RAISERROR READ READTEXT RECONFIGURE REFERENCES REPLICATION RESTORE RESTRICT RETURN " +
			"REVERT REVOKE RIGHT ROLLBACK ROWCOUNT ROWGUIDCOL RULE SAVE SCHEMA SECURITYAUDIT SELECT SESSION_USER " +
			"SET SETUSER SHUTDOWN SOME STATISTICS SYSTEM_USER TABLE TABLESAMPLE TEXTSIZE THEN TO TOP TRAN " +
			"TRANSACTION TRIGGER TRUNCATE TSEQUAL UNION UNIQUE UNPIVOT UPDATE UPDATETEXT USE USER VALUES VARYING " +
			"VIEW WAITFOR WHEN WHERE WHILE WITH WRITETEXT").Split(' '));
		
		/* ############################ */
		
	}
}
