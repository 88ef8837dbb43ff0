using System;
using System.Linq;

namespace RENVEVIK.DB
{
    public abstract class Database : I_Database, IDisposable
    {
        /// <summary>
        /// The name of this database.
        /// </summary>
        protected String name;

        /// <summary>
        /// Check if database contains read access
        /// </summary>
        /// <returns>Returns true if read access is present, false if otherwise.</returns>
        public abstract bool HasReadAccess();

        /// <summary>
        /// Check if database contains write access
        /// </summary>
        /// <returns>Returns true if write access is present, false if otherwise.</returns>
        public abstract bool HasWriteAccess();

        /// <summary>
        /// Get a <see cref="Table"/> object from the connected <see cref="Database"/>.
        /// </summary>
        /// <param name="tableName">The name of the table that is to be retrieved.</param>
        /// <returns>A new <see cref="Table"/> object encapsulating the table wrapped by the connected <see cref="Database"/>.</returns>
        public abstract Table this[string tableName] { get; }

        /// <summary>
        /// Enumerates all of the tables in the connected <see cref="Database"/>.
        /// </summary>
        public abstract Table[] Tables { get; }

        /// <summary>
        /// The name of the connected <see cref="Database"/>
        /// </summary>
        public virtual String Name
        {
            get {return name;}
            internal set {name = value;}
        }

        private bool headersInResult;
        public virtual bool HeadersInResults
        {
            get { return headersInResult; }
            set {
                headersInResult = value;
                defaultIndex = headersInResult ? 1 : 0;
            }
        }
        protected int defaultIndex;

        #region internal methods

        internal abstract Table NewTable(string tableName, string[] columnNames, Type[] columnTypes);
        Table I_Database.NewTable(string tableName, string[] columnNames, Type[] columnTypes) { return NewTable(tableName, columnNames, columnTypes); }


        internal abstract void EditTable(Table toEdit, string newName, string[] columnNames, Type[] columnTypes);
        void I_Database.EditTable(Table toEdit, string newName, string[] columnNames, Type[] columnTypes) { EditTable(toEdit, newName, columnNames, columnTypes); }


        internal abstract void DeleteTable(Table toDelete);
        void I_Database.DeleteTable(Table toDelete) { DeleteTable(toDelete); }


        internal abstract Column[] GetColumns(Table table);
        Column[] I_Database.GetColumns(Table table) { return GetColumns(table); }


        internal abstract Column NewColumn(Table table, string columnName, Type dataType, int index);
        Column I_Database.NewColumn(Table table, string columnName, Type dataType, int index) { return NewColumn(table, columnName, dataType, index); }


        internal abstract void EditColumn(Table table, Column column, string newColumnName = null, Type newDataType = null);
        void I_Database.EditColumn(Table table, Column column, string newColumnName, Type newDataType) { EditColumn(table, column, newColumnName, newDataType); }


        internal abstract void EditColumn(Table table, string currentColumnName, string newColumnName = null, Type newDataType = null);
        void I_Database.EditColumn(Table table, string currentColumnName, string newColumnName, Type newDataType) { EditColumn(table, currentColumnName, newColumnName, newDataType); }


        internal abstract void DeleteColumn(Table table, Column column);
        void I_Database.DeleteColumn(Table table, Column column) { DeleteColumn(table, column); }

        internal abstract void DeleteColumn(Table table, string columnName);
        void I_Database.DeleteColumn(Table table, string columnName) { DeleteColumn(table, columnName); }


        internal abstract Row[] GetRows(Table table, int limit = 0, int offset = 0, Column sortBy = null, SortOrder sortOrder = SortOrder.ASC);
        Row[] I_Database.GetRows(Table table, int limit, int offset, Column sortBy, SortOrder sortOrder) { return GetRows(table, limit, offset, sortBy, sortOrder); }


        internal abstract int GetRowsCount(Table table);
        int I_Database.GetRowsCount(Table table) { return GetRowsCount(table); }


        internal abstract Row NewRow(Table table, object[] values, int index = -1);
        Row I_Database.NewRow(Table table, object[] values, int index) { return NewRow(table, values, index); }

        internal abstract void EditRow(Row toEdit, object[] newValues);
        void I_Database.EditRow(Row toEdit, object[] newValues) { EditRow(toEdit, newValues); }

        internal abstract void EditRow(Row toEdit, object[] newValues, Column[] columns);
        void I_Database.EditRow(Row toEdit, object[] newValues, Column[] columns) { EditRow(toEdit, newValues, columns); }

        internal abstract void EditRow(Row toEdit, object[] newValues, string[] columnNames);
        void I_Database.EditRow(Row toEdit, object[] newValues, string[] columnNames) { EditRow(toEdit, newValues, columnNames); }

        #endregion

        public virtual void Dispose() { }
    }
}
