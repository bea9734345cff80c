/*
 * Four static factories choose the data-access implementation at run time by reading the "WebDAL"
 * app setting as an assembly name, loading that assembly and creating the same-named class inside
 * it, cast to its IDAL interface; the setting is reread on every call.
 */
using System.Configuration;
using System.Reflection;
using Plants.IDAL;

namespace Plants.DALFactory
{
    public class Inventory
    {
        public static IInventory Create()
        {
            string assemblyName = ConfigurationManager.AppSettings["WebDAL"];
            // With a setting of A, the type sought is A.Inventory, so the implementing assembly's
            // namespace must match its name.
            string fullClassName = assemblyName + ".Inventory";            
            // CreateInstance returns null for an unknown type, which the cast passes through; a
            // type not implementing IInventory throws InvalidCastException.
            return (IInventory)Assembly.Load(assemblyName).CreateInstance(fullClassName);
        }
    }

    public class BackOrder
    {
        public static IBackOrder Create()
        {
            string assemblyName = ConfigurationManager.AppSettings["WebDAL"];
            string fullClassName = assemblyName + ".BackOrder";
            return (IBackOrder)Assembly.Load(assemblyName).CreateInstance(fullClassName);
        }
    }

    public class Order
    {
        public static IOrder Create()
        {
            string assemblyName = ConfigurationManager.AppSettings["WebDAL"];
            string fullClassName = assemblyName + ".Order";
            return (IOrder)Assembly.Load(assemblyName).CreateInstance(fullClassName);
        }
    }

    public class Customer
    {
        public static ICustomer Create()
        {
            string assemblyName = ConfigurationManager.AppSettings["WebDAL"];
            string fullClassName = assemblyName + ".Customer";
            return (ICustomer)Assembly.Load(assemblyName).CreateInstance(fullClassName);
        }
    }
}
