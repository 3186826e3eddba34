/*
 * Wraps five vendor-specific database helpers (MySQL, Oracle, SQL Server, PostgreSQL, ODBC) behind
 * one object whose vendor is fixed when it is constructed. The constructor creates only the helper
 * for the chosen type, and the members then switch on that stored type and forward to it. As a
 * result, connection, command and open-reader state all live inside that one helper. A typical
 * sequence is ConnectDB, then either ExecuteNonQuery, FillDT, FillDS or Update, or ExecuteReader
 * followed by Read, the Get accessors and Close, and finally DisconnectDB. ParseSqlQuery rewrites
 * statement text itself instead of forwarding it.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Windows.Forms;

namespace Nyx.Classes {
	public class DBHelper {
		/// <summary>
		/// Keys passed to GetQuery, which returns the active vendor's catalog query text for that
		/// kind of object: databases, tables, views, indexes, triggers and procedures, and their
		/// details.
		/// </summary>
		public enum EnumGetQueryType {
			Databases,
			UserTables,
			AllTables,
			TableColumns,
			TableCreateStm,
			UserViews,
			AllViews,
			ViewDetails,
			ViewDetailsStm,
			Indexes,
			IndexDetails,
			IndexedColumns,
			UserTriggers,
			AllTriggers,
			TriggerDetails,
			UserProcedures,
			AllProcedures,
			ProcedureDetails,
			ProcedureDetailsStm
		}

		/// <summary>
		/// Vendor chosen in the constructor and never reassigned afterwards, so every switch below
		/// picks the same helper for the whole lifetime of the object.
		/// </summary>
		private NyxSettings.DBType dbType;
		/// <summary>
		/// The constructor creates only the field that matches dbType and leaves the other four
		/// null, which is why DisconnectDB and Close test for null before forwarding.
		/// </summary>
		private DBHelperMySql dbhmysql;
		private DBHelperOrcl dbhorcl;
		private DBHelperMSSql dbhmssql;
		private DBHelperPgSql dbhpgsql;
		private DBHelperOdbc dbhodbc;
		/// <summary>
		/// Text of the last statement passed to ExecuteNonQuery, Update, FillDT, FillDS or
		/// ExecuteReader. It starts empty and is recorded before the call is forwarded, so it holds
		/// the statement even when that call returns false.
		/// </summary>
		private string lastQuery = string.Empty;
		/// <summary>
		/// Creates the single helper for the vendor; a type not listed in the switch leaves every
		/// helper null. For Oracle it first sets the static long-fetch size: the connection
		/// profile's value wins when it is zero or more, and otherwise the application-wide setting
		/// is used. Because that field is static, building an Oracle instance changes the value
		/// seen by every DBHelper. NyxMain.ConProfile must be set before an Oracle instance is
		/// constructed.
		/// </summary>
		public DBHelper(NyxSettings.DBType databaseType)
		{
			dbType = databaseType;
			switch (databaseType)
			{
				case NyxSettings.DBType.MYSQL: dbhmysql = new DBHelperMySql(); break;
				case NyxSettings.DBType.ORACLE:
					if (NyxMain.ConProfile.InitLongFetchSize > -1)
					{
						orclInitLongFetchSize = NyxMain.ConProfile.InitLongFetchSize;
					}
					else
					{
						orclInitLongFetchSize = NyxMain.UASett.InitLongFetchSize;
					}
					dbhorcl = new DBHelperOrcl();
					break;
				case NyxSettings.DBType.MSSQL: dbhmssql = new DBHelperMSSql(); break;
				case NyxSettings.DBType.POSTGRESQL: dbhpgsql = new DBHelperPgSql(); break;
				case NyxSettings.DBType.ODBC: dbhodbc = new DBHelperOdbc(); break;
			}
		}

		/// <summary>
		/// Closes any open reader before disconnecting, then drops the helper references. Both
		/// calls check for a null helper: Close then does nothing, and DisconnectDB returns true.
		/// </summary>
		~DBHelper()
		{
			this.Close();
			this.DisconnectDB();
			dbhmssql = null;
			dbhmysql = null;
			dbhpgsql = null;
			dbhorcl = null;
			dbhodbc = null;
		}

		#region Generic Properties
		/// <summary>
		/// Column count of the helper's current reader. In this and every forwarding member below,
		/// the return after the switch uses the MySQL helper, which the constructor creates only
		/// for MYSQL.
		/// </summary>
		public int FieldCount
		{
			get
			{
				switch(dbType)
				{
					case NyxSettings.DBType.ORACLE: return dbhorcl.FieldCount; break;
					case NyxSettings.DBType.MYSQL: return dbhmysql.FieldCount; break;
					case NyxSettings.DBType.MSSQL: return dbhmssql.FieldCount; break;
					case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.FieldCount; break;
					case NyxSettings.DBType.ODBC: return dbhodbc.FieldCount; break;
				}
				return dbhmysql.FieldCount;
			}
		}
		/// <summary>
		/// Rows changed, as counted by the active helper for the statement it ran last.
		/// </summary>
		public int RecordsAffected
		{
			get
			{
				switch(dbType)
				{
					case NyxSettings.DBType.ORACLE: return dbhorcl.RecordsAffected; break;
					case NyxSettings.DBType.MYSQL: return dbhmysql.RecordsAffected; break;
					case NyxSettings.DBType.MSSQL: return dbhmssql.RecordsAffected; break;
					case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.RecordsAffected; break;
					case NyxSettings.DBType.ODBC: return dbhodbc.RecordsAffected; break;
				}
				return dbhmysql.RecordsAffected;
			}
		}
		/// <summary>
		/// Forwarded reader state; like HasRows and IsClosed below, it describes the reader opened
		/// by ExecuteReader on the same helper.
		/// </summary>
		public int Depth
		{
			get
			{
				switch(dbType)
				{
					case NyxSettings.DBType.ORACLE: return dbhorcl.Depth; break;
					case NyxSettings.DBType.MYSQL: return dbhmysql.Depth; break;
					case NyxSettings.DBType.MSSQL: return dbhmssql.Depth; break;
					case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.Depth; break;
					case NyxSettings.DBType.ODBC: return dbhodbc.Depth; break;
				}
				return dbhmysql.Depth;
			}
		}
		public bool HasRows
		{
			get
			{
				switch(dbType)
				{
					case NyxSettings.DBType.ORACLE: return dbhorcl.HasRows; break;
					case NyxSettings.DBType.MYSQL: return dbhmysql.HasRows; break;
					case NyxSettings.DBType.MSSQL: return dbhmssql.HasRows; break;
					case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.HasRows; break;
					case NyxSettings.DBType.ODBC: return dbhodbc.HasRows; break;
				}
				return dbhmysql.HasRows;
			}
		}
		public bool IsClosed
		{
			get
			{
				switch(dbType)
				{
					case NyxSettings.DBType.ORACLE: return dbhorcl.IsClosed; break;
					case NyxSettings.DBType.MYSQL: return dbhmysql.IsClosed; break;
					case NyxSettings.DBType.MSSQL: return dbhmssql.IsClosed; break;
					case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.IsClosed; break;
					case NyxSettings.DBType.ODBC: return dbhodbc.IsClosed; break;
				}
				return dbhmysql.IsClosed;
			}
		}

		/// <summary>
		/// Taken from the helper's connection, so it is read after ConnectDB.
		/// </summary>
		public string ServerVersion
		{
			get
			{
				switch(dbType)
				{
					case NyxSettings.DBType.ORACLE: return dbhorcl.ServerVersion; break;
					case NyxSettings.DBType.MYSQL: return dbhmysql.ServerVersion; break;
					case NyxSettings.DBType.MSSQL: return dbhmssql.ServerVersion; break;
					case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.ServerVersion; break;
					case NyxSettings.DBType.ODBC: return dbhodbc.ServerVersion; break;
				}
				return dbhmysql.ServerVersion;
			}
		}

		/// <summary>
		/// Starts at 200 and keeps that value until an Oracle instance is constructed or the
		/// property below is set. It is shared by all DBHelper instances.
		/// </summary>
		private static int orclInitLongFetchSize = 200;
		public static int OrclInitLongFetchSize
		{
			get { return orclInitLongFetchSize; }
			set { orclInitLongFetchSize = value ;}
		}

		/// <summary>
		/// Read-only: it changes only inside the query and non-query methods that record their
		/// statement.
		/// </summary>
		public string LastQuery
		{
			get { return lastQuery; }
		}

		/// <summary>
		/// Each helper keeps its own ErrExc. Because only one helper exists per instance, this
		/// always reads the helper that ran the calls made through this object.
		/// </summary>
		public DBException ErrExc
		{
			get
			{
				switch(dbType)
				{
					case NyxSettings.DBType.ORACLE: return dbhorcl.ErrExc; break;
					case NyxSettings.DBType.MYSQL: return dbhmysql.ErrExc; break;
					case NyxSettings.DBType.MSSQL: return dbhmssql.ErrExc; break;
					case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.ErrExc; break;
					case NyxSettings.DBType.ODBC: return dbhodbc.ErrExc; break;
				}
				return dbhmysql.ErrExc;
			}
		}
		#endregion Generic Properties

		#region Generic Methods
		/// <summary>
		/// Opens the connection described by the profile through the active helper. The PostgreSQL
		/// helper is called without the eventStateChanged flag, so that argument has no effect for
		/// PostgreSQL.
		/// </summary>
		public bool ConnectDB(NyxSettings.ProfileSettings prf, bool eventStateChanged)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.ConnectDB(prf,eventStateChanged); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.ConnectDB(prf,eventStateChanged); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.ConnectDB(prf,eventStateChanged); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.ConnectDB(prf); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.ConnectDB(prf,eventStateChanged); break;
			}
			return dbhmysql.ConnectDB(prf,eventStateChanged);
		}
		/// <summary>
		/// Returns true without doing anything when the selected helper was never created, which
		/// lets the finalizer call it for any type.
		/// </summary>
		public bool DisconnectDB()
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: if(dbhorcl!=null) { return dbhorcl.DisconnectDB(); } return true; break;
				case NyxSettings.DBType.MYSQL: if(dbhmysql!=null) { return dbhmysql.DisconnectDB(); } return true; break;
				case NyxSettings.DBType.MSSQL: if(dbhmssql!=null) { return dbhmssql.DisconnectDB(); } return true; break;
				case NyxSettings.DBType.POSTGRESQL: if(dbhpgsql!=null) { return dbhpgsql.DisconnectDB(); } return true; break;
				case NyxSettings.DBType.ODBC: if(dbhodbc!=null) { return dbhodbc.DisconnectDB(); } return true; break;
			}
			if(dbhmysql!=null) { return dbhmysql.DisconnectDB(); } else { return true;}
		}
		/// <summary>
		/// Unlike DisconnectDB, this does not test the helper for null before forwarding.
		/// </summary>
		public bool IsConnected()
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.IsConnected(); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.IsConnected(); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.IsConnected(); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.IsConnected(); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.IsConnected(); break;
			}
			return dbhmysql.IsConnected();
		}
		/// <summary>
		/// Normalises a statement before it is executed and optionally adds a row limit. Null,
		/// empty or whitespace-only input returns null rather than an empty string. A limit of zero
		/// or less leaves the text unchanged apart from trimming, control-character replacement and
		/// removal of the trailing semicolon. The keyword tests below look for words surrounded by
		/// spaces, so they only find keywords separated by spaces. Passing removeCtrl=true turns
		/// line breaks into spaces, so those keywords can also match across lines.
		/// </summary>
		public string ParseSqlQuery(string parmSqlQry, int limit, bool removeCtrl)
		{
			string rv = string.Empty;
			string qry = string.Empty;
			if(parmSqlQry!=null && parmSqlQry.Length>0) { qry = parmSqlQry; } else { return null; }
			qry = qry.Trim();
			if(qry.Length==0) { return null; }
			// Replacing the characters instead of deleting them keeps word boundaries, so
			// "SELECT\nA" becomes "SELECT A" and not "SELECTA".
			if(removeCtrl) { qry = qry.Replace("\n"," ").Replace("\r"," ").Replace("\t"," ").Replace("\0"," "); }
			// Only one semicolon is removed, so "SELECT 1;;" becomes "SELECT 1;".
			if(qry.Substring(qry.Length-1,1)==";") { rv = qry.Substring(0,qry.Length-1); } else { rv = qry; }
			if(limit>0)
			{
				switch(dbType)
				{
					case NyxSettings.DBType.ORACLE:
						// The test upper-cases the statement with NyxMain.NyxCI. If " ROWNUM "
						// already appears anywhere, the statement is left unchanged.
						if(rv.ToUpper(NyxMain.NyxCI).IndexOf(" ROWNUM ")<0)
						{
							// Without a WHERE clause the ROWNUM condition is appended to the end, or
							// in front of an ORDER BY outside brackets, e.g. "SELECT * FROM T ORDER
							// BY A" with limit 50 becomes "SELECT * FROM T WHERE ROWNUM <= 50 ORDER
							// BY A".
							if(rv.ToUpper(NyxMain.NyxCI).IndexOf(" WHERE ")<0)
							{
								int ordIndx = rv.ToUpper(NyxMain.NyxCI).LastIndexOf(" ORDER BY ");
								// Split returns one more piece than there are separators, so
								// comparing the two lengths compares the counts of ')' and '('
								// after the last " ORDER BY ". More ')' means that ORDER BY sits
								// inside brackets, and the condition then goes at the very end.
								// For example, "SELECT * FROM (SELECT A FROM T ORDER BY A)" with
								// limit 50 becomes "SELECT * FROM (SELECT A FROM T ORDER BY A)
								// WHERE ROWNUM <= 50".
								if(ordIndx<0 || rv.Substring(ordIndx).Split(')').Length>rv.Substring(ordIndx).Split('(').Length) { ordIndx = rv.Length; }
								// The format supplies the space before WHERE, and the kept tail
								// already starts with " ORDER BY", so the result has single spaces
								// throughout.
								rv = string.Format(NyxMain.NyxCI,"{0} WHERE ROWNUM <= {1}{2}",rv.Substring(0,ordIndx),limit,rv.Substring(ordIndx));
							}
							else
							{
								// The last " WHERE " in the text is used. Adding 7 to its index
								// skips exactly the seven characters of " WHERE ", so the original
								// condition follows AND without repeating the keyword.
								int indx = rv.ToUpper(NyxMain.NyxCI).LastIndexOf(" WHERE ");
								// The ROWNUM test goes in front and the original condition follows
								// after AND, e.g. "SELECT * FROM T WHERE A=1" with limit 50
								// becomes "SELECT * FROM T WHERE ROWNUM <= 50 AND A=1".
								rv = string.Format(NyxMain.NyxCI, "{0} WHERE ROWNUM <= {1} AND {2}", rv.Substring(0, indx), limit, rv.Substring(indx + 7));
							}
						}
					break;
					case NyxSettings.DBType.MSSQL:
						// SQL Server has no LIMIT, so TOP is inserted after the first word of the
						// statement unless " TOP " already appears or the statement is one word.
						if (rv.ToUpper(NyxMain.NyxCI).IndexOf(" TOP ") < 0 && rv.IndexOf(' ') > 0)
						{
							// Splitting with a count of 2 cuts only at the first space and keeps
							// the rest of the statement intact. For example, "SELECT A FROM T"
							// with limit 10 splits into "SELECT" and "A FROM T", and the result is
							// "SELECT TOP 10 A FROM T".
							string[] rvPart = rv.Split(new char[] { ' ' }, 2);
							rv = string.Format(NyxMain.NyxCI, "{0} TOP {1} {2}", rvPart[0], limit, rvPart[1]);
						}
					break;
					// MySQL, PostgreSQL, ODBC and any other type get a LIMIT clause appended
					// unless " LIMIT " is already present. For example, "SELECT * FROM T" with
					// limit 100 becomes "SELECT * FROM T LIMIT 100".
					default:
						if(rv.ToUpper(NyxMain.NyxCI).IndexOf(" LIMIT ")<0)
						{
							rv = string.Format(NyxMain.NyxCI,"{0} LIMIT {1}",rv,limit);
						}
					break;
				}
			}
			return rv;
		}
		#endregion Generic Methods

		#region Non-Query Methods
		/// <summary>
		/// Records the statement in lastQuery before forwarding it to the active helper.
		/// </summary>
		public bool ExecuteNonQuery(string qry)
		{
			lastQuery = qry;
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.ExecuteNonQuery(qry); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.ExecuteNonQuery(qry); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.ExecuteNonQuery(qry); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.ExecuteNonQuery(qry); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.ExecuteNonQuery(qry); break;
			}
			return dbhmysql.ExecuteNonQuery(qry);
		}
		#endregion Non-Query Methods
		
		#region Query Methods
		/// <summary>
		/// Records qry as lastQuery and passes it, together with the DataSet, to the helper's
		/// Update. AlternateDGridUpdate reuses the ODBC Update with a generated SELECT * statement.
		/// </summary>
		public bool Update(string qry, System.Data.DataSet ds)
		{
			lastQuery = qry;
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.Update(qry,ds); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.Update(qry,ds); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.Update(qry,ds); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.Update(qry,ds); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.Update(qry,ds); break;
			}
			return dbhmysql.Update(qry,ds);
		}
		/// <summary>
		/// The table is passed by ref, so the helper may replace the instance; callers should keep
		/// using the variable they passed in.
		/// </summary>
		public bool FillDT(string qry, ref System.Data.DataTable dt)
		{
			lastQuery = qry;
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.FillDT(qry,ref dt); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.FillDT(qry,ref dt); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.FillDT(qry,ref dt); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.FillDT(qry,ref dt); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.FillDT(qry,ref dt); break;
			}
			return dbhmysql.FillDT(qry,ref dt);
		}
		/// <summary>
		/// Same pattern as FillDT, but for a DataSet; the ref parameter lets the helper replace the
		/// instance.
		/// </summary>
		public bool FillDS(string qry, ref System.Data.DataSet ds)
		{
			lastQuery = qry;
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.FillDS(qry,ref ds); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.FillDS(qry,ref ds); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.FillDS(qry,ref ds); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.FillDS(qry,ref ds); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.FillDS(qry,ref ds); break;
			}
			return dbhmysql.FillDS(qry,ref ds);
		}
		/// <summary>
		/// ODBC writes the rows back through its Update with all columns of the table.
		/// </summary>
		public bool AlternateDGridUpdate(string table, DataSet ds)
		{
			// Unlike the other write methods, this does not set lastQuery. The MySQL, Oracle, SQL
			// Server and PostgreSQL helpers receive only the table name.
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.AlternateDGridUpdate(table,ds); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.AlternateDGridUpdate(table,ds); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.AlternateDGridUpdate(table,ds); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.AlternateDGridUpdate(table, ds); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.Update(string.Format(NyxMain.NyxCI, "SELECT * FROM {0}", table), ds); break;
			}
			return dbhmysql.AlternateDGridUpdate(table,ds);
		}
		/// <summary>
		/// Opens a reader on the helper and records qry. The reader lives inside the helper, so
		/// Read, NextResult, the Get accessors and the reader properties above all act on it until
		/// Close is called.
		/// </summary>
		public bool ExecuteReader(string qry)
		{
			lastQuery = qry;
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.ExecuteReader(qry); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.ExecuteReader(qry); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.ExecuteReader(qry); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.ExecuteReader(qry); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.ExecuteReader(qry); break;
			}
			return dbhmysql.ExecuteReader(qry);
		}
		/// <summary>
		/// Forwards to the helper's DtaRdrRead. Loop on it after ExecuteReader, reading columns
		/// with the Get accessors between calls.
		/// </summary>
		public bool Read()
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.DtaRdrRead(); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.DtaRdrRead(); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.DtaRdrRead(); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.DtaRdrRead(); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.DtaRdrRead(); break;
			}
			return dbhmysql.DtaRdrRead();
		}
		/// <summary>
		/// Forwards to the helper's DtaRdrNextResult on the reader opened by ExecuteReader.
		/// </summary>
		public bool NextResult()
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.DtaRdrNextResult(); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.DtaRdrNextResult(); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.DtaRdrNextResult(); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.DtaRdrNextResult(); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.DtaRdrNextResult(); break;
			}
			return dbhmysql.DtaRdrNextResult();
		}
		/// <summary>
		/// Calls only the helper's reader close; the connection is handled separately by
		/// DisconnectDB. The null checks let the finalizer call it whatever the type is.
		/// </summary>
		public void Close()
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: if(dbhorcl!=null) { dbhorcl.DtaRdrClose(); } break;
				case NyxSettings.DBType.MYSQL: if(dbhmysql!=null) { dbhmysql.DtaRdrClose(); } break;
				case NyxSettings.DBType.MSSQL: if(dbhmssql!=null) { dbhmssql.DtaRdrClose(); } break;
				case NyxSettings.DBType.POSTGRESQL: if(dbhpgsql!=null) { dbhpgsql.DtaRdrClose(); } break;
				case NyxSettings.DBType.ODBC: if(dbhodbc!=null) { dbhodbc.DtaRdrClose(); } break;
			}
		}
		/// <summary>
		/// This and the accessors below pass the column index of the current reader row to the
		/// helper unchanged.
		/// </summary>
		public string GetName(int index)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.GetName(index); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.GetName(index); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.GetName(index); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.GetName(index); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.GetName(index); break;
			}
			return dbhmysql.GetName(index);
		}

		public bool IsDBNull(int index)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.IsDBNull(index); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.IsDBNull(index); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.IsDBNull(index); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.IsDBNull(index); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.IsDBNull(index); break;
			}
			return dbhmysql.IsDBNull(index);
		}
		
		public System.Type GetFieldType(int index)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.GetFieldType(index); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.GetFieldType(index); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.GetFieldType(index); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.GetFieldType(index); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.GetFieldType(index); break;
			}
			return dbhmysql.GetFieldType(index);
		}
		
		public string GetDataTypeName(int index)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.GetDataTypeName(index); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.GetDataTypeName(index); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.GetDataTypeName(index); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.GetDataTypeName(index); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.GetDataTypeName(index); break;
			}
			return dbhmysql.GetDataTypeName(index);
		}

		public object GetValue(int index)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.GetValue(index); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.GetValue(index); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.GetValue(index); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.GetValue(index); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.GetValue(index); break;
			}
			return dbhmysql.GetValue(index);
		}
		public int GetInt32(int index)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.GetInt32(index); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.GetInt32(index); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.GetInt32(index); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.GetInt32(index); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.GetInt32(index); break;
			}
			return dbhmysql.GetInt32(index);
		}
		
		public string GetString(int index)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.GetString(index); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.GetString(index); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.GetString(index); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.GetString(index); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.GetString(index); break;
			}
			return dbhmysql.GetString(index);
		}

		public bool GetBoolean(int index)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.GetBoolean(index); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.GetBoolean(index); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.GetBoolean(index); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.GetBoolean(index); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.GetBoolean(index); break;
			}
			return dbhmysql.GetBoolean(index);
		}
		public byte GetByte(int index)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.GetByte(index); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.GetByte(index); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.GetByte(index); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.GetByte(index); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.GetByte(index); break;
			}
			return dbhmysql.GetByte(index);
		}
		/// <summary>
		/// This method is private, unlike GetChars, so code outside this class cannot read byte
		/// ranges through it.
		/// </summary>
		private long GetBytes(int index, long dataIndex, byte[] buffer, int bufferIndex, int length)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.GetBytes(index,dataIndex,buffer,bufferIndex,length); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.GetBytes(index,dataIndex,buffer,bufferIndex,length); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.GetBytes(index,dataIndex,buffer,bufferIndex,length); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.GetBytes(index,dataIndex,buffer,bufferIndex,length); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.GetBytes(index,dataIndex,buffer,bufferIndex,length); break;
			}
			return dbhmysql.GetBytes(index,dataIndex,buffer,bufferIndex,length);
		}
		public char GetChar(int index)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.GetChar(index); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.GetChar(index); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.GetChar(index); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.GetChar(index); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.GetChar(index); break;
			}
			return dbhmysql.GetChar(index);
		}
		/// <summary>
		/// Reads part of a character column into buffer, starting at bufferoffset; the returned
		/// count comes from the helper.
		/// </summary>
		public long GetChars(int index, long fieldOffset, char[] buffer, int bufferoffset, int length)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.GetChars(index,fieldOffset,buffer,bufferoffset,length); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.GetChars(index,fieldOffset,buffer,bufferoffset,length); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.GetChars(index,fieldOffset,buffer,bufferoffset,length); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.GetChars(index,fieldOffset,buffer,bufferoffset,length); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.GetChars(index,fieldOffset,buffer,bufferoffset,length); break;
			}
			return dbhmysql.GetChars(index,fieldOffset,buffer,bufferoffset,length);
		}
		public System.DateTime GetDateTime(int index)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.GetDateTime(index); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.GetDateTime(index); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.GetDateTime(index); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.GetDateTime(index); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.GetDateTime(index); break;
			}
			return dbhmysql.GetDateTime(index);
		}
		public double GetDouble(int index)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.GetDouble(index); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.GetDouble(index); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.GetDouble(index); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.GetDouble(index); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.GetDouble(index); break;
			}
			return dbhmysql.GetDouble(index);
		}
		public float GetFloat(int index)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.GetFloat(index); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.GetFloat(index); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.GetFloat(index); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.GetFloat(index); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.GetFloat(index); break;
			}
			return dbhmysql.GetFloat(index);
		}
		/// <summary>
		/// Only the MySQL and Oracle helpers are asked. Every other type gets TimeSpan.Zero, so a
		/// zero result does not by itself mean the column held zero.
		/// </summary>
		public System.TimeSpan GetTimeSpan(int index)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.MYSQL: return dbhmysql.GetTimeSpan(index); break;
				case NyxSettings.DBType.ORACLE: return dbhorcl.GetTimeSpan(index); break;
			}
			return System.TimeSpan.Zero;
		}

		/// <summary>
		/// Copies the current row into values; the returned count comes from the helper.
		/// </summary>
		public int GetValues(object[] values)
		{
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return dbhorcl.GetValues(values); break;
				case NyxSettings.DBType.MYSQL: return dbhmysql.GetValues(values); break;
				case NyxSettings.DBType.MSSQL: return dbhmssql.GetValues(values); break;
				case NyxSettings.DBType.POSTGRESQL: return dbhpgsql.GetValues(values); break;
				case NyxSettings.DBType.ODBC: return dbhodbc.GetValues(values); break;
			}
			return dbhmysql.GetValues(values);
		}
		public Oracle.DataAccess.Types.OracleDecimal GetOracleDecimal(int index)
		{
			// Calls the Oracle helper directly without checking dbType, and dbhorcl exists only
			// when the object was constructed for ORACLE.
			return dbhorcl.GetOracleDecimal(index);
		}
		public Oracle.DataAccess.Types.OracleString GetOracleString(int index)
		{
			// Same as GetOracleDecimal: call it only on an Oracle instance.
			return dbhorcl.GetOracleString(index);
		}

		#endregion Query Methods
		// Helper methods
		public string GetQuery(EnumGetQueryType queryType)
		{
			// The query text comes from static members of the helper classes, so no connection is
			// needed. ODBC and any other type fall back to the MySQL queries.
			switch(dbType)
			{
				case NyxSettings.DBType.ORACLE: return DBHelperOrcl.GetQuery(queryType); break;
				case NyxSettings.DBType.MYSQL: return DBHelperMySql.GetQuery(queryType); break;
				case NyxSettings.DBType.MSSQL: return DBHelperMSSql.GetQuery(queryType); break;
				case NyxSettings.DBType.POSTGRESQL: return DBHelperPgSql.GetQuery(queryType); break;
			}
			return DBHelperMySql.GetQuery(queryType);
		}
		public ReadOnlyCollection<string> ReservedWords
		{
			get
			{
				switch(dbType)
				{
					// Static per-vendor lists; ODBC and any other type fall back to the MySQL
					// words.
					case NyxSettings.DBType.ORACLE: return DBHelperOrcl.ReservedWords; break;
					case NyxSettings.DBType.MYSQL: return DBHelperMySql.ReservedWords; break;
					case NyxSettings.DBType.MSSQL: return DBHelperMSSql.ReservedWords; break;
					case NyxSettings.DBType.POSTGRESQL: return DBHelperPgSql.ReservedWords; break;
				}
				return DBHelperMySql.ReservedWords;
			}
		}
		public ReadOnlyCollection<string> Encodings
		{
			get
			{
				switch(dbType)
				{
					// Both paths return the MySQL charset list, so every type gets it.
					case NyxSettings.DBType.MYSQL: return DBHelperMySql.Charsets; break;
				}
				return DBHelperMySql.Charsets;
			}
		}
		public ReadOnlyCollection<string> Collations
		{
			get
			{
				switch(dbType)
				{
					// As with Encodings, every type receives the MySQL collation list.
					case NyxSettings.DBType.MYSQL: return DBHelperMySql.Collations; break;
				}
				return DBHelperMySql.Collations;
			}
		}

	}
}
