/*
 * Reads database schema information (databases, triggers, views, procedures, tables, columns and
 * indexes), paged preview data and table statistics through a caller-supplied DBHelper, using the
 * SQL dialect chosen by the database type given to the constructor. Most methods follow one
 * pattern: get a query template from DBHelper.GetQuery, insert object names with string.Format,
 * run it with ExecuteReader, walk the rows with Read and GetValue, close the reader in a finally
 * block, and fill an out collection. Each returns true on success; on failure it returns false and
 * stores a DBException that callers read through ErrExc. Because the DBHelper holds one open
 * reader at a time, each query is closed before the next one starts, and the composite methods
 * (PreviewGetObjects, PreviewInit, GetTableStat) call the simpler ones in sequence on the same
 * helper. LastQuery exposes the SQL most recently built by the preview methods.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Nyx.Classes
{
    using NyxSettings;
    using System.Data;

    /// <summary>
    /// Stateless apart from the database type, the last error and the last preview query, so one
    /// instance can be reused for many calls against the same kind of connection; the DBHelper
    /// passed to each method supplies the connection and the per-dialect query templates.
    /// </summary>
    internal class DBManagement
    {
        /// <summary>
        /// Fixed at construction; every public method switches on it to pick column positions,
        /// query templates and SQL syntax, and types a method does not handle are rejected with the
        /// DatabaseNotSupportedErr message.
        /// </summary>
        private NyxSettings.DBType dbType;
        /// <summary>
        /// Assigned only on failure paths and never cleared, so after a successful call ErrExc can
        /// still hold the error of an earlier failed call; callers should read it only after a
        /// method returned false.
        /// </summary>
        private DBException errExc;
        public DBException ErrExc
        {
            get { return errExc; }
        }
        /// <summary>
        /// Written only by PreviewInit and PreviewGet, which store each SQL statement they build
        /// here before running it; if a preview fails part-way, it holds the statement that was
        /// being run at that point, such as the COUNT query.
        /// </summary>
        private string lastQuery = string.Empty;
        public string LastQuery
        {
            get { return lastQuery; }
        }
        /// <summary>
        /// Constructor for the DBManagement class
        /// </summary>
        /// <param name="dbType">The database type</param>
        public DBManagement(NyxSettings.DBType dbType)
        {
            // No check is made here; a type that a method does not support is rejected by that
            // method when it is called, so construction never fails.
            this.dbType = dbType;
        }

        /// <summary>
        /// Escapes single quotes for use inside a SQL string literal
        /// </summary>
        /// <param name="value">The value to escape</param>
        /// <returns>The escaped value</returns>
        private static string EscapeLiteral(string value)
        {
            // A null value is passed through unchanged, so a null name gives an empty literal
            // position in the concatenated SQL rather than an exception here.
            if (value == null)
            {
                return null;
            }
            // Doubling each quote keeps the value inside a single-quoted SQL literal, for example
            // it's becomes it''s; this helper is used only where a name sits between quotes, not
            // where a name is inserted as an identifier.
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Fills a queue with the list of databases that are visible to the connected user
        /// </summary>
        /// <param name="qDbs">A queue with the names of the databases</param>
        /// <returns>True = success</returns>
        public bool GetDatabases(out Queue<string> qDbs, DBHelper dbh)
        {
            // The queue is created before any check so the out parameter is always assigned; on
            // every failure path the caller gets an empty or partly filled queue.
            qDbs = new Queue<string>();

            // Only MySQL and MSSQL can list databases here; for other types no query is run and
            // the method returns false at once.
            if (dbType != NyxSettings.DBType.MYSQL && dbType != NyxSettings.DBType.MSSQL)
            {
                errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));

                return false;
            }

            // DBHelper supplies the dialect-specific query text for listing databases; a false
            // result means the query could not run and DBHelper's own ErrExc holds the cause.
            if (dbh.ExecuteReader(dbh.GetQuery(DBHelper.EnumGetQueryType.Databases)))
            {
                try
                {
                    // Each row adds the text of its first column, so the queue keeps the order in
                    // which the server returned the names.
                    while (dbh.Read())
                    {
                        qDbs.Enqueue(dbh.GetValue(0).ToString());
                    }
                }
                catch (System.IndexOutOfRangeException e)
                {
                    // The names read before the failure stay in qDbs, and the exception text is
                    // inserted into the localized message as well as being kept as the inner
                    // exception.
                    errExc = new DBException(GuiHelper.GetResourceMsg("DatabasesRetrieveErr", new string[] { e.Message.ToString() }), e);

                    return false;
                }
                finally
                {
                    // Closing here releases the helper's single reader on both the success and the
                    // caught-exception path, so the next query on the same DBHelper can open a new
                    // one.
                    dbh.Close();
                }

                return true;
            }

            // Reached only when ExecuteReader failed; DBHelper's ErrExc is wrapped both as message
            // text and as the inner exception.
            errExc = new DBException(GuiHelper.GetResourceMsg("DatabasesRetrieveErr", new string[] { dbh.ErrExc.Message.ToString() }), dbh.ErrExc);

            return false;
        }

        /// <summary>
        /// Get a queue with triggers for this database
        /// </summary>
        /// <param name="qTriggers">Queue with trigger names on access</param>
        /// <returns>True = success</returns>
        public bool GetTriggers(out Queue<string> qTriggers, bool userscope, DBHelper dbh)
        {
            string query = string.Empty;
            qTriggers = new Queue<string>();

            // Oracle and MySQL honour userscope and choose between the user and all-objects
            // trigger queries, while MSSQL and PostgreSQL always use the user query whatever
            // userscope says.
            switch (this.dbType)
            {
                case NyxSettings.DBType.ORACLE:
                case NyxSettings.DBType.MYSQL:

                    if (userscope)
                    {
                        query = dbh.GetQuery(DBHelper.EnumGetQueryType.UserTriggers);
                    }
                    else
                    {
                        query = dbh.GetQuery(DBHelper.EnumGetQueryType.AllTriggers);
                    }
                    break;
                case NyxSettings.DBType.MSSQL:
                case NyxSettings.DBType.POSTGRESQL:
                    query = dbh.GetQuery(DBHelper.EnumGetQueryType.UserTriggers);
                    break;
                // ODBC and any type not listed fail before a query is run, leaving qTriggers
                // empty.
                case NyxSettings.DBType.ODBC:
                default:
                    errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));
                    return false;
            }

            if (dbh.ExecuteReader(query))
            {
                try
                {
                    while (dbh.Read())
                    {
                        qTriggers.Enqueue(dbh.GetValue(0).ToString());
                    }
                }
                catch (System.IndexOutOfRangeException e)
                {
                    // Unlike GetDatabases, the message here carries no exception text; the cause
                    // is available only as the inner exception.
                    errExc = new DBException(GuiHelper.GetResourceMsg("TriggerGetErr"), e);

                    return false;
                }
                finally
                {
                    dbh.Close();
                }

                return true;
            }

            // ExecuteReader failed, so the helper's ErrExc becomes the inner exception.
            errExc = new DBException(GuiHelper.GetResourceMsg("TriggerGetErr"), dbh.ErrExc);

            return false;
        }

        /// <summary>
        /// Get a list with trigger details
        /// </summary>
        /// <param name="trigger">Name of the trigger</param>
        /// <param name="strTriggerDet">Trigger details structure</param>
        /// <returns>True = success</returns>
        public bool GetTriggerDetails(string trigger, out TriggerDetails strTriggerDet, DBHelper dbh)
        {
            string query;
            string[] triggerInfo;
            string createStmItem;

            // The details object is created and named before the query so the out parameter is
            // always assigned, even when the query fails.
            strTriggerDet = new TriggerDetails();
            strTriggerDet.Name = trigger;
            // The trigger name replaces {0} in the template, formatted with NyxMain.NyxCI; the
            // name is inserted as given, without escaping.
            query = string.Format(NyxMain.NyxCI, dbh.GetQuery(DBHelper.EnumGetQueryType.TriggerDetails), new object[] { trigger });
            // An empty column name means that no column is copied into CreateStm, which is the
            // case for MSSQL and any type the switch below does not list.
            createStmItem = string.Empty;

            // Picks the result column that holds the trigger body: ACTION_STATEMENT for MySQL and
            // PostgreSQL, TRIGGER_BODY for Oracle. This method has no unsupported-type branch, so
            // every type runs the query.
            switch (dbType)
            {
                case NyxSettings.DBType.MYSQL:
                case NyxSettings.DBType.POSTGRESQL:
                    createStmItem = "ACTION_STATEMENT";
                    break;
                case NyxSettings.DBType.ORACLE:
                    createStmItem = "TRIGGER_BODY";
                    break;
            }

            if (dbh.ExecuteReader(query))
            {
                try
                {
                    // Only the first row is read; a trigger name matching no row still returns
                    // true, with an empty Info queue and no CreateStm.
                    if (dbh.Read())
                    {
                        for (int i = 0; i < dbh.FieldCount; i++)
                        {
                            // Each column of the row becomes a pair of column name and value text,
                            // so Info lists every field the details query returned, in column
                            // order.
                            triggerInfo = new string[2] { dbh.GetName(i).ToString(), dbh.GetValue(i).ToString() };

                            // The match is an exact, case-sensitive comparison; for a MySQL row
                            // with an ACTION_STATEMENT column, that column's value goes to
                            // CreateStm and the pair is still added to Info.
                            if (createStmItem.Length > 0 && triggerInfo[0] == createStmItem)
                            {
                                strTriggerDet.CreateStm = triggerInfo[1];
                            }
                            strTriggerDet.Info.Enqueue(triggerInfo);
                        }
                    }

                    // Returning from inside try still runs the finally block, so the reader is
                    // closed before the caller gets true.
                    return true;
                }
                catch (System.IndexOutOfRangeException e)
                {
                    errExc = new DBException(GuiHelper.GetResourceMsg("TriggerGetDetailsErr"), e);

                    return false;
                }
                finally
                {
                    dbh.Close();
                }
            }

            errExc = new DBException(GuiHelper.GetResourceMsg("TriggerGetDetailsErr"), dbh.ErrExc);

            return false;
        }

        /// <summary>
        /// Get a queue with views for this database
        /// </summary>
        /// <param name="qViews">Queue with names of views</param>
        /// <returns>True = success</returns>
        public bool GetViews(out Queue<string> qViews, bool userscope, DBHelper dbh)
        {
            string query = string.Empty;
            qViews = new Queue<string>();

            // MySQL and MSSQL always use the user views query and ignore userscope; Oracle and
            // PostgreSQL switch between user and all views.
            switch (this.dbType)
            {
                case NyxSettings.DBType.MYSQL:
                case NyxSettings.DBType.MSSQL:
                    query = dbh.GetQuery(DBHelper.EnumGetQueryType.UserViews);
                    break;
                case NyxSettings.DBType.ORACLE:
                case NyxSettings.DBType.POSTGRESQL:
                    if (userscope)
                    {
                        query = dbh.GetQuery(DBHelper.EnumGetQueryType.UserViews);
                    }
                    else
                    {
                        query = dbh.GetQuery(DBHelper.EnumGetQueryType.AllViews);
                    }
                    break;
                default:
                    errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));
                    return false;
            }

            if (dbh.ExecuteReader(query))
            {
                try
                {
                    // Only the PostgreSQL all-views query is read with the schema in column 1;
                    // every other case uses column 0 alone, so that column must not be read for
                    // them.
                    bool addSchema = false;
                    if (!userscope && dbType == NyxSettings.DBType.POSTGRESQL)
                    {
                        addSchema = true;
                    }

                    while (dbh.Read())
                    {
                        if (addSchema)
                        {
                            string schemaName = dbh.GetValue(1).ToString();
                            // A view outside the current database name is qualified: schema sales,
                            // view v1 and DBName app give sales.v1, while a schema equal to DBName
                            // gives just v1. The comparison is exact and case-sensitive.
                            if (schemaName != NyxMain.DBName)
                            {
                                // The schema.view form built here is what GetViewDetails strips
                                // again for PostgreSQL, by dropping everything up to the first
                                // dot.
                                qViews.Enqueue(string.Format(NyxMain.NyxCI, "{0}.{1}", schemaName, dbh.GetValue(0).ToString()));
                            }
                            else
                            {
                                qViews.Enqueue(dbh.GetValue(0).ToString());
                            }
                        }
                        else
                        {
                            qViews.Enqueue(dbh.GetValue(0).ToString());
                        }
                    }
                }
                catch (System.IndexOutOfRangeException e)
                {
                    errExc = new DBException(GuiHelper.GetResourceMsg("ViewGetErr"), e);

                    return false;
                }
                finally
                {
                    dbh.Close();
                }

                return true;
            }

            errExc = new DBException(GuiHelper.GetResourceMsg("ViewGetErr"), dbh.ErrExc);

            return false;
        }

        /// <summary>
        /// Get a list with view details
        /// </summary>
        /// <param name="view">Name of the view</param>
        /// <param name="strViewDet">View details structure</param>
        /// <returns>True = success</returns>
        public bool GetViewDetails(string view, out ViewDetails strViewDet, DBHelper dbh)
        {
            // The details object is created and named first so the out parameter is set on every
            // path, including the unsupported-type return.
            strViewDet = new ViewDetails();
            strViewDet.Name = view;
            // Both templates are fetched before the switch; only the MySQL branch uses the
            // statement query, while the other branches use only the details query.
            string query = dbh.GetQuery(DBHelper.EnumGetQueryType.ViewDetails);
            string queryStm = dbh.GetQuery(DBHelper.EnumGetQueryType.ViewDetailsStm);

            switch (this.dbType)
            {
                case NyxSettings.DBType.MYSQL:

                    // MySQL needs two queries: this first one provides the create statement from
                    // column 1 of its first row, and the second one fills Info.
                    if (dbh.ExecuteReader(string.Format(NyxMain.NyxCI, queryStm, new object[] { view })))
                    {
                        try
                        {
                            if (dbh.Read())
                            {
                                // If no row is returned, CreateStm stays unset and the method
                                // still goes on to the details query.
                                strViewDet.CreateStm = dbh.GetValue(1).ToString();
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("ViewGetDetailsErr"), e);

                            return false;
                        }
                        finally
                        {
                            // The first reader must be closed here, before the second
                            // ExecuteReader, because the helper holds one reader at a time.
                            dbh.Close();
                        }

                        // The details query reads only its first row, turning each column into a
                        // name and value pair in Info.
                        if (dbh.ExecuteReader(string.Format(NyxMain.NyxCI, query, new object[] { view })))
                        {
                            try
                            {
                                if (dbh.Read())
                                {
                                    for (int i = 0; i < dbh.FieldCount; i++)
                                    {
                                        string[] viewInfo = new string[2] { dbh.GetName(i).ToString(), dbh.GetValue(i).ToString() };

                                        strViewDet.Info.Enqueue(viewInfo);
                                    }
                                }
                            }
                            catch (System.IndexOutOfRangeException e)
                            {
                                errExc = new DBException(GuiHelper.GetResourceMsg("ViewGetDetailsErr"), e);

                                return false;
                            }
                            finally
                            {
                                dbh.Close();
                            }

                            return true;
                        }

                        errExc = new DBException(GuiHelper.GetResourceMsg("ViewGetDetailsErr"), dbh.ErrExc);

                        return false;
                    }

                    // The first MySQL query failed; break leads to the final return false, with
                    // this error already stored.
                    errExc = new DBException(GuiHelper.GetResourceMsg("ViewGetDetailsErr"), dbh.ErrExc);

                    break;
                case NyxSettings.DBType.ORACLE:
                    // The current static fetch size is kept so it can be put back after the detail
                    // query, leaving other readers unaffected afterwards.
                    int LongSize = DBHelper.OrclInitLongFetchSize;
                    // Starts equal to the saved size, so if the length query returns no row the
                    // fetch size is set back to its current value.
                    int LongSizeNew = LongSize;
                    // The view's text_length from all_views becomes the fetch size for the detail
                    // query, so a long view text is read with a size taken from the view itself;
                    // the name goes inside a quoted literal and is escaped.
                    if (dbh.ExecuteReader("SELECT text_length FROM all_views WHERE view_name = '" + EscapeLiteral(view) + "'"))
                    {
                        try
                        {
                            if (dbh.Read())
                            {
                                // The Oracle decimal is cast to int; the catch handles only a
                                // missing column, so a failing conversion propagates as its own
                                // exception.
                                LongSizeNew = (int)dbh.GetOracleDecimal(0);
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("ViewGetDetailsErr"), e);

                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }

                        // This is a static setting on DBHelper, so it affects every reader until
                        // it is restored below, also when the detail query fails.
                        DBHelper.OrclInitLongFetchSize = LongSizeNew;

                        if (dbh.ExecuteReader(string.Format(NyxMain.NyxCI, query, new object[] { view })))
                        {
                            try
                            {
                                if (dbh.Read())
                                {
                                    for (int i = 0; i < dbh.FieldCount; i++)
                                    {
                                        string[] viewInfo = new string[2] { dbh.GetName(i).ToString(), dbh.GetValue(i).ToString() };
                                        // The column named TEXT holds the view source, which is
                                        // copied into CreateStm while the pair also stays in Info.
                                        if (viewInfo[0] == "TEXT")
                                        {
                                            strViewDet.CreateStm = viewInfo[1];
                                        }
                                        strViewDet.Info.Enqueue(viewInfo);
                                    }
                                }
                            }
                            catch (System.IndexOutOfRangeException e)
                            {
                                errExc = new DBException(GuiHelper.GetResourceMsg("ViewGetDetailsErr"), e);

                                return false;
                            }
                            finally
                            {
                                // Restoring before Close, inside finally, puts the saved size back
                                // both on success and when the catch returns false.
                                DBHelper.OrclInitLongFetchSize = LongSize;
                                dbh.Close();
                            }

                            return true;
                        }

                        // The detail query could not run, so the saved size is restored here too
                        // before the method returns false.
                        DBHelper.OrclInitLongFetchSize = LongSize;
                        // This path and the next use a fixed English message with the helper's
                        // error text instead of a localized resource message and an inner
                        // exception.
                        errExc = new DBException("Error retrieving View-Details.\n" + dbh.ErrExc.Message.ToString());

                        return false;
                    }

                    // The length query failed before the static size was changed, so nothing needs
                    // restoring; break leads to the final return false.
                    errExc = new DBException("Error retrieving View-Details.\n" + dbh.ErrExc.Message.ToString());

                    break;
                case NyxSettings.DBType.MSSQL:
                    // MSSQL needs one query; its VIEW_DEFINITION column supplies CreateStm.
                    if (dbh.ExecuteReader(string.Format(NyxMain.NyxCI, query, new object[] { view })))
                    {
                        try
                        {
                            if (dbh.Read())
                            {
                                for (int i = 0; i < dbh.FieldCount; i++)
                                {
                                    string[] viewInfo = new string[2] { dbh.GetName(i).ToString(), dbh.GetValue(i).ToString() };
                                    if (viewInfo[0] == "VIEW_DEFINITION")
                                    {
                                        strViewDet.CreateStm = viewInfo[1];
                                    }
                                    strViewDet.Info.Enqueue(viewInfo);
                                }
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("ViewGetDetailsErr"), e);

                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }

                        return true;
                    }

                    errExc = new DBException(GuiHelper.GetResourceMsg("ViewGetDetailsErr"), dbh.ErrExc);

                    break;
                case NyxSettings.DBType.POSTGRESQL:
                    // Strips a schema prefix added by GetViews: sales.v1 becomes v1. A name
                    // starting with a dot (dotIndex 0) or without a dot is used as is, and only
                    // the part before the first dot is removed.
                    int dotIndex = view.IndexOf('.');
                    if (dotIndex > 0)
                    {
                        view = view.Substring(dotIndex + 1);
                    }

                    // Only the bare view name reaches the query, so the schema part of the name is
                    // not passed to the details template.
                    if (dbh.ExecuteReader(string.Format(NyxMain.NyxCI, query, new object[] { view })))
                    {
                        try
                        {
                            if (dbh.Read())
                            {
                                for (int i = 0; i < dbh.FieldCount; i++)
                                {
                                    string[] viewInfo = new string[2] { dbh.GetName(i).ToString(), dbh.GetValue(i).ToString() };
                                    // The lower-case column name definition is matched exactly to
                                    // fill CreateStm.
                                    if (viewInfo[0] == "definition")
                                    {
                                        strViewDet.CreateStm = viewInfo[1];
                                    }
                                    strViewDet.Info.Enqueue(viewInfo);
                                }
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("ViewGetDetailsErr"), e);

                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }

                        return true;
                    }

                    errExc = new DBException(GuiHelper.GetResourceMsg("ViewGetDetailsErr"), dbh.ErrExc);

                    break;
                default:
                    // ODBC and any unlisted type return without running a query.
                    errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));

                    return false;
            }

            // Reached only when one of the four supported branches broke out after a failed
            // ExecuteReader, with errExc already set for that failure.
            return false;
        }

        /// <summary>
        /// Get a queue with procedures for this database
        /// </summary>
        /// <param name="qProcedures">Queue with names of procedures</param>
        /// <returns>True = success</returns>
        public bool GetProcedures(out Queue<string> qProcedures, bool userscope, DBHelper dbh)
        {
            string query =  string.Empty;
            qProcedures = new Queue<string>();

            // Only Oracle switches on userscope; the other supported types always use the user
            // procedures query.
            switch (this.dbType)
            {
                case NyxSettings.DBType.ORACLE:
                    if (userscope)
                    {
                        query = dbh.GetQuery(DBHelper.EnumGetQueryType.UserProcedures);
                    }
                    else
                    {
                        query = dbh.GetQuery(DBHelper.EnumGetQueryType.AllProcedures);
                    }
                    break;
                case NyxSettings.DBType.MYSQL:
                    // For MySQL the template needs the current database name NyxMain.DBName as
                    // {0}, unlike the other dialects whose templates are used as returned.
                    query = string.Format(NyxMain.NyxCI,
                        dbh.GetQuery(DBHelper.EnumGetQueryType.UserProcedures), 
                        new object[] { NyxMain.DBName });
                    break;
                case NyxSettings.DBType.POSTGRESQL:
                case NyxSettings.DBType.MSSQL:
                    query = dbh.GetQuery(DBHelper.EnumGetQueryType.UserProcedures);
                    break;
                default:
                    errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));

                    return false;
            }

            if (dbh.ExecuteReader(query))
            {
                try
                {
                    while (dbh.Read())
                    {
                        // As in the other list methods, only column 0 is read and the queue keeps
                        // the server's row order.
                        qProcedures.Enqueue(dbh.GetValue(0).ToString());
                    }
                }
                catch (System.IndexOutOfRangeException e)
                {
                    errExc = new DBException(GuiHelper.GetResourceMsg("ProceduresGetErr"), e);

                    return false;
                }
                finally
                {
                    dbh.Close();
                }

                return true;
            }

            errExc = new DBException(GuiHelper.GetResourceMsg("ProceduresGetErr"), dbh.ErrExc);

            return false;
        }

        /// <summary>
        /// Get a list with procedure details
        /// </summary>
        /// <param name="procedure">Name of the procedure</param>
        /// <param name="strProcedureDet">Procedure details structure</param>
        /// <returns>True = success</returns>
        public bool GetProcedureDetails(string procedure, out ProcedureDetails strProcedureDet, DBHelper dbh)
        {
            string query, queryStm;
            string[] procedureInfo;
            string createStmItem;

            strProcedureDet = new ProcedureDetails();
            strProcedureDet.Name = procedure;
            // Both queries take the procedure name as {0}; the statement query is used only by
            // MySQL.
            query = string.Format(NyxMain.NyxCI, dbh.GetQuery(DBHelper.EnumGetQueryType.ProcedureDetails), new object[] { procedure });
            queryStm = string.Format(NyxMain.NyxCI, dbh.GetQuery(DBHelper.EnumGetQueryType.ProcedureDetailsStm), new object[] { procedure });
            // An empty column name means that the details loop never sets CreateStm, which is the
            // case for MySQL, where it is set from the statement query instead, and for Oracle or
            // any other unlisted type.
            createStmItem = string.Empty;

            switch (dbType)
            {
                // MySQL runs the statement query first and takes the create text from column 2 of
                // its first row; if that query cannot run, the method returns false without
                // running the details query.
                case NyxSettings.DBType.MYSQL:
                    if (dbh.ExecuteReader(queryStm))
                    {
                        try
                        {
                            if (dbh.Read())
                            {
                                strProcedureDet.CreateStm = dbh.GetValue(2).ToString();
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("ProceduresGetDetailsErr"), e);

                            return false;
                        }
                        finally
                        {
                            // The statement reader is closed before the details query below opens
                            // a new one on the same helper.
                            dbh.Close();
                        }
                    }
                    else
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("ProceduresGetDetailsErr"), dbh.ErrExc);

                        return false;
                    }
                    break;
                case NyxSettings.DBType.MSSQL:
                    // MSSQL returns the body in a ROUTINE_DEFINITION column and PostgreSQL in a
                    // Source column; both names are matched exactly and case-sensitively.
                    createStmItem = "ROUTINE_DEFINITION";
                    break;
                case NyxSettings.DBType.POSTGRESQL:
                    createStmItem = "Source";
                    break;
            }
  
            // This method has no unsupported-type branch, so every database type reaches the
            // details query.
            if (dbh.ExecuteReader(query))
            {
                try
                {
                    // Only the first row is read; when no row matches the name, Info stays empty
                    // and the method still returns true.
                    if (dbh.Read())
                    {
                        for (int i = 0; i < dbh.FieldCount; i++)
                        {
                            procedureInfo = new string[2] { dbh.GetName(i).ToString(), dbh.GetValue(i).ToString() };
                            // The pair is queued whether or not it is the body column, so Info
                            // always lists every column, including the one copied into CreateStm.
                            strProcedureDet.Info.Enqueue(procedureInfo);

                            if (createStmItem.Length > 0 && procedureInfo[0] == createStmItem)
                            {
                                strProcedureDet.CreateStm = procedureInfo[1];
                            }
                        }
                    }
                }
                catch (System.IndexOutOfRangeException e)
                {
                    errExc = new DBException(GuiHelper.GetResourceMsg("ProceduresGetDetailsErr"), e);

                    return false;
                }
                finally
                {
                    dbh.Close();
                }

                return true;
            }

            errExc = new DBException(GuiHelper.GetResourceMsg("ProceduresGetDetailsErr"), dbh.ErrExc);

            return false;
        }

        /// <summary>
        /// Gets a queue with table names
        /// </summary>
        /// <param name="qTables">Queue with table names on access</param>
        /// <returns>True = success</returns>
        public bool GetTables(out Queue<string> qTables, bool userscope, DBHelper dbh)
        {
            string query = string.Empty;
            qTables = new Queue<string>();
            // Set only for PostgreSQL with userscope false, whose all-tables query returns the
            // schema in column 1.
            bool addSchema = false;
            // Set for MySQL 5 and later, whose table list holds views too; the read loop then keeps
            // only rows of type BASE TABLE.
            bool baseTablesOnly = false;

            switch (this.dbType)
            {
                case NyxSettings.DBType.ORACLE:
                    if (userscope)
                    {
                        query = dbh.GetQuery(DBHelper.EnumGetQueryType.UserTables);
                    }
                    else
                    {
                        query = dbh.GetQuery(DBHelper.EnumGetQueryType.AllTables);
                    }
                    break;
                case NyxSettings.DBType.POSTGRESQL:
                    if (userscope)
                    {
                        query = dbh.GetQuery(DBHelper.EnumGetQueryType.UserTables);
                    }
                    else
                    {
                        addSchema = true;
                        query = dbh.GetQuery(DBHelper.EnumGetQueryType.AllTables);
                    }
                    break;  
                case NyxSettings.DBType.MYSQL:
                    // The character at index 7 of NyxMain.DBVersion is parsed as a one-digit
                    // number; 5 or more sets the filter, while a non-digit leaves it off. A
                    // version string shorter than eight characters makes Substring throw.
                    int version;
                    // MySQL 5 and later also lists views here, so only base tables are taken
                    if (int.TryParse(NyxMain.DBVersion.Substring(7, 1), out version) && version >= 5)
                    {
                        baseTablesOnly = true;
                    }

                    // As in GetProcedures, the MySQL template takes the database name as {0}.
                    query = string.Format(NyxMain.NyxCI, dbh.GetQuery(DBHelper.EnumGetQueryType.UserTables),
                        new object[] { NyxMain.DBName });
                    break;
                case NyxSettings.DBType.MSSQL:
                    query = dbh.GetQuery(DBHelper.EnumGetQueryType.UserTables);
                    break;
                default:
                    errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));

                    return false;
            }

            if (dbh.ExecuteReader(query))
            {
                try
                {
                    while (dbh.Read())
                    {
                        if (baseTablesOnly)
                        {
                            // The type in column 1 is upper-cased before the comparison, so base
                            // table and BASE TABLE both pass; rows of any other type are skipped.
                            if (dbh.GetValue(1).ToString().ToUpper(NyxMain.NyxCI) == "BASE TABLE")
                            {
                                qTables.Enqueue(dbh.GetValue(0).ToString());
                            }
                        }
                        else
                        {
                            if (addSchema)
                            {
                                string schemaName = dbh.GetValue(1).ToString();
                                // Same qualification rule as in GetViews: a schema different from
                                // DBName gives schema.table, and a matching schema gives the bare
                                // name.
                                if (schemaName != NyxMain.DBName)
                                {
                                    qTables.Enqueue(schemaName + "." + dbh.GetValue(0).ToString());
                                }
                                else
                                {
                                    qTables.Enqueue(dbh.GetValue(0).ToString());
                                }
                            }
                            else
                            {
                                qTables.Enqueue(dbh.GetValue(0).ToString());
                            }
                        }
                    }
                }
                catch (System.IndexOutOfRangeException e)
                {
                    errExc = new DBException(GuiHelper.GetResourceMsg("CI_TablesRetrieveErr"), e);

                    return false;
                }
                finally
                {
                    dbh.Close();
                }

                return true;
            }
            
            errExc = new DBException(GuiHelper.GetResourceMsg("CI_TablesRetrieveErr"), dbh.ErrExc);
            
            return false;
        }

        /// <summary>
        /// Gets a queue with TableDetails
        /// </summary>
        /// <param name="table">The table for detail listing</param>
        /// <param name="qTableDetails">Queue with details</param>
        /// <returns>True = success</returns>
        public bool GetTableDetails(string table, out Queue<TableDetails> qTableDetails, DBHelper dbh)
        {
            // Two templates both take the table name as {0}: the first lists indexed columns and
            // the second lists the table's columns; PostgreSQL runs only the second.
            string query = string.Format(NyxMain.NyxCI, dbh.GetQuery(DBHelper.EnumGetQueryType.IndexedColumns), new object[] { table });
            string queryCols = string.Format(NyxMain.NyxCI, dbh.GetQuery(DBHelper.EnumGetQueryType.TableColumns), new object[] { table });

            // These lists collect column names per kind of index from the first query, and are
            // then looked up by column name to build each column's HasIndex text.
            List<string> primaryCols = new List<string>();
            List<string> uniqueCols = new List<string>();
            List<string> indexCols = new List<string>();
            List<string> fulltextCols = new List<string>();
            string idxColName;
            string hasIndexStr; // P = primary, I = indexed, U = unique, F = fulltext
            TableDetails td;

            qTableDetails = new Queue<TableDetails>();

            switch (dbType)
            {
                case NyxSettings.DBType.ORACLE:
                    // Oracle first reads the indexed columns: column 0 is the column name, P in
                    // column 1 marks a primary key and anything else a plain index, and UNIQUE in
                    // column 2 marks uniqueness.
                    if (dbh.ExecuteReader(query))
                    {
                        try
                        {
                            idxColName = string.Empty;
                            while (dbh.Read())
                            {
                                idxColName = dbh.GetValue(0).ToString();
                                if (dbh.GetValue(1).ToString() == "P")
                                {
                                    // Contains checks keep each name at most once per list, since
                                    // a column can appear in several index rows.
                                    if (!primaryCols.Contains(idxColName))
                                    {
                                        primaryCols.Add(idxColName);
                                    }
                                }
                                else
                                {
                                    if (!indexCols.Contains(idxColName))
                                    {
                                        indexCols.Add(idxColName);
                                    }
                                }
                                if (!uniqueCols.Contains(idxColName) && dbh.GetValue(2).ToString() == "UNIQUE")
                                {
                                    uniqueCols.Add(idxColName);
                                }
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("TablesGetDetailsErr"), e);

                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }
                    }
                    else
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("TablesGetDetailsErr"), dbh.ErrExc);

                        return false;
                    }
                    // Second Oracle query: each row is one table column, with name, type, length
                    // and precision in columns 0 to 3.
                    if (dbh.ExecuteReader(queryCols))
                    {
                        try
                        {
                            while (dbh.Read())
                            {
                                hasIndexStr = string.Empty;
                                idxColName = dbh.GetValue(0).ToString();

                                // The flags are added in a fixed order, each with its separator: a
                                // primary and unique column gives "P U", a column in all three
                                // lists gives "P I U", and a column with no index gives an empty
                                // string.
                                if (primaryCols.Contains(idxColName))
                                {
                                    hasIndexStr = "P ";
                                }
                                if (indexCols.Contains(idxColName))
                                {
                                    hasIndexStr = string.Format(NyxMain.NyxCI, "{0}I ", new object[] { hasIndexStr });
                                }
                                if (uniqueCols.Contains(idxColName))
                                {
                                    hasIndexStr = string.Format(NyxMain.NyxCI, "{0}U", new object[] { hasIndexStr });
                                }

                                td = new TableDetails();
                                td.Name = idxColName;
                                td.HasIndex = hasIndexStr;
                                td.Type = dbh.GetValue(1).ToString();
                                td.Length = dbh.GetValue(2).ToString();
                                td.Precision = dbh.GetValue(3).ToString();

                                qTableDetails.Enqueue(td);
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("TablesGetDetailsErr"), e);

                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }

                        return true;
                    }

                    errExc = new DBException(GuiHelper.GetResourceMsg("TablesGetDetailsErr"), dbh.ErrExc);

                    return false;
                case NyxSettings.DBType.MYSQL:
                    // MySQL reads its index rows by position: column 4 is the column name, column
                    // 2 the key name compared with PRIMARY, and column 1 equal to "0" marks the
                    // column as unique.
                    if (dbh.ExecuteReader(query))
                    {
                        try
                        {
                            while (dbh.Read())
                            {
                                idxColName = dbh.GetValue(4).ToString();

                                if (dbh.GetValue(2).ToString() == "PRIMARY")
                                {
                                    if (!primaryCols.Contains(idxColName))
                                    {
                                        primaryCols.Add(idxColName);
                                    }
                                }
                                else
                                {
                                    if (!indexCols.Contains(idxColName))
                                    {
                                        indexCols.Add(idxColName);
                                    }
                                }
                                if (!uniqueCols.Contains(idxColName) && dbh.GetValue(1).ToString() == "0")
                                {
                                    uniqueCols.Add(idxColName);
                                }
                                // Column 10 is read only when the result has more than ten
                                // columns, so a shorter result cannot raise
                                // IndexOutOfRangeException here; the type is compared in upper
                                // case.
                                if (dbh.FieldCount > 10 && dbh.GetValue(10).ToString().ToUpper(NyxMain.NyxCI) == "FULLTEXT")
                                {
                                    // No duplicate check here; repeated names do no harm because
                                    // the list is only searched with Contains.
                                    fulltextCols.Add(idxColName);
                                }
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("TablesGetDetailsErr"), e);

                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }
                    }
                    else
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("TablesGetDetailsErr"), dbh.ErrExc);

                        return false;
                    }

                    if (dbh.ExecuteReader(queryCols))
                    {
                        try
                        {
                            while (dbh.Read())
                            {
                                hasIndexStr = string.Empty;
                                idxColName = dbh.GetValue(0).ToString();

                                if (primaryCols.Contains(idxColName))
                                {
                                    hasIndexStr = "P ";
                                }
                                if (indexCols.Contains(idxColName))
                                {
                                    hasIndexStr = string.Format(NyxMain.NyxCI, "{0}I ", new object[] { hasIndexStr });
                                }
                                if (uniqueCols.Contains(idxColName))
                                {
                                    hasIndexStr = string.Format(NyxMain.NyxCI, "{0}U", new object[] { hasIndexStr });
                                }
                                // F is appended last: a column with a plain index and a fulltext
                                // index gives "I F", because the unique flag is skipped in
                                // between.
                                if (fulltextCols.Contains(idxColName))
                                {
                                    hasIndexStr = string.Format(NyxMain.NyxCI, "{0}F", new object[] { hasIndexStr });
                                }
                                td = new TableDetails();
                                td.Name = idxColName;
                                td.HasIndex = hasIndexStr;
                                // MySQL column rows are read by position; columns 4 and 7 are not
                                // used, and the comment in column 8 is read only when the result
                                // has more than eight columns.
                                td.Type = dbh.GetValue(1).ToString();
                                td.Collation = dbh.GetValue(2).ToString();
                                td.Null = dbh.GetValue(3).ToString();
                                td.DefaultValue = dbh.GetValue(5).ToString();
                                td.Extra = dbh.GetValue(6).ToString();
                                if (dbh.FieldCount > 8)
                                {
                                    td.Comment = dbh.GetValue(8).ToString();
                                }

                                qTableDetails.Enqueue(td);
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("TablesGetDetailsErr"), e);

                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }

                        return true;
                    }

                    errExc = new DBException(GuiHelper.GetResourceMsg("TablesGetDetailsErr"), dbh.ErrExc);

                    return false;
                case NyxSettings.DBType.MSSQL:
                    // MSSQL index rows list an index's columns across positions 4 to 19 and its
                    // kind in column 20; a PRIMARY row adds every non-empty name in those 16
                    // positions to primaryCols and any other row adds them to indexCols.
                    if (dbh.ExecuteReader(query))
                    {
                        try
                        {
                            while (dbh.Read())
	                        {
                                if (dbh.GetValue(20).ToString() == "PRIMARY")
                                {
                                    for (int i = 4; i < 20; i++)
                                    {
                                        if (dbh.GetValue(i).ToString().Length > 0)
                                        {
                                            // No duplicate check is made for MSSQL; repeats are
                                            // harmless because the names are only searched with
                                            // Contains.
                                            primaryCols.Add(dbh.GetValue(i).ToString());
                                        }
                                    }
                                }
                                else
                                {
                                    for (int i = 4; i < 20; i++)
                                    {
                                        if (dbh.GetValue(i).ToString().Length > 0)
                                        {
                                            indexCols.Add(dbh.GetValue(i).ToString());
                                        }
                                    }
                                }
	                        }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("TablesGetDetailsErr"), e);

                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }
                    }
                    else
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("TablesGetDetailsErr"), dbh.ErrExc);

                        return false;
                    }

                    if (dbh.ExecuteReader(queryCols))
                    {
                        try
                        {
                            while (dbh.Read())
                            {
                                hasIndexStr = string.Empty;
                                // In the MSSQL column listing the column name is at position 3,
                                // and type, precision, length and nullability are read from
                                // positions 5, 6, 7 and 17.
                                idxColName = dbh.GetValue(3).ToString();

                                if (primaryCols.Contains(idxColName))
                                {
                                    hasIndexStr = "P ";
                                }
                                if (indexCols.Contains(idxColName))
                                {
                                    hasIndexStr = string.Format(NyxMain.NyxCI, "{0}I", new object[] { hasIndexStr });
                                }

                                td = new TableDetails();
                                td.Name = idxColName;
                                td.HasIndex = hasIndexStr;
                                td.Type = dbh.GetValue(5).ToString();
                                td.Length = dbh.GetValue(7).ToString();
                                td.Precision = dbh.GetValue(6).ToString();
                                td.Null = dbh.GetValue(17).ToString();

                                qTableDetails.Enqueue(td);
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("TablesGetDetailsErr"), e);

                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }

                        return true;
                    }

                    errExc = new DBException(GuiHelper.GetResourceMsg("TablesGetDetailsErr"), dbh.ErrExc);

                    return false;
                case NyxSettings.DBType.POSTGRESQL:
                    // PostgreSQL runs no index query, so primaryCols and indexCols stay empty and
                    // every HasIndex is the empty string; only the column listing is read.
                    if (dbh.ExecuteReader(queryCols))
                    {
                        try
                        {
                            while (dbh.Read())
                            {
                                hasIndexStr = string.Empty;
                                // PostgreSQL column rows have the name in column 1 and type,
                                // length, precision, nullability and default in columns 2 to 6.
                                idxColName = dbh.GetValue(1).ToString();

                                if (primaryCols.Contains(idxColName))
                                {
                                    hasIndexStr = "P ";
                                }
                                if (indexCols.Contains(idxColName))
                                {
                                    hasIndexStr = string.Format(NyxMain.NyxCI, "{0}I", new object[] { hasIndexStr });
                                }

                                td = new TableDetails();
                                td.Name = idxColName;
                                td.HasIndex = hasIndexStr;
                                td.Type = dbh.GetValue(2).ToString();
                                td.Length = dbh.GetValue(3).ToString();
                                td.Precision = dbh.GetValue(4).ToString();
                                td.Null = dbh.GetValue(5).ToString();
                                td.DefaultValue = dbh.GetValue(6).ToString();

                                qTableDetails.Enqueue(td);
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("TablesGetDetailsErr"), e);

                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }

                        return true;
                    }

                    errExc = new DBException(GuiHelper.GetResourceMsg("TablesGetDetailsErr"), dbh.ErrExc);

                    return false;
                default:
                    // ODBC and any unlisted type return before either query runs, with an empty
                    // queue.
                    errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));

                    return false;
            }
        }

        /// <summary>
        /// Get a queue with index names
        /// </summary>
        /// <param name="table">The table for analysis</param>
        /// <param name="qIndexes">Queue with index details</param>
        /// <returns>True = success</returns>
        public bool GetIndexes(string table, out Queue<IndexDetails> qIndexes, DBHelper dbh)
        {
            string query = string.Empty;
            qIndexes = new Queue<IndexDetails>();
            IndexDetails indDet;
            string idxName, idxCurr;

            switch (dbType)
            {
                case NyxSettings.DBType.MYSQL:
                    // The MySQL index query returns one row per column of each index, so the loop
                    // below turns them into one entry per index.
                    query = string.Format(NyxMain.NyxCI, dbh.GetQuery(DBHelper.EnumGetQueryType.Indexes), 
                        new object[] { table });

                    if (dbh.ExecuteReader(query))
                    {
                        idxCurr = string.Empty;
                        try
                        {
                            while (dbh.Read())
                            {
                                idxName = dbh.GetValue(2).ToString();
                                // A new entry is made whenever the key name in column 2 differs
                                // from the previous row's: rows idx_a, idx_a, idx_b give two
                                // entries. The same name appearing again after a different one
                                // gives a second entry.
                                if (idxCurr.Length == 0 || idxCurr != idxName)
                                {
                                    idxCurr = idxName;

                                    indDet = new IndexDetails();
                                    indDet.Name = idxName;
                                    indDet.Tablename = dbh.GetValue(0).ToString();
                                    // Column 1 equal to "1" marks a non-unique index; any other
                                    // value, including an empty one, counts as unique.
                                    if (dbh.GetValue(1).ToString() == "1")
                                    {
                                        indDet.IsUnique = false;
                                    }
                                    else
                                    {
                                        indDet.IsUnique = true;
                                    }

                                    // The index type in column 10 is compared with FULLTEXT
                                    // ignoring case.
                                    if (string.Compare(dbh.GetValue(10).ToString(), "FULLTEXT", true, NyxMain.NyxCI) == 0)
                                    {
                                        indDet.IsFulltext = true;
                                    }
                                    else
                                    {
                                        indDet.IsFulltext = false;
                                    }

                                    qIndexes.Enqueue(indDet);
                                }
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("IndexesGetErr"), e);

                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }

                        return true;
                    }

                    errExc = new DBException(GuiHelper.GetResourceMsg("IndexesGetErr"), dbh.ErrExc);

                    return false;

                case NyxSettings.DBType.ORACLE:
                    query = string.Format(NyxMain.NyxCI, dbh.GetQuery(DBHelper.EnumGetQueryType.Indexes),
                         new object[] { table });

                    if (dbh.ExecuteReader(query))
                    {
                        try
                        {
                            // Oracle returns one row per index, so each row becomes one entry:
                            // name in column 0, uniqueness text in 1, status in 2, analyzed value
                            // in 3 and P in column 4 marking the primary key.
                            while (dbh.Read())
                            {
                                indDet = new IndexDetails();

                                indDet.Name = dbh.GetValue(0).ToString();
                                if (dbh.GetValue(4).ToString() == "P")
                                {
                                    indDet.IsPrimary = true;
                                } 
                                else
                                {
                                    indDet.IsPrimary = false;
                                }
                                if (dbh.GetValue(1).ToString() == "UNIQUE")
                                {
                                    indDet.IsUnique = true;
                                }
                                else
                                {
                                    indDet.IsUnique = false;
                                }
                                indDet.Status = dbh.GetValue(2).ToString();
                                indDet.Analyzed = dbh.GetValue(3).ToString();

                                qIndexes.Enqueue(indDet);
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("IndexesGetErr"), e);

                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }

                        return true;
                    }

                    errExc = new DBException(GuiHelper.GetResourceMsg("IndexesGetErr"), dbh.ErrExc);

                    return false;
                case NyxSettings.DBType.MSSQL:
                    query = string.Format(NyxMain.NyxCI, dbh.GetQuery(DBHelper.EnumGetQueryType.Indexes),
                         new object[] { table });

                    if (dbh.ExecuteReader(query))
                    {
                        try
                        {
                            // MSSQL also gives one entry per row: name in column 0, status in 1,
                            // and "1" in columns 21 and 22 setting the fulltext and descending
                            // flags.
                            while (dbh.Read())
                            {
                                indDet = new IndexDetails();

                                indDet.Name = dbh.GetValue(0).ToString();
                                indDet.Status = dbh.GetValue(1).ToString();
                                if (dbh.GetValue(21).ToString() == "1")
                                {
                                    indDet.IsFulltext = true;
                                }
                                else
                                {
                                    indDet.IsFulltext = false;
                                }
                                if (dbh.GetValue(22).ToString() == "1")
                                {
                                    indDet.Descending = true;
                                }
                                else
                                {
                                    indDet.Descending = false;
                                }

                                qIndexes.Enqueue(indDet);
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("IndexesGetErr"), e);

                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }

                        return true;
                    }

                    errExc = new DBException(GuiHelper.GetResourceMsg("IndexesGetErr"), dbh.ErrExc);

                    return false;
                case NyxSettings.DBType.POSTGRESQL:
                    query = string.Format(NyxMain.NyxCI, dbh.GetQuery(DBHelper.EnumGetQueryType.Indexes),
                        new object[] { table });

                    if (dbh.ExecuteReader(query))
                    {
                        try
                        {
                            // PostgreSQL supplies the unique, primary and clustered flags as
                            // booleans in columns 0 to 2 and the name in column 3; a value that is
                            // not a boolean makes GetBoolean throw, which is not caught here and
                            // propagates after the reader is closed.
                            while (dbh.Read())
                            {
                                indDet = new IndexDetails();

                                indDet.IsUnique = dbh.GetBoolean(0);
                                indDet.IsPrimary = dbh.GetBoolean(1);
                                indDet.IsClustered = dbh.GetBoolean(2);
                                indDet.Name = dbh.GetValue(3).ToString();

                                qIndexes.Enqueue(indDet);
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("IndexesGetErr"), e);
                            
                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }

                        return true;
                    }

                    errExc = new DBException(GuiHelper.GetResourceMsg("IndexesGetErr"), dbh.ErrExc);

                    return false;
                default:
                    errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));

                    return false;
            }
        }

        /// <summary>
        /// Get a queue with index details
        /// </summary>
        /// <param name="table">The table for analysis</param>
        /// <param name="index">The index to display</param>
        /// <param name="qIndexDesc">Queue with index details</param>
        /// <returns>True = success</returns>
        public bool GetIndexDetails(string table, string index, out Queue<IndexDescribe> qIndexDesc, DBHelper dbh)
        {
            string query = string.Empty;
            qIndexDesc = new Queue<IndexDescribe>();
            IndexDescribe indDesc;

            switch (dbType)
            {
                case NyxSettings.DBType.MYSQL:
                    // The MySQL query returns rows for every index of the table, so the loop keeps
                    // only rows whose key name in column 2 equals index exactly.
                    query = string.Format(NyxMain.NyxCI, dbh.GetQuery(DBHelper.EnumGetQueryType.IndexDetails),
                        new object[] { table });

                    if (dbh.ExecuteReader(query))
                    {
                        try
                        {
                            while (dbh.Read())
                            {
                                if (dbh.GetValue(2).ToString() == index)
                                {
                                    indDesc = new IndexDescribe();

                                    // Each kept row describes one column of the index: column name
                                    // from position 4, position in the index from 3, subpart from
                                    // 7 and index type from 10.
                                    indDesc.Name = dbh.GetValue(4).ToString();
                                    indDesc.Position = dbh.GetValue(3).ToString();
                                    indDesc.Subpart = dbh.GetValue(7).ToString();
                                    indDesc.Type = dbh.GetValue(10).ToString();

                                    qIndexDesc.Enqueue(indDesc);
                                }
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("IndexesGetDetailsErr"), e);
                            
                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }

                        return true;
                    }

                    errExc = new DBException(GuiHelper.GetResourceMsg("IndexesGetDetailsErr"), dbh.ErrExc);
                    
                    return false;
                case NyxSettings.DBType.ORACLE:
                    // The Oracle template takes both the table as {0} and the index as {1}, so
                    // every returned row belongs to the requested index and no filter is needed.
                    query = string.Format(NyxMain.NyxCI, dbh.GetQuery(DBHelper.EnumGetQueryType.IndexDetails),
                        new object[] { table, index });

                    if (dbh.ExecuteReader(query))
                    {
                        try
                        {
                            while (dbh.Read())
                            {
                                indDesc = new IndexDescribe();

                                indDesc.Name = dbh.GetValue(0).ToString();
                                indDesc.Type = dbh.GetValue(1).ToString();
                                indDesc.Position = dbh.GetValue(2).ToString();
                                indDesc.Descend = dbh.GetValue(3).ToString();

                                qIndexDesc.Enqueue(indDesc);
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("IndexesGetDetailsErr"), e);
                            
                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }

                        return true;
                    }

                    errExc = new DBException(GuiHelper.GetResourceMsg("IndexesGetDetailsErr"), dbh.ErrExc);
                    
                    return false;
                case NyxSettings.DBType.MSSQL:
                    query = string.Format(NyxMain.NyxCI, dbh.GetQuery(DBHelper.EnumGetQueryType.IndexDetails),
                        new object[] { table });

                    if (dbh.ExecuteReader(query))
                    {
                        try
                        {
                            while (dbh.Read())
                            {
                                // MSSQL rows are filtered on the index name in column 0.
                                if (dbh.GetValue(0).ToString() == index)
                                {
                                    indDesc = new IndexDescribe();

                                    // Each later non-empty position overwrites Name, so the entry
                                    // keeps only the last non-empty column: with positions 4 and 5
                                    // holding a and b and the rest empty, Name is b.
                                    for (int i = 4; i < 20; i++)
                                    {
                                        if (dbh.GetValue(i).ToString().Length > 0)
                                        {
                                            indDesc.Name = dbh.GetValue(i).ToString();
                                        }
                                    }

                                    qIndexDesc.Enqueue(indDesc);
                                }
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("IndexesGetDetailsErr"), e);

                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }

                        return true;
                    }

                    errExc = new DBException(GuiHelper.GetResourceMsg("IndexesGetDetailsErr"), dbh.ErrExc);

                    return false;
                default:
                    // PostgreSQL and all other unlisted types are rejected here, returning an
                    // empty queue.
                    errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));

                    return false;
            }
        }

        /// <summary>
        /// Get a queue with table- and view names for preview
        /// </summary>
        /// <param name="lpo">List with preview objects</param>
        /// <returns>True = success</returns>
        public bool PreviewGetObjects(bool userscope, DBHelper dbh, out List<PreviewObject> lpo)
        {
            // The list is created first so the out parameter is set on every path; it is filled
            // only after both lookups succeed.
            lpo = new List<PreviewObject>();
            Queue<string> qTables, qViews;
            int version;

            switch (this.dbType)
            {
                case NyxSettings.DBType.MYSQL:
                    // On failure, GetTables' own errExc is replaced with a preview message
                    // wrapping dbh.ErrExc, so the inner exception is the helper's last error
                    // rather than the one GetTables stored.
                    if (!GetTables(out qTables, userscope, dbh))
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("PreviewTablesRetrieveErr"), dbh.ErrExc);

                        return false;
                    }
                    // Same version digit as in GetTables: below 5 no view query runs and an empty
                    // queue is used, while a non-digit makes TryParse fail and GetViews is called.
                    if (int.TryParse(NyxMain.DBVersion.Substring(7, 1), out version) && version < 5)
                    {
                        qViews = new Queue<string>();
                    }
                    else if (!GetViews(out qViews, userscope, dbh))
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("PreviewViewsRetrieveErr"), dbh.ErrExc);

                        return false;
                    }
                    break;
                case NyxSettings.DBType.ORACLE:
                case NyxSettings.DBType.MSSQL:
                case NyxSettings.DBType.POSTGRESQL:
                    if (!GetTables(out qTables, userscope, dbh))
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("PreviewTablesRetrieveErr"), dbh.ErrExc);

                        return false;
                    }
                    if (!GetViews(out qViews, userscope, dbh))
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("PreviewViewsRetrieveErr"), dbh.ErrExc);

                        return false;
                    }
                    break;
                default:
                    errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));

                    return false;
            }

            // Tables are added before views, and each item keeps the name form its lookup
            // produced, including any schema.name prefix for PostgreSQL.
            foreach (string item in qTables)
            {
                lpo.Add(new PreviewObject(item, "Table"));
            }
            foreach (string item in qViews)
            {
                lpo.Add(new PreviewObject(item, "View"));
            }

            // Sorts tables and views together by name with string.CompareTo, a culture-sensitive
            // comparison under the current culture, so the kind of object does not affect the
            // order.
            lpo.Sort(delegate(PreviewObject po1, PreviewObject po2)
            {
                return po1.Name.CompareTo(po2.Name);
            });

            return true;
        }

        /// <summary>
        /// Get a list with preview records
        /// </summary>
        /// <param name="prvQry">The query details</param>
        /// <param name="rowCnt">Counts the total rows in the table</param>
        /// <param name="dsData">Filled out Dataset with data for the grid</param>
        /// <param name="qTblFields">Queue with all column names of the table</param>
        public bool PreviewInit(PreviewQuery prvQry, out int rowCnt, out DataSet dsData, out Queue<string> qTblFields, DBHelper dbh, DatabaseAction dbAction)
        {
            // The DataSet is created and given the NyxMain.NyxCI locale before any query, so it is
            // always assigned, even on failure.
            dsData = new DataSet("Preview");
            dsData.Locale = NyxMain.NyxCI;

            rowCnt = 0;
            qTblFields = new Queue<string>();

            // The total row count of the table is fetched first; the table name is inserted into
            // the SQL as given.
            lastQuery = string.Format(NyxMain.NyxCI, "SELECT COUNT(*) FROM {0}", new object [] {prvQry.Table});
            if (dbh.ExecuteReader(lastQuery))
            {
                try
                {
                    // With no row, rowCnt stays 0 and the method goes on.
                    if (dbh.Read())
                    {
                        // A count that does not parse as int, for example one above
                        // Int32.MaxValue, is treated as a failure.
                        if (!int.TryParse(dbh.GetValue(0).ToString(), out rowCnt))
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("PreviewDataRetrieveErr"), dbh.ErrExc);

                            return false;
                        }
                    }
                }
                catch (System.IndexOutOfRangeException e)
                {
                    errExc = new DBException(GuiHelper.GetResourceMsg("PreviewDataRetrieveErr"), e);

                    return false;
                }
                finally
                {
                    dbh.Close();
                }
            }
            else
            {
                errExc = new DBException(GuiHelper.GetResourceMsg("PreviewDataRetrieveErr"), dbh.ErrExc);

                return false;
            }

            // Column names are collected only for the PreviewInit action, through GetTableDetails
            // and in its column order; if that call fails, qTblFields stays empty, the preview
            // still goes on, and errExc keeps the error GetTableDetails stored.
            if (dbAction == DatabaseAction.PreviewInit)
            {
                // Get column layout
                Queue<TableDetails> qTblDet;
                if (GetTableDetails(prvQry.Table, out qTblDet, dbh))
                {
                    foreach (TableDetails td in qTblDet)
                    {
                        qTblFields.Enqueue(td.Name);
                    }
                }
            }

            // RowsPerPage -1 means no row limit, and a non-empty WhereStm adds a WHERE clause;
            // each dialect limits rows with its own syntax.
            switch (dbType)
            {
                case NyxSettings.DBType.ORACLE:
                    if (prvQry.RowsPerPage != -1)
                    {
                        if (prvQry.WhereStm.Length > 0)
                        {
                            // Oracle limits rows by wrapping the select in a subquery filtered on
                            // ROWNUM; with Columns a,b, table t and 50 rows per page this gives
                            // SELECT a,b FROM (SELECT a,b FROM t) WHERE ROWNUM <= 50. Columns is
                            // used twice through {0}.
                            lastQuery = string.Format(NyxMain.NyxCI, "SELECT {0} FROM (SELECT {0} FROM {1} WHERE {2}) WHERE ROWNUM <= {3}",
                                new object[] { prvQry.Columns, prvQry.Table, prvQry.WhereStm, prvQry.RowsPerPage });
                        }
                        else
                        {
                            lastQuery = string.Format(NyxMain.NyxCI, "SELECT {0} FROM (SELECT {0} FROM {1}) WHERE ROWNUM <= {2}",
                                new object[] { prvQry.Columns, prvQry.Table, prvQry.RowsPerPage });
                        }
                    }
                    else
                    {
                        if (prvQry.WhereStm.Length > 0)
                        {
                            lastQuery = string.Format(NyxMain.NyxCI, "SELECT {0} FROM {1} WHERE {2}",
                                new object[] { prvQry.Columns, prvQry.Table, prvQry.WhereStm });
                        }
                        else
                        {
                            lastQuery = string.Format(NyxMain.NyxCI, "SELECT {0} FROM {1}",
                                new object[] { prvQry.Columns, prvQry.Table });
                        }
                    }

                    if (!dbh.FillDS(lastQuery, ref dsData))
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("PreviewDataRetrieveErr"), dbh.ErrExc);

                        return false;
                    }
                    break;
                case NyxSettings.DBType.MYSQL:
                    if (prvQry.RowsPerPage != -1)
                    {
                        if (prvQry.WhereStm.Length > 0)
                        {
                            // MySQL puts the limit at the end: SELECT a,b FROM t WHERE x=1 LIMIT
                            // 50.
                            lastQuery = string.Format(NyxMain.NyxCI, "SELECT {0} FROM {1} WHERE {2} LIMIT {3}",
                                new object[] { prvQry.Columns, prvQry.Table, prvQry.WhereStm, prvQry.RowsPerPage });
                        }
                        else
                        {
                            lastQuery = string.Format(NyxMain.NyxCI, "SELECT {0} FROM {1} LIMIT {2}",
                                new object[] { prvQry.Columns, prvQry.Table, prvQry.RowsPerPage });
                        }
                    }
                    else
                    {
                        if (prvQry.WhereStm.Length > 0)
                        {
                            lastQuery = string.Format(NyxMain.NyxCI, "SELECT {0} FROM {1} WHERE {2}",
                                new object[] { prvQry.Columns, prvQry.Table, prvQry.WhereStm });
                        }
                        else
                        {
                            lastQuery = string.Format(NyxMain.NyxCI, "SELECT {0} FROM {1}",
                                new object[] { prvQry.Columns, prvQry.Table });
                        }
                    }

                    if (!dbh.FillDS(lastQuery, ref dsData))
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("PreviewDataRetrieveErr"), dbh.ErrExc);

                        return false;
                    }
                    break;
                case NyxSettings.DBType.MSSQL:
                    if (prvQry.RowsPerPage != -1)
                    {
                        if (prvQry.WhereStm.Length > 0)
                        {
                            // MSSQL puts the limit right after SELECT: SELECT TOP 50 a,b FROM t,
                            // which is why RowsPerPage is argument {0} here.
                            lastQuery = string.Format(NyxMain.NyxCI, "SELECT TOP {0} {1} FROM {2} WHERE {3}",
                                new object[] { prvQry.RowsPerPage, prvQry.Columns, prvQry.Table, prvQry.WhereStm });
                        }
                        else
                        {
                            lastQuery = string.Format(NyxMain.NyxCI, "SELECT TOP {0} {1} FROM {2}",
                                new object[] { prvQry.RowsPerPage, prvQry.Columns, prvQry.Table });
                        }
                    }
                    else
                    {
                        if (prvQry.WhereStm.Length > 0)
                        {
                            lastQuery = string.Format(NyxMain.NyxCI, "SELECT {0} FROM {1} WHERE {2}",
                                new object[] { prvQry.Columns, prvQry.Table, prvQry.WhereStm });
                        }
                        else
                        {
                            lastQuery = string.Format(NyxMain.NyxCI, "SELECT {0} FROM {1}",
                                new object[] { prvQry.Columns, prvQry.Table });
                        }
                    }

                    if (!dbh.FillDS(lastQuery, ref dsData))
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("PreviewDataRetrieveErr"), dbh.ErrExc);

                        return false;
                    }
                    break;
                // PostgreSQL and other types end here; by this point the count query, and for
                // PreviewInit the column lookup, have already run, and rowCnt and qTblFields keep
                // what they collected.
                default:
                    errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Get a list with preview records
        /// </summary>
        /// <param name="prvQry">The query details</param>
        /// <param name="dsData">Filled out Dataset with data for the grid</param>
        /// <returns>True = success</returns>
        public bool PreviewGet(PreviewQuery prvQry, out DataSet dsData, DBHelper dbh)
        {
            dsData = new DataSet("Preview");
            dsData.Locale = NyxMain.NyxCI;
            
            int rowEnd;
            string queryFields = string.Empty;
            string queryOrder = string.Empty;

            switch (dbType)
            {
                case NyxSettings.DBType.ORACLE:
                    // The upper bound of the page. BETWEEN is inclusive and rownum1 starts at 1,
                    // so RowStart 20 with 10 rows per page covers rownum1 values 21 to 30.
                    rowEnd = prvQry.RowStart + prvQry.RowsPerPage;

                    // Oracle pages with ROW_NUMBER, which needs an ordering column; the table's
                    // columns are read from user_tab_columns, with the name escaped because it
                    // sits inside a quoted literal.
                    lastQuery = string.Format(NyxMain.NyxCI, "SELECT column_name FROM user_tab_columns WHERE table_name = '{0}'", 
                        new object[] { EscapeLiteral(prvQry.Table) });
                    if (dbh.ExecuteReader(lastQuery))
                    {
                        try
                        {
                            while (dbh.Read())
                            {
                                // The first column read becomes the ORDER BY key and begins the
                                // field list; later columns are appended with commas, so columns
                                // ID, NAME, QTY give queryOrder ID and queryFields ID,NAME,QTY.
                                if (queryOrder.Length == 0)
                                {
                                    queryOrder = dbh.GetValue(0).ToString();
                                    queryFields = queryOrder;
                                }
                                else
                                {
                                    queryFields = string.Format(NyxMain.NyxCI, "{0},{1}", new object[] { queryFields, dbh.GetValue(0).ToString() });
                                }
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("PreviewDataRetrieveErr"), e);

                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }
                    }
                    else
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("PreviewDataRetrieveErr"), dbh.ErrExc);

                        return false;
                    }

                    // RowStart is zero-based, so 1 is added to get the first row number: RowStart
                    // 20 with 10 rows per page gives BETWEEN 21 AND 30.
                    lastQuery = string.Format(NyxMain.NyxCI, "SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY {0}) rownum1,{1} FROM {2}) WHERE rownum1 BETWEEN {3} AND {4}",
                        new object[] { queryOrder, queryFields, prvQry.Table, prvQry.RowStart + 1, rowEnd });
                    if (dbh.FillDS(lastQuery, ref dsData))
                    {
                        // The added row-number column is dropped from the result so the grid shows
                        // only the table's own columns; the lookup is skipped when no such column
                        // exists.
                        if (dsData.Tables[0].Columns["ROWNUM1"] != null)
                        {
                            dsData.Tables[0].Columns.Remove("ROWNUM1");
                        }
                    }
                    else
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("PreviewDataRetrieveErr"), dbh.ErrExc);

                        return false;
                    }

                    break;
                case NyxSettings.DBType.MYSQL:
                    // MySQL takes offset then count, so RowStart 20 and RowsPerPage 10 return rows
                    // 21 to 30 without any column lookup.
                    lastQuery = string.Format(NyxMain.NyxCI, "SELECT * FROM {0} LIMIT {1},{2}", 
                        new object[] { prvQry.Table, prvQry.RowStart, prvQry.RowsPerPage });
                    if (!dbh.FillDS(lastQuery, ref dsData))
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("PreviewDataRetrieveErr"), dbh.ErrExc);

                        return false;
                    }
                    
                    break;
                case NyxSettings.DBType.MSSQL:
                    // sp_columns returns one row per column of the table, with the column name at
                    // position 3; as for Oracle, the first name becomes the paging key.
                    lastQuery = string.Format(NyxMain.NyxCI, "exec sp_columns {0}", new object[] { prvQry.Table});
                    if (dbh.ExecuteReader(lastQuery))
                    {
                        try
                        {
                            while (dbh.Read())
                            {
                                if (queryOrder.Length == 0)
                                {
                                    queryOrder = dbh.GetValue(3).ToString();
                                    queryFields = queryOrder;
                                }
                                else
                                {
                                    queryFields = string.Format(NyxMain.NyxCI, "{0},{1}", new object[] { queryFields, dbh.GetValue(3).ToString() });
                                }
                            }
                        }
                        catch (System.IndexOutOfRangeException e)
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("PreviewDataRetrieveErr"), e);

                            return false;
                        }
                        finally
                        {
                            dbh.Close();
                        }
                    }
                    else
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("PreviewDataRetrieveErr"), dbh.ErrExc);

                        return false;
                    }

                    // Skips the first RowStart rows by excluding their key values: RowStart 20,
                    // RowsPerPage 10 and key ID give SELECT TOP 10 * FROM t WHERE (ID NOT IN
                    // (SELECT TOP 20 ID FROM t)).
                    lastQuery = string.Format(NyxMain.NyxCI, "SELECT TOP {0} * FROM {1} WHERE ({2} NOT IN (SELECT TOP {3} {2} FROM {1}))",
                         new object[] { prvQry.RowsPerPage, prvQry.Table, queryOrder, prvQry.RowStart });
                    if (!dbh.FillDS(lastQuery, ref dsData))
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("PreviewDataRetrieveErr"), dbh.ErrExc);

                        return false;
                    }
                    
                    break;
                default:
                    // PostgreSQL and other types return an empty DataSet without running a query.
                    errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));

                    return false;
            }

            return true;
        }

        /// <summary>
        /// Gets table statistics for a database connection
        /// </summary>
        /// <param name="qTableStat">Queue with table statistics</param>
        /// <returns>True=Success</returns>
        public bool GetTableStat(out Queue<TableStatistic> qTableStat, DBHelper dbh)
        {
            qTableStat = new Queue<TableStatistic>();
            TableStatistic tbs;
            Queue<string> qTables;
            int intVal;

            switch (dbType)
            {
                case NyxSettings.DBType.MYSQL:
                    // MySQL reports every table in one SHOW TABLE STATUS result, read by position:
                    // name in column 0, rows in 4, and the two lengths summed for the size in
                    // columns 6 and 8.
                    if (dbh.ExecuteReader("show table status"))
                    {
                        intVal = -1;

                        while (dbh.Read())
                        {
                            tbs = new TableStatistic();

                            tbs.Name = dbh.GetValue(0).ToString();
                            // A row count that does not parse as int is stored as -1.
                            if (int.TryParse(dbh.GetValue(4).ToString(), out intVal))
                            {
                                tbs.Rows = intVal;
                            }
                            else
                            {
                                tbs.Rows = -1;
                            } 

                            intVal = 0;
                            // Columns 6 and 8 are added and then divided by 1024 with integer
                            // division: 49152 plus 16384 gives 64, and 1500 alone gives 1. If
                            // column 8 does not parse, only column 6 is counted, and if column 6
                            // does not parse, TryParse leaves 0, so Size is 0.
                            if (int.TryParse(dbh.GetValue(6).ToString(), out intVal))
                            {
                                int indexLength = 0;
                                if (int.TryParse(dbh.GetValue(8).ToString(), out indexLength))
                                {
                                    intVal += indexLength;
                                }

                                intVal /= 1024;
                            }
                            tbs.Size = intVal;

                            qTableStat.Enqueue(tbs);
                        }

                        // This branch has no try/finally; the reader is closed once all rows have
                        // been read.
                        dbh.Close();

                        return true;
                    }

                    errExc = new DBException(GuiHelper.GetResourceMsg("TableStatisticsGetErr"), dbh.ErrExc);

                    return false;

                case NyxSettings.DBType.ORACLE:
                    // Oracle and MSSQL first list the user's tables with GetTables and then run
                    // one statistics query per table on the same helper, which works only because
                    // GetTables has already closed its reader.
                    if (!GetTables(out qTables, true, dbh))
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("TableStatisticsGetErr"), dbh.ErrExc);

                        return false;
                    }

                    foreach (string item in qTables)
                    {
                        tbs = new TableStatistic();

                        tbs.Name = item;

                        // One statement returns up to three rows through UNION ALL, read in order
                        // as row count, segment size in kilobytes and number of columns; the table
                        // name is inserted bare in the FROM clause and escaped inside the two
                        // quoted literals.
                        string query = string.Format(NyxMain.NyxCI, "select count(*) as cnt from {0} UNION ALL select bytes/1024 from user_segments where segment_name = '{1}' UNION ALL select count(column_name) from all_tab_columns where table_name = '{1}'", new object[] { item, EscapeLiteral(item) });

                        if (dbh.ExecuteReader(query))
                        {
                            try
                            {
                                if (dbh.Read())
                                {
                                    intVal = 0;
                                    string strVal = dbh.GetValue(0).ToString();
                                    // A failed parse leaves intVal at 0, so an unparsable count is
                                    // stored as 0 rather than -1 as in the MySQL branch.
                                    int.TryParse(strVal, out intVal);

                                    tbs.Rows = intVal;

                                    if (dbh.Read())
                                    {
                                        strVal = dbh.GetValue(0).ToString();
                                        int.TryParse(strVal, out intVal);

                                        tbs.Size = intVal;
                                        // When the size arrives as a double, its exact value
                                        // replaces the integer parse, which would fail and give 0
                                        // for a value with a fraction.
                                        if (dbh.GetValue(0) is double)
                                        {
                                            tbs.Size = (double)dbh.GetValue(0);
                                        }

                                        if (dbh.Read())
                                        {
                                            strVal = dbh.GetValue(0).ToString();
                                            int.TryParse(strVal, out intVal);

                                            tbs.FieldCount = intVal;

                                            // The entry is queued only when all three rows were
                                            // read; a table for which fewer rows come back is left
                                            // out of the result without an error.
                                            qTableStat.Enqueue(tbs);
                                        }
                                    }
                                }
                            }
                            catch (System.IndexOutOfRangeException e)
                            {
                                errExc = new DBException(GuiHelper.GetResourceMsg("TableStatisticsGetErr"), e);

                                return false;
                            }
                            finally
                            {
                                dbh.Close();
                            }
                        }
                        else
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("TableStatisticsGetErr"), dbh.ErrExc);

                            return false;
                        }
                    }

                    return true;

                case NyxSettings.DBType.MSSQL:
                    if (!GetTables(out qTables, true, dbh))
                    {
                        errExc = new DBException(GuiHelper.GetResourceMsg("TableStatisticsGetErr"), dbh.ErrExc);

                        return false;
                    }

                    foreach (string item in qTables)
                    {
                        tbs = new TableStatistic();

                        tbs.Name = item;

                        // sp_spaceused is run once per table, with the escaped name inside the
                        // quoted @objname literal.
                        if (dbh.ExecuteReader("EXEC sp_spaceused @objname = '" + EscapeLiteral(item) + "'"))
                        {
                            if (dbh.Read())
                            {
                                // Columns of the sp_spaceused row are read by position. Column 1
                                // is parsed as the row count, with -1 when it cannot be parsed.
                                if (int.TryParse(dbh.GetValue(1).ToString(), out intVal))
                                {
                                    tbs.Rows = intVal;
                                }
                                else
                                {
                                    tbs.Rows = -1;
                                }

                                // sp_spaceused returns name, rows, reserved, data, index_size and
                                // unused, so AddInfo holds unused/reserved and MSSize holds
                                // data/index_size, each as the raw text the procedure returns.
                                tbs.AddInfo = dbh.GetValue(5).ToString() + "/" + dbh.GetValue(2).ToString();
                                tbs.MSSize = dbh.GetValue(3).ToString() + "/" + dbh.GetValue(4).ToString();

                                // The reader is closed inside the Read branch, before the entry is
                                // queued and the next table's query runs.
                                dbh.Close();
                                
                                qTableStat.Enqueue(tbs);
                            }
                        }
                        else
                        {
                            errExc = new DBException(GuiHelper.GetResourceMsg("TableStatisticsGetErr"), dbh.ErrExc);

                            return false;
                        }
                    }

                    return true;

                default:
                    errExc = new DBException(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"));

                    return false;
            }
        }

        /// <summary>
        /// Delegate type for a method that takes a DBThreadReturnParam and returns nothing; no code
        /// in this class creates or invokes it.
        /// </summary>
        public delegate void DbmThrdEndPDelegate(DBThreadReturnParam param);
    }
}
