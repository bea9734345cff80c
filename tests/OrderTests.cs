/*
 * Places orders through the BLL and checks what they leave behind: order and line rows, stock
 * changes, back orders, and a full rollback when the order fails. Place builds a cart from its
 * arguments, wraps its line items in an order with fixed addresses, card and customer 7, and
 * inserts it with InsertAdoTx, returning the order id.
 */
using System;
using Plants.BLL;
using Plants.Model;
using Xunit;

namespace Plants.Tests
{
    public class OrderTests
    {
        /// <summary>
        /// Arguments alternate product and quantity, as in (plenty, 3, scarce, 5); an odd count
        /// runs past the end of the array.
        /// </summary>
        private static int Place(params object[] itemsAndQuantities)
        {
            Cart cart = new Cart();
            for (int i = 0; i < itemsAndQuantities.Length; i += 2)
            {
                ProductInfo p = (ProductInfo)itemsAndQuantities[i];
                cart.Add(p.id, p.name, p.category, (int)itemsAndQuantities[i + 1], p.price, p.cost, p.pkginfo, p.desc);
            }
            AddressInfo address = new AddressInfo { Name = "Ann", Address1 = "1 Garden Way", City = "Springfield", State = "NC", Zip = "27513", Phone = "555-0100" };
            OrderInfo order = new OrderInfo
            {
                LineItems = (LineItemInfo[])cart.GetOrderLineItems().ToArray(typeof(LineItemInfo)),
                BillingAddress = address,
                ShippingAddress = address,
                CreditCard = new CreditCardInfo { CardType = "Visa", CardNumber = "4111111111111111", CardExpirationMonth = "12", CardExpirationYear = "2030", CardHolder = "Ann" },
                ShipMethod = 1,
                CustomerId = 7
            };
            return new OrderInsert().InsertAdoTx(order);
        }

        private static int Stock(ProductInfo p)
        {
            return Db.Int("SELECT QUANTITY FROM INVENTORY WHERE INVENTORYID = :p0", p.id);
        }

        [Fact]
        public void OrderWritesLinesStockProfitAndBackOrders()
        {
            ProductInfo plenty = Db.Product(10, 5, 20), scarce = Db.Product(2, 1, 20);
            int orderid = Place(plenty, 3, scarce, 5);

            Assert.Equal(1, Db.Int("SELECT COUNT(*) FROM ORDERS WHERE ORDERID = :p0 AND PROFIT = 39.92 AND CUSTOMERID = 7", orderid));
            Assert.Equal(2, Db.Int("SELECT COUNT(*) FROM ORDERITEM WHERE ORDER_ORDERID = :p0", orderid));
            // 10 - 3 = 7 and 2 - 5 = -3, so the order goes through and stock may drop below zero.
            Assert.Equal(new[] { 7, -3 }, new[] { Stock(plenty), Stock(scarce) });
            // 7 is still above plenty's minimum of 5, so no back order is expected.
            Assert.Equal(0, Db.Int("SELECT COUNT(*) FROM BACKORDER WHERE INVENTORYID = :p0", plenty.id));
            // 20 up to the max threshold plus the 3 that the 2 in stock could not cover.
            Assert.Equal(23, Db.Int("SELECT QUANTITY FROM BACKORDER WHERE INVENTORYID = :p0 AND STATUS = 'Order Stock'", scarce.id));

            // One more unit of scarce must raise the back-ordered total by exactly 1, from 23 to
            // 24; summing covers both a new row and a grown one.
            Place(scarce, 1);
            Assert.Equal(24, Db.Int("SELECT SUM(QUANTITY) FROM BACKORDER WHERE INVENTORYID = :p0", scarce.id));
        }

        [Fact]
        public void FailedOrderLeavesNothingBehind()
        {
            ProductInfo plenty = Db.Product(10, 5, 20);
            ProductInfo unknown = Loader.Form1.newProduct();
            // The id -1 names no inventory row, which the test expects to make the insert throw.
            unknown.setid(-1);
            int orders = Db.Int("SELECT COUNT(*) FROM ORDERS"), lines = Db.Int("SELECT COUNT(*) FROM ORDERITEM");

            Assert.Throws<ApplicationException>(() => Place(plenty, 1, unknown, 1));
            // Plenty's stock still being 10 shows its decrease was undone along with the order and
            // line rows.
            Assert.Equal(new[] { orders, lines, 10 }, new[] { Db.Int("SELECT COUNT(*) FROM ORDERS"), Db.Int("SELECT COUNT(*) FROM ORDERITEM"), Stock(plenty) });
        }
    }
}
