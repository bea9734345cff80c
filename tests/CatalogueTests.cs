/*
 * Runs Inventory against a live database filled through the Loader's helpers. It creates PAGE_SIZE
 * + 1 products in one fresh category and one product in another. It then checks page sizes,
 * nextpage and numpages, name search, and lookup by id.
 */
using System.Collections;
using System.Collections.Generic;
using Loader;
using Plants.BLL;
using Plants.Model;
using Xunit;

namespace Plants.Tests
{
    public class CatalogueTests
    {
        private static List<int> Make(int category, int count)
        {
            List<int> ids = new List<int>();
            for (int i = 0; i < count; i++)
            {
                ProductInfo product = Form1.newProduct();
                product.category = category;
                // The test expects createInventoryItem to append the new id to this name, giving
                // for example Fern-7-42. The trailing dash keeps a search for category 7 from
                // matching Fern-70- names.
                product.name = "Fern-" + category + "-";
                ids.Add(Db.Loader().createInventoryItem(product));
            }
            return ids;
        }

        [Fact]
        public void PagesSearchAndProductById()
        {
            int pageSize = Plants.OracleDAL.Inventory.PAGE_SIZE;
            // Two values drawn from the product sequence serve as categories, distinct from each
            // other.
            int category = Db.Loader().getProductSeqNumber(), other = Db.Loader().getProductSeqNumber();
            List<int> ids = Make(category, pageSize + 1);
            Make(other, 1);
            Inventory inventory = new Inventory();
            int nextpage, numpages;

            IList first = inventory.getProductsByCategory(category, 1, out nextpage, out numpages);
            Assert.Equal(pageSize, first.Count);
            // 11 products give (11 + 9) / 10 = 2 pages, so page 1 reports nextpage 2.
            Assert.Equal(new[] { 2, 2 }, new[] { nextpage, numpages });
            IList last = inventory.getProductsByCategory(category, 2, out nextpage, out numpages);
            // Page 2 is expected to hold only the 11th product, the last one created, in id order.
            Assert.Equal(ids[pageSize], ((ProductInfo)Assert.Single(last)).id);
            Assert.Equal(new[] { 0, 2 }, new[] { nextpage, numpages });
            Assert.Single(inventory.getProductsByCategory(other, 1, out nextpage, out numpages));
            Assert.Equal(new[] { 0, 1 }, new[] { nextpage, numpages });

            // The lower-case key still matches the capitalised names, and page 2 of the 11 matches
            // holds one product.
            IList found = inventory.getProductsBySearch("fern-" + category + "-", 2, out nextpage, out numpages);
            Assert.Single(found);
            Assert.Equal(new[] { 0, 2 }, new[] { nextpage, numpages });

            ProductInfo product = inventory.getProductById(ids[0]);
            Assert.Equal("Fern-" + category + "-" + ids[0], product.name);
            Assert.Equal(new object[] { 9.99m, 5m, category, 10, 50, 100, "1 pot" },
                new object[] { product.price, product.cost, product.category, product.minThreshold, product.maxThreshold, product.quantity, product.pkginfo });
            // No product has id -1, so the lookup returns null.
            Assert.Null(inventory.getProductById(-1));
        }
    }
}
