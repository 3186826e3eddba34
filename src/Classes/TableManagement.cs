/*
 * Runs maintenance statements such as analyze, check, drop, optimize, repair and truncate on
 * tables, columns, indexes and views for the database type of the current connection profile.
 * GetQuery chooses, per action and database type, the text to put before and after each object
 * name; ExecTableQuery wraps every listed name between them and runs the statements one by one
 * through DBHelper, stopping at the first failure. MySQL names are backtick-quoted with embedded
 * backticks doubled, while the other types get the name bare or in double quotes. Errors are kept
 * in errExc for the caller instead of being thrown.
 */
using System;
using Nyx.AppDialogs;
using NyxSettings;

namespace Nyx.Classes
{
	// ############################

	internal class TableManagement
	{
		/// <summary>
		/// Helper used to run each built statement; supplied by the caller.
		/// </summary>
		private DBHelper dbh;
		/// <summary>
		/// Captured once in the constructor, so a later change of the connection profile is not
		/// seen by this instance.
		/// </summary>
		private DBType dbType;
		
		/// <summary>
		/// Set by GetQuery for an unsupported action or database type, and by ExecTableQuery from
		/// the helper when a statement fails.
		/// </summary>
		private Exception errExc;
		public Exception ErrExc
		{
			get {return this.errExc;}
		}
		
		// ==========================================
		
		public TableManagement(DBHelper pDbh)
		{
			dbType = NyxMain.ConProfile.ProfileDBType;
			dbh = pDbh;
		}
		
		// ==========================================
		
		private static String EscapeMySqlName(String name)
		{
			// Null is passed through; String.Format then writes it as an empty string.
			if (name == null) {
				return name;
			}
			// Doubling keeps a backtick inside a backtick-quoted identifier: a`b becomes a``b,
			// giving `a``b`.
			return name.Replace("`", "``");
		}
		
		// ==========================================
		
		private bool GetQuery(StructTableOptions tblOpt, out StructQuery strQry)
		{
			
			// suffix starts empty so branches that set only prefix add nothing after the name;
			// every branch that returns true sets prefix.
			strQry = new StructQuery();
			strQry.suffix = String.Empty;
			
			switch (tblOpt.tblAction) {
				case TableAction.TableAnalyze: {
					switch (dbType) {
						case DBType.MYSQL: {
							strQry.prefix = "ANALYZE TABLE `";
							strQry.suffix = "`";
							return true;
						}
						case DBType.ORACLE: {
							strQry.prefix = "ANALYZE TABLE ";
							// addOpt changes only Oracle ANALYZE and DROP; every other action and
							// type ignores it.
							if (tblOpt.addOpt) {
								strQry.suffix = " COMPUTE STATISTICS";
							}
							return true;
						}
						case DBType.POSTGRESQL:
						case DBType.MSSQL: {
							strQry.prefix = "ANALYZE TABLE ";
							return true;
						}
						default: {
							errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));
							return false;
						}
					}
				}
				
