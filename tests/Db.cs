/*
 * Test helpers over one shared Oracle database: Int runs a scalar query and returns it as an int,
 * Loader builds the Loader program's DAL, and Product inserts an inventory item through that DAL,
 * so the test classes use them both to set up rows and to check them.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using Loader;
using Plants.Model;
using Plants.OracleDAL;
using Plants.Utility;

// The tests count rows of one shared database.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Plants.Tests
{
    /// <summary>
    /// Reads the database started by stubs/start-db.sh, and makes products with the Loader's DAL.
    /// </summary>
    static class Db
    {
        /// <summary>
        /// Values bind by position to :p0, :p1 and so on, all as VarChar, so a query naming :p1
        /// needs at least two values.
        /// </summary>
        public static int Int(string sql, params object[] values)
        {
            OracleParameter[] parms = new OracleParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                parms[i] = new OracleParameter(":p" + i, OracleType.VarChar);
                parms[i].Value = values[i];
            }
            return Convert.ToInt32(OraHelper.ExecuteScalar(Util.ORA_CONN_STRING, CommandType.Text, sql, parms));
        }

        public static DAL Loader()
        {
            DAL dal = new DAL();
            dal.setConnString("127.0.0.1");
            return dal;
        }

        /// <summary>
        /// The product starts from the Loader's defaults; only stock and the two thresholds are
        /// chosen by the caller.
        /// </summary>
        public static ProductInfo Product(int quantity, int min, int max)
        {
            ProductInfo product = Form1.newProduct();
            product.quantity = quantity;
            product.minThreshold = min;
            product.maxThreshold = max;
            Loader().createInventoryItem(product);
            return product;
        }
    }
}
