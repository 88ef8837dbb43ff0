using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

using RENVEVIK.DB;
namespace RENVEVIK
{
    /// <summary>
    /// All Delegates go here. New callback types should be placed here.
    /// </summary>
    public delegate void NullMethodDelegate();
    /// <summary>
    /// Takes and returns a single object, so callers pack several arguments into one value and
    /// unpack them on the other side.
    /// </summary>
    public delegate object MethodDelegate(object args);
    /// <summary>
    /// Used when a finished method has no value to hand back.
    /// </summary>
    public delegate void NullCallBackDelegate();
    /// <summary>
    /// Receives the return value of the method it follows.
    /// </summary>
    public delegate Object CallBackDelegate(Object returnValue);
}
namespace RENVEVIK {
    /// <summary>
    /// Describes the various levels of error handling that should be taken when running a thread or method.
    /// </summary>
    public enum ErrorHandlers
    {
        /// <summary>
        /// Break modes stop at the first error and Continue modes keep running. The suffix says
        /// whether the callback is still invoked.
        /// </summary>
        Break_NoCallback,
        Break_Callback,
        Continue_NoCallback,
        Continue_Callback,
        /// <summary>
        /// Lets the exception propagate to the caller instead of handling it.
        /// </summary>
        Throw
    }

    /// <summary>
    /// Describes an object that notifies before and after it changes.
    /// </summary>
    public interface IChangeNotifying
    {
        /// <summary>
        /// Raised before the object changes.
        /// </summary>
        event EventHandler BeforeChange;
        /// <summary>
        /// Raised after the object changes.
        /// </summary>
        event EventHandler AfterChange;
    }

    /// <summary>
    /// Describes a collection that notifies when its elements are added, removed or replaced.
    /// </summary>
    public interface ICHangeNotifyingCollection : IChangeNotifying
    {
        /// <summary>
        /// Raised when an element is added.
        /// </summary>
        event EventHandler ElementAdded;
        /// <summary>
        /// Raised when an element is removed.
        /// </summary>
        event EventHandler ElementRemoved;
        /// <summary>
        /// Raised when an element is replaced.
        /// </summary>
        event EventHandler ElementReplaced;
    }

