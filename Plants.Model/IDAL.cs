/*
 * Declares the data-access contracts for customers, products, orders and back orders; Customer and
 * Inventory in Plants.OracleDAL implement the first two.
 */
using System.Collections;
using Plants.Model;

namespace Plants.IDAL
{
    public interface ICustomer
    {
        CustomerInfo validateUser(string email, string password);
        int insert(CustomerInfo customer);
        int update(CustomerInfo customer);
    }

    public interface IInventory
    {
        /// <summary>
        /// A listing returns one page and reports the following page number and the total page
        /// count through its out parameters.
        /// </summary>
        IList getProductsByCategory(int category, int page, out int nextpage, out int numpages);
        IList getProductsBySearch(string searchKey, int page, out int nextpage, out int numpages);
        ProductInfo getProductById(int productid);
    }

    public interface IOrder
    {
        int placeOrderAdoTx(OrderInfo order);
    }

    public interface IBackOrder
    {
        BackOrderInfo getBackOrderByIdAndStatus(int itemid);
        int createBackOrder(BackOrderInfo backorder);
        int updateBackOrder(int itemid, int amounttoorder);
    }
}
