// Stand-in for System.Data.OracleClient: no Oracle client or server can be had here. It holds the
// members that the project calls and hands them on to MySqlConnector and a local MariaDB run in
// sql_mode=ORACLE (see stubs/start-db.sh), where sequences, DUAL, VARCHAR2, NUMBER and DATE work.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace System.Data.OracleClient
{
    public enum OracleType { Number, DateTime, VarChar, Float, Int32 }

    /// <summary>
    /// "Data Source=HOST;user id=U;password=P" reaches the MariaDB on HOST and the database named
    /// after the user, as an Oracle schema is its user's.
    /// </summary>
    public sealed class OracleConnection : IDisposable
    {
        internal readonly MySqlConnection inner;

        public OracleConnection(string connectionString)
        {
            DbConnectionStringBuilder oracle = new DbConnectionStringBuilder { ConnectionString = connectionString };
            MySqlConnectionStringBuilder maria = new MySqlConnectionStringBuilder
            {
                Server = (string)oracle["data source"],
                UserID = (string)oracle["user id"],
                Password = (string)oracle["password"],
                Database = (string)oracle["user id"]
            };
            inner = new MySqlConnection(maria.ConnectionString);
        }

        public ConnectionState State { get { return inner.State; } }

        public void Open()
        {
            inner.Open();
            using (MySqlCommand mode = new MySqlCommand("SET SESSION sql_mode = 'ORACLE'", inner))
                mode.ExecuteNonQuery();
        }

        public OracleTransaction BeginTransaction(IsolationLevel level)
        {
            return new OracleTransaction(this, inner.BeginTransaction(level));
        }

        public void Close() { inner.Close(); }
        public void Dispose() { inner.Dispose(); }
    }

    public sealed class OracleTransaction : IDisposable
    {
        internal readonly MySqlTransaction inner;

        internal OracleTransaction(OracleConnection connection, MySqlTransaction inner)
        {
            Connection = connection;
            this.inner = inner;
        }

        public OracleConnection Connection { get; }
        public void Commit() { inner.Commit(); }
        public void Rollback() { inner.Rollback(); }
        public void Dispose() { inner.Dispose(); }
    }

    public sealed class OracleParameter
    {
        /// <summary>
        /// Type and size are dropped and only the name is kept, whereas the real OracleParameter
        /// keeps them as OracleType and Size; values reach MySqlConnector untyped.
        /// </summary>
        public OracleParameter(string name, OracleType type) { ParameterName = name; }
        public OracleParameter(string name, OracleType type, int size) : this(name, type) { }

        public string ParameterName { get; }
        public object Value { get; set; }
    }

    public sealed class OracleCommand : IDisposable
    {
        // Oracle's ":name" placeholders become MySqlConnector's "@name".
        private static readonly Regex Placeholder = new Regex(@":(?=\w)");

        public string CommandText { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        public OracleConnection Connection { get; set; }
        public OracleTransaction Transaction { get; set; }
        public List<OracleParameter> Parameters { get; } = new List<OracleParameter>();

        private MySqlCommand Build()
        {
            MySqlCommand command = new MySqlCommand(Placeholder.Replace(CommandText, "@"), Connection.inner, Transaction?.inner);
            command.CommandType = CommandType;
            foreach (OracleParameter p in Parameters)
                command.Parameters.AddWithValue(Placeholder.Replace(p.ParameterName, "@"), p.Value ?? DBNull.Value);
            return command;
        }

        public int ExecuteNonQuery()
        {
            using (MySqlCommand command = Build())
                return command.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            using (MySqlCommand command = Build())
                return command.ExecuteScalar();
        }

        /// <summary>
        /// Reads all rows at once: Oracle lets the connection run other commands while a reader is
        /// open, and MySqlConnector does not.
        /// </summary>
        public OracleDataReader ExecuteReader(CommandBehavior behavior = CommandBehavior.Default)
        {
            List<object[]> rows = new List<object[]>();
            using (MySqlCommand command = Build())
            using (MySqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
            }
            return new OracleDataReader(rows, (behavior & CommandBehavior.CloseConnection) != 0 ? Connection : null);
        }

        public void Dispose() { }
    }

    public sealed class OracleDataReader : IDisposable
    {
        private readonly List<object[]> rows;
        private readonly OracleConnection closeOnClose;
        private int current = -1;

        internal OracleDataReader(List<object[]> rows, OracleConnection closeOnClose)
        {
            this.rows = rows;
            this.closeOnClose = closeOnClose;
        }

        public bool HasRows { get { return rows.Count > 0; } }

        public bool Read() { return ++current < rows.Count; }

        private object Field(int i)
        {
            if (current < 0 || current >= rows.Count)
                throw new InvalidOperationException("No data exists for the row/column.");
            return rows[current][i];
        }

        public bool IsDBNull(int i) { return Field(i) is DBNull; }
        public int GetInt32(int i) { return Convert.ToInt32(Field(i)); }
        public decimal GetDecimal(int i) { return Convert.ToDecimal(Field(i)); }
        public DateTime GetDateTime(int i) { return (DateTime)Field(i); }
        public string GetString(int i) { return (string)Field(i); }

        /// <summary>
        /// Close only closes the connection, and the rows stay readable, so Read and the Get
        /// methods still work afterwards; the real reader throws InvalidOperationException on a
        /// read after Close.
        /// </summary>
        public void Close()
        {
            if (closeOnClose != null)
                closeOnClose.Close();
        }

        public void Dispose() { Close(); }
    }
}
