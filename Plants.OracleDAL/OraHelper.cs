/*
 * Wraps OracleCommand creation and execution for the data-access classes. Calls given a connection
 * string open their own connection and close it before returning. ExecuteReader is the exception:
 * its connection stays open until the returned reader is closed. Calls given a connection or a
 * transaction use it and leave it open. PrepareCommand opens a closed connection and attaches the
 * parameters, and a shared synchronized table keeps parameter arrays under a key chosen by the
 * caller.
 */
using System.Collections;
using System.Data;
using System.Data.OracleClient;

namespace Plants.OracleDAL
{
    /// <summary>
    /// Runs Oracle commands on a connection string, a connection or a transaction, and caches
    /// parameter arrays by their SQL text.
    /// </summary>
    public abstract class OraHelper
    {
        /// <summary>
        /// Hashtable.Synchronized makes each single read and write thread-safe. This class removes
        /// no entries, so the table grows with each distinct key.
        /// </summary>
        private static Hashtable parmCache = Hashtable.Synchronized(new Hashtable());

        public static int ExecuteNonQuery(string connString, CommandType cmdType, string cmdText, params OracleParameter[] cmdParms)
        {
            // Disposing conn at the end of the using block closes it, even when the command
            // throws.
            using (OracleConnection conn = new OracleConnection(connString))
                return ExecuteNonQuery(conn, cmdType, cmdText, cmdParms);
        }

        public static int ExecuteNonQuery(OracleConnection conn, CommandType cmdType, string cmdText, params OracleParameter[] cmdParms)
        {
            // conn is opened if needed and left open, so a caller can run several commands on it.
            using (OracleCommand cmd = PrepareCommand(conn, null, cmdType, cmdText, cmdParms))
                return cmd.ExecuteNonQuery();
        }

        public static int ExecuteNonQuery(OracleTransaction trans, CommandType cmdType, string cmdText, params OracleParameter[] cmdParms)
        {
            // The command runs inside trans on its connection, and the caller commits or rolls
            // back.
            using (OracleCommand cmd = PrepareCommand(trans.Connection, trans, cmdType, cmdText, cmdParms))
                return cmd.ExecuteNonQuery();
        }

        public static object ExecuteScalar(string connString, CommandType cmdType, string cmdText, params OracleParameter[] cmdParms)
        {
            using (OracleConnection conn = new OracleConnection(connString))
                return ExecuteScalar(conn, cmdType, cmdText, cmdParms);
        }

        public static object ExecuteScalar(OracleConnection conn, CommandType cmdType, string cmdText, params OracleParameter[] cmdParms)
        {
            using (OracleCommand cmd = PrepareCommand(conn, null, cmdType, cmdText, cmdParms))
                return cmd.ExecuteScalar();
        }

        /// <summary>
        /// The reader closes its connection when it is closed.
        /// </summary>
        public static OracleDataReader ExecuteReader(string connString, CommandType cmdType, string cmdText, params OracleParameter[] cmdParms)
        {
            // There is no using here because the connection must outlive this method; the reader
            // closes it through CommandBehavior.CloseConnection.
            OracleConnection conn = new OracleConnection(connString);
            try
            {
                using (OracleCommand cmd = PrepareCommand(conn, null, cmdType, cmdText, cmdParms))
                    return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // If opening or executing fails, no reader exists to close the connection, so it
                // is closed here before the exception is rethrown.
                conn.Close();
                throw;
            }
        }

        /// <summary>
        /// Hands back the cached array itself, not a copy, or null when none is cached.
        /// </summary>
        public static OracleParameter[] GetCachedParameters(string cacheKey)
        {
            // Changing a value in the returned array changes the cached entry for every caller
            // that uses the same key.
            return (OracleParameter[])parmCache[cacheKey];
        }

        public static void CacheParameters(string cacheKey, params OracleParameter[] cmdParms)
        {
            // A later call with the same key replaces the stored array.
            parmCache[cacheKey] = cmdParms;
        }

        /// <summary>
        /// Opens the connection if it is closed.
        /// </summary>
        private static OracleCommand PrepareCommand(OracleConnection conn, OracleTransaction trans, CommandType cmdType, string cmdText, OracleParameter[] cmdParms)
        {
            // A connection that is already open, such as a transaction's, is used as it is.
            if (conn.State != ConnectionState.Open)
                conn.Open();
            OracleCommand cmd = new OracleCommand();
            cmd.Connection = conn;
            // trans is null for every overload except the transaction one.
            cmd.Transaction = trans;
            cmd.CommandText = cmdText;
            cmd.CommandType = cmdType;
            // With no parameters passed, cmdParms is an empty array; it is null only when a caller
            // passes null explicitly.
            if (cmdParms != null)
                cmd.Parameters.AddRange(cmdParms);
            return cmd;
        }
    }
}
