/*
 * Checks the Loader program against the database: createItems must add exactly the requested
 * numbers of customers and inventory rows, and single customers and products must get names
 * carrying their own generated id.
 */
using Loader;
using Xunit;

namespace Plants.Tests
{
    public class LoaderTests
    {
        [Fact]
        public void WindowCreatesCustomersAndItemsWithSuffixedNames()
        {
            // Counts are taken first so the checks measure the increase, not totals in the shared
            // database.
            int customers = Db.Int("SELECT COUNT(*) FROM CUSTOMER"), items = Db.Int("SELECT COUNT(*) FROM INVENTORY");
            string shown = Form1.createItems("127.0.0.1", 5, 6);
            Assert.StartsWith("Created 5 customers and 6 inventory items. Customer sequence: ", shown);
            Assert.Equal(customers + 5, Db.Int("SELECT COUNT(*) FROM CUSTOMER"));
            Assert.Equal(items + 6, Db.Int("SELECT COUNT(*) FROM INVENTORY"));

            int customerid = Db.Loader().createCustomerItem(Form1.newCustomer());
            // For example, id 42 must give FIRSTNAME First42 and USERNAME user42.
            Assert.Equal(1, Db.Int("SELECT COUNT(*) FROM CUSTOMER WHERE CUSTOMERID = :p0 AND FIRSTNAME = :p1 AND USERNAME = :p2",
                customerid, "First" + customerid, "user" + customerid));
            int productid = Db.Loader().createInventoryItem(Form1.newProduct());
            Assert.Equal(1, Db.Int("SELECT COUNT(*) FROM INVENTORY WHERE INVENTORYID = :p0 AND NAME = :p1 AND DESCRIPTION = :p2 AND IMAGEFLAG = '0'",
                productid, "Plant" + productid, "Description" + productid));
        }
    }
}
