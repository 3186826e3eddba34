// Stand-in for Oracle's Oracle.DataAccess (ODP.NET) client, which no package registry serves and
// which needs an Oracle server that cannot run here. It hands all work on to Npgsql, against a
// PostgreSQL database that plays the Oracle server (nyxorcl, whose Oracle data-dictionary views
// come from stubs/oracle-dictionary.sql). Only the members that DBHelperOrcl and DBHelper call
// are here.
using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Npgsql;
using Oracle.DataAccess.Types;

namespace Oracle.DataAccess.Client
{
	public sealed class OracleConnection : IDisposable
	{
		internal readonly NpgsqlConnection Con;
		// ODP.NET allows several open readers on one connection, Npgsql only one: a new reader
		// closes the one before it.
		internal OracleDataReader LastReader;

		// "Data Source=host[:port][/database];User Id=...;Password=..." maps onto Npgsql's Host,
		// Port (default 5432) and Database (default nyxorcl), Username and Password, like
		// Oracle's easy-connect "host[:port][/service]"; "Connection Timeout" becomes Timeout and
		// any other keyword is passed on as it is.
		public OracleConnection(String connectionString)
		{
			DbConnectionStringBuilder ocsb = new DbConnectionStringBuilder();
			ocsb.ConnectionString = connectionString;
			NpgsqlConnectionStringBuilder ncsb = new NpgsqlConnectionStringBuilder();
			ncsb.Database = "nyxorcl";
			foreach (String key in ocsb.Keys) {
				String val = ocsb[key].ToString();
				switch (key.ToLowerInvariant()) {
					case "data source":
						Match m = Regex.Match(val, @"^([^:/]+)(?::(\d+))?(?:/(.+))?$");
						ncsb.Host = m.Groups[1].Value;
						if (m.Groups[2].Success) {
							ncsb.Port = int.Parse(m.Groups[2].Value);
						}
						if (m.Groups[3].Success) {
							ncsb.Database = m.Groups[3].Value;
						}
						break;
					case "user id": ncsb.Username = val; break;
					case "password": ncsb.Password = val; break;
					case "connection timeout": ncsb.Timeout = int.Parse(val); break;
					default: ncsb[key] = val; break;
				}
			}
			Con = new NpgsqlConnection(ncsb.ConnectionString);
			Con.StateChange += delegate(object sender, StateChangeEventArgs e) {
				if (StateChange != null) {
					StateChange(this, e);
				}
			};
		}

		public event StateChangeEventHandler StateChange;

		public ConnectionState State
		{
			get { return Con.State; }
		}

		public String ServerVersion
		{
			get { return Con.ServerVersion; }
		}

		public void Open()
		{
			try {
				Con.Open();
			} catch (NpgsqlException e) {
				throw new OracleException(e);
			}
		}

		public void Close()
		{
			Con.Close();
		}

		public void Dispose()
		{
			Con.Dispose();
		}
	}

	public sealed class OracleCommand
	{
		internal readonly NpgsqlCommand Cmd;
		private readonly OracleConnection con;

		public OracleCommand(String cmdText, OracleConnection conn)
		{
			con = conn;
			Cmd = new NpgsqlCommand(Rewrite(cmdText), conn.Con);
			Parameters = new OracleParameterCollection(Cmd.Parameters);
		}

		// Kept only: the stand-in always fetches LONG values whole.
		public int InitialLONGFetchSize { get; set; }

		public OracleParameterCollection Parameters { get; private set; }

