/*
 * Records a customer order and its line items in Oracle within one transaction, adjusting stock as
 * it goes. placeOrderAdoTx takes an order id from SEQ_ORDERID. For each line item it inserts an
 * ORDERITEM row, subtracts the sold quantity from INVENTORY and rereads the item's quantity and
 * thresholds. When stock falls below the minimum it creates or enlarges an 'Order Stock' back
 * order through BackOrder's AdoTx methods on the same transaction. The ORDERS row, carrying the
 * summed profit, is written last, and everything then commits together or is rolled back on any
 * exception.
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
    /// Data access class for orders
    /// </summary>
    public class Order: IOrder
    {
        #region SQL Commands

        // SQL statements
        private const string SQL_GET_ORDERID = "SELECT SEQ_ORDERID.NEXTVAL FROM DUAL";
        /// <summary>
        /// Inserts by position with no column list, so the ORDERS table's columns must be in
        /// exactly this order of 24 values, matching the array from GetOrderParameters.
        /// </summary>
        private const string SQL_INSERT_ORDER = "INSERT INTO ORDERS VALUES (:orderid, :odate,:billname, :billadd1, :billadd2, " +
                                                                                ":billcity, :billstate, :billzip, :billphone, :shipname, " +
                                                                                ":shipadd1, :shipadd2, :shipcity, :shipstate, :shipzip, " +
                                                                                ":shipphone, :card, :cardnumber, :expmonth, :expyear, :cardholder, " +
                                                                                ":shipmethod, :customerid, :profit)";
        private const string SQL_INSERT_LINEITEM = "INSERT INTO ORDERITEM (INVENTORYID, NAME, PKGINFO, PRICE, " +
                                                                          "COST, CATEGORY, QUANTITY, SELLDATE, ORDER_ORDERID) " +
                                                                           "VALUES (:itemid, :itemname, :pkginfo, :price, :cst, :ct, :qty, :orderdate, :oid )";
        /// <summary>
        /// Subtracts from the stored value rather than writing a computed one; nothing here stops
        /// the quantity from going below zero, and the deficit logic in placeOrderAdoTx works from
        /// that possibly negative result.
        /// </summary>
        internal const string SQL_REMOVE_STOCK = "UPDATE INVENTORY SET QUANTITY = QUANTITY - :qty WHERE INVENTORYID = :itemid";
        /// <summary>
        /// placeOrderAdoTx reads these by ordinal: 0 quantity, 1 minimum threshold, 2 maximum
        /// threshold.
        /// </summary>
        private const string SQL_CHECK_INVENTORY = "SELECT QUANTITY, MINTHRESHOLD, MAXTHRESHOLD FROM INVENTORY WHERE INVENTORYID =:itemid";
        /// <summary>
        /// Only BACKORDERID and QUANTITY are selected; placeOrderAdoTx reads QUANTITY at ordinal 1.
        /// </summary>
        private const string SQL_GET_BACKORDER_BYINVIDANDSTATUSORDER = "SELECT BACKORDERID, QUANTITY FROM BACKORDER WHERE INVENTORYID = :itemid AND STATUS='Order Stock'";

        private const string PARM_ORDER_ID = ":orderid";
        private const string PARM_DATE = ":odate";
        private const string PARM_BILL_NAME = ":billname";
        private const string PARM_BILL_ADDRESS1 = ":billadd1";
        private const string PARM_BILL_ADDRESS2 = ":billadd2";
        private const string PARM_BILL_CITY = ":billcity";
        private const string PARM_BILL_STATE = ":billstate";
        private const string PARM_BILL_ZIP = ":billzip";
        private const string PARM_BILL_PHONE = ":billphone";
        private const string PARM_SHIP_NAME = ":shipname";
        private const string PARM_SHIP_ADDRESS1 = ":shipadd1";
        private const string PARM_SHIP_ADDRESS2 = ":shipadd2";
        private const string PARM_SHIP_CITY = ":shipcity";
        private const string PARM_SHIP_STATE = ":shipstate";
        private const string PARM_SHIP_ZIP = ":shipzip";
        private const string PARM_SHIP_PHONE = ":shipphone";
        private const string PARM_CARD = ":card";
        private const string PARM_CARD_NUMBER = ":cardnumber";
        private const string PARM_CARD_EXPIRATIONMONTH = ":expmonth";
        private const string PARM_CARD_EXPIRATIONYEAR = ":expyear";
        private const string PARM_CARD_HOLDER = ":cardholder";
        private const string PARM_SHIP_METHOD = ":shipmethod";
        private const string PARM_CUSTOMER_ID = ":customerid";
        private const string PARM_PROFIT = ":profit";
        private const string PARM_ITEM_ID = ":itemid";
        private const string PARM_CATEGORY = ":ct";
        private const string PARM_ITEM_NAME = ":itemname";
        private const string PARM_PKGINFO = ":pkginfo";
        private const string PARM_PRICE = ":price";
        private const string PARM_COST = ":cst";
        private const string PARM_QUANTITY = ":qty";
        private const string PARM_SELLDATE = ":orderdate";
        private const string PARM_LINEITEMORDER_ID = ":oid";


        #endregion SQL Commands

        #region IOrder Members

        /// <summary>
        /// Returns the new order id after commit. On failure the transaction is rolled back and an
        /// ApplicationException is thrown, so no id is returned. An order with an empty LineItems
        /// collection still writes an ORDERS row with profit 0.
        /// </summary>
        public int placeOrderAdoTx(OrderInfo order)
        {
            using (OracleConnection myConnection = new OracleConnection(Util.ORA_CONN_STRING))
            {
                BackOrder backorder = new BackOrder();
                int orderid;      
                myConnection.Open();
                // The id is drawn before the transaction begins; Oracle does not give sequence
                // values back on rollback, so a failed order leaves a gap in order ids.
                orderid = Convert.ToInt32(OraHelper.ExecuteScalar(myConnection, CommandType.Text, SQL_GET_ORDERID));
                // Every later statement runs on trans, so the inventory and back order reads below
                // see this transaction's own uncommitted stock decrements.
                OracleTransaction trans = myConnection.BeginTransaction(IsolationLevel.ReadCommitted);
                try
                {

                    OracleParameter[] orderparams = GetOrderParameters();
                    OracleParameter[] lineitemparams = GetLineItemParameters();
                    orderparams[0].Value = orderid;
                    // The order id fills the line item's last parameter once before the loop; the
                    // loop overwrites only indices 0 to 7, so every line item row links to this
                    // order.
                    lineitemparams[8].Value = orderid;

                    // A single timestamp serves as every line item's SELLDATE and as the order
                    // date, so they match exactly.
                    DateTime odate = DateTime.Now;
                    decimal profit = 0;


                    foreach (LineItemInfo lineitem in order.LineItems)
                    {

                        // Profit adds each line's margin times its quantity: a line of 3 at
                        // price 10, cost 6 adds 12.
                        profit = profit + (lineitem.Price - lineitem.Cost) * lineitem.Quantity;
                        lineitemparams[0].Value = lineitem.ItemId;
                        lineitemparams[1].Value = lineitem.Name;
                        lineitemparams[2].Value = lineitem.PkgInfo;
                        // Price and cost are converted to float to match the parameters' Float
                        // type; the profit above is summed from the unconverted values.
                        lineitemparams[3].Value = (float)lineitem.Price;
                        lineitemparams[4].Value = (float)lineitem.Cost;
                        lineitemparams[5].Value = lineitem.Category;
                        lineitemparams[6].Value = lineitem.Quantity;
                        lineitemparams[7].Value = odate;

                        OraHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT_LINEITEM, lineitemparams);
                        // Built fresh for each line item rather than cached. The decrement must
                        // run before the inventory read below so that read returns the post-sale
                        // quantity.
                        OracleParameter[] removeStockParams = { 
                                                             new OracleParameter(PARM_QUANTITY,  OracleType.Number, 10),
                                                            new OracleParameter(PARM_ITEM_ID, OracleType.Number, 10)
                                                        };
                        removeStockParams[0].Value = lineitem.Quantity;
                        removeStockParams[1].Value = lineitem.ItemId;
                        OraHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_REMOVE_STOCK, removeStockParams);


                        OracleParameter parm1 = new OracleParameter(PARM_ITEM_ID, OracleType.Number, 10);
                        parm1.Value = lineitem.ItemId;

                        // Attached to trans so the read runs inside the transaction and sees the
                        // decrement just made.
                        OracleCommand myCommand = new OracleCommand();
                        myCommand.CommandText = SQL_CHECK_INVENTORY;
                        myCommand.CommandType = CommandType.Text;
                        myCommand.Parameters.Add(parm1);
                        myCommand.Connection = myConnection;
                        myCommand.Transaction = trans;

                        // If the item has no INVENTORY row, or any of the three columns is NULL,
                        // the reads below throw and the whole order is rolled back.
                        OracleDataReader dr = myCommand.ExecuteReader(CommandBehavior.SingleRow);
                        dr.Read();

                        int minthreshold = dr.GetInt32(1);
                        int maxthreshold = dr.GetInt32(2);
                        int remaininginventory = dr.GetInt32(0);

                        dr.Close();
                        myCommand.Dispose();
                        int amounttoorder = 0;

                        int amountdeficient = 0;
                        // remaininginventory is the post-sale quantity. If quantity is positive this sum
                        // is just the pre-sale stock; when it is below 1, the full sold quantity
                        // is reordered. Example: had 0, sold 3, so remaininginventory is -3, sum is 0
                        // and 3 is reordered.
                        if ((remaininginventory + lineitem.Quantity) < 1)
                        {
                            amountdeficient = lineitem.Quantity;
                        }
                        else
                        {
                            // This branch holds only when remaininginventory is negative: the
                            // shortfall is what the pre-sale stock could not cover, as in the
                            // business layer: had 2, sold 5, so 5 - 2 = 3 is reordered.
                            if ((remaininginventory + lineitem.Quantity) < lineitem.Quantity)
                            {
                                amountdeficient = lineitem.Quantity - (remaininginventory + lineitem.Quantity);
                            }
                        }

                        // With stock still at or above zero after the sale, amountdeficient stays 0
                        // and only the max threshold (or existing amount) is ordered.
                        if (remaininginventory < minthreshold)
                        {
                            amounttoorder = amountdeficient;

                            OracleParameter parm2 = new OracleParameter(PARM_ITEM_ID, OracleType.Number, 10);
                            parm2.Value = lineitem.ItemId;

                            OracleCommand myCommand2 = new OracleCommand();
                            myCommand2.CommandText = SQL_GET_BACKORDER_BYINVIDANDSTATUSORDER;
                            myCommand2.CommandType = CommandType.Text;
                            myCommand2.Parameters.Add(parm2);
                            myCommand2.Connection = myConnection;
                            myCommand2.Transaction = trans;

                            // SingleRow means only the first 'Order Stock' row's quantity is read
                            // if several exist, while the update below rewrites all of them.
                            dr = myCommand2.ExecuteReader(CommandBehavior.SingleRow);
                            if (!dr.HasRows)
                            {
                                // No open back order, so the amount is the max threshold plus the
                                // shortfall. For example, with min 5 and max 20, having 2 and
                                // selling 5 gives 20 + 3 = 23.
                                amounttoorder = maxthreshold + amounttoorder;
                                // The id 0 is not used; createBackOrderAdoTx takes the key from
                                // its own sequence.
                                BackOrderInfo backorderinfo = new BackOrderInfo(0, lineitem.ItemId, amounttoorder, Util.STATUS_ORDERSTOCK, DateTime.Now, DateTime.Now, null);
                                backorder.createBackOrderAdoTx(trans, backorderinfo);
                            }
                            else
                            {
                                dr.Read();
                                // An open back order exists, so the shortfall is added to its
                                // quantity and the max threshold is not added again. For example,
                                // an existing 10 with a shortfall of 3 becomes 13.
                                amounttoorder += dr.GetInt32(1);
                                backorder.updateBackOrderAdoTx(trans, lineitem.ItemId, amounttoorder);
                            }
                            dr.Close();
                            dr.Dispose();
                            myCommand2.Dispose();

                        }




                    }

                    // Header values follow GetOrderParameters' index order, which must in turn
                    // match the ORDERS column order for the positional insert.
                    orderparams[1].Value = odate;
                    orderparams[2].Value = order.BillingAddress.Name;
                    orderparams[3].Value = order.BillingAddress.Address1;
                    orderparams[4].Value = order.BillingAddress.Address2;
                    orderparams[5].Value = order.BillingAddress.City;
                    orderparams[6].Value = order.BillingAddress.State;
                    orderparams[7].Value = order.BillingAddress.Zip;
                    orderparams[8].Value = order.BillingAddress.Phone;
                    orderparams[9].Value = order.ShippingAddress.Name;
                    orderparams[10].Value = order.ShippingAddress.Address1;
                    orderparams[11].Value = order.ShippingAddress.Address2;
                    orderparams[12].Value = order.ShippingAddress.City;
                    orderparams[13].Value = order.ShippingAddress.State;
                    orderparams[14].Value = order.ShippingAddress.Zip;
                    orderparams[15].Value = order.ShippingAddress.Phone;
                    orderparams[16].Value = order.CreditCard.CardType;
                    orderparams[17].Value = order.CreditCard.CardNumber;
                    orderparams[18].Value = order.CreditCard.CardExpirationMonth;
                    orderparams[19].Value = order.CreditCard.CardExpirationYear;
                    orderparams[20].Value = order.CreditCard.CardHolder;
                    orderparams[21].Value = order.ShipMethod;
                    orderparams[22].Value = order.CustomerId;
                    orderparams[23].Value = profit;




                    // The header goes in after all line items, stock changes and back orders,
                    // still on trans, so the commit below writes them all together.
                    OraHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT_ORDER, orderparams);

                    // Commit all the changes made to the transaction
                    trans.Commit();
                    // Transaction and connection are closed here and again in the catch; the using
                    // block disposes the connection once more on exit.
                    trans.Dispose();
                    myConnection.Close();
                    myConnection.Dispose();
                }
                // Rollback transaction if exception occurs
                catch (Exception e)
                {
                    trans.Rollback();
                    trans.Dispose();
                    myConnection.Close();
                    myConnection.Dispose();
                    // Only e.Message is carried into the new exception; the original exception
                    // object and its type are not passed on.
                    throw new System.ApplicationException("ERROR ON TRANSACTION: " + e.Message);

                }
                // Reached only after a successful commit, since the catch always throws.
                return (orderid);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// This array's order fixes indices 0 to 23 used in placeOrderAdoTx and must follow the
        /// ORDERS column order for the positional insert. It is cached under the insert text, and
        /// the first call builds and stores it.
        /// </summary>
        private static OracleParameter[] GetOrderParameters()
        {

            OracleParameter[] cachedParms;

            cachedParms = OraHelper.GetCachedParameters(SQL_INSERT_ORDER);


            if (cachedParms == null)
            {

                // Otherwise, create a new parameter array
                cachedParms = new OracleParameter[] {
						        new OracleParameter(PARM_ORDER_ID,  OracleType.Number, 10),
                                new OracleParameter(PARM_DATE, OracleType.DateTime),
                                new OracleParameter(PARM_BILL_NAME, OracleType.VarChar, 80),
                                new OracleParameter(PARM_BILL_ADDRESS1, OracleType.VarChar, 80),
                                new OracleParameter(PARM_BILL_ADDRESS2, OracleType.VarChar, 80),
                                new OracleParameter(PARM_BILL_CITY, OracleType.VarChar, 80),
                                new OracleParameter(PARM_BILL_STATE, OracleType.VarChar, 80),
                                new OracleParameter(PARM_BILL_ZIP, OracleType.VarChar, 50),
                                new OracleParameter(PARM_BILL_PHONE, OracleType.VarChar, 50),
                                new OracleParameter(PARM_SHIP_NAME, OracleType.VarChar, 80),
                                new OracleParameter(PARM_SHIP_ADDRESS1, OracleType.VarChar, 80),
                                new OracleParameter(PARM_SHIP_ADDRESS2, OracleType.VarChar, 80),
                                new OracleParameter(PARM_SHIP_CITY, OracleType.VarChar, 80),
                                new OracleParameter(PARM_SHIP_STATE, OracleType.VarChar, 80),
                                new OracleParameter(PARM_SHIP_ZIP, OracleType.VarChar, 50),
                                new OracleParameter(PARM_SHIP_PHONE, OracleType.VarChar, 50),
						        new OracleParameter(PARM_CARD,  OracleType.VarChar, 80),
						        new OracleParameter(PARM_CARD_NUMBER,  OracleType.VarChar, 80),
						        new OracleParameter(PARM_CARD_EXPIRATIONMONTH,  OracleType.VarChar, 10),
						        new OracleParameter(PARM_CARD_EXPIRATIONYEAR,  OracleType.VarChar, 10),
						        new OracleParameter(PARM_CARD_HOLDER,  OracleType.VarChar, 80),
						        new OracleParameter(PARM_SHIP_METHOD,  OracleType.Number),
						        new OracleParameter(PARM_CUSTOMER_ID,  OracleType.Number), 
                                new OracleParameter(PARM_PROFIT, OracleType.Float)
						    };

                // Cache them for future reuse
                OraHelper.CacheParameters(SQL_INSERT_ORDER, cachedParms);
            }

            return cachedParms;


        }


        /// <summary>
        /// returns all parameters needed for insert LineItem
        /// </summary>
        private static OracleParameter[] GetLineItemParameters()
        {
            // Index 8 is the order id, set once per order in placeOrderAdoTx, while indices 0 to 7
            // are refilled for each line item. The array is cached under the line-item insert text
            // on first use.
            OracleParameter[] cachedParms;

            cachedParms = OraHelper.GetCachedParameters(SQL_INSERT_LINEITEM);


            if (cachedParms == null)
            {

                // Otherwise, create a new parameter array
                cachedParms = new OracleParameter[] {
						        new OracleParameter(PARM_ITEM_ID,  OracleType.Int32, 10),
                                new OracleParameter(PARM_ITEM_NAME, OracleType.VarChar, 80),
                                new OracleParameter(PARM_PKGINFO, OracleType.VarChar, 80),
                                new OracleParameter(PARM_PRICE, OracleType.Float),
                                new OracleParameter(PARM_COST, OracleType.Float),
                                new OracleParameter(PARM_CATEGORY,  OracleType.Int32, 10),
						        new OracleParameter(PARM_QUANTITY,  OracleType.Number),
                                new OracleParameter(PARM_SELLDATE,  OracleType.DateTime),
						        new OracleParameter(PARM_LINEITEMORDER_ID,  OracleType.Number, 10)
  			                    };

                // Cache them for future reuse
                OraHelper.CacheParameters(SQL_INSERT_LINEITEM, cachedParms);
            }
            return cachedParms;
        }
        #endregion

    }

}
