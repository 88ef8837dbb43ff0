/*
 * Implements a MySQL-backed database: tables, columns and rows are read and changed by building
 * SQL text and running it through the MySQL client. Each ordinary query or command opens its own
 * connection from connectionString, runs and closes it. Results come back as jagged object arrays;
 * when HeadersInResults is on, row 0 holds the column names and defaultIndex is 1, so every reader
 * of RunQuery starts at defaultIndex. SQL_to_NET_types converts between SQL type names and .NET
 * types in both directions. Between BeginBatch and EndBatch one long-lived connection is kept in
 * queryConn for batch calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;

namespace RENVEVIK.DB
{
    public class MySQLDatabase : SQLDatabase
    {
        /// <summary>
        /// The long-lived batch connection; null means no batch is open, which is what
        /// IsBatchAvailable reports and what BeginBatch requires.
        /// </summary>
        MySqlConnection queryConn;
        /// <summary>
        /// Set while EndBatch closes queryConn, so that the StateChange handler (which calls
        /// EndBatch on Closed) returns at once instead of re-entering.
        /// </summary>
        bool disposingBatchConn = false;

        #region Constructors

        public MySQLDatabase(string connectionString)
        {
            Initialize(connectionString);
        }

        /// <summary>
        /// Omits Database when databseName is null, and defaults Uid to root and Pwd to empty; with
        /// all defaults the result is "Server=localhost;Port=3306;;Uid=root;Pwd=;".
        /// </summary>
        public MySQLDatabase(string serverAddress = "localhost", ushort port = 3306, string databseName = null,
                             string userID = null, string pass = null)
        {
            Initialize($"Server={serverAddress};Port={port};" +
                $"{(databseName == null ? "" : ("Database=" + databseName))}" +
                $";Uid={(userID == null ? "root" : userID)}" +
                $";Pwd={(pass == null ? "" : pass)};");
        }

        private void Initialize(string connectionString)
        {
            this.connectionString = connectionString;
            // Takes the text between "Database=" and the next ';', e.g.
            // "Server=h;Database=shop;Uid=u" gives "shop"; since Name is still null here, the
            // overriding setter only stores the field.
            if (connectionString.Contains("Database="))
                Name = connectionString.Split(new[] { "Database=" }, StringSplitOptions.None)[1].Split(';')[0];
        }

        #endregion

        #region iDatabase interface implementation

        /// <summary>
        /// Reads the whole table list through Tables; First throws InvalidOperationException when
        /// no table has exactly this name.
        /// </summary>
        public override Table this[string tableName] { get { return Tables.First(p => p.Name == tableName); } }


        public override string Name
        {
            internal set
            {
                // A real rename only happens when a name is already set and differs: the new
                // database is created, every table is moved across with RENAME TABLE, the old
                // database is dropped, and connectionString is rewritten so later connections use
                // the new name. Tables is read while Name still returns the old name, because the
                // field is only set at the end.
                if (Name != null && Name != value)
                {
                    var oldName = Name;
                    RunCommand($"CREATE DATABASE {value};");
                    foreach (var table in Tables)
                        RunCommand($"RENAME TABLE {oldName}.{table.Name} TO {value}.{table.Name};");
                    RunCommand($"DROP DATABASE {oldName};");
                    connectionString = connectionString.Replace($"Database={oldName}", $"Database={value}");
                }

                name = value;
            }
        }

        public override Table[] Tables
        {
            get
            {
                // SHOW TABLES returns one column; e.g. 3 tables with headers on gives 4 rows, and
                // the array below has length 3.
                Object[][] result = RunQuery($"SHOW TABLES FROM {Name}");
                Table[] tables = new Table[result.Length - defaultIndex];
                for (int i = defaultIndex; i < result.Length; i++) tables[i - defaultIndex] = new Table_Actual(this, result[i][0].ToString());
                return tables;
            }
        }

        /// <summary>
        /// Reading one row from the first table proves SELECT works; a database with no tables
        /// counts as readable if SHOW TABLES succeeded, and any exception gives false.
        /// </summary>
        public override bool HasReadAccess() { try { Table[] tables = Tables; if (tables.Length > 0) RunQuery($"SELECT * FROM {tables[0].Name} LIMIT 1"); return true; } catch { return false; } }

        public override bool HasWriteAccess()
        {
            // We don't have any tables, prevent exception from being thrown by creating one.
            var tables = Tables;
            // With no tables there is nothing to check privileges against, so a throwaway table is
            // created and dropped; a failure in either step returns false.
            if (tables.Length == 0)
            {
                try
                {
                    var tab = NewTable("WriteAccessTestTable", new[] { "testcol" }, new[] { typeof(bool) });
                    DeleteTable(tab);
                    return true;
                }
                catch { return false; }
            }

            // For each table, the EXISTS asks information_schema whether INSERT is granted
            // globally, on the current schema, or on that table, giving 1 if any branch has a row;
            // the name is escaped because it sits inside a string literal. The first table without
            // the grant returns false.
            foreach (Table table in tables)
            {
                // If the table exists, nag the server for insert rights instead of checking if it can be created.
                Object[][] result = RunQuery("SELECT EXISTS(SELECT 1 FROM information_schema.USER_PRIVILEGES WHERE PRIVILEGE_TYPE = 'INSERT' UNION ALL " +
                    "SELECT 1 FROM information_schema.SCHEMA_PRIVILEGES WHERE PRIVILEGE_TYPE = 'INSERT' AND DATABASE() LIKE TABLE_SCHEMA UNION ALL " +
                    "SELECT 1 FROM information_schema.TABLE_PRIVILEGES WHERE PRIVILEGE_TYPE = 'INSERT' AND TABLE_SCHEMA = DATABASE() AND TABLE_NAME = '" + MySqlHelper.EscapeString(table.Name) + "')");
                // A result that cannot be read (e.g. an empty array) is rethrown with a clear
                // message and the original as inner exception.
                try { if (result[0][0].ToString() != "1") return false; }
                catch (Exception ex) { throw new Exception("Unable to confirm write access. See inner exception for details.", ex); }
            }


            return true;
        }

        #endregion

        #region iSQLDatabase interface implementation

        /// <summary>
        /// A dictionary that contains the matching .NET type for any applicable SQL Datatype. Used internally for table editing (dropping and creating columns with specific datatypes)
        /// </summary>
        public static readonly Dictionary<string, Type> SQL_to_NET_types = new Dictionary<string, Type>()
        {
            {"TEXT", typeof(string)}, {"VARCHAR", typeof(string)}, {"CHAR", typeof(string)},

            {"TINYINT", typeof(sbyte)}, {"SMALLINT", typeof(short)}, {"MEDIUMINT", typeof(Int24)}, {"INT", typeof(int)}, {"BIGINT", typeof(long)},

            {"TINYINT UNSIGNED", typeof(byte)}, {"SMALLINT UNSIGNED", typeof(ushort)}, {"MEDIUMINT UNSIGNED", typeof(UInt24)}, {"INT UNSIGNED", typeof(uint)}, {"BIGINT UNSIGNED", typeof(ulong)},

            {"FLOAT", typeof(float)}, {"DOUBLE", typeof(double)}, {"DECIMAL", typeof(decimal)},

            {"DATETIME", typeof(DateTime)}, {"DATE", typeof(DateTime)}, {"TIMESTAMP", typeof(DateTime)},

            {"BOOLEAN", typeof(bool)}, {"BIT", typeof(bool)}
        };

        #endregion

        #region Sql

        /// <summary>
        /// Executes a one-time lifetime connective query to the database specified in the connection string.
        /// </summary>
        /// <param name="connectionString">The connection string to parse.</param>
        /// <param name="query">The querystring to parse</param>
        /// <returns>A jagged object array containing the column names in the results along with the values.</returns>
        public static object[][] RunStaticQuery(String connectionString, String query, Boolean Headers_In_Results = false)
        {
            // Static, so it needs no instance; the header choice comes from the argument, not from
            // HeadersInResults.
            List<object[]> result = new List<object[]>();
            List<string> columnnames = new List<string>();
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            {
                conn.Open();

                MySqlCommand cmd = new MySqlCommand(query, conn);
                // 2147483 seconds times 1000 is 2147483000, just under int.MaxValue, so this is
                // the longest timeout whose millisecond count still fits in an int.
                cmd.CommandTimeout = 2147483;

                using (MySqlDataReader output = cmd.ExecuteReader())
                {
                    // Names are read before any row so they exist for the header row even when the
                    // result has no rows.
                    for (int i = 0; i < output.FieldCount; i++) columnnames.Add(output.GetName(i));
                    while (output.Read())
                    {
                        int i = 0;
                        // Each row gets a new array sized to the column count; SQL NULL cells come
                        // back from GetValue as DBNull.Value.
                        result.Add(new object[columnnames.Count]);
                        for (; i < output.FieldCount; i++) result.Last()[i] = output.GetValue(i);
                    }
                }
                conn.Close();
            }

            // Shifts data down one slot when headers are wanted: 2 rows with headers give length
            // 3, with names at [0] and rows at [1] and [2].
            int indexgap = Headers_In_Results ? 1 : 0;
            object[][] results = new Object[result.Count + indexgap][];
            if (Headers_In_Results) results[0] = columnnames.ToArray();
            for (int i = indexgap; i < results.Length; i++) results[i] = result[i - indexgap];
            return results;
        }

        /// <summary>
        /// Executes a command. Use for statements that are not returning a result.
        /// </summary>
        /// <param name="param_command">The SQL command to be executed in the database.</param>
        public override void RunCommand(String param_command)
        {
            // Always opens a fresh connection, so it never runs on the batch connection even while
            // one is open.
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            {
                conn.Open();

                System.Data.Common.DbCommand cmd = new MySqlCommand(param_command, conn);
                cmd.CommandTimeout = 2147483;

                cmd.ExecuteNonQuery();
            }
        }

        private void RunParameterizedCommand(String param_command, object[] values)
        {
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            {
                conn.Open();

                MySqlCommand cmd = new MySqlCommand(param_command, conn);
                cmd.CommandTimeout = 2147483;
                // Values are bound by position as @p0, @p1, …, so the command text must use those
                // names in the same order; null becomes DBNull.Value so it is sent as SQL NULL.
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);

                cmd.ExecuteNonQuery();
            }
        }

        public override Object[][] RunQuery(string query)
        {
            List<object[]> result = new List<object[]>();
            List<string> columnnames = new List<string>();

            using (MySqlConnection conn = new MySqlConnection(connectionString))
            {
                conn.Open();

                MySqlCommand cmd = new MySqlCommand(query, conn);
                cmd.CommandTimeout = 2147483;
                using (MySqlDataReader output = cmd.ExecuteReader())
                {
                    for (int i = 0; i < output.FieldCount; i++) columnnames.Add(output.GetName(i));
                    while (output.Read())
                    {
                        int i = 0;
                        result.Add(new object[columnnames.Count]);
                        for (; i < output.FieldCount; i++) result.Last()[i] = output.GetValue(i);
                    }
                }
            }

            // Same layout as RunStaticQuery, but the header slot follows defaultIndex, which the
            // HeadersInResults setter keeps at 1 or 0.
            Object[][] results = new Object[result.Count + defaultIndex][];
            if (HeadersInResults) results[0] = columnnames.ToArray();

            for (int i = defaultIndex; i < results.Length; i++) results[i] = result[i - defaultIndex];
            return results;
        }

        #endregion

        #region Batching

        public override bool IsBatchAvailable() { return queryConn != null; }

        public override void BeginBatch()
        {
            // Only one batch may be open at a time.
            if (queryConn != null)
                throw new InvalidOperationException("Previous batch operation not ended. Call EndBatch() before opening new one.");

            queryConn = new MySqlConnection(connectionString);
            // If the connection is closed or breaks, the handler disposes it and opens a new one
            // through EndBatch(true), so the batch keeps working after a drop.
            queryConn.StateChange += delegate (object o, StateChangeEventArgs e)
            { if (e.CurrentState == ConnectionState.Broken || e.CurrentState == ConnectionState.Closed) EndBatch(true); };
            queryConn.Open();
        }

        public override void RunBatchCommand(string param_command)
        {
            // The lock makes calls on the shared connection run one at a time; with no open batch
            // queryConn is null and lock throws ArgumentNullException.
            lock (queryConn)
            {
                System.Data.Common.DbCommand cmd = new MySqlCommand(param_command, queryConn);
                cmd.CommandTimeout = 2147483;

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Builds the same header-prefixed array as RunQuery, but on the shared connection and
        /// under its lock.
        /// </summary>
        public override Object[][] RunBatchQuery(string query)
        {
            lock (queryConn)
            {
                List<object[]> result = new List<object[]>();
                List<string> columnnames = new List<string>();

                MySqlCommand cmd = new MySqlCommand(query, queryConn);
                cmd.CommandTimeout = 2147483;
                using (MySqlDataReader output = cmd.ExecuteReader())
                {
                    for (int i = 0; i < output.FieldCount; i++) columnnames.Add(output.GetName(i));
                    while (output.Read())
                    {
                        int i = 0;
                        result.Add(new object[columnnames.Count]);
                        for (; i < output.FieldCount; i++) result.Last()[i] = output.GetValue(i);
                    }
                }


                Object[][] results = new Object[result.Count + defaultIndex][];
                if (HeadersInResults) results[0] = columnnames.ToArray();

                for (int i = defaultIndex; i < results.Length; i++) results[i] = result[i - defaultIndex];
                return results;
            }
        }

        public override void EndBatch(bool autoReopen = false)
        {
            //Prevent StateChange from being raised again
            if (disposingBatchConn) return;
            lock (queryConn)
            {
                disposingBatchConn = true;
                // Close and Dispose errors are swallowed so the field is always cleared
                // afterwards.
                try { queryConn.Close(); } catch { }
                try { queryConn.Dispose(); } catch { }
                disposingBatchConn = false;
                queryConn = null;
            }

            // Reopening comes after queryConn is set to null, because BeginBatch throws while it
            // is still set.
            if (autoReopen) BeginBatch();
        }

        #endregion

        #region Internals

        internal override void DeleteColumn(Table table, string columnName)
        {
            RunCommand($"ALTER TABLE {table.Name} DROP COLUMN {columnName};");
        }

        internal override void DeleteColumn(Table table, Column column) { DeleteColumn(table, column.Name); }

        internal override void DeleteTable(Table toDelete)
        {
            RunCommand($"DROP TABLE {toDelete.Name};");
        }

        /// <summary>
        /// A null name or type keeps the current one, so one call can rename, retype or do both.
        /// The SQL type is the first key whose value equals the .NET type; several keys share a
        /// type (TEXT, VARCHAR and CHAR all map to string), so the choice follows the dictionary's
        /// enumeration order, and a type not in the dictionary makes First throw.
        /// </summary>
        internal override void EditColumn(Table table, Column column, string newColumnName = null, Type newDataType = null)
        {
            if (newColumnName == null) newColumnName = column.Name;
            if (newDataType == null) newDataType = column.Type;
            RunCommand($"ALTER TABLE {table.Name} CHANGE {column.Name} {newColumnName} {SQL_to_NET_types.First(p => p.Value == newDataType).Key};");
        }

        internal override void EditColumn(Table table, String currentColumnName, string newColumnName = null, Type newDataType = null)
        {
            // Looks up the column by exact name in a fresh EXPLAIN result; First throws if it is
            // missing.
            Column column = GetColumns(table).First(p => p.Name == currentColumnName);
            EditColumn(table, column, newColumnName, newDataType);
        }

        internal override void EditRow(Row toEdit, object[] newValues)
        {
            // Without a column list, newValues must hold one value per column in table order.
            Column[] columns = toEdit.Owner.Columns;
            EditRow(toEdit, newValues, columns);
        }

        internal override void EditRow(Row toEdit, object[] newValues, string[] columnNames)
        {
            string cmd = $"UPDATE {toEdit.Owner.Name} SET ";
            List<object> parameters = new List<object>();
            Column[] columns = toEdit.Owner.Columns;
            // SET and WHERE parameters share one list and are numbered from its count, so two SET
            // columns use @p0 and @p1 and the key column then uses @p2.
            if (newValues.Length != columnNames.Length) throw new ArgumentException($"Parameter newValues has a count of {newValues.Length}, where parameter columnNames has a count of {columnNames.Length}.");
            for (int i = 0; i < columnNames.Length; i++)
            {
                cmd += $"{columnNames[i]}=@p{parameters.Count}, ";
                parameters.Add(newValues[i]);
            }
            // Removes the trailing ", " left by the loop.
            cmd = cmd.Remove(cmd.Length - 2, 2);

            cmd += " WHERE ";
            if (toEdit.Owner.KeyColumn == null)
            {
                // Without a key column the row is matched on all its current values; <=> is
                // MySQL's NULL-safe equality, so NULL cells still match. If several rows hold the
                // same values, all of them are updated.
                for (int i = 0; i < columns.Length; i++)
                {
                    cmd += $"{columns[i].Name}<=>@p{parameters.Count} AND ";
                    parameters.Add(toEdit[i]);
                }
                // Removes the trailing " AND ".
                cmd = cmd.Remove(cmd.Length - 5, 5);
            }
            else
            {
                cmd += $"{toEdit.Owner.KeyColumn.Name}=@p{parameters.Count}";
                parameters.Add(toEdit[toEdit.Owner.KeyColumn]);
            }

            cmd += ";";

            RunParameterizedCommand(cmd, parameters.ToArray());


            // The cached values are updated only after the server update, because the WHERE
            // parameters above were read from them; each value goes to the index of its named
            // column.
            for (int i = 0; i < columnNames.Length; i++) toEdit.values[Array.FindIndex(columns, p => p.Name == columnNames[i])] = newValues[i];
        }

        internal override void EditRow(Row toEdit, object[] newValues, Column[] columns)
        {
            string[] columnNames = new string[columns.Length];
            for (int i = 0; i < columns.Length; i++) columnNames[i] = columns[i].Name;

            EditRow(toEdit, newValues, columnNames);
        }

        internal override void EditTable(Table toEdit, String newName, String[] columnNames, Type[] columnTypes)
        {
            // The rename is skipped when newName is null, empty or unchanged; a null columnNames
            // then means only a rename was wanted.
            if (!String.IsNullOrEmpty(newName) && newName != toEdit.Name) RunCommand($"RENAME TABLE {toEdit.Name} TO {newName};");
            if (columnNames == null) return;
            Column[] oldCols = toEdit.Columns;
            Column[] newCols = new Column[columnNames.Length];
            
            for (int i = 0; i < columnNames.Length; i++)
                newCols[i] = new Column_Actual(toEdit, columnTypes[i], columnNames[i], false, true);

            List<Column> common = new List<Column>();
            List<Column> toNew = new List<Column>();
            List<Column> toDrop = new List<Column>();

            // New columns not found among the current ones are added and current ones not among
            // the new ones are dropped; matching uses Contains, so it depends on Column equality.
            for (int i = 0; i < newCols.Length; i++)
                if (oldCols.Contains(newCols[i])) common.Add(newCols[i]);
                else toNew.Add(newCols[i]);

            for (int i = 0; i < oldCols.Length; i++) if (!newCols.Contains(oldCols[i])) toDrop.Add(oldCols[i]);

            foreach (Column col in toNew) RunCommand($"ALTER TABLE {toEdit.Name} ADD COLUMN {col.Name} {SQL_to_NET_types.First(p => p.Value == col.Type).Key};");
            foreach (Column col in toDrop) RunCommand($"ALTER TABLE {toEdit.Name} DROP COLUMN {col.Name};");

            // Walks the new list backwards and moves each column FIRST, re-applying its type: for
            // [a,b,c], c goes first, then b (b,c), then a (a,b,c), giving the order in
            // columnNames.
            for (int i = newCols.Length - 1; i >= 0; i--) RunCommand($"ALTER TABLE {toEdit.Name} MODIFY COLUMN {newCols[i].Name} {SQL_to_NET_types.First(p => p.Value == newCols[i].Type).Key} FIRST;");
        }

        internal override Column[] GetColumns(Table table)
        {
            Object[][] result = RunQuery($"EXPLAIN {Name}.{table.Name};");
            Column[] columns = new Column[result.Length - defaultIndex];
            for (int i = defaultIndex; i < result.Length; i++)
            {
                Object[] current = result[i];
                // EXPLAIN gives Field, Type, Null and Key at indices 0 to 3; when headers are on,
                // the positions are found by name in row 0 instead.
                int keyIndex = 3, nullIndex = 2, fieldIndex = 0, typeIndex = 1;
                Type dt;
                
                if (HeadersInResults)
                {
                    keyIndex = Array.FindIndex(result[0], p => p.ToString().ToUpper() == "KEY");
                    nullIndex = Array.FindIndex(result[0], p => p.ToString().ToUpper() == "NULL");
                    fieldIndex = Array.FindIndex(result[0], p => p.ToString().ToUpper() == "FIELD");
                    typeIndex = Array.FindIndex(result[0], p => p.ToString().ToUpper() == "TYPE");
                }

                bool primary = current[keyIndex].ToString().ToUpper() == "PRI";
                bool nullable = current[nullIndex].ToString().ToUpper() == "YES";
                String name = current[fieldIndex].ToString();
                // Drops the part in parentheses but keeps any suffix, so "int(11) unsigned"
                // becomes "int unsigned" and "varchar(255)" becomes "varchar"; after uppercasing,
                // a type not in the dictionary makes the indexer throw KeyNotFoundException.
                String type = current[typeIndex].ToString().Contains('(') ? current[typeIndex].ToString().Split('(')[0] + current[typeIndex].ToString().Split(')').Last() :
                                                                     current[typeIndex].ToString();
                dt = SQL_to_NET_types[type.ToUpper()];

                columns[i - defaultIndex] = new Column_Actual(table, dt, name, primary, nullable);
            }
            return columns;
        }

        internal override Row[] GetRows(Table table, int limit = 0, int offset = 0, Column sortBy = null,
                                        SortOrder sortOrder = SortOrder.ASC)
        {
            String q = $"SELECT * FROM {table.Name}";
            // The SortOrder value's name is written directly after the column name.
            if (sortBy != null) q += $" ORDER BY {sortBy.Name} {sortOrder}";
            if (limit > 0) q += $" LIMIT {limit}";
            else if (offset > 0) q += $" LIMIT {ulong.MaxValue}";
            if (offset > 0) q += $" OFFSET {offset}";
            q += ";";
            Object[][] values = RunQuery(q);
            Row[] rows = new Row_Actual[values.Length - defaultIndex];
            for (int i = defaultIndex; i < values.Length; i++)
            {
                rows[i - defaultIndex] = new Row_Actual(table, values[i]);
            }
            return rows;
        }

        internal override int GetRowsCount(Table table)
        {
            // With headers on, row 0 is the header, so the count is read at defaultIndex.
            return Int32.Parse(RunQuery($"SELECT COUNT(*) FROM {table.Name}")[defaultIndex][0].ToString());
        }

        internal override Column NewColumn(Table table, string columnName, Type dataType, int index)
        {
            Column newColumn = new Column_Actual(table, dataType, columnName, false, true);
            // Index 0 adds the column FIRST, -1 appends it, and any other index places it AFTER
            // the column now at index-1: index 2 on [a,b,c] goes after b and becomes third. The
            // returned column is not primary and is nullable.
            RunCommand($"ALTER TABLE {table.Name} ADD {columnName} {SQL_to_NET_types.First(p => p.Value == dataType).Key}{(index == 0 ? " FIRST" : index == -1 ? "" : " AFTER " + table.Columns[index - 1].Name)};");
            return newColumn;
        }

        internal override Row NewRow(Table table, object[] values, int index = -1)
        {
            // values must give one entry per column, in column order.
            if (values.Length != table.Columns.Length) throw new ArgumentException($"Parameter values has a count of {values.Length}, where table {table.Name} has {table.Columns.Length} columns.");
            Column[] cols = table.Columns;
            string command = $"INSERT INTO {table.Name} VALUES (";
            object[] parameters = new object[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                Object val = values[i];
                // Values for string columns are converted with Convert.ToString, so 42 is stored
                // as "42", and null stays null. The returned Row holds the caller's original
                // values, not the converted ones.
                if (cols[i].Type == typeof(String))
                    parameters[i] = val == null ? null : Convert.ToString(val);
                else
                    parameters[i] = val;
                command += $"@p{i},";
            }
            command = command.TrimEnd(',');
            command += ");";


            RunParameterizedCommand(command, parameters);

            return new Row_Actual(table, values);
        }

        /// <summary>
        /// Generates a query to create a new <see cref="Table"/>.
        /// </summary>
        internal override Table NewTable(string tableName, String[] columnNames, Type[] columnTypes)
        {
            Table newTable = new Table_Actual(this, tableName);
            string cmd = $"CREATE TABLE {tableName} (";
            // Each column adds "name TYPE, " and the last ", " is removed, so names ["id","n"]
            // with types [int,long] give "CREATE TABLE t (id INT, n BIGINT);". The Table object is
            // built first but is only returned if the command succeeds.
            for (int i = 0; i < columnNames.Length; i++) cmd += columnNames[i] + " " + SQL_to_NET_types.First(p => p.Value == columnTypes[i]).Key + ", ";
            cmd = cmd.Remove(cmd.Length - 2);
            cmd += ");";
            RunCommand(cmd);

            return newTable;
        }

        #endregion
    }
}
