/*
 * Exercises Cart from the business layer without a database: adding, merging, changing quantities,
 * removing and producing order lines, with Total checked after each step.
 */
using Plants.BLL;
using Plants.Model;
using Xunit;

namespace Plants.Tests
{
    public class CartTests
    {
        [Fact]
        public void TotalFollowsEveryChangeAndLinesCopyItems()
        {
            Cart cart = new Cart();
            cart.Add(1, "Fern", 2, 2, 10m, 6m, "pot", "green");
            // For the same item id added again, the test expects one line of quantity 3 at the
            // first price, so 3 x 10 = 30, not 36.
            cart.Add(1, "Fern", 2, 1, 12m, 6m, "pot", "green");
            Assert.Equal(1, cart.Count);
            Assert.Equal(3, cart[0].Quantity);
            Assert.Equal(30m, cart.Total);

            cart.Add(2, "Rose", 3, 1, 5m, 2m, "bush", "red");
            cart.SetItemQty(1, 4);
            // Fern at 3 x 10 = 30 plus Rose at 4 x 5 = 20 gives 50; Rose is line index 1.
            Assert.Equal(50m, cart.Total);
            LineItemInfo line = (LineItemInfo)cart.GetOrderLineItems()[1];
            Assert.Equal(new object[] { 2, "Rose", 4, 5m, 2m, "bush", 3 },
                new object[] { line.ItemId, line.Name, line.Quantity, line.Price, line.Cost, line.PkgInfo, line.Category });

            // Removing an id that is not in the cart is expected to change nothing.
            cart.Remove(99);
            Assert.Equal(50m, cart.Total);
            cart.Remove(1);
            Assert.Equal(20m, cart.Total);
            cart.RemoveAt(0);
            Assert.Equal(0, cart.Count);
            Assert.Equal(0m, cart.Total);
        }
    }
}