    /// <summary>
    /// Web browser events interface exposing the NewWindow3 event.
    /// </summary>
    [ComImport]
    [Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface I_WebBrowserEvents2
    {
        /// <summary>
        /// The dispatch id must match the one the browser uses for this event, or the handler is
        /// never called.
        /// </summary>
        [DispId(0x111)]
        void NewWindow3([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel, [In] uint dwFlags, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrlContext, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
    }
    /// <summary>
    /// Describes the relevant permissions for Access Control Lists.
    /// </summary>
    public enum PermissionsEnum { View, Add, Replace, Remove }

    /// <summary>
    /// A data type to hold User-chosen color schemes.
    /// </summary>
    public struct ColorTheme
    {
        /// <summary>
        /// The main background color.
        /// </summary>
        public Color mainColor;
        /// <summary>
        /// The top background color, used for controls.
        /// </summary>
        public Color topColor;
        /// <summary>
        /// The text color used at the top, for buttons and labels.
        /// </summary>
        public Color topTextColor;
        /// <summary>
        /// The background color when mousing over a control box.
        /// </summary>
        public Color controlBoxHoverColor;
        /// <summary>
        /// The background color when clicking a control box.
        /// </summary>
        public Color controlBoxClickColor;
    }
}
namespace RENVEVIK.DB
{
    /// <summary>
    /// A database server compatible with XS.
    /// </summary>
    public class XS_Database : Database, I_EventDatabase, I_ManagedDatabase
    {
        /// <summary>
        /// True when this Database is being disposed.
        /// </summary>
        bool disposing = false;
        /// <summary>
        /// The real database implementation of a Database object.
        /// </summary>
        Database actual;
        /// <summary>
        /// A queue system of rows recently edited by this database.
        /// </summary>
        Queue<KeyValuePair<DateTime, Row>> recentlyEdited = new Queue<KeyValuePair<DateTime, Row>>();

        /// <summary>
        /// The backend is built by reflection from the given type, and args are passed to its
        /// constructor. A type whose constructor does not match args fails inside
        /// Activator.CreateInstance.
        /// </summary>
        public XS_Database(Type implementationType, params object[] args)
        {
            // The type must derive from Database. Otherwise the constructor throws before the
            // backend is created and before any thread is started.
            if (typeof(Database).IsAssignableFrom(implementationType))
                actual = Activator.CreateInstance(implementationType, args) as Database;
            else
                throw new InvalidCastException("The given type must be an implementation of the abstract class XS.Database.");

            // Starts the expiry loop on its own thread as soon as the backend exists. The loop
            // runs until Dispose sets the flag, so each instance keeps a thread alive until it is
            // disposed.
            Run.Thread(new MethodDelegate(TimeoutLoop), null, ThreadPriority.Normal, null, ErrorHandlers.Continue_Callback, null, 1, 1);
        }

        /// <summary>
        /// A loop that runs in a thread ensuring removal of old edited rows if they exceed 5 seconds.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        object TimeoutLoop(object param)
        {
            // The loop only notices disposal between passes, so after Dispose the thread can run
            // for up to one more second of sleep before it returns.
            while (!disposing)
            {
                // The head is examined only when the queue has at least one entry.
                if (this.recentlyEdited.Count > 0)
                {
                    // One timestamp is taken for the whole pass, so every entry in this pass is
                    // judged against the same moment.
                    DateTime now = DateTime.Now;
                    // Entries are enqueued in time order, so the oldest sits at the head and
                    // dequeuing stops at the first entry no older than 5 seconds. An entry stamped
                    // 12:00:00 is dropped on a pass at 12:00:06, but kept on a pass at 12:00:04.
                    while ((now - this.recentlyEdited.Peek().Key).TotalSeconds > 5)
                        this.recentlyEdited.Dequeue();
                }
                // Expiry is checked once per second, so an entry can outlive its 5 second window
                // by up to about a second.
                Thread.Sleep(1000);
            }
            // The value is never used. The method returns null only to fit MethodDelegate.
            return null;
        }

        #region Privileges

        /// <summary>
        /// How often this database logs changes to the underlying data source.
        /// </summary>
        public CommitSetting CommitPolicy { get; set; }
        /// <summary>
        /// Whether GetRow and GetColumn leverage queueing to limit the number of calls
        /// made to the underlying DataSource.
        /// </summary>
        public bool QueueEnabled { get; set; }
        /// <summary>
        /// A Flag-enum that describes what to log. -1 logs everything. 0 logs nothing.
        /// </summary>
        public int EventLevel { get; set; }
        /// <summary>
        /// A Flag-enum that describes what to log. -1 logs everything. 0 logs nothing.
        /// </summary>
        public int Logging { get; set; }
        /// <summary>
        /// A Flag-enum that describes what exceptions to log. -1 logs everything. 0 logs nothing.
        /// </summary>
        public int ExceptionLevel { get; set; }
        #endregion
        #region Events

        /// <summary>
        /// Raised when a new log entry is produced.
        /// </summary>
        public event Tools.EventHandler_Message NewLogEntry;
        /// <summary>
        /// Called when a new log entry is produced.
        /// </summary>
        public void On_NewLogEntry(Tools.EventArgs_Message e = null)
        {
            // A null argument is replaced with the shared empty args, so handlers never receive
            // null.
            if (e == null)
                e = Tools.EventArgs_Message.Empty;
            // The delegate is copied to a local first, so an unsubscribe on another thread between
            // the check and the call cannot leave it null.
            Tools.EventHandler_Message handler = NewLogEntry;
            // The sender is always null, so handlers must take everything they need from the args.
            if (handler != null)
                handler(null, e);
        }
        /// <summary>
        /// Raised when data in the database is updated with a new value.
        /// </summary>
        public event Tools.EventHandler_Object DataUpdated;
        /// <summary>
        /// Called when data in the database is updated with a new value.
        /// </summary>
        public void OnDataUpdated(Tools.EventArgs_Object e = null)
        {
            // Null args become the shared empty instance.
            if (e == null)
                e = Tools.EventArgs_Object.Empty;
            // The handler is copied to a local before the null check so it cannot go null between
            // the check and the call.
            Tools.EventHandler_Object handler = DataUpdated;
            if (handler != null)
                handler(null, e);
        }
        /// <summary>
        /// Raised when the database's schema is updated (a table's name is changed or something similar).
        /// </summary>
        public event Tools.EventHandler_Object SchemaUpdated;
        /// <summary>
        /// Called when the database's schema is updated (a table's name is changed or something similar).
        /// </summary>
        public void OnSchemaUpdated(Tools.EventArgs_Object e = null)
        {
            // Null args become the shared empty instance.
            if (e == null)
                e = Tools.EventArgs_Object.Empty;
            // Copied to a local for the same reason as in OnDataUpdated.
            Tools.EventHandler_Object handler = SchemaUpdated;
            if (handler != null)
                handler(null, e);
        }
        /// <summary>
        /// Raised when data a client was trying to change was preemptively changed by an external
        /// program connected to the database.
        /// </summary>
        public event Tools.EventHandler_Object ForeignDataOverwritten;
        /// <summary>
        /// Called when data a client was trying to change was preemptively changed by an external
        /// program connected to the database.
        /// </summary>
        public void On_ForeignDataOverwritten(Tools.EventArgs_Object e = null)
        {
            // Null args become the shared empty instance.
            if (e == null)
                e = Tools.EventArgs_Object.Empty;
            // Copied to a local for the same reason as in OnDataUpdated.
            Tools.EventHandler_Object handler = ForeignDataOverwritten;
            if (handler != null)
                handler(null, e);
        }
        /// <summary>
        /// Raised when data was changed by something connected to this database.
        /// </summary>
        public event Tools.EventHandler_Object DataOverwritten;
        /// <summary>
        /// Called when data was changed by something connected to this database.
        /// </summary>
        public void OnDataOverwritten(Tools.EventArgs_Object e = null)
        {
            // Null args become the shared empty instance.
            if (e == null)
                e = Tools.EventArgs_Object.Empty;
            // Copied to a local for the same reason as in OnDataUpdated.
            Tools.EventHandler_Object handler = DataOverwritten;
            if (handler != null)
                handler(null, e);
        }
        #endregion

        /// <summary>
        /// The name of the backend database.
        /// </summary>
        public override string Name { get { return actual.Name; } }

        /// <summary>
        /// Returns all Tables in this Database.
        /// </summary>
        public override Table[] Tables
        {
            get
            {
                // Every table handed out is re-owned by this wrapper. Later calls made through the
                // table, such as Name or New_Column, then pass through the wrapper and raise its
                // events instead of going straight to the backend.
                Table[] output = actual.Tables;
                // This changes the Owner of the table objects the backend returned.
                foreach (Table t in output)
                    t.Owner = this;
                // A new array is fetched from the backend on each read. Callers that need it more
                // than once should keep the result.
                return output;
            }
        }
        /// <summary>
        /// Returns the Table with the specified name.
        /// </summary>
        /// <param name="tableName">The Table to return</param>
        /// <returns>A Table object that represents the requested Table.</returns>
        public override Table this[string tableName] { get { Table output = actual[tableName]; output.Owner = this; return output; } }

        /// <summary>
        /// Returns true if read access is alright with the server on its end.
        /// </summary>
        /// <returns>True if read access is alright with the server on its end.</returns>
        public override bool HasReadAccess()
        {
            // Passed to the backend unchanged.
            return actual.HasReadAccess();
        }
        /// <summary>
        /// Returns true if write access is alright with the server on its end.
        /// </summary>
        /// <returns>True if write access is alright with the server on its end.</returns>
        public override bool HasWriteAccess()
        {
            // Passed to the backend unchanged.
            return actual.HasWriteAccess();
        }
        /// <summary>
        /// Creates a new Table in this database.
        /// </summary>
        /// <param name="tableName">The name of the new Table to create.</param>
        /// <param name="columnNames">The names of the Columns for the Table to have.</param>
        /// <param name="columnTypes">The Column-Types for the new Columns.</param>
        /// <returns>Returns a Table object that represents the new Table that was made.</returns>
        internal override Table NewTable(string tableName, string[] columnNames, Type[] columnTypes)
        {
            Table newTable = actual.NewTable(tableName, columnNames, columnTypes);
            // The owner is set before the event, so handlers that use the table already go through
            // this wrapper.
            newTable.Owner = this;
            // The schema event fires only after the backend call returns. If the backend throws,
            // no event is raised.
            this.OnSchemaUpdated(new Tools.EventArgs_Object(newTable));
            return newTable;
        }
        /// <summary>
        /// Edits the given table's attributes.
        /// </summary>
        /// <param name="toEdit">The table to edit.</param>
        /// <param name="newName">What to change the Table's name to. If string.Empty, the Table's name will not change.</param>
        /// <param name="columnNames">What to change the Columns' names to. If null, the Columns' names will not
        /// be changed.</param>
        /// <param name="columnTypes">What to change the Columns' types to. If null, the Columns' types will
        /// not be changed.</param>
        internal override void EditTable(Table toEdit, string newName, string[] columnNames, Type[] columnTypes)
        {
            // Arguments are passed through as given, so whether an empty name or null arrays mean
            // "no change" is up to the backend.
            actual.EditTable(toEdit, newName, columnNames, columnTypes);
            // The event is raised only after the backend has applied the edit, so handlers see the
            // new layout.
            this.OnSchemaUpdated(new Tools.EventArgs_Object(toEdit));
        }
        /// <summary>
        /// Deletes a Table with the specified name.
        /// </summary>
        /// <param name="toDelete">The Table to delete.</param>
        internal override void DeleteTable(Table toDelete)
        {
            actual.DeleteTable(toDelete);
            // The deleted table is still passed to handlers, but it no longer exists in the
            // backend.
            this.OnSchemaUpdated(new Tools.EventArgs_Object(toDelete));
        }

        // ===================
        // == Column Control ==
        // ===================
        /// <summary>
        /// Returns all Columns in this Table.
        /// </summary>
        /// <returns>All columns in the current Table.</returns>
        internal override Column[] GetColumns(Table table)
        {
            // Goes straight to the backend. Tables cache this result in their own Columns
            // property.
            return actual.GetColumns(table);
        }
        /// <summary>
        /// Creates a new Column in the current Table.
        /// </summary>
        /// <param name="columnName">The name of the new Column.</param>
        /// <param name="dataType">The data type for the new Column.</param>
        /// <param name="index">The index in the Table to insert this Column at. If this value is -1,
        /// the Column will be added to the end of the Database.</param>
        /// <returns>Returns a Column object that represents the new Column that was made.</returns>
        internal override Column NewColumn(Table table, string columnName, Type dataType, int index)
        {
            // An index of -1 is passed through, and the backend decides how to append.
            Column newColumn = actual.NewColumn(table, columnName, dataType, index);
            // Column changes report the containing table, not the column.
            this.OnSchemaUpdated(new Tools.EventArgs_Object(table));
            return newColumn;
        }
        /// <summary>
        /// Edits the given Column's attributes to the given values.
        /// </summary>
        /// <param name="table">The Table that contains the Column to edit.</param>
        /// <param name="column">The Column object to edit.</param>
        /// <param name="newColumnName">What to change the Column's name to.</param>
        /// <param name="newDataType">What to change the Column's type to.</param>
        internal override void EditColumn(Table table, Column column, string newColumnName = null, Type newDataType = null)
        {
            actual.EditColumn(table, column, newColumnName, newDataType);
            // As with the other column edits, the event fires after the backend call and carries
            // the table.
            this.OnSchemaUpdated(new Tools.EventArgs_Object(table));
        }
        /// <summary>
        /// Edits the Column's attributes to the given values.
        /// </summary>
        /// <param name="table">The Table that contains the Column to edit.</param>
        /// <param name="currentColumnName">The current name of the Column.</param>
        /// <param name="newColumnName">What to change the Column's name to.</param>
        /// <param name="newDataType">What to change the Column's type to.</param>
        internal override void EditColumn(Table table, string currentColumnName, string newColumnName = null, Type newDataType = null)
        {
            actual.EditColumn(table, currentColumnName, newColumnName, newDataType);
            // Same as the Column overload, except the column is located by its current name.
            this.OnSchemaUpdated(new Tools.EventArgs_Object(table));
        }
        /// <summary>
        /// Deletes the given column from this Table.
        /// </summary>
        /// <param name="table">The Table that contains the Column to delete.</param>
        /// <param name="column">The Column to delete.</param>
        internal override void DeleteColumn(Table table, Column column)
        {
            actual.DeleteColumn(table, column);
            // The table is reported after the column is gone. Its cached column list may still
            // list the column for up to 10 minutes.
            this.OnSchemaUpdated(new Tools.EventArgs_Object(table));
        }
        /// <summary>
        /// Deletes the given column from this Table.
        /// </summary>
        /// <param name="table">The Table that contains the Column to delete.</param>
        /// <param name="columnName">The Column to delete.</param>
        internal override void DeleteColumn(Table table, string columnName)
        {
            actual.DeleteColumn(table, columnName);
            // Same as the Column overload, except the column is named by string.
            this.OnSchemaUpdated(new Tools.EventArgs_Object(table));
        }

        // ================
        // == Row Control ==
        // ================
        /// <summary>
        /// Gets Rows from the specified table.
        /// </summary>
        /// <param name="table">The table to get the rows from.</param>
        /// <param name="limit">The Rows limit to use.</param>
        /// <param name="offset">The offset to use when getting the Rows.</param>
        /// <param name="sortBy">The Column to sort by.</param>
        /// <param name="sortOrder">The Order to sort in.</param>
        /// <returns>An array of Rows.</returns>
        internal override Row[] GetRows(Table table, int limit = 0, int offset = 0, Column sortBy = null, SortOrder sortOrder = SortOrder.ASC)
        {
            // Limit and offset of 0 are passed unchanged. Their meaning is left to the backend.
            return actual.GetRows(table, limit, offset, sortBy, sortOrder);
        }
        /// <summary>
        /// Returns a count of how many Rows there are in the given Table
        /// </summary>
        /// <param name="table">The Table to get the count from.</param>
        /// <returns>An integer count of how many Rows there are in this table.</returns>
        internal override int GetRowsCount(Table table)
        {
            // The count is read from the backend on every call. It is not cached.
            return actual.GetRowsCount(table);
        }
        /// <summary>
        /// Adds a new Row to the given Table.
        /// </summary>
        /// <param name="table">The table to add a new Row to.</param>
        /// <param name="values">The values to add to the new Row.</param>
        /// <param name="index">The index in the Table to add this Row to. -1 puts the Row at the end of the
        /// Table.</param>
        /// <returns>Returns a Row object that represents the newly made Row.</returns>
        internal override Row NewRow(Table table, object[] values, int index = -1)
        {
            // An index of -1 is passed through, and the backend decides how to append.
            Row newRow = actual.NewRow(table, values, index);
            // The data event carries the new row and fires only after the backend insert succeeds.
            this.OnDataUpdated(new Tools.EventArgs_Object(newRow));
            return newRow;
        }
        /// <summary>
        /// Edits the contents of the given Row to the given value.
        /// </summary>
        /// <param name="toEdit">The Row to edit.</param>
        /// <param name="newValues">The values to edit the Row with. Cannot have more elements than the Row has
        /// columns.</param>
        internal override void EditRow(Row toEdit, object[] newValues)
        {
            // Values are applied by the backend, which decides how to handle arrays shorter than
            // the column list.
            actual.EditRow(toEdit, newValues);
            // The event carries the edited row object after the backend update.
            this.OnDataUpdated(new Tools.EventArgs_Object(toEdit));
        }
        /// <summary>
        /// Edits the contents of the given Cells in the given Row.
        /// </summary>
        /// <param name="toEdit">The Row object to edit.</param>
        /// <param name="newValues">The Values to change in the given Columns.</param>
        /// <param name="columns">The Columns in the Row to change.</param>
        internal override void EditRow(Row toEdit, object[] newValues, Column[] columns)
        {
            actual.EditRow(toEdit, newValues, columns);
            // The event is raised once per call, however many columns were changed.
            this.OnDataUpdated(new Tools.EventArgs_Object(toEdit));
        }
        /// <summary>
        /// Edits the contents of the given Cells in the given Row.
        /// </summary>
        /// <param name="toEdit">The Row object to edit.</param>
        /// <param name="newValues">The Values to change in the given Columns.</param>
        /// <param name="columnNames">The Columns in the Row to change.</param>
        internal override void EditRow(Row toEdit, object[] newValues, string[] columnNames)
        {
            actual.EditRow(toEdit, newValues, columnNames);
            // The event is raised once per call, however many columns were named.
            this.OnDataUpdated(new Tools.EventArgs_Object(toEdit));
        }

        /// <summary>
        /// Releases all resources used by this Database.
        /// </summary>
        public override void Dispose()
        {
            // Raises the flag that ends the expiry loop and disposes the backend.
            disposing = true;
            actual.Dispose();
        }
    }
    /// <summary>
    /// Describes a Database Reader-Writer on any platform.
    /// </summary>
    internal interface I_Database
    {
        /// <summary>
        /// Creates a new Table in this database.
        /// </summary>
        /// <param name="tableName">The name of the new Table to create.</param>
        /// <param name="columnNames">The names of the Columns for the Table to have.</param>
        /// <param name="columnTypes">The Column-Types for the new Columns.</param>
        /// <returns>Returns a Table object that represents the new Table that was made.</returns>
        Table NewTable(string tableName, string[] columnNames, Type[] columnTypes);
        /// <summary>
        /// Edits the given table's attributes.
        /// </summary>
        /// <param name="toEdit">The table to edit.</param>
        /// <param name="newName">What to change the Table's name to. If string.Empty, the Table's name will not change.</param>
        /// <param name="columnNames">What to change the Columns' names to. If null, the Columns' names will not
        /// be changed.</param>
        /// <param name="columnTypes">What to change the Columns' types to. If null, the Columns' types will
        /// not be changed.</param>
        void EditTable(Table toEdit, string newName = null, string[] columnNames = null, Type[] columnTypes = null);
        /// <summary>
        /// Deletes a Table with the specified name.
        /// </summary>
        /// <param name="toDelete">The Table to delete.</param>
        void DeleteTable(Table toDelete);

        // ===================
        // == Column Control ==
        // ===================
        /// <summary>
        /// Returns all Columns in this Database.
        /// </summary>
        /// <returns>All columns in the current Database.</returns>
        Column[] GetColumns(Table table);
        /// <summary>
        /// Creates a new Column in this Database.
        /// </summary>
        /// <param name="columnName">The name of the new Column.</param>
        /// <param name="dataType">The data type for the new Column.</param>
        /// <param name="index">The index in the Table to insert this Column at. -1 puts the Column at the end.</param>
        /// <returns>Returns a Column object that represents the new Column that was made.</returns>
        Column NewColumn(Table table, string columnName, Type dataType, int index = -1);
        /// <summary>
        /// Edits the Column's attributes to the given values.
        /// </summary>
        /// <param name="table">The Table that contains the Column to edit.</param>
        /// <param name="column">The Column object to edit.</param>
        /// <param name="newColumnName">What to change the Column's name to.</param>
        /// <param name="newDataType">What to change the Column's type to.</param>
        void EditColumn(Table table, Column column, string newColumnName = null, Type newDataType = null);
        /// <summary>
        /// Edits the Column's attributes to the given values.
        /// </summary>
        /// <param name="table">The Table that contains the Column to edit.</param>
        /// <param name="currentColumnName">The current name of the Column.</param>
        /// <param name="newColumnName">What to change the Column's name to.</param>
        /// <param name="newDataType">What to change the Column's type to.</param>
        void EditColumn(Table table, string currentColumnName, string newColumnName = null, Type newDataType = null);
        /// <summary>
        /// Deletes the given column from this Table.
        /// </summary>
        /// <param name="table">The Table that contains the Column to delete.</param>
        /// <param name="column">The Column to delete.</param>
        void DeleteColumn(Table table, Column column);
        /// <summary>
        /// Deletes the given column from this Table.
        /// </summary>
        /// <param name="table">The Table that contains the Column to delete.</param>
        /// <param name="columnName">The Column to delete.</param>
        void DeleteColumn(Table table, string columnName);

        // ================
        // == Row Control ==
        // ================
        /// <summary>
        /// Gets Rows from the specified table.
        /// </summary>
        /// <param name="table">The table to get the rows from.</param>
        /// <param name="limit">The Rows limit to use.</param>
        /// <param name="offset">The offset to use when getting the Rows.</param>
        /// <param name="sortBy">The Column to sort by.</param>
        /// <param name="sortOrder">The Order to sort in.</param>
        /// <returns>An array of Rows.</returns>
        Row[] GetRows(Table table, int limit = 0, int offset = 0, Column sortBy = null, SortOrder sortOrder = SortOrder.ASC);
        /// <summary>
        /// Returns a count of how many Rows there are in the given Table
        /// </summary>
        /// <param name="table">The Table to get the count from.</param>
        /// <returns>An integer count of how many Rows there are in this table.</returns>
        int GetRowsCount(Table table);
        /// <summary>
        /// Adds a new Row to the given Table.
        /// </summary>
        /// <param name="table">The table to add a new Row to.</param>
        /// <param name="values">The values to add to the new Row.</param>
        /// <param name="index"></param>
        /// <returns>Returns a Row object that represents the newly made Row.</returns>
        Row NewRow(Table table, object[] values, int index = -1);
        /// <summary>
        /// Edits the contents of the given Row to the given value.
        /// </summary>
        /// <param name="toEdit">The Row to edit.</param>
        /// <param name="newValues">The values to edit the Row with. Cannot have more elements than the Row has
        /// columns.</param>
        void EditRow(Row toEdit, object[] newValues);
        /// <summary>
        /// Edits the contents of the given Cells in the given Row.
        /// </summary>
        /// <param name="toEdit">The Row object to edit.</param>
        /// <param name="newValues">The Values to change in the given Columns.</param>
        /// <param name="columns">The Columns in the Row to change.</param>
        void EditRow(Row toEdit, object[] newValues, Column[] columns);
        /// <summary>
        /// Edits the contents of the given Cells in the given Row.
        /// </summary>
        /// <param name="toEdit">The Row object to edit.</param>
        /// <param name="newValues">The Values to change in the given Columns.</param>
        /// <param name="columnNames">The Columns in the Row to change.</param>
        void EditRow(Row toEdit, object[] newValues, string[] columnNames);
    }
    /// <summary>
    /// Describes a database that invokes events.
    /// </summary>
    public interface I_EventDatabase
    {
        /// <summary>
        /// Raised when data in the database is updated with a new value.
        /// </summary>
        event Tools.EventHandler_Object DataUpdated;
        /// <summary>
        /// Called when data in the database is updated with a new value.
        /// </summary>
        void OnDataUpdated(Tools.EventArgs_Object e = null);
        /// <summary>
        /// Raised when the database's schema is updated (a table's name is changed or something similar).
        /// </summary>
        event Tools.EventHandler_Object SchemaUpdated;
        /// <summary>
        /// Called when the database's schema is updated (a table's name is changed or something similar).
        /// </summary>
        void OnSchemaUpdated(Tools.EventArgs_Object e = null);
        /// <summary>
        /// Raised when data was changed by something connected to this database.
        /// </summary>
        event Tools.EventHandler_Object DataOverwritten;
        /// <summary>
        /// Called when data was changed by something connected to this database.
        /// </summary>
        void OnDataOverwritten(Tools.EventArgs_Object e = null);
    }
    /// <summary>
    /// Describes a database manager. Adds abilities to change options, invoke events, and needs to be disposed properly,
    /// other than it must be a Database.
    /// </summary>
    public interface I_ManagedDatabase
    {
        /// <summary>
        /// How often this database logs changes to the underlying data source.
        /// </summary>
        CommitSetting CommitPolicy { get; set; }
        /// <summary>
        /// Whether GetRow and GetColumn leverage queueing to limit the number of calls
        /// made to the underlying DataSource.
        /// </summary>
        bool QueueEnabled { get; set; }
        /// <summary>
        /// A Flag-enum that describes what to log. -1 logs everything. 0 logs nothing.
        /// </summary>
        int Logging { get; set; }
        /// <summary>
        /// A Flag-enum that describes what to log. -1 logs everything. 0 logs nothing.
        /// </summary>
        int EventLevel { get; set; }
        /// <summary>
        /// A Flag-enum that describes what exceptions to log. -1 logs everything. 0 logs nothing.
        /// </summary>
        int ExceptionLevel { get; set; }

        /// <summary>
        /// Raised when a new log entry is produced.
        /// </summary>
        event Tools.EventHandler_Message NewLogEntry;
        /// <summary>
        /// Called when a new log entry is produced.
        /// </summary>
        void On_NewLogEntry(Tools.EventArgs_Message e = null);
    }

    /// <summary>
    /// Describes the order the sorting technique should sort data in.
    /// </summary>
    public enum SortOrder { ASC, DESC }
    /// <summary>
    /// Describes how often this database logs changes to the underlying data source.
    /// </summary>
    public enum CommitSetting
    {
        /// <summary>
        /// Changes made are not loaded to the database until the configuration line
        /// ManualCommit is changed to false.
        /// </summary>
        Manual,
        /// <summary>
        /// All Changes made are immediately loaded into the database.
        /// </summary>
        Immediate,
        /// <summary>
        /// Writes changes when the underlying data source is disposed.
        /// </summary>
        Conservative
    }

    /// <summary>
    /// The concrete table type, used when a table object must be built from a name and an owner.
    /// </summary>
    internal class Table_Actual : Table
    {
        /// <summary>
        /// Sets only the owner and name. Columns are loaded on first access through the owner.
        /// </summary>
        public Table_Actual(Database owner, string name)
        {
            // The owner decides where later edits and reads are sent.
            this.owner = owner;
            this.name = name;
        }
    }
    /// <summary>
    /// Describes a Table object that a Database holds. These are analogous to a Table in a RDBMS or database in XBRL.
    /// </summary>
    public abstract class Table
    {
        /// <summary>
        /// The owner of this Table. This is the only part that is preset from the constructor.
        /// </summary>
        protected Database owner;
        /// <summary>
        /// The name of the table.
        /// </summary>
        protected string name;
        /// <summary>
        /// Caches the columns stored in this table. Consistency is maintained
        /// by refreshing this after 10 minutes.
        /// </summary>
        Column[] columnCache = null;
        /// <summary>
        /// Caches the time that the column cache was filled.
        /// </summary>
        DateTime columnCacheStamp = DateTime.MinValue;

        /// <summary>
        /// Gets the column designated as the key.
        /// </summary>
        public Column KeyColumn
        {
            // Returns the first column flagged as key, or null when no column is flagged.
            get { return Columns.FirstOrDefault(p => p.IsKey); }
        }
        /// <summary>
        /// Returns all of the rows in the current Table.
        /// </summary>
        public Row[] Rows { get { return Owner.GetRows(this); } }
        /// <summary>
        /// Returns the number of rows in the current table.
        /// </summary>
        public int Count { get { return Owner.GetRowsCount(this); } }
        /// <summary>
        /// Returns all of the Columns in the current Table.
        /// </summary>
        public Column[] Columns
        {
            get
            {
                // Uses local time, so a clock change can shorten or stretch the 10 minute window.
                DateTime now = DateTime.Now;
                // The column list is fetched again when it has never been loaded or is over 10
                // minutes old. Until then, schema changes made elsewhere are not seen. A list
                // loaded at 09:00 is reused until a read after 09:10.
                if (columnCache == null || (now - columnCacheStamp).TotalMinutes > 10)
                {
                    // The call goes through Owner, so it reaches the wrapper when this table was
                    // handed out by the wrapper.
                    columnCache = Owner.GetColumns(this);
                    // The stamp is the moment the fetch was requested, not when it finished, so a
                    // slow fetch shortens the cache lifetime slightly.
                    columnCacheStamp = now;
                }
                // The same array instance is shared by all callers until the next refresh, so
                // changing its elements changes what every caller sees.
                return columnCache;
            }
        }
        /// <summary>
        /// The name of this Table. Setting this value acts as a call of Database.EditTable(this, value).
        /// </summary>
        public string Name { get { return name; } set { Owner.EditTable(this, value, null, null); name = value; } }
        /// <summary>
        /// Gets the database that owns this table.
        /// </summary>
        public Database Owner { get { return owner; } internal set { owner = value; } }
        /// <summary>
        /// Gets a Row from this table by looking for its key in its key column.
        /// </summary>
        /// <param name="key">The key to search for.</param>
        /// <returns>The Row containing the key.</returns>
        public Row this[object key] { get { return Rows.First(p => p[Array.FindIndex(Columns, q => q.IsKey)].Equals(key)); } }
        /// <summary>
        /// Creates a new Column in this Table.
        /// </summary>
        /// <param name="columnName">The name of the new Column.</param>
        /// <param name="dataType">The data type for the new Column.</param>
        /// <param name="index">The index to place the new column at.</param>
        public void New_Column(string columnName, Type dataType, int index = -1)
        {
            // Goes through the owner field, so the wrapper's schema event fires only when the
            // wrapper owns this table.
            owner.NewColumn(this, columnName, dataType, index);
        }
        /// <summary>
        /// Adds a new Row to this Table.
        /// </summary>
        /// <param name="values">The values to add to the new Row.</param>
        /// <param name="index">The index in the Table to add this Row to.</param>
        public void New_Row(object[] values, int index = -1)
        {
            // The new Row returned by the owner is discarded. Fetch Rows again to see it.
            owner.NewRow(this, values, index);
        }
    }
    /// <summary>
    /// The concrete row type. It keeps the given array itself as its values.
    /// </summary>
    internal class Row_Actual : Row
    {
        /// <summary>
        /// Values are stored by reference, so later changes to the caller's array show in the row.
        /// </summary>
        public Row_Actual(Table owner, object[] values)
        {
            this.owner = owner;
            this.values = values;
        }
    }
    /// <summary>
    /// Describes a Row object that a Table contains.
    /// </summary>
    public abstract class Row
    {
        /// <summary>
        /// The Table that owns this Row.
        /// </summary>
        protected Table owner;
        /// <summary>
        /// The values held by this Row.
        /// </summary>
        internal object[] values;

        /// <summary>
        /// Wrapper for this[Column]. Gets or sets a value located in this row and a specified column. Uses a numeric index
        /// to index a Column. If this value is edited by the 'setter', the value will be edited in the underlying DataSource
        /// as follows: Owner.Owner.EditRow(this, new object[] { value }, new Column[] { owner.Columns[index] });
        /// </summary>
        /// <param name="index">A zero-based index into the columns of this row.</param>
        /// <returns>Returns the value stored in the specified column.</returns>
        public object this[int index] { get { return values[index]; } set { Owner.Owner.EditRow(this, new object[] { value }, new Column[] { owner.Columns[index] }); values[index] = value; } }
        /// <summary>
        /// Wrapper for this[Column]. Gets or sets a value located in this row and a specified column. Uses a string to
        /// index a Column by its name. If this value is edited by the 'setter', the value will be edited in the underlying DataSource
        /// as follows: Owner.Owner.EditRow(this, new object[] { value }, new string[] { columnName });
        /// </summary>
        /// <param name="columnName">The name of the Column to index.</param>
        /// <returns>Returns the value stored in the specified column.</returns>
        public object this[string columnName] { get { return this[Array.FindIndex(Owner.Columns, q => q.Name == columnName)]; } set { Owner.Owner.EditRow(this, new object[] { value }, new string[] { columnName }); values[Array.FindIndex(Owner.Columns, q => q.Name == columnName)] = value; } }
        /// <summary>
        /// Primary index into this row's data, uses a Column object. Gets or sets a value located in this row. If this value
        /// is edited by the 'setter', the value will edited in the underlying DataSource as follows:
        /// Owner.Owner.EditRow(this, new object[] { value }, column);
        /// </summary>
        /// <param name="column">The column to index.</param>
        /// <returns>Returns the value from the specified column.</returns>
        public object this[Column column] { get { return this[Array.IndexOf(Owner.Columns, column)]; } set { this[column.Name] = value; } }
        /// <summary>
        /// Gets the Table that owns this Row.
        /// </summary>
        public Table Owner { get { return owner; } internal set { owner = value; } }
    }

    /// <summary>
    /// The concrete column type. Key and nullable flags are set only at construction or through
    /// internal setters.
    /// </summary>
    internal class Column_Actual : Column
    {
        /// <summary>
        /// New columns default to non-key and nullable.
        /// </summary>
        public Column_Actual(Table owner, Type type, string name, bool isKey = false, bool isNullable = true)
        {
            this.owner = owner;
            // The field is assigned directly, so building a column never calls EditColumn on a
            // database.
            this.type = type;
            this.name = name;
            this.isKey = isKey;
            this.isNullable = isNullable;
        }
    }
    /// <summary>
    /// Describes a column present in a table that is owned by a database.
    /// </summary>
    public abstract class Column : IEquatable<Column>
    {
        /// <summary>
        /// The table that owns this Column.
        /// </summary>
        protected Table owner;
        /// <summary>
        /// The data type of this Column.
        /// </summary>
        protected Type type;
        /// <summary>
        /// The name of this Column.
        /// </summary>
        protected string name;
        /// <summary>
        /// Whether or not this Column is the key of the database.
        /// </summary>
        protected bool isKey;
        /// <summary>
        /// Whether or not this Column may be assigned null values.
        /// </summary>
        protected bool isNullable;

        /// <summary>
        /// Gets the table that this Column belongs to.
        /// </summary>
        public Table Owner { get { return owner; } internal set { owner = value; } }
        /// <summary>
        /// Gets the type of this column.
        /// </summary>
        public Type Type { get { return type; } internal set { Owner.Owner.EditColumn(Owner, this, null, value); type = value; } }
        /// <summary>
        /// Gets or sets the name of this Column. The 'setter' acts as a call of Database.EditColumn(Owner, this, value).
        /// </summary>
        public string Name { get { return name; } set { Owner.Owner.EditColumn(Owner, this, value, Type); name = value; } }
        /// <summary>
        /// Gets a value indicating if this Column is the composite key for this owner table.
        /// </summary>
        public bool IsKey { get { return isKey; } internal set { isKey = value; } }
        /// <summary>
        /// Gets a value indicating if the value stored in this Column can be null.
        /// </summary>
        public bool IsNullable { get { return isNullable; } internal set { isNullable = value; } }

        /// <summary>
        /// Wrapper method for Equals(Column).
        /// </summary>
        /// <param name="obj">The object to compare to the current instance.</param>
        /// <returns>True if the current Columns are equal.</returns>
        public override bool Equals(object obj)
        {
            // The type test comes first, so null and non-Column objects give false without
            // reaching the member comparison.
            return obj is Column && Equals(obj as Column);
        }
        /// <summary>
        /// Returns whether or not the current Column is equal to one another by checking the Tables' owners,
        /// the tables, the names, and the types.
        /// </summary>
        /// <param name="other">The Column to check against the current Column.</param>
        /// <returns>True if the Owner Databases, Owner Tables, Column names, and types are equal, otherwise false.</returns>
        public bool Equals(Column other)
        {
            // Two columns are equal when database name, table name, column name and type all
            // match. Two different Column objects can therefore compare equal, and IndexOf in Row
            // relies on that. Owner and Owner.Owner must be set on both sides.
            return (Owner.Owner.Name == other.owner.Owner.Name && Owner.Name == other.owner.Name && Name == other.Name && Type == other.Type);
        }
    }
}
