using System;

namespace Nyx.Classes
{
	/// <summary>
	/// A database error, carrying the driver's exception as its inner exception.
	/// </summary>
	public class DBException : Exception
	{
		public DBException() { }
		public DBException(string message) : base(message) { }
		public DBException(string message, Exception inner) : base(message, inner) { }
	}

	/// <summary>
	/// What a background database thread was started for.
	/// </summary>
	public enum DatabaseAction { PreviewInit, PreviewFilter }

	/// <summary>
	/// The actions of TableManagement.ExecTableQuery.
	/// </summary>
	public enum TableAction
	{
		TableAnalyze, TableCheck, TableDrop, TableOptimize, TableRepair, TableTruncate,
		FieldDrop, IndexDrop, IndexRebuild, IndexAnalyze, ViewDrop
	}

	/// <summary>
	/// Hands a background thread its helper, parameters and action.
	/// </summary>
	public class DBThreadStartParam
	{
		public DBHelper Dbh { get; set; }
		public string Param1 { get; set; }
		public string Param2 { get; set; }
		public object Obj { get; set; }
		public DatabaseAction ThrAction { get; set; }
	}

	/// <summary>
	/// One column of a table; HasIndex holds the index flags (P, I, U, F).
	/// </summary>
	public class TableDetails
	{
		public string Name { get; set; }
		public string Type { get; set; }
		public string Null { get; set; }
		public string DefaultValue { get; set; }
		public string Extra { get; set; }
		public string Collation { get; set; }
		public string Comment { get; set; }
		public string HasIndex { get; set; }
		public string Length { get; set; }
		public string Precision { get; set; }
	}

	/// <summary>
	/// One index of a table.
	/// </summary>
	public class IndexDetails
	{
		public string Name { get; set; }
		public string Tablename { get; set; }
		public string Status { get; set; }
		public string Analyzed { get; set; }
		public bool IsUnique { get; set; }
		public bool IsPrimary { get; set; }
		public bool IsClustered { get; set; }
		public bool IsFulltext { get; set; }
		public bool Descending { get; set; }
	}

	/// <summary>
	/// One column of an index.
	/// </summary>
	public class IndexDescribe
	{
		public string Name { get; set; }
		public string Type { get; set; }
		public string Position { get; set; }
		public string Subpart { get; set; }
		public string Descend { get; set; }
	}

	/// <summary>
	/// A table or view offered for preview.
	/// </summary>
	public class PreviewObject
	{
		public PreviewObject(string name, string type) { Name = name; Type = type; }
		public string Name { get; set; }
		public string Type { get; set; }
	}

	/// <summary>
	/// What a preview page reads: table, columns, filter and page.
	/// </summary>
	public class PreviewQuery
	{
		public string Table { get; set; }
		public string Columns { get; set; } = "*";
		public string WhereStm { get; set; } = string.Empty;
		public int RowStart { get; set; }
		public int RowsPerPage { get; set; }
	}

	/// <summary>
	/// Rows and sizes of one table.
	/// </summary>
	public class TableStatistic
	{
		public string Name { get; set; }
		public int Rows { get; set; }
		public double Size { get; set; }
		public int FieldCount { get; set; }
		public string MSSize { get; set; }
		public string AddInfo { get; set; }
	}

	/// <summary>
	/// A call handed from a background thread to the UI thread.
	/// </summary>
	public delegate void ThrdCom();
}