		// PostgreSQL 15 lacks two forms of Oracle's SQL that the program writes: "WHERE ROWNUM <= n"
		// (alone at the end, or followed by "AND condition" or by "ORDER BY") becomes "LIMIT n" at
		// the end, "< n" "LIMIT n-1", and a subquery in FROM without an alias gets one. Nothing else
		// is changed.
		internal static String Rewrite(String sql)
		{
			Match m = Regex.Match(sql, @"\s+WHERE\s+ROWNUM\s*<(=?)\s*(\d+)(\s+AND\s+|\s*$|(?=\s+ORDER\s+BY\b))", RegexOptions.IgnoreCase);
			if (m.Success) {
				sql = sql.Substring(0, m.Index) + (m.Groups[3].Value.Trim().Length > 0 ? " WHERE " : String.Empty)
					+ sql.Substring(m.Index + m.Length) + " LIMIT " + (int.Parse(m.Groups[2].Value) - (m.Groups[1].Length > 0 ? 0 : 1));
			}
			MatchCollection froms = Regex.Matches(sql, @"\bFROM\s*\(", RegexOptions.IgnoreCase);
			for (int i = froms.Count - 1; i >= 0; i--) {
				// find the closing bracket, skipping quoted text
				int pos = froms[i].Index + froms[i].Length, depth = 1;
				Boolean quoted = false;
				for (; pos < sql.Length && depth > 0; pos++) {
					if (sql[pos] == '\'') {
						quoted = !quoted;
					} else if (!quoted && sql[pos] == '(') {
						depth++;
					} else if (!quoted && sql[pos] == ')') {
						depth--;
					}
				}
				if (Regex.IsMatch(sql.Substring(pos), @"^\s*(\)|,|$|(WHERE|GROUP|ORDER|LIMIT|UNION|MINUS|INTERSECT|JOIN|INNER|LEFT|RIGHT|FULL|CROSS)\b)", RegexOptions.IgnoreCase)) {
					sql = sql.Substring(0, pos) + " subq" + i + sql.Substring(pos);
				}
			}
			return sql;
		}

		public int ExecuteNonQuery()
		{
			try {
				return Cmd.ExecuteNonQuery();
			} catch (NpgsqlException e) {
				throw new OracleException(e);
			}
		}

		public OracleDataReader ExecuteReader()
		{
			if (con.LastReader != null) {
				con.LastReader.Close();
			}
			try {
				con.LastReader = new OracleDataReader(Cmd.ExecuteReader());
			} catch (NpgsqlException e) {
				throw new OracleException(e);
			}
			return con.LastReader;
		}
	}

	public sealed class OracleParameterCollection
	{
		private readonly NpgsqlParameterCollection prms;

		internal OracleParameterCollection(NpgsqlParameterCollection prms)
		{
			this.prms = prms;
		}

		// The name is given without the colon that marks it in the SQL text.
		public void Add(String name, Object val)
		{
			prms.AddWithValue(name, val);
		}
	}

	public sealed class OracleDataReader
	{
		private readonly NpgsqlDataReader rdr;

		internal OracleDataReader(NpgsqlDataReader rdr)
		{
			this.rdr = rdr;
		}

		public int Depth { get { return rdr.Depth; } }
		public int FieldCount { get { return rdr.FieldCount; } }
		public Boolean HasRows { get { return rdr.HasRows; } }
		public Boolean IsClosed { get { return rdr.IsClosed; } }
		public int RecordsAffected { get { return rdr.RecordsAffected; } }

		public Boolean Read()
		{
			try {
				return rdr.Read();
			} catch (NpgsqlException e) {
				throw new OracleException(e);
			}
		}

		public Boolean NextResult()
		{
			try {
				return rdr.NextResult();
			} catch (NpgsqlException e) {
				throw new OracleException(e);
			}
		}

		public void Close()
		{
			rdr.Close();
		}

