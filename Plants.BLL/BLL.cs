using System;
using System.Collections;
using Plants.Model;
using Plants.Utility;
using Plants.IDAL;
using Plants.DALFactory;

namespace Plants.BLL
{
    /// <summary>
    /// Summary description for Customer.
    /// </summary>
    public class Customer
    {
        private readonly ICustomer dal = Plants.DALFactory.Customer.Create();
        
		public CustomerInfo validateUser(string email, string password)
		{
			return dal.validateUser(email,  password);
		}
		
		public int insert(CustomerInfo customer)
		{
			return dal.insert(customer);
		}
		
		public int update(CustomerInfo customer)
		{
			// The return value of dal.update is not used; this method always returns 0.
			dal.update(customer);
			return 0;
		}
    }

    /// <summary>
    /// Summary description for Cart.
    /// </summary>
    [Serializable]
    public class Cart : IEnumerable
    {
        private ArrayList _items = new ArrayList();
        private decimal    _total = new Decimal();
        private int _shippingmethod;

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();    
        }

        #region Properties
        /// <summary>
        /// The setter lets callers overwrite the running total that Add, Remove, RemoveAt and
        /// SetItemQty keep.
        /// </summary>
        public decimal Total
        {
            get { return _total; }
            set { _total = value; }
        }

        public int ShippingMethod
        {
            get { return _shippingmethod; }
            set { _shippingmethod = value; }
        }

        public int Count
        {
            get { return _items.Count; }
        }

