// Replaces the maker's CommonService library (CommonService.Utils.Db): only the members PrideVex calls,
// on SQLite through Microsoft.Data.Sqlite, with the connection string "DB" of the running program's config file.
using System;
using System.Configuration;
using System.Data;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace CommonService.Utils.Db
{
    public static class DbHelper
    {
        private static SqliteConnection Open()
        {
            SqliteConnection conn = new SqliteConnection(ConfigurationManager.ConnectionStrings["DB"].ConnectionString);
            conn.Open();
            return conn;
        }

        /// <summary>
        /// Each public property of parms becomes the SQL's :NAME parameter; null goes as DBNull.
        /// </summary>
        private static SqliteCommand Command(SqliteConnection conn, string sql, object parms)
        {
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            foreach (PropertyInfo p in parms.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                cmd.Parameters.AddWithValue(":" + p.Name, p.GetValue(parms) ?? DBNull.Value);
            }
            return cmd;
        }

        public static DataTable SelectAll(string sql, object parms)
        {
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = Command(conn, sql, parms))
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                DataTable dt = new DataTable();
                dt.Load(reader);
                return dt;
            }
        }

        /// <summary>
        /// Runs the statement inside a transaction and returns the number of rows changed.
        /// </summary>
        public static int InsertOrUpdateSqlWithTran(string sql, object parms)
        {
            using (SqliteConnection conn = Open())
            using (SqliteTransaction tran = conn.BeginTransaction())
            using (SqliteCommand cmd = Command(conn, sql, parms))
            {
                cmd.Transaction = tran;
                int rows = cmd.ExecuteNonQuery();
                tran.Commit();
                return rows;
            }
        }
    }

    public static class DbUtils
    {
        public static string GetString(object value)
        {
            return value == null || value == DBNull.Value ? "" : Convert.ToString(value);
        }

        public static int GetInt(object value)
        {
            return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
        }
    }
}
