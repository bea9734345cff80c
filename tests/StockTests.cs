/*
 * Checks Inventory directly: decreaseInventory and takeStock lower stock below zero and add the
 * shortfall to the back order.
 */
using Plants.BLL;
using Plants.Model;
using Xunit;

namespace Plants.Tests
{
    public class StockTests
    {
        [Fact]
        public void TakeStockLowersStockAndBackOrdersTheShortfall()
        {
            ProductInfo product = Db.Product(3, 5, 50);
            Inventory inventory = new Inventory();

            // The call returns the 5 asked for even though only 3 were in stock.
            Assert.Equal(5, inventory.decreaseInventory(product.id, 5));
            Assert.Equal(-2, Db.Int("SELECT QUANTITY FROM INVENTORY WHERE INVENTORYID = :p0", product.id));
            // 50 up to the max threshold plus the 2 that the 3 in stock could not cover.
            Assert.Equal(52, Db.Int("SELECT QUANTITY FROM BACKORDER WHERE INVENTORYID = :p0 AND STATUS = 'Order Stock'", product.id));

            // Taking 3 more gives -2 - 3 = -5 and raises the back-ordered sum by the same 3, from
            // 52 to 55.
            inventory.takeStock(new[] { new LineItemInfo(product.id, product.name, 3, product.price, product.cost, product.pkginfo, System.DateTime.Now, product.category) });
            Assert.Equal(-5, Db.Int("SELECT QUANTITY FROM INVENTORY WHERE INVENTORYID = :p0", product.id));
            Assert.Equal(55, Db.Int("SELECT SUM(QUANTITY) FROM BACKORDER WHERE INVENTORYID = :p0", product.id));
        }
    }
}
