/*
 * Prints each table of a MySQL or MariaDB database with its columns and rows, read through an
 * XS_Database over MySQLDatabase. The connection string is the only argument.
 */
using System;
using System.Linq;
using RENVEVIK.DB;

namespace RENVEVIK.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("Usage: mono Example.exe \"Server=localhost;Database=NAME;Uid=USER;Pwd=PASSWORD;\"");
                return;
            }

            using (var db = new XS_Database(typeof(MySQLDatabase), args[0]))
            {
                foreach (Table table in db.Tables)
                {
                    Console.WriteLine($"{table.Name}:");
                    foreach (Column column in table.Columns)
                        Console.WriteLine($"  {column.Name} {column.Type.Name}{(column.IsKey ? " key" : "")}");
                    foreach (Row row in table.Rows)
                        Console.WriteLine("  " + string.Join(" | ", table.Columns.Select(column => row[column])));
                }
            }
        }
    }
}