		// Oracle reports unquoted names in upper case.
		public String GetName(int i) { return rdr.GetName(i).ToUpperInvariant(); }
		public Boolean IsDBNull(int i) { return rdr.IsDBNull(i); }
		public Type GetFieldType(int i) { return rdr.GetFieldType(i); }
		public String GetDataTypeName(int i) { return rdr.GetDataTypeName(i); }
		public Object GetValue(int i) { return rdr.GetValue(i); }
		public int GetInt32(int i) { return rdr.GetInt32(i); }
		public String GetString(int i) { return rdr.GetString(i); }
		public Boolean GetBoolean(int i) { return rdr.GetBoolean(i); }
		public Byte GetByte(int i) { return rdr.GetByte(i); }
		public long GetBytes(int i, long dataIndex, Byte[] buffer, int bufferIndex, int length) { return rdr.GetBytes(i, dataIndex, buffer, bufferIndex, length); }
		public Char GetChar(int i) { return rdr.GetChar(i); }
		public long GetChars(int i, long dataIndex, Char[] buffer, int bufferIndex, int length) { return rdr.GetChars(i, dataIndex, buffer, bufferIndex, length); }
		public DateTime GetDateTime(int i) { return rdr.GetDateTime(i); }
		public Double GetDouble(int i) { return rdr.GetDouble(i); }
		public float GetFloat(int i) { return rdr.GetFloat(i); }
		public TimeSpan GetTimeSpan(int i) { return rdr.GetTimeSpan(i); }
		public int GetValues(Object[] values) { return rdr.GetValues(values); }
		public OracleDecimal GetOracleDecimal(int i) { return new OracleDecimal(Convert.ToDecimal(rdr.GetValue(i))); }
		public OracleString GetOracleString(int i) { return new OracleString(rdr.GetString(i)); }
	}

	public sealed class OracleDataAdapter
	{
		internal readonly NpgsqlDataAdapter Adpt;

		public OracleDataAdapter()
		{
			Adpt = new NpgsqlDataAdapter();
		}

		public OracleDataAdapter(String selectCommandText, OracleConnection conn)
		{
			Adpt = new NpgsqlDataAdapter(new OracleCommand(selectCommandText, conn).Cmd);
		}

		public OracleCommand SelectCommand
		{
			set { Adpt.SelectCommand = value.Cmd; }
		}

		public int Fill(DataSet ds)
		{
			try {
				int rows = Adpt.Fill(ds);
				foreach (DataTable dt in ds.Tables) {
					UpperNames(dt);
				}
				return rows;
			} catch (NpgsqlException e) {
				throw new OracleException(e);
			}
		}

		public int Fill(DataTable dt)
		{
			try {
				int rows = Adpt.Fill(dt);
				UpperNames(dt);
				return rows;
			} catch (NpgsqlException e) {
				throw new OracleException(e);
			}
		}

		// Oracle reports unquoted names in upper case; Update still finds the columns, since a
		// DataTable looks names up regardless of case.
		private static void UpperNames(DataTable dt)
		{
			foreach (DataColumn col in dt.Columns) {
				col.ColumnName = col.ColumnName.ToUpperInvariant();
			}
		}

		public int Update(DataSet ds)
		{
			try {
				return Adpt.Update(ds);
			} catch (NpgsqlException e) {
				throw new OracleException(e);
			}
		}
	}

	public sealed class OracleCommandBuilder
	{
		// Npgsql's builder hooks itself onto the adapter and writes its commands at Update.
		public OracleCommandBuilder(OracleDataAdapter da)
		{
			new NpgsqlCommandBuilder(da.Adpt);
		}
	}

	public sealed class OracleException : DbException
	{
		// The message is the server's (or Npgsql's) own.
		internal OracleException(NpgsqlException e) : base(e.Message, e)
		{
		}
	}
}

namespace Oracle.DataAccess.Types
{
	public struct OracleDecimal
	{
		private readonly Decimal val;

		internal OracleDecimal(Decimal val)
		{
			this.val = val;
		}

		public static explicit operator int(OracleDecimal val)
		{
			return (int)val.val;
		}
	}

	public struct OracleString
	{
		private readonly String val;

		internal OracleString(String val)
		{
			this.val = val;
		}

		public override String ToString()
		{
			return val;
		}
	}
}
