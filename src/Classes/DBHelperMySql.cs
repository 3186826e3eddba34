using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Threading;
using MySql.Data.MySqlClient;
using Nyx.AppDialogs;
using Nyx.Classes;
using NyxSettings;

namespace Nyx.Classes
{
	/// <summary>
	/// klasa pro základní databázové operace nad MySQL
	/// </summary>
	internal class DBHelperMySql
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
		private MySqlConnection dbCon;
		private MySqlDataReader dtaRdr;

		
		// serverVersion
		private String serverVersion = String.Empty;
		public String ServerVersion
		{
			// MariaDB answers with the version prefixed by 5.5.5-, e.g. 5.5.5-10.11.6-MariaDB.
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
		// vrací connection string pro MySQL
		// =================================
		private static String GetConStr(NyxSettings.ProfileSettings prf)
		{
			// The password is decrypted here and placed as plain text in the connection string;
			// ProfileAddString goes last so extra keywords (e.g. Port) can be appended.
			return String.Format(NyxMain.NyxCI,
			                     "Server={0};Database={1};User Id={2};Password={3};Connection Timeout={4};{5}",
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
			dbCon = new MySqlConnection(connString);
			
			try {
				dbCon.Open();
				this.serverVersion = dbCon.ServerVersion;
				if (eventStateChanged) {
					// Hooked only when requested; the handler aborts the current thread whenever
					// the connection closes.
					dbCon.StateChange += new System.Data.StateChangeEventHandler(dbCon_StateChange);
				}
			} catch (MySqlException e) {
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
				
			} catch (MySqlException e) {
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
			MySqlConnection o = (MySqlConnection) sender;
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
			MySqlCommand dbCmd = new MySqlCommand(qry, dbCon);
			try {
				// The affected row count is kept for RecordsAffected, as a reader would report it.
				recordsAffected = dbCmd.ExecuteNonQuery();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (MySqlException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			}
			return true;
		}

		public Boolean Update(String qry, DataSet ds)
		{
			MySqlDataAdapter dbDtaAdpt = new MySqlDataAdapter();
			// The select text must return the key columns for MySqlCommandBuilder to generate the
			// INSERT, UPDATE and DELETE commands.
			dbDtaAdpt.SelectCommand = new MySqlCommand(qry, dbCon);
			MySqlCommandBuilder dbCmdBlr = new MySqlCommandBuilder(dbDtaAdpt);
			
			try {
				dbDtaAdpt.Update(ds);
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (MySqlException e) {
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
			// row is found by all its original values (<=> also matches NULL) and LIMIT 1 keeps
			// duplicates from being touched together. Values go in as parameters.
			DataTable dt = ds.Tables[0];
			try {
				foreach (DataRow dr in dt.Rows) {
					if (dr.RowState == DataRowState.Unchanged) {
						continue;
					}
					MySqlCommand dbCmd = new MySqlCommand(String.Empty, dbCon);
					String set = String.Empty;
					String where = String.Empty;
					for (int i = 0; i < dt.Columns.Count; i++) {
						String col = String.Format(NyxMain.NyxCI, "`{0}`", dt.Columns[i].ColumnName.Replace("`", "``"));
						if (dr.RowState != DataRowState.Deleted) {
							set += String.Format(NyxMain.NyxCI, "{0}{1} = @p{2}", (i > 0) ? ", " : String.Empty, col, i);
							dbCmd.Parameters.AddWithValue("@p" + i, dr[i, DataRowVersion.Current]);
						}
						if (dr.RowState != DataRowState.Added) {
							where += String.Format(NyxMain.NyxCI, "{0}{1} <=> @o{2}", (i > 0) ? " AND " : String.Empty, col, i);
							dbCmd.Parameters.AddWithValue("@o" + i, dr[i, DataRowVersion.Original]);
						}
					}
					switch (dr.RowState) {
						case DataRowState.Added:
							dbCmd.CommandText = String.Format(NyxMain.NyxCI, "INSERT INTO {0} SET {1}", table, set);
							break;
						case DataRowState.Modified:
							dbCmd.CommandText = String.Format(NyxMain.NyxCI, "UPDATE {0} SET {1} WHERE {2} LIMIT 1", table, set, where);
							break;
						default:
							dbCmd.CommandText = String.Format(NyxMain.NyxCI, "DELETE FROM {0} WHERE {1} LIMIT 1", table, where);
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
			} catch (MySqlException e) {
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
			MySqlDataAdapter dbDtaAdpt = new MySqlDataAdapter(qry, dbCon);
			try {
				dbDtaAdpt.Fill(dt);
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (MySqlException e) {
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
			MySqlDataAdapter dbDtaAdpt = new MySqlDataAdapter(qry, dbCon);
			try {
				dbDtaAdpt.Fill(ds);
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (MySqlException e) {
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
			MySqlCommand dbCmd = new MySqlCommand(qry, dbCon);
			try {
				// A connection allows only one open reader; DtaRdrClose must run before the next
				// reader query or command.
				dtaRdr = dbCmd.ExecuteReader();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (MySqlException e) {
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
			} catch (MySqlException e) {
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
			} catch (MySqlException e) {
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
		public TimeSpan GetTimeSpan(int index) { return dtaRdr.GetTimeSpan(index); }
		public int GetValues(object[] values) { return dtaRdr.GetValues(values); }
		
		// ==============================================
		// SQL dotazy pro správu databáze
		// ==============================================
		// {0} is the name that DBManagement formats in: the database for UserTables and
		// UserProcedures, otherwise the table, view, trigger or procedure. The column positions
		// are those DBManagement reads (SHOW FULL TABLES: name, type; SHOW INDEX: Table,
		// Non_unique, Key_name, Seq_in_index, Column_name, ..., Sub_part 7, ..., Index_type 10).
		public static String GetQuery(DBHelper.EnumGetQueryType queryType)
		{
			switch (queryType) {
				case DBHelper.EnumGetQueryType.Databases: return "SHOW DATABASES";
				case DBHelper.EnumGetQueryType.UserTables: return "SHOW FULL TABLES FROM {0}";
				case DBHelper.EnumGetQueryType.AllTables: return "SELECT TABLE_NAME, TABLE_TYPE, TABLE_SCHEMA FROM information_schema.TABLES";
				case DBHelper.EnumGetQueryType.TableColumns: return "SHOW FULL COLUMNS FROM {0}";
				case DBHelper.EnumGetQueryType.TableCreateStm: return "SHOW CREATE TABLE {0}";
				case DBHelper.EnumGetQueryType.UserViews: return "SHOW FULL TABLES WHERE Table_type = 'VIEW'";
				case DBHelper.EnumGetQueryType.AllViews: return "SELECT TABLE_NAME, TABLE_SCHEMA FROM information_schema.VIEWS";
				case DBHelper.EnumGetQueryType.ViewDetails: return "SELECT * FROM information_schema.VIEWS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = '{0}'";
				case DBHelper.EnumGetQueryType.ViewDetailsStm: return "SHOW CREATE VIEW {0}";
				case DBHelper.EnumGetQueryType.Indexes:
				case DBHelper.EnumGetQueryType.IndexDetails:
				case DBHelper.EnumGetQueryType.IndexedColumns: return "SHOW INDEX FROM {0}";
				case DBHelper.EnumGetQueryType.UserTriggers: return "SHOW TRIGGERS";
				case DBHelper.EnumGetQueryType.AllTriggers: return "SELECT TRIGGER_NAME, TRIGGER_SCHEMA FROM information_schema.TRIGGERS";
				case DBHelper.EnumGetQueryType.TriggerDetails: return "SELECT * FROM information_schema.TRIGGERS WHERE TRIGGER_SCHEMA = DATABASE() AND TRIGGER_NAME = '{0}'";
				case DBHelper.EnumGetQueryType.UserProcedures: return "SELECT ROUTINE_NAME FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = '{0}' AND ROUTINE_TYPE = 'PROCEDURE'";
				case DBHelper.EnumGetQueryType.AllProcedures: return "SELECT ROUTINE_NAME, ROUTINE_SCHEMA FROM information_schema.ROUTINES WHERE ROUTINE_TYPE = 'PROCEDURE'";
				case DBHelper.EnumGetQueryType.ProcedureDetails: return "SHOW PROCEDURE STATUS WHERE Db = DATABASE() AND Name = '{0}'";
				// Column 2 holds the body: Procedure, sql_mode, Create Procedure.
				case DBHelper.EnumGetQueryType.ProcedureDetailsStm: return "SHOW CREATE PROCEDURE {0}";
			}
			return String.Empty;
		}
		
		// reserved words of MySQL
		public static readonly ReadOnlyCollection<String> ReservedWords = new ReadOnlyCollection<String>((
			"ACCESSIBLE ADD ALL ALTER ANALYZE AND AS ASC ASENSITIVE BEFORE BETWEEN BIGINT BINARY BLOB BOTH BY CALL " +
			"CASCADE CASE CHANGE CHAR CHARACTER CHECK COLLATE COLUMN CONDITION CONSTRAINT CONTINUE CONVERT CREATE " +
			"CROSS CURRENT_DATE CURRENT_TIME CURRENT_TIMESTAMP CURRENT_USER CURSOR DATABASE DATABASES DAY_HOUR " +
			"DAY_MICROSECOND DAY_MINUTE DAY_SECOND DEC DECIMAL DECLARE DEFAULT DELAYED DELETE DESC DESCRIBE " +
			"DETERMINISTIC DISTINCT DISTINCTROW DIV DOUBLE DROP DUAL EACH ELSE ELSEIF ENCLOSED ESCAPED EXISTS EXIT " +
			"EXPLAIN FALSE FETCH FLOAT FLOAT4 FLOAT8 FOR FORCE FOREIGN FROM FULLTEXT GRANT GROUP HAVING HIGH_PRIORITY " +
			"HOUR_MICROSECOND HOUR_MINUTE HOUR_SECOND IF IGNORE IN INDEX INFILE INNER INOUT INSENSITIVE INSERT INT " +
			"INT1 INT2 INT3 INT4 INT8 INTEGER INTERVAL INTO IS ITERATE JOIN KEY KEYS KILL LEADING LEAVE LEFT LIKE " +
			"LIMIT LINEAR LINES LOAD LOCALTIME LOCALTIMESTAMP LOCK LONG LONGBLOB LONGTEXT LOOP LOW_PRIORITY " +
			"MASTER_SSL_VERIFY_SERVER_CERT MATCH MEDIUMBLOB MEDIUMINT MEDIUMTEXT MIDDLEINT MINUTE_MICROSECOND " +
			"MINUTE_SECOND MOD MODIFIES NATURAL NOT NO_WRITE_TO_BINLOG NULL NUMERIC ON OPTIMIZE OPTION OPTIONALLY OR " +
			"ORDER OUT OUTER OUTFILE PRECISION PRIMARY PROCEDURE PURGE RANGE READ READS READ_WRITE REAL REFERENCES " +
			"REGEXP RELEASE RENAME REPEAT REPLACE REQUIRE RESTRICT RETURN REVOKE RIGHT RLIKE SCHEMA SCHEMAS " +
			"SECOND_MICROSECOND SELECT SENSITIVE SEPARATOR SET SHOW SMALLINT SPATIAL SPECIFIC SQL SQLEXCEPTION " +
			"SQLSTATE SQLWARNING SQL_BIG_RESULT SQL_CALC_FOUND_ROWS SQL_SMALL_RESULT SSL STARTING STRAIGHT_JOIN " +
			"TABLE TERMINATED THEN TINYBLOB TINYINT TINYTEXT TO TRAILING TRIGGER TRUE UNDO UNION UNIQUE UNLOCK " +
			"UNSIGNED UPDATE USAGE USE USING UTC_DATE UTC_TIME UTC_TIMESTAMP VALUES VARBINARY VARCHAR VARCHARACTER " +
			"VARYING WHEN WHERE WHILE WITH WRITE XOR YEAR_MONTH ZEROFILL").Split(' '));
		
		// character sets of the server
		public static readonly ReadOnlyCollection<String> Charsets = new ReadOnlyCollection<String>((
			"armscii8 ascii big5 binary cp1250 cp1251 cp1256 cp1257 cp850 cp852 cp866 cp932 dec8 eucjpms euckr " +
			"gb2312 gbk geostd8 greek hebrew hp8 keybcs2 koi8r koi8u latin1 latin2 latin5 latin7 macce macroman " +
			"sjis swe7 tis620 ucs2 ujis utf16 utf16le utf32 utf8mb3 utf8mb4").Split(' '));
		
		// the default and the binary collation of each character set
		public static readonly ReadOnlyCollection<String> Collations = new ReadOnlyCollection<String>((
			"armscii8_bin armscii8_general_ci ascii_bin ascii_general_ci big5_bin big5_chinese_ci binary " +
			"cp1250_bin cp1250_general_ci cp1251_bin cp1251_general_ci cp1256_bin cp1256_general_ci cp1257_bin " +
			"cp1257_general_ci cp850_bin cp850_general_ci cp852_bin cp852_general_ci cp866_bin cp866_general_ci " +
			"cp932_bin cp932_japanese_ci dec8_bin dec8_swedish_ci eucjpms_bin eucjpms_japanese_ci euckr_bin " +
			"euckr_korean_ci gb2312_bin gb2312_chinese_ci gbk_bin gbk_chinese_ci geostd8_bin geostd8_general_ci " +
			"greek_bin greek_general_ci hebrew_bin hebrew_general_ci hp8_bin hp8_english_ci keybcs2_bin " +
			"keybcs2_general_ci koi8r_bin koi8r_general_ci koi8u_bin koi8u_general_ci latin1_bin latin1_swedish_ci " +
			"latin2_bin latin2_general_ci latin5_bin latin5_turkish_ci latin7_bin latin7_general_ci macce_bin " +
			"macce_general_ci macroman_bin macroman_general_ci sjis_bin sjis_japanese_ci swe7_bin swe7_swedish_ci " +
			"tis620_bin tis620_thai_ci ucs2_bin ucs2_general_ci ujis_bin ujis_japanese_ci utf16le_bin " +
			"utf16le_general_ci utf16_bin utf16_general_ci utf32_bin utf32_general_ci utf8mb3_bin utf8mb3_general_ci " +
			"utf8mb4_bin utf8mb4_general_ci").Split(' '));
		
		/* ############################ */
		
	}
}
