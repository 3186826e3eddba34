using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

namespace Nyx.Classes
{
	/// <summary>
	/// Management class for background threads and invoking of queries.
	/// </summary>
	internal class ThreadHelper
	{
		/// <summary>
		/// Shared by the instance methods below; each reads dbm.ErrExc and dbm.LastQuery right
		/// after its own call, so one instance assumes one call at a time.
		/// </summary>
		DBManagement dbm;

		public ThreadHelper(DBManagement dbm) { this.dbm = dbm; }

		/// <summary>
		/// Executes an background sql query with return DataSet.
		/// </summary>
		/// <param name="strThrStart">DBThreadStartParam thread start parament.</param>
		/// <param name="strThrReturn">DBThreadReturnParam thread end parameter.</param>
		public static void ExecSelQuery(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			DBHelper dbH = strThrStart.Dbh;
			DataSet ds = new DataSet("NyxQueryResult");
			//DataSet receives query locale
			ds.Locale = Nyx.NyxMain.NyxCI;

			// FillDS reports failure by returning false and leaving the exception on the helper,
			// so the error is copied from dbH.ErrExc instead of being caught here.
			if (!dbH.FillDS(strThrStart.Param1, ref ds))
			{
				strThrReturn.DBException = dbH.ErrExc;
				// On failure Data1 and Data2 stay unset, so callers must check DBException before
				// reading the result.
				return;
			}

			// Data1 carries the filled DataSet and Data2 echoes the query text, so the receiver
			// can show which statement produced the result.
			strThrReturn.Data1 = ds;
			strThrReturn.Data2 = strThrStart.Param1;
		}

		/// <summary>
		/// Executes an background sql query without return DataSet
		/// </summary>
		/// <param name="strThrStart">DBThreadStartParam thread start parament.</param>
		/// <param name="strThrReturn">DBThreadReturnParam thread end parameter.</param>
		public static void ExecNonQuery(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			// Data1 is set before execution, so the query text comes back even when the statement
			// fails.
			strThrReturn.Data1 = strThrStart.Param1;
			DBHelper dbH = strThrStart.Dbh;

			if (!dbH.ExecuteNonQuery(strThrStart.Param1))
			{
				strThrReturn.DBException = dbH.ErrExc;
				return;
			}

			// Data2 and AffRows are only set on success; on failure only Data1 and DBException are
			// filled.
			strThrReturn.Data2 = strThrStart.Param1;
			// Read right after ExecuteNonQuery, so the count belongs to this statement.
			strThrReturn.AffRows = dbH.RecordsAffected;
		}

		/// <summary>
		/// Obj must hold a boxed bool or the cast throws; on success Data1 holds the list of
		/// preview objects.
		/// </summary>
		public void GetPreviewObjects(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			List<PreviewObject> poAry;
			// The failure is read from dbm, not from the DBHelper passed in.
			if (!dbm.PreviewGetObjects((bool)strThrStart.Obj, strThrStart.Dbh, out poAry))
			{ strThrReturn.DBException = dbm.ErrExc; return; }

			strThrReturn.Data1 = poAry;
		}

		/// <summary>
		/// Initializes previewing of data inside a database table.
		/// </summary>
		/// <param name="strThrStart">DBThreadStartParam thread start parament.</param>
		/// <param name="strThrReturn">DBThreadReturnParam thread end parameter.</param>
		public void InitPreview(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			PreviewQuery pq;

			// An Obj that is not a PreviewQuery yields an empty DBException and leaves every other
			// return field unset.
			if ((pq = strThrStart.Obj as PreviewQuery) != null)
			{
				int numRecs;
				DataSet ds;

				Queue<string> gq;
				// On success DS holds the first page, AffRows the record count from PreviewInit
				// and the first string queue holds gq.
				if (dbm.PreviewInit(pq, out numRecs, out ds, out gq, strThrStart.Dbh, strThrStart.ThrAction))
				{
					strThrReturn.DS = ds;
					strThrReturn.AffRows = numRecs;

					strThrReturn.SetGQString1(gq);
				}
				else
					strThrReturn.DBException = dbm.ErrExc;

				// Data1 and Query are filled on both success and failure, so the receiver can
				// always tell which preview and statement the result belongs to.
				strThrReturn.Data1 = strThrStart.Param1;
				strThrReturn.Query = dbm.LastQuery;
			}
			else
				strThrReturn.DBException = new DBException();
		}

