/*
 * Integration tests for MySQLDatabase and XS_Database, run against the MySQL or MariaDB server
 * named by RENVEVIK_TEST_DB. xUnit builds a new instance for each test, so the constructor creates
 * a database with a random name and Dispose drops it. Both calls go through a connection to the
 * server database, because the test database cannot be dropped through a connection to itself. The
 * tests cover queries with and without header rows, batches on one kept connection, access checks,
 * the model of tables, columns and rows, editing the schema and rows, and how the wrapper hands
 * calls to its backend and raises its events.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;
using RENVEVIK.DB;
using Xunit;

namespace RENVEVIK.Tests
{
    /// <summary>
    /// Each test gets a new empty database on the server that RENVEVIK_TEST_DB names, dropped after it.
    /// </summary>
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// Used when the variable is unset; it must name a database that already exists, since the
        /// test database is created through it.
        /// </summary>
        static readonly string serverConnection = Environment.GetEnvironmentVariable("RENVEVIK_TEST_DB")
            ?? "Server=localhost;Port=3306;Database=renvevik_test;Uid=renvevik;Pwd=renvevik;";

        /// <summary>
        /// Format "N" gives 32 hex digits without hyphens, and the first 12 are kept. The name is
        /// always "renvevik_" plus 12 hex characters, which works unquoted in CREATE and DROP.
        /// </summary>
        readonly string dbName = "renvevik_" + Guid.NewGuid().ToString("N").Substring(0, 12);
        readonly string connection;
        readonly MySQLDatabase db;

        public DatabaseTests()
        {
            new MySQLDatabase(serverConnection).RunCommand($"CREATE DATABASE {dbName};");
            // Only the Database= part changes. For example, "Database=renvevik_test" becomes
            // "Database=renvevik_" plus the 12 hex characters, and server, port and credentials
            // stay the same.
            connection = Regex.Replace(serverConnection, "Database=[^;]*", "Database=" + dbName);
            db = new MySQLDatabase(connection);
        }

        public void Dispose()
        {
            // A test may leave a batch open, and it is ended before the database is dropped.
            if (db.IsBatchAvailable())
                db.EndBatch();
            new MySQLDatabase(serverConnection).RunCommand($"DROP DATABASE {dbName};");
        }

        void MakePeople()
        {
            // born is nullable, and ann's NULL and bob's date later check both IsNullable and the
            // DateTime mapping.
            db.RunCommand("CREATE TABLE people (id INT PRIMARY KEY, name VARCHAR(20) NOT NULL, born DATETIME NULL);");
            db.RunCommand("INSERT INTO people VALUES (1, 'ann', NULL), (2, 'bob', '2000-01-02');");
        }

        static string[] Names(Column[] columns) { return columns.Select(c => c.Name).ToArray(); }

        [Fact]
        public void QueriesAndCommandsRunWithAndWithoutHeaders()
        {
            Assert.Equal(dbName, db.Name);
            MakePeople();
            const string query = "SELECT id, name FROM people ORDER BY id";

            Assert.Equal(new[] { new object[] { 1, "ann" }, new object[] { 2, "bob" } }, db.RunQuery(query));
            Assert.Equal(2, db.Run(query).Length);
            Assert.Equal(2, MySQLDatabase.RunStaticQuery(connection, query).Length);
            // Passing true adds the column names as row 0, so the data rows start at index 1.
            Assert.Equal(new object[] { "id", "name" }, MySQLDatabase.RunStaticQuery(connection, query, true)[0]);

            db.HeadersInResults = true;
            object[][] result = db.RunQuery(query);
            Assert.Equal(new object[] { "id", "name" }, result[0]);
            // With headers on, bob moves from index 1 to index 2.
            Assert.Equal(new object[] { 2, "bob" }, result[2]);
        }

        [Fact]
        public void TheServerConstructorConnectsToTheNamedDatabase()
        {
            var settings = new MySqlConnectionStringBuilder(serverConnection);
            var byParts = new MySQLDatabase(settings.Server, (ushort)settings.Port, dbName, settings.UserID, settings.Password);

            Assert.Equal(dbName, byParts.Name);
            Assert.Equal(dbName, byParts.RunQuery("SELECT DATABASE()")[0][0]);
        }

        [Fact]
        public void ABatchKeepsOneConnectionUntilItEnds()
        {
            db.BeginBatch();
            Assert.True(db.IsBatchAvailable());
            Assert.Throws<InvalidOperationException>(() => db.BeginBatch());

            db.RunBatchCommand("CREATE TEMPORARY TABLE kept (x INT);");
            // A temporary table exists only on the connection that made it. Run sees it, so Run
            // goes through the open batch connection, and MySQL returns COUNT(*) as a long.
            Assert.Equal(0L, ((object[])db.Run("SELECT COUNT(*) FROM kept")[0])[0]);
            // RunQuery uses a different connection, where the temporary table does not exist.
            Assert.Throws<MySqlException>(() => db.RunQuery("SELECT COUNT(*) FROM kept"));

            // EndBatch(true) leaves a batch available, which RunBatchQuery then uses; EndBatch()
            // closes it.
            db.EndBatch(true);
            Assert.True(db.IsBatchAvailable());
            Assert.Equal("open", db.RunBatchQuery("SELECT 'open'")[0][0]);

            db.EndBatch();
            Assert.False(db.IsBatchAvailable());
        }

        [Fact]
        public void AccessChecks()
        {
            Assert.True(db.HasReadAccess());
            Assert.True(db.HasWriteAccess());
            Assert.Empty(db.Tables);

            MakePeople();
            Assert.True(db.HasReadAccess());
            Assert.True(db.HasWriteAccess());
        }

        [Fact]
        public void TheModelShowsTablesColumnsAndRows()
        {
            MakePeople();
            db.RunCommand("CREATE TABLE notes (body TEXT);");

            Assert.Equal(new[] { "notes", "people" }, db.Tables.Select(t => t.Name).OrderBy(n => n));
            Table people = db["people"];
            Column[] columns = people.Columns;
            Assert.Equal(new[] { "id", "name", "born" }, Names(columns));
            // The SQL types map to int, string and DateTime.
            Assert.Equal(new[] { typeof(int), typeof(string), typeof(DateTime) }, columns.Select(c => c.Type));
            Assert.Equal(new[] { true, false, false }, columns.Select(c => c.IsKey));
            Assert.Equal(new[] { false, false, true }, columns.Select(c => c.IsNullable));
            Assert.Equal("id", people.KeyColumn.Name);
            Assert.Null(db["notes"].KeyColumn);

            Assert.Equal(2, people.Count);
            Assert.Equal(2, people.Rows.Length);
            // The indexer takes a key value rather than a position: with only two rows, position 2
            // would not exist, and id 2 is bob.
            Assert.Equal("bob", people[2]["name"]);
            Assert.Equal(new DateTime(2000, 1, 2), people[2][columns[2]]);
            // GetRows is called with arguments 0, 1 and the id column, and the test expects
            // exactly one row, with id 2.
            Assert.Equal(new object[] { 2 }, db.GetRows(people, 0, 1, columns[0]).Select(r => r[0]));

            db.RunCommand("CREATE TABLE measures (f FLOAT, d DOUBLE, n DECIMAL(10,2), t TIMESTAMP NULL);");
            // FLOAT, DOUBLE, DECIMAL and TIMESTAMP map to float, double, decimal and DateTime.
            Assert.Equal(new[] { typeof(float), typeof(double), typeof(decimal), typeof(DateTime) },
                db["measures"].Columns.Select(c => c.Type));
        }

        [Fact]
        public void HeadersInResultsLeaveTheModelAsItIs()
        {
            MakePeople();
            db.HeadersInResults = true;

            Assert.Equal(new[] { "people" }, db.Tables.Select(t => t.Name));
            Table people = db["people"];
            Assert.Equal(new[] { "id", "name", "born" }, Names(people.Columns));
            Assert.Equal("id", people.KeyColumn.Name);
            Assert.Equal(new object[] { 1, 2 }, people.Rows.Select(r => r[0]));
            Assert.Equal(2, people.Count);
        }

        [Fact]
        public void ColumnsAreAddedAndRenamedAndTablesRenamed()
        {
            MakePeople();
            // The position 1 puts age right after id. The next call passes no position, so note
            // goes last.
            db["people"].New_Column("age", typeof(int), 1);
            db["people"].New_Column("note", typeof(string));
            Assert.Equal(new[] { "id", "age", "name", "born", "note" }, Names(db["people"].Columns));

            Column name = db["people"].Columns[2];
            // Setting Name renames the column on the server, and rows then read under the new
            // name.
            name.Name = "title";
            Assert.Equal("title", name.Name);
            Assert.Equal(new[] { "id", "age", "title", "born", "note" }, Names(db["people"].Columns));
            Assert.Equal("bob", db["people"][2]["title"]);

            Table people = db["people"];
            people.Name = "persons";
            Assert.Equal("persons", people.Name);
            Assert.Equal(new[] { "persons" }, db.Tables.Select(t => t.Name));
        }

        [Fact]
        public void EditTableDropsAddsAndOrdersColumns()
        {
            db.RunCommand("CREATE TABLE t (a INT, b TEXT);");
            // The expected result shows that column a is dropped, c is added and the given order
            // is kept.
            db.EditTable(db["t"], null, new[] { "c", "b" }, new[] { typeof(int), typeof(string) });
            Assert.Equal(new[] { "c", "b" }, Names(db["t"].Columns));
        }

        [Theory]
        [InlineData("id INT PRIMARY KEY")]
        [InlineData("id INT")]
        public void RowsAreAddedAndEachSetterEditsOneRow(string idColumn)
        {
            // The theory runs once with a primary key and once without one, so each setter must
            // find its row both ways.
            db.RunCommand($"CREATE TABLE t ({idColumn}, name TEXT, score INT);");
            Table table = db["t"];
            table.New_Row(new object[] { 1, "ann", 10 });
            table.New_Row(new object[] { 2, "bob", null });

            Row row = db["t"].Rows.Single(r => (int)r[0] == 2);
            row["name"] = "bea";
            row[2] = 21;
            row[table.Columns[2]] = 22;
            // The three setters address a column by name, by index and by Column; the last two hit
            // the same column, so 22 wins.
            Assert.Equal(new object[] { 2, "bea", 22 }, row.values);

            // Reading back from the server shows that only bob's row changed and ann's stayed as
            // it was.
            Assert.Equal(new[] { new object[] { 1, "ann", 10 }, new object[] { 2, "bea", 22 } },
                db.RunQuery("SELECT id, name, score FROM t ORDER BY id"));
        }

        [Fact]
        public void XS_DatabaseHandsOnToItsBackendAndRaisesItsEvents()
        {
            // A type that is not a database backend is refused with InvalidCastException.
            Assert.Throws<InvalidCastException>(() => new XS_Database(typeof(string), connection));

            using (var xs = new XS_Database(typeof(MySQLDatabase), connection))
            {
                Assert.Equal(dbName, xs.Name);
                MakePeople();
                int schemaUpdates = 0, dataUpdates = 0;
                xs.SchemaUpdated += (sender, e) => schemaUpdates++;
                // DataUpdated carries the changed Row as Value.
                xs.DataUpdated += (sender, e) => { dataUpdates++; Assert.IsAssignableFrom<Row>(e.Value); };

                Table people = xs["people"];
                people.New_Column("note", typeof(string));
                Assert.Equal(1, schemaUpdates);

                people[1]["name"] = "amy";
                Assert.Equal(1, dataUpdates);
                Assert.Equal("amy", xs["people"][1]["name"]);
                Assert.Equal(new[] { "id", "name", "born", "note" }, Names(xs.Tables.Single().Columns));
            }

            // Because the wrapper creates the backend itself, the count is kept in a static field.
            new XS_Database(typeof(DisposeCountingDatabase), connection).Dispose();
            Assert.Equal(1, DisposeCountingDatabase.Disposed);
        }

        /// <summary>
        /// A backend that counts its Dispose calls, to see that the wrapper hands them on.
        /// </summary>
        public class DisposeCountingDatabase : MySQLDatabase
        {
            public static int Disposed;

            public DisposeCountingDatabase(string connectionString) : base(connectionString) { }

            /// <summary>
            /// Only counts the call and does not run the base Dispose.
            /// </summary>
            public override void Dispose() { Disposed++; }
        }
    }
}
