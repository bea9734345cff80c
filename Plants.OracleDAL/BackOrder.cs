/*
 * Reads and writes rows of the Oracle BACKORDER table for one inventory item. New rows take their
 * key from the SEQ_BACKORDERID sequence, and both insert paths fill the five-parameter array from
 * GetBackOrderParameters by index. The AdoTx variants run their writes inside a transaction the
 * caller owns, which Order.placeOrderAdoTx uses while placing an order; the other methods each
 * open and close their own connection. The update and the lookup touch only rows whose STATUS is
 * 'Order Stock', the open back order for an item.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using Plants.IDAL;
using Plants.Model;
using Plants.Utility;

namespace Plants.OracleDAL
{

    /// <summary>
    /// Data access class for backorders
    /// </summary>
    public class BackOrder: IBackOrder
    {
        #region SQL Commands

        // SQL statements
        private const string SQL_GET_BACKORDERID = "SELECT SEQ_BACKORDERID.NEXTVAL FROM DUAL";
        /// <summary>
        /// Binds only five values, so ORDERDATE and SUPPLIERORDERID are left unset and any order
        /// date in the BackOrderInfo passed in is not stored.
        /// </summary>
        private const string SQL_INSERT_BACKORDER = "INSERT INTO BACKORDER (BACKORDERID, INVENTORYID,QUANTITY , STATUS, LOWDATE)  "+
                                                                  "VALUES (:backorderid, :itemid,:quantity, :status, :lowdate)";
        /// <summary>
        /// Matches on item and status rather than on BACKORDERID, so every 'Order Stock' row for
        /// the item gets the same quantity, and the value given replaces the stored one rather than
        /// adding to it.
        /// </summary>
        private const string SQL_UPDATE_BACKORDER = "UPDATE BACKORDER SET QUANTITY = :quantity WHERE INVENTORYID = :itemid AND STATUS='Order Stock'";
        /// <summary>
        /// getBackOrderByIdAndStatus reads these columns by ordinal, so their order here must stay
        /// as listed.
        /// </summary>
        private const string SQL_GET_BACKORDER_BYINVIDANDSTATUSORDER = "SELECT BACKORDERID, INVENTORYID,QUANTITY , STATUS, LOWDATE, ORDERDATE, SUPPLIERORDERID FROM BACKORDER WHERE INVENTORYID = :itemid AND STATUS='Order Stock'";

        private const string PARM_INVENTORYID = ":itemid";
        private const string PARM_BACKORDERID = ":backorderid"; 
        private const string PARM_QUANTITY = ":quantity";
        private const string PARM_STATUS = ":status";
        private const string PARM_LOWDATE = ":lowdate";
        private const string PARM_ORDERDATE = ":orderdate";
        private const string PARM_SUPPLIERORDERID = ":supplierid";

        #endregion SQL Commands

        #region IBackOrder Members

        /// <summary>
        /// Draws the new key over a separate connection, not through trans, then runs the insert on
        /// trans so it commits or rolls back with the caller's work. Oracle does not give sequence
        /// values back on rollback, so a rolled-back insert leaves a gap. Any id already in
        /// backorder is ignored, and the key used is returned.
        /// </summary>
        public int createBackOrderAdoTx(OracleTransaction trans, BackOrderInfo backorder)
        {
            int backorderid;
            OracleConnection myConnection = new OracleConnection(Util.ORA_CONN_STRING);
            backorderid = Convert.ToInt32(OraHelper.ExecuteScalar(myConnection, CommandType.Text, SQL_GET_BACKORDERID));
            myConnection.Close();
            // Indices 0 to 4 follow the order of the array built in GetBackOrderParameters: id,
            // item, quantity, status, low date.
            OracleParameter[] parms = GetBackOrderParameters();

            parms[0].Value = backorderid;
            parms[1].Value = backorder.inventoryid;
            parms[2].Value = backorder.quantity;
            parms[3].Value = backorder.status;
            parms[4].Value = backorder.lowdate;
            OraHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT_BACKORDER, parms);

            return (backorderid);
        }

        /// <summary>
        /// Takes the key and inserts on one connection with no explicit transaction, then returns
        /// the key.
        /// </summary>
        public int createBackOrder(BackOrderInfo backorder)
        {
            int backorderid;
            using (OracleConnection myConnection = new OracleConnection(Util.ORA_CONN_STRING))
            {
                myConnection.Open();
                backorderid = Convert.ToInt32(OraHelper.ExecuteScalar(myConnection, CommandType.Text, SQL_GET_BACKORDERID));
                OracleParameter[] parms = GetBackOrderParameters();

                parms[0].Value = backorderid;
                parms[1].Value = backorder.inventoryid;
                parms[2].Value = backorder.quantity;
                parms[3].Value = backorder.status;
                parms[4].Value = backorder.lowdate;
                OraHelper.ExecuteNonQuery(myConnection, CommandType.Text, SQL_INSERT_BACKORDER, parms);
            }
            return (backorderid);
        }

        /// <summary>
        /// Returns amounttoorder as passed in, not the number of rows changed, so the result does
        /// not show whether an 'Order Stock' row existed.
        /// </summary>
        public int updateBackOrder(int itemid, int amounttoorder)
        {

            using (OracleConnection myConnection = new OracleConnection(Util.ORA_CONN_STRING))
            {
                myConnection.Open();
                OracleParameter[] parms = {
                                          new OracleParameter(PARM_INVENTORYID,  OracleType.Int32, 10),
                                          new OracleParameter(PARM_QUANTITY,  OracleType.Int32, 10)
                                          };
                parms[0].Value = itemid;
                parms[1].Value = amounttoorder;
                OraHelper.ExecuteNonQuery(myConnection, CommandType.Text, SQL_UPDATE_BACKORDER, parms);
            }
            return (amounttoorder); 
        }

        /// <summary>
        /// Same update as updateBackOrder, but run on the caller's transaction so it becomes part
        /// of that transaction's work.
        /// </summary>
        public int updateBackOrderAdoTx(OracleTransaction trans, int itemid, int amounttoorder)
        {
            OracleParameter[] parms = {
                                          new OracleParameter(PARM_INVENTORYID,  OracleType.Int32, 10),
                                          new OracleParameter(PARM_QUANTITY,  OracleType.Int32, 10)
                                          };
            parms[0].Value = itemid;
            parms[1].Value = amounttoorder;
            OraHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_BACKORDER, parms);
            return (amounttoorder); 
        }

        /// <summary>
        /// Returns the first 'Order Stock' back order for itemid, or null when no row matches; only
        /// one row is read even if several match.
        /// </summary>
        public BackOrderInfo getBackOrderByIdAndStatus(int itemid)
        {
            OracleParameter parm1 = new OracleParameter(PARM_INVENTORYID, OracleType.Int32, 10);
            parm1.Value = itemid;

            using (OracleDataReader dr = OraHelper.ExecuteReader(Util.ORA_CONN_STRING, CommandType.Text, SQL_GET_BACKORDER_BYINVIDANDSTATUSORDER, parm1))
            {
                if (dr.HasRows)
                {

                    dr.Read();
                    object odate;
                    string supplierorderid;
                    // A NULL ORDERDATE makes GetDateTime throw, so the catch leaves odate null;
                    // any other failure reading that column also becomes null.
                    try
                    {
                        odate = dr.GetDateTime(5);
                    }
                    catch (Exception)
                    {
                        odate = null;
                    }

                    // A NULL SUPPLIERORDERID becomes an empty string, not null.
                    if (dr.IsDBNull(6))
                        supplierorderid = "";
                    else
                        supplierorderid = dr.GetString(6);

                    // STATUS and LOWDATE are read without null checks, so a NULL in either throws
                    // here.
                    BackOrderInfo backorder = new BackOrderInfo(dr.GetInt32(0), dr.GetInt32(1), dr.GetInt32(2), dr.GetString(3), dr.GetDateTime(4), odate, supplierorderid);
                    return backorder;
                }
                return null;
            }

        }

        #endregion IBackOrder Members

        #region private methods

        /// <summary>
        /// Looks the array up in OraHelper's cache under the insert statement's text and, on the
        /// first call, builds and stores it. Callers then set values by index, so this order fixes
        /// the indices used in both create methods.
        /// </summary>
        private static OracleParameter[] GetBackOrderParameters()
        {


            OracleParameter[] cachedParms;

            cachedParms = OraHelper.GetCachedParameters(SQL_INSERT_BACKORDER);     


            if (cachedParms == null)
            {

                // Otherwise, create a new parameter array
                cachedParms = new OracleParameter[] { 
                                                    new OracleParameter(PARM_BACKORDERID,  OracleType.Int32, 10),
                                                    new OracleParameter(PARM_INVENTORYID,  OracleType.Int32, 10),
						                            new OracleParameter(PARM_QUANTITY,  OracleType.Int32, 10),
						                            new OracleParameter(PARM_STATUS,  OracleType.VarChar, 250),
						                            new OracleParameter(PARM_LOWDATE,  OracleType.DateTime) 
						                            };

                // Cache them for future reuse
                OraHelper.CacheParameters(SQL_INSERT_BACKORDER, cachedParms);
            }

            return cachedParms;


        }

        #endregion private methods

    }

}
