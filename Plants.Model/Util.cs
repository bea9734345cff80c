using System.Configuration;

namespace Plants.Utility
{
    public class Util
    {
        /// <summary>
        /// The Oracle connection string, from the "OraConnString" setting of the host's config.
        /// </summary>
        public static readonly string ORA_CONN_STRING = ConfigurationManager.AppSettings["OraConnString"];

        /// <summary>
        /// Status of a back order that is still open.
        /// </summary>
        public const string STATUS_ORDERSTOCK = "Order Stock";
    }
}
