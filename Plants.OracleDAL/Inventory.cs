/*
 * Serves product lookups from INVENTORY: listings by category or by name search, and single
 * products by id. All queries share one column list and one row mapper, ReadProducts, which loads
 * every matching row. GetPage then cuts the requested page out of that full list in memory, so
 * each page request reads all matches again. takeStock runs Order's stock-removal statement on its
 * own connection.
 */
using System.Collections;
using System.Data;
using System.Data.OracleClient;
using Plants.IDAL;
using Plants.Model;
using Plants.Utility;

namespace Plants.OracleDAL
{
    /// <summary>
    /// Data access class for products and their stock
    /// </summary>
    public class Inventory : IInventory
    {
        /// <summary>
        /// How many products one page of a listing holds.
        /// </summary>
        public const int PAGE_SIZE = 10;

        /// <summary>
        /// The trailing space lets the WHERE clauses below be appended directly. ReadProducts reads
        /// these 14 columns by their position in this list.
        /// </summary>
        private const string SQL_SELECT_PRODUCT = "SELECT INVENTORYID, NAME, HEADING, DESCRIPTION, PKGINFO, IMAGE, PRICE, COST, CATEGORY, NOTES, ISPUBLIC, " +
                                                  "MINTHRESHOLD, MAXTHRESHOLD, QUANTITY FROM INVENTORY ";
        private const string SQL_GET_PRODUCT = SQL_SELECT_PRODUCT + "WHERE INVENTORYID = :itemid";
        /// <summary>
        /// ORDER BY INVENTORYID keeps pages consistent between calls, since each page is sliced
        /// from a fresh read of the whole list.
        /// </summary>
        private const string SQL_GET_PRODUCTS_BYCATEGORY = SQL_SELECT_PRODUCT + "WHERE CATEGORY = :category ORDER BY INVENTORYID";
        /// <summary>
        /// UPPER(NAME) is matched against a key that getProductsBySearch has already upper-cased
        /// and wrapped in %.
        /// </summary>
        private const string SQL_GET_PRODUCTS_BYSEARCH = SQL_SELECT_PRODUCT + "WHERE UPPER(NAME) LIKE :searchkey ORDER BY INVENTORYID";

        /// <summary>
        /// This returns one page of the category's products in id order. An unknown category gives
        /// an empty list, with numpages 0 and nextpage 0.
        /// </summary>
        public IList getProductsByCategory(int category, int page, out int nextpage, out int numpages)
        {
            OracleParameter parm = new OracleParameter(":category", OracleType.Number, 10);
            parm.Value = category;
            return GetPage(SQL_GET_PRODUCTS_BYCATEGORY, parm, page, out nextpage, out numpages);
        }

        /// <summary>
        /// Finds the products whose name contains the key, case aside.
        /// </summary>
        public IList getProductsBySearch(string searchKey, int page, out int nextpage, out int numpages)
        {
            OracleParameter parm = new OracleParameter(":searchkey", OracleType.VarChar, 250);
            // "plant" becomes "%PLANT%" and so matches any name containing it; a null searchKey
            // throws at ToUpper.
            parm.Value = "%" + searchKey.ToUpper() + "%";
            return GetPage(SQL_GET_PRODUCTS_BYSEARCH, parm, page, out nextpage, out numpages);
        }

        /// <summary>
        /// Returns the product with the given id, or null when there is none.
        /// </summary>
        public ProductInfo getProductById(int productid)
        {
            OracleParameter parm = new OracleParameter(":itemid", OracleType.Number, 10);
            parm.Value = productid;
            // Only the first row found is returned.
            IList products = ReadProducts(SQL_GET_PRODUCT, parm);
            return products.Count == 0 ? null : (ProductInfo)products[0];
        }

        /// <summary>
        /// Takes qty from the item's stock, with the same UPDATE that an order uses.
        /// </summary>
        public int takeStock(int itemid, int qty)
        {
            // These names must match the placeholders of Order.SQL_REMOVE_STOCK.
            OracleParameter[] parms = {
                new OracleParameter(":qty", OracleType.Number, 10),
                new OracleParameter(":itemid", OracleType.Number, 10)
            };
            parms[0].Value = qty;
            parms[1].Value = itemid;
            // The result is ExecuteNonQuery's count of affected rows.
            return OraHelper.ExecuteNonQuery(Util.ORA_CONN_STRING, CommandType.Text, Order.SQL_REMOVE_STOCK, parms);
        }

        /// <summary>
        /// Pages count from 1; nextpage is 0 on the last page.
        /// </summary>
        private static IList GetPage(string sql, OracleParameter parm, int page, out int nextpage, out int numpages)
        {
            ArrayList products = ReadProducts(sql, parm);
            // This is ceiling division: 21 products with PAGE_SIZE 10 give (21 + 9) / 10 = 3
            // pages, 20 products give 2, and 0 give 0.
            numpages = (products.Count + PAGE_SIZE - 1) / PAGE_SIZE;
            // On page 2 of 3, nextpage is 3; on page 3, or on any page past the end, it is 0.
            nextpage = page < numpages ? page + 1 : 0;
            // first is the 0-based index of the page's first product, so page 3 starts at 20.
            int first = (page - 1) * PAGE_SIZE;
            // Page 0 or below, or a page past the end, gives an empty list instead of an exception
            // from GetRange.
            if (first < 0 || first >= products.Count)
                return new ArrayList();
            // The last page holds the remainder: with 21 products, page 3 returns Min(10, 1) = 1
            // item.
            return products.GetRange(first, System.Math.Min(PAGE_SIZE, products.Count - first));
        }

        private static ArrayList ReadProducts(string sql, OracleParameter parm)
        {
            ArrayList products = new ArrayList();
            // The reader comes from OraHelper with CloseConnection, so disposing it here also
            // closes the connection.
            using (OracleDataReader dr = OraHelper.ExecuteReader(Util.ORA_CONN_STRING, CommandType.Text, sql, parm))
            {
                while (dr.Read())
                {
                    ProductInfo product = new ProductInfo();
                    // Every row needs all 14 columns non-NULL, because each Get call throws on a
                    // NULL.
                    product.id = dr.GetInt32(0);
                    product.name = dr.GetString(1);
                    product.heading = dr.GetString(2);
                    product.desc = dr.GetString(3);
                    product.pkginfo = dr.GetString(4);
                    product.image = dr.GetString(5);
                    // PRICE and COST are read as decimal, so an amount such as 9.99 keeps its
                    // exact value.
                    product.price = dr.GetDecimal(6);
                    product.cost = dr.GetDecimal(7);
                    product.category = dr.GetInt32(8);
                    product.notes = dr.GetString(9);
                    product.isPublic = dr.GetString(10);
                    product.minThreshold = dr.GetInt32(11);
                    product.maxThreshold = dr.GetInt32(12);
                    product.quantity = dr.GetInt32(13);
                    products.Add(product);
                }
            }
            return products;
        }
    }
}
