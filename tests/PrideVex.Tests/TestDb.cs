/*
 * Gives every test one SQLite file, rebuilt on first use each run by deleting it and running the
 * bundled script. All tests share that file and the platform, so test parallelization is switched
 * off.
 */
using System;
using System.Configuration;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrideVex.Tests
{
    /// <summary>
    /// The SQLite file that App.config names, made anew from src/DB/POS_INTERFACE.sql once a run.
    /// </summary>
    public static class TestDb
    {
        /// <summary>
        /// Lazy makes the first Exec perform the rebuild, so every later call sees the freshly
        /// built table.
        /// </summary>
        private static readonly Lazy<string> connection = new Lazy<string>(() =>
        {
            string cs = ConfigurationManager.ConnectionStrings["DB"].ConnectionString;
            // Pooled connections could still hold the old file open, so pools are cleared before
            // the delete.
            SqliteConnection.ClearAllPools();
            File.Delete(new SqliteConnectionStringBuilder(cs).DataSource);
            Exec(cs, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "POS_INTERFACE.sql")));
            return cs;
        });

        private static object Exec(string cs, string sql, params object[] values)
        {
            using (SqliteConnection conn = new SqliteConnection(cs))
            {
                conn.Open();
                SqliteCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                {
                    // Parameters are named $p0, $p1 and so on by position. A null is bound as
                    // DBNull, which stores SQL NULL.
                    cmd.Parameters.AddWithValue("$p" + i, values[i] ?? DBNull.Value);
                }
                // Inserts go through this same path and simply get back null.
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Runs sql with $p0, $p1 ... bound to values and returns the first column of the first row.
        /// </summary>
        public static object Exec(string sql, params object[] values)
        {
            return Exec(connection.Value, sql, values);
        }

        /// <summary>
        /// The till number is stored in VAL2, and NAME is always 'test'. The key and secret default
        /// to NULL when they are omitted.
        /// </summary>
        public static void AddRow(int id, string fdbh, string till, string url, string appkey = null, string secret = null)
        {
            Exec("insert into POS_INTERFACE (ID,NAME,FDBH,VAL2,URL,APPKEY,APPSECRET) values ($p0,'test',$p1,$p2,$p3,$p4,$p5)",
                id, fdbh, till, url, appkey, secret);
        }
    }
}
