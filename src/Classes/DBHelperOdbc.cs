/*
 * Wraps one ODBC connection for the application: GetConStr turns a connection profile into an ODBC
 * connection string, ConnectDB opens it, and ExecuteNonQuery, Update, FillDT, FillDS and
 * ExecuteReader all run against that same connection. Failures are not thrown to the caller; a
 * failing method returns false and stores a DBException that ErrExc hands out once. ExecuteReader
 * keeps a single data reader in a field, which DtaRdrRead, DtaRdrNextResult, the Get accessors and
 * DtaRdrClose then work on, so callers open it first and close it when done. DisconnectDB closes,
 * disposes and clears the connection.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Threading;
using Nyx.AppDialogs;
using Nyx.Classes;
using NyxSettings;

namespace Nyx.Classes
{
	/// <summary>
	/// klasa pro základní databázové operace
	/// </summary>
	internal class DBHelperOdbc
	{
		/// <summary>
		/// depth, fieldCount, hasRows and recordsAffected are copied from the reader when
		/// ExecuteReader opens it and do not follow later reads; recordsAffected is also
		/// overwritten by ExecuteNonQuery.
		/// </summary>
		private int depth;
		private int fieldCount;
		private Boolean hasRows;
		private int recordsAffected;
		/// <summary>
		/// Last failure recorded by any method or by the state-change handler; a later failure
		/// overwrites an unread one.
		/// </summary>
		private DBException errExc;
		/// <summary>
		/// The one connection every command uses; null before ConnectDB and after DisconnectDB.
		/// </summary>
		private OdbcConnection dbCon;
		/// <summary>
		/// The single current reader; ExecuteReader replaces it and DtaRdrClose sets it back to
		/// null.
		/// </summary>
		private OdbcDataReader dtaRdr;

		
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
		/// <summary>
		/// Starts true so a helper that never opened a reader reports closed; DtaRdrClose sets it
		/// true again.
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
				// Read-once: the error is cleared as it is returned, so a second read gives null
				// until another failure occurs.
				DBException tmpErr = errExc;
				errExc = null;
				return tmpErr;
			}
		}

		// =================================
		// vrací connection string pro Odbc
		// =================================
		private static String GetConStr(NyxSettings.ProfileSettings prf)
		{
			// The stored profile password is decrypted only here, just before it is placed in the
			// string.
			String password = NyxCrypt.DecryptPasw(prf.ProfilePasw);
			
			// connection strings per DataSource
			switch (prf.ProfileParam1) {
				// DB2
				case "IBM DB2 ODBC DRIVER": {
					// ProfileParam1 picks the driver; the doubled braces in each format become
					// literal braces around the driver name. The DB2 port is fixed in the format
					// rather than taken from the profile.
					return String.Format(NyxMain.NyxCI,
					                     "Driver={{IBM DB2 ODBC DRIVER}};Database={0};hostname={1};port=1527;protocol=TCPIP;uid={2};pwd={3};Connection Timeout={4};{5}",
					                     prf.ProfileDB, prf.ProfileTarget, prf.ProfileUser, password, NyxMain.UASett.ConnectionTimeout, prf.ProfileAddString);
				}
				// MS Access
				case "Microsoft Access Driver (*.mdb)": {
					return String.Format(NyxMain.NyxCI,
					                     "Driver={{Microsoft Access Driver (*.mdb)}};Dbq={0};Uid={1};Pwd={2};Connection Timeout={3};{4}",
					                     prf.ProfileTarget, prf.ProfileUser, password, NyxMain.UASett.ConnectionTimeout, prf.ProfileAddString);
				}
				// iSeries
				default: {
					// Any ProfileParam1 other than the two names above falls through to this
					// driver. ProfileAddString is appended raw after the last semicolon, so extra
					// key=value pairs in the profile reach the driver unchanged.
					return String.Format(NyxMain.NyxCI,
					                     "Driver={{Client Access ODBC Driver (32-bit)}};System={0};Uid={1};Pwd={2};Connection Timeout={3};{4}",
					                     prf.ProfileTarget, prf.ProfileUser, password, NyxMain.UASett.ConnectionTimeout, prf.ProfileAddString);
				}
			}
			
		}
		
		// ==============================================
		// funkce pro připojení k databázovému serveru
		// ==============================================
		public Boolean ConnectDB(NyxSettings.ProfileSettings prf, Boolean eventStateChanged)
		{
			String connString = GetConStr(prf);
			
			// A new connection object is created on every call and replaces the field.
			dbCon = new OdbcConnection(connString);
			
			try {
				dbCon.Open();
				// ServerVersion is set only when Open succeeds; after a failed connect it keeps
				// its earlier value.
				this.serverVersion = dbCon.ServerVersion;
				if (eventStateChanged) {
					// Hooked only when requested; the handler aborts a background thread whenever
					// the connection closes.
					dbCon.StateChange += new System.Data.StateChangeEventHandler(dbCon_StateChange);
				}
			} catch (OdbcException e) {
				// On failure dbCon stays assigned but not open, so IsConnected reports false.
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
					// Removing a handler built from the same method and instance detaches one
					// added by ConnectDB; if none was added this does nothing.
					dbCon.StateChange -= new System.Data.StateChangeEventHandler(dbCon_StateChange);
					if (dbCon.State == ConnectionState.Open) {
						dbCon.Close();
					}
				}
				
			} catch (OdbcException e) {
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
					// The finally runs on success and failure alike, so the connection is always
					// disposed and cleared and IsConnected is false afterwards even when false is
					// returned.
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
			// Any state but Closed counts as connected, including Connecting, Executing, Fetching
			// and Broken.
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
			OdbcConnection o = (OdbcConnection) sender;
			if (o.State == ConnectionState.Closed) {
				// The error is stored before the dialog so the caller that met the closed
				// connection can read it from ErrExc.
				errExc = new DBException(GuiHelper.GetResourceMsg("ErrConnectionClosed"));
				MessageHandler.ShowDialog(GuiHelper.GetResourceMsg("ErrConnectionClosed"), MessageHandler.EnumMsgType.Warning);
				// Aborts only a background job's thread; on the window's thread the call that met
				// the closed connection fails and reports it.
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
			OdbcCommand dbCmd = new OdbcCommand(qry, dbCon);
			try {
				// Only InvalidOperationException and OdbcException are turned into a false result;
				// any other exception reaches the caller.
				recordsAffected = dbCmd.ExecuteNonQuery();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (OdbcException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} finally {
				dbCmd.Dispose();
			}
			return true;
		}

		public Boolean Update(String qry, DataSet ds)
		{
			OdbcDataAdapter dbDtaAdpt = new OdbcDataAdapter();
			// The command builder derives the INSERT, UPDATE and DELETE statements from this
			// select, so qry must describe the table whose changes are in ds.
			dbDtaAdpt.SelectCommand = new OdbcCommand(qry, dbCon);
			OdbcCommandBuilder dbCmdBlr = new OdbcCommandBuilder(dbDtaAdpt);
			
			try {
				dbDtaAdpt.Update(ds);
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (OdbcException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} finally {
				// The builder, the generated select command and the adapter are disposed whether
				// Update succeeded or not.
				dbCmdBlr.Dispose();
				dbDtaAdpt.SelectCommand.Dispose();
				dbDtaAdpt.Dispose();
			}
			return true;
		}
		
		// ==============================================
		// funkce pro naplnění DataTable daty
		// ==============================================
		// vraci TRUE / FALSE
		public Boolean FillDT(String qry, ref DataTable dt)
		{
			// dt is filled in place; rows are added to whatever the table already holds.
			OdbcDataAdapter dbDtaAdpt = new OdbcDataAdapter(qry, dbCon);
			try {
				dbDtaAdpt.Fill(dt);
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (OdbcException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} finally {
				dbDtaAdpt.SelectCommand.Dispose();
				dbDtaAdpt.Dispose();
			}
			return true;
		}

		// ==============================================
		// funkce pro naplnění DataSet daty
		// ==============================================
		// vraci TRUE / FALSE
		public Boolean FillDS(String qry, ref DataSet ds)
		{
			// Same as FillDT, but Fill may create tables in ds for each result set the query
			// returns.
			OdbcDataAdapter dbDtaAdpt = new OdbcDataAdapter(qry, dbCon);
			try {
				dbDtaAdpt.Fill(ds);
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (OdbcException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} finally {
				dbDtaAdpt.SelectCommand.Dispose();
				dbDtaAdpt.Dispose();
			}
			return true;
		}
		
		// ==============================================
		// funkce pro provedení query s plným data readerem
		// ==============================================
		// vraci TRUE / FALSE
		public Boolean ExecuteReader(String qry)
		{
			OdbcCommand dbCmd = new OdbcCommand(qry, dbCon);
			try {
				dtaRdr = dbCmd.ExecuteReader();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (OdbcException e) {
				errExc = new DBException(e.Message.ToString(), e);
				if (dtaRdr != null) {
					// The OdbcException path closes the reader, which sets dtaRdr to null, so the
					// finally below then skips the snapshot.
					DtaRdrClose();
				}
				return false;
			} finally {
				if (dtaRdr != null) {
					// The snapshot is taken here so the public Depth, FieldCount, HasRows,
					// RecordsAffected and IsClosed can be read without touching the reader.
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
				// Needs a reader opened by ExecuteReader. Returns false both at the end of the
				// rows and on failure; only a fresh ErrExc tells them apart. An OdbcException also
				// closes the reader, an InvalidOperationException leaves it as is.
				return dtaRdr.Read();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (OdbcException e) {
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
				// Moves to the next result set of a multi-statement query; error handling matches
				// DtaRdrRead.
				return dtaRdr.NextResult();
			} catch (InvalidOperationException e) {
				errExc = new DBException(e.Message.ToString(), e);
				return false;
			} catch (OdbcException e) {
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
				// The null and IsClosed checks make repeated calls harmless.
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
		public String GetName(int index) { return dtaRdr.GetName(index); }
		/// <summary>
		/// These accessors pass straight to the current reader without the error capture used
		/// above, so their exceptions reach the caller; value getters need a row made current by
		/// DtaRdrRead returning true.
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
		/// With a null buffer GetBytes returns the field length, which lets large values be read in
		/// chunks; GetChars does the same for characters.
		/// </summary>
		public long GetBytes(int index, long dataIndex, byte[] buffer, int bufferIndex, int length) { return dtaRdr.GetBytes(index, dataIndex, buffer, bufferIndex, length); }
		public Char GetChar(int index) { return dtaRdr.GetChar(index); }
		public long GetChars(int index, long fieldOffset, char[] buffer, int bufferoffset, int length) { return dtaRdr.GetChars(index, fieldOffset, buffer, bufferoffset, length); }
		public DateTime GetDateTime(int index) { return dtaRdr.GetDateTime(index); }
		public Double GetDouble(int index) { return dtaRdr.GetDouble(index); }
		public float GetFloat(int index) { return dtaRdr.GetFloat(index); }
		/// <summary>
		/// Fills values with up to values.Length columns of the current row and returns how many
		/// were copied.
		/// </summary>
		public int GetValues(object[] values) { return dtaRdr.GetValues(values); }
		
		/* ############################ */
		
	}
}
