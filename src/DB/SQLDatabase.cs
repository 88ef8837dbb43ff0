using System;

namespace RENVEVIK.DB
{
    /// <summary>
    /// Base class for SQL-based <see cref="Database"/>s.
    /// </summary>
    /// <see cref="MySQLDatabase"/>
    public abstract class SQLDatabase : Database
    {
        protected String connectionString;

        /// <summary>
        /// Queries the database. Use for statements that are returning a result.
        /// </summary>
        /// <param name="query">A the SQL command to be executed in the database.</param>
        public abstract object[][] RunQuery(String query);

        /// <summary>
        /// Execute a command. Use for commands that are not returning a result.
        /// </summary>
        /// <param name="command">The command to be executed in the database.</param>
        public abstract void RunCommand(String command);

 

        /// <summary>
        /// Query or Command the database. Use for commands that are to return a result.
        /// </summary>
        /// <param name="query">The SQL query to be executed in the database.</param>
        /// <returns>A two dimensional object array containing the results of the specified query.</returns>
        public object[] Run(String query) { if (IsBatchAvailable()) return RunBatchQuery(query); else return RunQuery(query); }


        #region Batching

        /// <summary>
        /// Checks if a live connection is available for batching.
        /// </summary>
        public abstract bool IsBatchAvailable();

        /// <summary>
        /// Opens a batch connection to run queries on.
        /// </summary>
        public abstract void BeginBatch();

        /// <summary>
        /// If "batching" is activated, runs the query on the batching connection.
        /// </summary>
        public abstract object[][] RunBatchQuery(String query);

        /// <summary>
        /// If "batching" is activated, runs the command on the batching connection.
        /// </summary>
        public abstract void RunBatchCommand(String command);

        /// <summary>
        /// Closes the batch connection. Reopens automatically if "autoreopen" is set to true.
        /// </summary>
        /// <param name="autoReopen">Determines if a new connection is to be opened after closing the current one.</param>
        public abstract void EndBatch(bool autoReopen = false);

        #endregion
    }
}
