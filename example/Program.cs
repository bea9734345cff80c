// Example of a shop front's part, through the business layer: signs a customer up and in, finds
// the Loader's products, fills a cart from them, places the order and prints what it bought.
using System;
using System.Collections;
using Plants.BLL;
using Plants.Model;

class Program
{
    static void Main()
    {
        Customer customers = new Customer();
        // Ticks makes the e-mail differ on each run, so the new sign-in name does not match an
        // earlier run's.
        string email = "ann" + DateTime.Now.Ticks + "@example.com";
        customers.insert(new CustomerInfo { username = email, password = "secret", firstname = "Ann", lastname = "Gardener",
            addr1 = "1 Garden Way", city = "Springfield", state = "NC", zip = "27513", phone = "555-0100" });
        // Signs in with the e-mail and password just stored; a null result would throw on the next
        // line.
        CustomerInfo customer = customers.validateUser(email, "secret");
        Console.WriteLine("Signed in " + customer.username + " as customer " + customer.customerid);

        int nextpage, numpages;
        // Asks for page 1 of the name search; the key is upper-cased and matched anywhere in NAME.
        IList products = new Inventory().getProductsBySearch("plant", 1, out nextpage, out numpages);
        if (products.Count == 0)
        {
            Console.WriteLine("No products found: fill the database with the Loader first.");
            return;
        }
        Cart cart = new Cart();
        // Takes at most the first two products, the first with quantity 1 and the second with
        // quantity 2.
        for (int i = 0; i < Math.Min(2, products.Count); i++)
        {
            ProductInfo p = (ProductInfo)products[i];
            // The argument order is id, name, category, quantity, price, cost, pkginfo, desc, as
            // CartTests checks.
            cart.Add(p.id, p.name, p.category, i + 1, p.price, p.cost, p.pkginfo, p.desc);
        }

        AddressInfo address = new AddressInfo { Name = "Ann Gardener", Address1 = customer.addr1, City = customer.city,
            State = customer.state, Zip = customer.zip, Phone = customer.phone };
        // ToArray(typeof(LineItemInfo)) turns the cart's untyped list into the array OrderInfo
        // needs; an element of any other type would throw.
        OrderInfo order = new OrderInfo
        {
            LineItems = (LineItemInfo[])cart.GetOrderLineItems().ToArray(typeof(LineItemInfo)),
            BillingAddress = address,
            ShippingAddress = address,
            CreditCard = new CreditCardInfo { CardType = "Visa", CardNumber = "4111111111111111", CardExpirationMonth = "12",
                CardExpirationYear = "2030", CardHolder = "Ann Gardener" },
            ShipMethod = 1,
            CustomerId = customer.customerid
        };
        Console.WriteLine("Placed order " + new OrderInsert().InsertAdoTx(order) + ":");
        // Each line prints quantity times price as Subtotal, for example 2 x at 9.99 = 19.98.
        foreach (CartItemInfo item in cart)
            Console.WriteLine("  " + item.Quantity + " x " + item.Name + " at " + item.Price + " = " + item.Subtotal);
        Console.WriteLine("Total " + cart.Total);
    }
}