				case TableAction.TableCheck: {
					switch (dbType) {
						case DBType.MYSQL: {
							strQry.prefix = "CHECK TABLE `";
							strQry.suffix = "`";
							return true;
						}
						case DBType.ORACLE:
						case DBType.POSTGRESQL:
						case DBType.MSSQL: {
							strQry.prefix = "CHECK TABLE ";
							return true;
						}
						default: {
							errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));
							return false;
						}
					}
				}
				
				case TableAction.TableDrop: {
					switch (dbType) {
						case DBType.MYSQL: {
							strQry.prefix = "DROP TABLE `";
							strQry.suffix = "`";
							return true;
						}
						case DBType.ORACLE: {
							strQry.prefix = "DROP TABLE ";
							if (tblOpt.addOpt) {
								strQry.suffix = " PURGE";
							}
							return true;
						}
						case DBType.POSTGRESQL:
						case DBType.MSSQL: {
							strQry.prefix = "DROP TABLE ";
							return true;
						}
						default: {
							errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));
							return false;
						}
					}
				}
				
				case TableAction.TableOptimize: {
					switch (dbType) {
						case DBType.MYSQL: {
							strQry.prefix = "OPTIMIZE TABLE `";
							strQry.suffix = "`";
							return true;
						}
						case DBType.ORACLE:
						case DBType.POSTGRESQL:
						case DBType.MSSQL: {
							strQry.prefix = "OPTIMIZE TABLE ";
							return true;
						}
						default: {
							errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));
							return false;
						}
					}
				}
				
				case TableAction.TableRepair: {
					switch (dbType) {
						case DBType.MYSQL: {
							strQry.prefix = "REPAIR TABLE `";
							strQry.suffix = "`";
							return true;
						}
						case DBType.ORACLE:
						case DBType.POSTGRESQL:
						case DBType.MSSQL: {
							strQry.prefix = "REPAIR TABLE ";
							return true;
						}
						default: {
							errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));
							return false;
						}
					}
				}
				
				case TableAction.TableTruncate: {
					switch (dbType) {
						case DBType.MYSQL: {
							strQry.prefix = "TRUNCATE TABLE `";
							strQry.suffix = "`";
							return true;
						}
						case DBType.ORACLE:
						case DBType.POSTGRESQL:
						case DBType.MSSQL: {
							strQry.prefix = "TRUNCATE TABLE ";
							return true;
						}
						default: {
							errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));
							return false;
						}
					}
				}
				
				case TableAction.FieldDrop: {
					switch (dbType) {
						case DBType.MYSQL: {
							// Here the table goes into the prefix and objectList holds column
							// names: table t and column c give ALTER TABLE `t` DROP COLUMN `c`.
							strQry.prefix = String.Format(NyxMain.NyxCI, "ALTER TABLE `{0}` DROP COLUMN `", EscapeMySqlName(tblOpt.table));
							strQry.suffix = "`";
							return true;
						}
						case DBType.ORACLE:
						case DBType.POSTGRESQL:
						case DBType.MSSQL: {
							strQry.prefix = String.Format(NyxMain.NyxCI, "ALTER TABLE {0} DROP COLUMN ", tblOpt.table);
							return true;
						}
						default: {
							errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));
							return false;
						}
					}
				}
				
				case TableAction.IndexDrop: {
					switch (dbType) {
						case DBType.MYSQL: {
							strQry.prefix = "DROP INDEX `";
							// MySQL names the table after the index: index ix on table t gives
							// DROP INDEX `ix` ON `t`.
							strQry.suffix = String.Format(NyxMain.NyxCI, "` ON `{0}`", EscapeMySqlName(tblOpt.table));
							return true;
						}
						case DBType.ORACLE:
						case DBType.POSTGRESQL:
						case DBType.MSSQL: {
							// The other types wrap the index name in double quotes and use no
							// table.
							strQry.prefix = "DROP INDEX \"";
							strQry.suffix = "\"";
							return true;
						}
						default: {
							errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));
							return false;
						}
					}
				}
				
				case TableAction.IndexRebuild: {
					switch (dbType) {
						case DBType.MYSQL: {
							strQry.prefix =  "ALTER INDEX `";
							strQry.suffix = "` REBUILD";
							return true;
						}
						case DBType.ORACLE:
						case DBType.POSTGRESQL:
						case DBType.MSSQL: {
							strQry.prefix =  "ALTER INDEX ";
							strQry.suffix = " REBUILD";
							return true;
						}
						default: {
							errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));
							return false;
						}
					}
				}
				
				case TableAction.IndexAnalyze: {
					switch (dbType) {
						case DBType.MYSQL: {
							strQry.prefix =  "ANALYZE INDEX `";
							strQry.suffix = "` VALIDATE STRUCTURE";
							return true;
						}
						case DBType.ORACLE:
						case DBType.POSTGRESQL:
						case DBType.MSSQL: {
							strQry.prefix =  "ANALYZE INDEX ";
							strQry.suffix = " VALIDATE STRUCTURE";
							return true;
						}
						default: {
							errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));
							return false;
						}
					}
				}
				
				case TableAction.ViewDrop: {
					switch (dbType) {
						case DBType.MYSQL: {
							strQry.prefix =  "DROP VIEW `";
							strQry.suffix = "`";
							return true;
						}
						case DBType.ORACLE:
						case DBType.POSTGRESQL:
						case DBType.MSSQL: {
							strQry.prefix =  "DROP VIEW ";
							return true;
						}
						default: {
							errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));
							return false;
						}
				}
				}
				
				// An action with no branch above is reported with its own message.
				default: {
					errExc = new DBException(GuiHelper.GetResourceMsg("TableActionIdentErr"));
					return false;
				}
			}
			
		}

		// ==========================================
		
		public bool ExecTableQuery(StructTableOptions tblOpt)
		{
			StructQuery tmpStrQry;
			string strQry;
			// When GetQuery fails, errExc already holds its error and nothing is executed.
			if (GetQuery(tblOpt, out tmpStrQry)) {
				// Statements run in list order and the first failure stops the loop; those already
				// run are not undone here. An empty list returns true with nothing executed.
				foreach (String iter in tblOpt.objectList) {
					String objName = iter;
					if (dbType == DBType.MYSQL) {
						// Only MySQL names are escaped, matching the backtick quoting that only
						// the MySQL branches use.
						objName = EscapeMySqlName(iter);
					}
					// Example: prefix "DROP TABLE `", name a``b and suffix "`" give DROP TABLE
					// `a``b`.
					strQry = String.Format(NyxMain.NyxCI, "{0}{1}{2}", tmpStrQry.prefix, objName, tmpStrQry.suffix);
					if (!dbh.ExecuteNonQuery(strQry)) {
						// The helper's error is copied so the caller reads it from this class's
						// ErrExc.
						errExc = dbh.ErrExc;
						return false;
					}
				}
				return true;
			}
			return false;
		}
		
		/* =============================================================
		 * ==================== Misc & Delegates =======================
		 * =============================================================
		 */
		
		public struct StructTableOptions {
			/// <summary>
			/// tblAction chooses the statement, objectList the names each statement runs on, table
			/// is used only by FieldDrop and the MySQL IndexDrop, and addOpt only by the Oracle
			/// branches.
			/// </summary>
			public TableAction tblAction;
			public String[] objectList;
			public String table;
			public Boolean addOpt;
		}
		
		/// <summary>
		/// Pairs an action with its resulting error for the callback delegate below.
		/// </summary>
		public struct TblThreadReturnVars {
			public TableAction tblAction;
			public Exception errExc;
		}
		public delegate void TblThrdPDelegate(TblThreadReturnVars param);
		
		/// <summary>
		/// The text GetQuery puts before and after each object name.
		/// </summary>
		private struct StructQuery {
			public String prefix;
			public String suffix;
		}
		
		
	}
}