		/// <summary>
		/// Get next or last or previous resultset inside a preview list.
		/// </summary>
		/// <param name="strThrStart">DBThreadStartParam thread start parament.</param>
		/// <param name="strThrReturn">DBThreadReturnParam thread end parameter.</param>
		public void GetPreviewNextLastPrev(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			DataSet ds;
			PreviewQuery pq;

			// An Obj that is not a PreviewQuery leaves strThrReturn untouched, without setting
			// DBException, so the caller sees neither data nor an error.
			if ((pq = strThrStart.Obj as PreviewQuery) != null)
			{
				if (dbm.PreviewGet(pq, out ds, strThrStart.Dbh))
					strThrReturn.DS = ds;
				else
					strThrReturn.DBException = dbm.ErrExc;

				strThrReturn.Data1 = strThrStart.Param1;
			}
		}

		/// <summary>
		/// Initialization of SqlBuilder.
		/// </summary>
		/// <param name="strThrStart">DBThreadStartParam thread start parament.</param>
		/// <param name="strThrReturn">DBThreadReturnParam thread end parameter.</param>
		public void InitSqlBldr(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			bool[] objAryValues;

			// Obj must be a bool array of at least three elements: tables, views and procedures,
			// in that order.
			objAryValues = (bool[])strThrStart.Obj;

			if (objAryValues[0])
			{
				Queue<string> q;
				if (dbm.GetTables(out q, true, strThrStart.Dbh))
					strThrReturn.SetGQString1(q);
				else
					strThrReturn.DBException = dbm.ErrExc;
			}
			// Each later fetch runs only while no earlier one has failed, so DBException always
			// holds the first error.
			if (objAryValues[1] && strThrReturn.DBException == null)
			{
				Queue<string> q;
				if (dbm.GetViews(out q, true, strThrStart.Dbh))
					strThrReturn.SetGQString2(q);
				else
					strThrReturn.DBException = dbm.ErrExc;
			}
			if (objAryValues[2] && strThrReturn.DBException == null)
			{
				Queue<string> q;
				if (dbm.GetProcedures(out q, true, strThrStart.Dbh))
					strThrReturn.SetGQString3(q);
				else
					strThrReturn.DBException = dbm.ErrExc;
			}
		}

		/// <summary>
		///  Get tables from actual database.
		/// </summary>
		/// <param name="strThrStart">DBThreadStartParam thread start parameter.</param>
		/// <param name="strThrReturn">DBThreadReturnParam thread end parameter.</param>
		public void GetTables(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			Queue<string> q;

			if (dbm.GetTables(out q, ((bool)strThrStart.Obj), strThrStart.Dbh))
				strThrReturn.SetGQString1(q);
			else
				strThrReturn.DBException = dbm.ErrExc;
		}

		/// <summary>
		/// Get details about a database table (e.g. columns).
		/// </summary>
		/// <param name="strThrStart">DBThreadStartParam thread start parameter.</param>
		/// <param name="strThrReturn">DBThreadReturnParam thread end parameter.</param>
		public void GetTableDetails(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			Queue<TableDetails> q;

			if (dbm.GetTableDetails(strThrStart.Param1, out q, strThrStart.Dbh))
				strThrReturn.Data1 = q;
			else
				strThrReturn.DBException = dbm.ErrExc;
		}

		/// <summary>
		/// Get the full description about a database table (e.g. columns).
		/// </summary>
		/// <param name="strThrStart">DBThreadStartParam thread start parameter.</param>
		/// <param name="strThrReturn">DBThreadReturnParam thread end parameter.</param>
		public void GetTableFullDesc(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			Queue<TableDetails> q;

			// Both lookups run even if the first fails, so an index error overwrites an earlier
			// column error, and Data1 or Data2 may be set while DBException is also set.
			if (dbm.GetTableDetails(strThrStart.Param1, out q, strThrStart.Dbh))
				strThrReturn.Data1 = q;
			else
				strThrReturn.DBException = dbm.ErrExc;

			Queue<IndexDetails> indexes;
			if (dbm.GetIndexes(strThrStart.Param1, out indexes, strThrStart.Dbh))
				strThrReturn.Data2 = indexes;
			else
				strThrReturn.DBException = dbm.ErrExc;
		}

