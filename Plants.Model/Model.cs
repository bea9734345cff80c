/*
 * Holds the plain data objects passed between the data-access classes, the business layer and the
 * shop front. Customers and products are filled field by field from reader columns. Cart items and
 * order lines carry the same product data, and a cart item's Quantity is the only value that can
 * change after construction. An order bundles its line items with addresses, a card and the
 * customer id.
 */
using System;

namespace Plants.Model
{
    /// <summary>
    /// A shop customer; USERNAME holds the e-mail a customer signs in with.
    /// </summary>
    public class CustomerInfo
    {
        public int customerid;
        /// <summary>
        /// All fields are public and the setters below only assign, so any string can be null;
        /// validateUser leaves addr2 null when its column is NULL.
        /// </summary>
        public string password, firstname, lastname, addr1, addr2, city, state, zip, phone, username;

        public void setcustomerid(int id) { customerid = id; }
        public void setcustomerfirstname(string name) { firstname = name; }
        public void setcustomerlastname(string name) { lastname = name; }
        public void setcustomerusername(string name) { username = name; }
    }

    /// <summary>
    /// A product, one row of INVENTORY.
    /// </summary>
    public class ProductInfo
    {
        public int id, category, minThreshold, maxThreshold, quantity;
        /// <summary>
        /// isPublic is read from the ISPUBLIC column as text, not as a flag.
        /// </summary>
        public string name, heading, desc, pkginfo, image, notes, isPublic;
        public decimal price, cost;

        public void setid(int id) { this.id = id; }
        public void setname(string name) { this.name = name; }
        public void setdesc(string desc) { this.desc = desc; }
        public void setheading(string heading) { this.heading = heading; }
    }

    /// <summary>
    /// One product in a shopping cart.
    /// </summary>
    [Serializable]
    public class CartItemInfo
    {
        public CartItemInfo(int itemId, string name, string desc, int qty, decimal price, string pkginfo, decimal cost, int category)
        {
            ItemId = itemId; Name = name; Quantity = qty; Price = price; PkgInfo = pkginfo; Cost = cost; Category = category;
        }

        public int ItemId { get; }
        public string Name { get; }
        /// <summary>
        /// Quantity is the one settable property, so a line's count can change in place while the
        /// item keeps its id, name and prices.
        /// </summary>
        public int Quantity { get; set; }
        public decimal Price { get; }
        public string PkgInfo { get; }
        public decimal Cost { get; }
        public int Category { get; }
        /// <summary>
        /// Subtotal is computed on each read, so it follows Quantity changes: price 12.50 at
        /// quantity 3 gives 37.50.
        /// </summary>
        public decimal Subtotal { get { return Price * Quantity; } }
    }

    /// <summary>
    /// One line of an order.
    /// </summary>
    [Serializable]
    public class LineItemInfo
    {
        public LineItemInfo(int itemId, string name, int qty, decimal price, decimal cost, string pkginfo, DateTime date, int category)
        {
            ItemId = itemId; Name = name; Quantity = qty; Price = price; Cost = cost; PkgInfo = pkginfo; Category = category;
        }

        public int ItemId { get; }
        public string Name { get; }
        public int Quantity { get; }
        public decimal Price { get; }
        public decimal Cost { get; }
        public string PkgInfo { get; }
        public int Category { get; }
    }

    public class AddressInfo
    {
        public string Name, Address1, Address2, City, State, Zip, Phone;
    }

    public class CreditCardInfo
    {
        /// <summary>
        /// Every card field is text, including the month and year, for example "12" and "2030".
        /// </summary>
        public string CardType, CardNumber, CardExpirationMonth, CardExpirationYear, CardHolder;
    }

    /// <summary>
    /// An order: its lines, the addresses, the card and the customer who places it.
    /// </summary>
    public class OrderInfo
    {
        public LineItemInfo[] LineItems;
        /// <summary>
        /// Billing and shipping may be the same instance, as in Program, so a change to one shows
        /// in both.
        /// </summary>
        public AddressInfo BillingAddress, ShippingAddress;
        public CreditCardInfo CreditCard;
        /// <summary>
        /// Program sets CustomerId from the customerid that validateUser returns.
        /// </summary>
        public int ShipMethod, CustomerId;
    }

    /// <summary>
    /// A request to the supplier for more stock of one product.
    /// </summary>
    public class BackOrderInfo
    {
        /// <summary>
        /// status takes text such as Util.STATUS_ORDERSTOCK, the value for an open back order.
        /// </summary>
        public int backorderid, inventoryid, quantity;
        public string status, supplierorderid;
        public DateTime lowdate;
        /// <summary>
        /// orderdate is typed object, unlike lowdate, so it can also hold null or DBNull.Value.
        /// </summary>
        public object orderdate;

        public BackOrderInfo(int backorderid, int inventoryid, int quantity, string status, DateTime lowdate, object orderdate, string supplierorderid)
        {
            this.backorderid = backorderid; this.inventoryid = inventoryid; this.quantity = quantity; this.status = status;
            this.lowdate = lowdate; this.orderdate = orderdate; this.supplierorderid = supplierorderid;
        }
    }
}