        // indexer
        public CartItemInfo this[int index]
        {
            get { return (CartItemInfo)_items[index]; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Method to add an item to the cart
        /// </summary>
        /// <param name="ItemId">The id of the item</param>
        /// <param name="name">The name of the item</param>
        /// <param name="category">The category that this item belongs to</param>
        /// <param name="qty">The quantity of the item</param>
        /// <param name="price">The price of the item</param>
        /// <param name="pkginfo">Info about the items package</param>
		/// <param name="desc">Description for the product</param>
        public void Add(int ItemId, string name, int category, int qty, decimal price, 
                         decimal cost, string pkginfo, string desc)
        {
            CartItemInfo newItem;
            // Determine if the item is already in the cart, if it is increase the quantity
            foreach (CartItemInfo item in _items)
            {
                if (ItemId == item.ItemId)
                {
                    // Uses the stored item's price, not the price argument, so re-adding an item
                    // at a new price keeps the first price for total and line.
                    _total = _total + (item.Price * qty);
                    item.Quantity += qty;
                    return;
                }
            }
            // The item is not in the cart so we need to add it
            newItem = new CartItemInfo(ItemId, name, desc, qty, price, pkginfo, cost, category);

            // New items go at the end of the list; the index-based RemoveAt and SetItemQty depend
            // on this order.
            _items.Add(newItem);
            _total = _total + (price * qty);

        }

        /// <summary>
        /// Removes an item from the cart using the itemid
        /// </summary>
        /// <param name="itemId">The id of the item</param>
        public void Remove(int itemId)
        {
            foreach (CartItemInfo item in _items)
            {
                if (itemId == item.ItemId)
                {
                    // Returns right after removing, so the enumerator is never advanced over the
                    // changed list. An id not in the cart leaves cart and total unchanged.
                    _items.Remove(item);
                    _total = _total - (item.Price * item.Quantity);
                    return;
                }
            }
        }

        /// <summary>
        /// Removes an item from the cart using the index of the item in an ArrayList
        /// </summary>
        /// <param name="index">The index of the item in the ArrayList</param>
        public void RemoveAt(int index)
        {
            CartItemInfo item = (CartItemInfo)_items[index];
            // The total is reduced before removal, while the item can still be read. An index out
            // of range throws before the total changes.
            _total -= (item.Price * item.Quantity);
            _items.RemoveAt(index);
        }
  
        /// <summary>
        /// Gets all the items in the cart.
        /// </summary>
        public ArrayList GetCartItems() 
        {
            // Returns the live list, so changes made through it bypass the total.
            return _items;
        }

        /// <summary>
        /// Method to get a collection of CartItems and create LineItems from them.
        /// </summary>
        /// <returns>An ArrayList of LineItem objects</returns>
        public ArrayList GetOrderLineItems() 
        {
            ArrayList lineItems = new ArrayList(); 
            foreach (CartItemInfo item in _items) 
            {
                // Every line gets its own current time, so lines of one order may carry slightly
                // different timestamps.
                LineItemInfo lineItem = new LineItemInfo(item.ItemId, item.Name, 
                    item.Quantity, item.Price, item.Cost, item.PkgInfo, 
                    System.DateTime.Now, item.Category);
                lineItems.Add(lineItem);
            }
            return lineItems;
        }

        /// <summary>
        /// Method to change the quantity for a given item in the cart.
        /// Called on the Cart page when the user has updated the quantity of an item
        /// </summary>
        /// <param name="index">The index of the item in the ArrayList</param>
        /// <param name="qty">The quantity of items that needs to be set.</param>
        public void SetItemQty(int index, int qty) 
        {
            CartItemInfo item = (CartItemInfo)_items[index];
            // Takes off the old subtotal and adds the new one so the total follows the quantity
            // change. This assumes Subtotal matches price times quantity as used in Add.
            _total -= item.Subtotal;
            item.Quantity = qty;
            _total += item.Subtotal;		
        }
        #endregion
    }

	public class OrderInsert
	{
		private readonly IOrder dal = Plants.DALFactory.Order.Create(); 
		public int InsertAdoTx(OrderInfo order) 
		{
			int orderId = dal.placeOrderAdoTx(order);
			return orderId;
		}
	}

    public class Inventory
    {
        private readonly IInventory dal = Plants.DALFactory.Inventory.Create();

        public IList getProductsByCategory(int category, int page, out int nextpage, out int numpages)
        {
            return dal.getProductsByCategory(category, page, out nextpage, out numpages);
        }

        /// <summary>
        /// A method to retrieve products in a search
        /// </summary>
        /// <param name="searchKey"></param>
        /// <param name="page"></param>
        /// <param name="nextpage"></param>
        /// <param name="numpages"></param>
        /// <returns></returns>
        public IList getProductsBySearch(string searchKey, int page, out int nextpage, out int numpages)
        {
            return dal.getProductsBySearch(searchKey, page, out nextpage, out numpages);
        }


        /// <summary>
        /// Method to get the infomation for a given product
        /// </summary>
        /// <param name="productid">The id of the product</param>
        public ProductInfo getProductById(int productid)
        {
            return dal.getProductById(productid);
        }

        /// <summary>
        /// Method to remove items from inventory.
        /// </summary>
        /// <param name="lineitems">An array of LineItem objects containing the items to be removed from inventory.</param>
        public void takeStock(LineItemInfo[] lineitems)
        {
            foreach (LineItemInfo lineitem in lineitems)
            {
                // Each line is handled on its own; a failure partway leaves earlier lines already
                // taken from stock.
                this.decreaseInventory(lineitem.ItemId, lineitem.Quantity);
            }
        }
        // Decreases the inventory for the given product and creates a backorder if necessary
        public int decreaseInventory(int itemid, int quantity)
        {
            Plants.OracleDAL.Inventory dm = new Plants.OracleDAL.Inventory();
            ProductInfo pi = this.getProductById(itemid);
            int minthreshold = pi.minThreshold;
            int amounttoorder = 0;
            int amountdeficient = 0;
            // Shortfall is the part of the requested quantity stock cannot cover: stock 0 or less
            // gives the whole quantity; stock 3 with quantity 5 gives 2; enough stock gives 0.
            if (pi.quantity < 1)
            {
                amountdeficient = quantity;
            }
            else if (pi.quantity < quantity)
            {
                amountdeficient = quantity - pi.quantity;
            }
            // Stock is taken for the full quantity even when the shortfall is above zero.
            dm.takeStock(itemid, quantity);
            // Check if the current amount of inventory is less than the minimum threshold
            // if it is then create a backorder
            if ((pi.quantity - quantity) < minthreshold)
            {
                amounttoorder = amountdeficient;
                // The amount passed is the shortfall only; the max threshold is added to it inside
                // createBackOrder when a new back-order is made.
                this.backOrder(pi.id, amounttoorder, pi.maxThreshold);
            }
            // Returns the requested quantity, not the amount in stock or on back-order.
            return quantity;
        }

        // method to create a backorder
        public void backOrder(int itemid, int amountToOrder, int maxthreshold)
        {
            BackOrder bo = new BackOrder();
            bo.createBackOrder(itemid, amountToOrder, maxthreshold);
        }

    }

    class BackOrder
    {
        private readonly IBackOrder dal = Plants.DALFactory.BackOrder.Create();
        public int createBackOrder(int itemid, int amounttoorder, int maxthreshold)
        {

            BackOrderInfo boi = dal.getBackOrderByIdAndStatus(itemid);
            // No backorder was found so create a new one
            if (boi == null)
            {
                // A new back-order asks for max threshold plus shortfall, e.g. max 50 and
                // shortfall 2 order 52.
                amounttoorder = maxthreshold + amounttoorder;
                boi = new BackOrderInfo(0, itemid, amounttoorder, Util.STATUS_ORDERSTOCK, DateTime.Now, DateTime.Now, null);
                return dal.createBackOrder(boi);
            }
            else if (boi.status != Util.STATUS_ORDERSTOCK)
            {
                amounttoorder = maxthreshold + amounttoorder;
                boi = new BackOrderInfo(0, itemid, amounttoorder, Util.STATUS_ORDERSTOCK, DateTime.Now, DateTime.Now, null);
                return dal.createBackOrder(boi);
            }
            else
            {
                // An open back-order grows by the shortfall alone, without another max threshold:
                // open 52 plus shortfall 3 becomes 55.
                amounttoorder += boi.quantity;
                dal.updateBackOrder(itemid, amounttoorder);
                // Returns the new quantity here, while the other branches return what
                // dal.createBackOrder returns.
                return amounttoorder;
            }
        }
    }
}