		/// <summary>
		/// Get other objects like constraints from database (e.g. columns).
		/// </summary>
		/// <param name="strThrStart">DBThreadStartParam thread start parameter.</param>
		/// <param name="strThrReturn">DBThreadReturnParam thread end parameter.</param>
		public void GetIndexes(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			Queue<IndexDetails> q;

			if (dbm.GetIndexes(strThrStart.Param1, out q, strThrStart.Dbh))
				strThrReturn.Data1 = q;
			else
				strThrReturn.DBException = dbm.ErrExc;
		}

		/// <summary>
		/// Get details about an index.
		/// </summary>
		/// <param name="strThrStart">DBThreadStartParam thread start parameter.</param>
		/// <param name="strThrReturn">DBThreadReturnParam thread end parameter.</param>
		public void GetIndexDescribe(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			Queue<IndexDescribe> q;

			// Param1 and Param2 are both passed through to GetIndexDetails as the index lookup
			// arguments.
			if (dbm.GetIndexDetails(strThrStart.Param1, strThrStart.Param2, out q, strThrStart.Dbh))
				strThrReturn.Data1 = q;
			else
				strThrReturn.DBException = dbm.ErrExc;
		}

		/// <summary>
		///  Get views from actual database.
		/// </summary>
		/// <param name="strThrStart">DBThreadStartParam thread start parameter.</param>
		/// <param name="strThrReturn">DBThreadReturnParam thread end parameter.</param>
		public void GetViews(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			Queue<string> q;

			if (dbm.GetViews(out q, ((bool)strThrStart.Obj), strThrStart.Dbh))
				strThrReturn.SetGQString1(q);
			else
				strThrReturn.DBException = dbm.ErrExc;
		}

		/// <summary>
		/// Get details about a database view.
		/// </summary>
		/// <param name="strThrStart">DBThreadStartParam thread start parameter.</param>
		/// <param name="strThrReturn">DBThreadReturnParam thread end parameter.</param>
		public void GetViewDetails(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			ViewDetails vd;

			if (dbm.GetViewDetails(strThrStart.Param1, out vd, strThrStart.Dbh))
				strThrReturn.Data1 = vd;
			else
				strThrReturn.DBException = dbm.ErrExc;
		}

		/// <summary>
		///  Get stored procedures/functions from actual database.
		/// </summary>
		/// <param name="strThrStart">DBThreadStartParam thread start parameter.</param>
		/// <param name="strThrReturn">DBThreadReturnParam thread end parameter.</param>
		public void GetProcedures(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			Queue<string> q;
			if (dbm.GetProcedures(out q, ((bool)strThrStart.Obj), strThrStart.Dbh))
				strThrReturn.SetGQString1(q);
			else
				strThrReturn.DBException = dbm.ErrExc;
		}

		/// <summary>
		/// Get details about a stored procedure.
		/// </summary>
		/// <param name="strThrStart">DBThreadStartParam thread start parameter.</param>
		/// <param name="strThrReturn">DBThreadReturnParam thread end parameter.</param>
		public void GetProcedureDetails(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			ProcedureDetails ps;

			if (dbm.GetProcedureDetails(strThrStart.Param1, out ps, strThrStart.Dbh))
				strThrReturn.Data1 = ps;
			else
				strThrReturn.DBException = dbm.ErrExc;
		}

		/// <summary>
		///  Get triggers from actual database.
		/// </summary>
		/// <param name="strThrStart">DBThreadStartParam thread start parameter.</param>
		/// <param name="strThrReturn">DBThreadReturnParam thread end parameter.</param>
		public void GetTriggers(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			Queue<string> q;
			
			if (dbm.GetTriggers(out q, ((bool)strThrStart.Obj), strThrStart.Dbh))
				strThrReturn.SetGQString1(q);
			else
				strThrReturn.DBException = dbm.ErrExc;
		}

		/// <summary>
		/// Get details about a trigger.
		/// </summary>
		/// <param name="strThrStart">DBThreadStartParam thread start parameter.</param>
		/// <param name="strThrReturn">DBThreadReturnParam thread end parameter.</param>
		public void GetTriggerDetails(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
		{
			TriggerDetails td;

			if (dbm.GetTriggerDetails(strThrStart.Param1, out td, strThrStart.Dbh))
				strThrReturn.Data1 = td;
			else
				strThrReturn.DBException = dbm.ErrExc;
		}

	}
}
