/*
 * Reads and writes CUSTOMER rows through OraHelper, each call on its own connection built from
 * Util.ORA_CONN_STRING. Sign-in looks up a row by USERNAME and PASSWORD together and maps its
 * eleven columns by position into a CustomerInfo. A new customer first draws an id from SEQ_CUSTID
 * and is then inserted under it, in two separate calls. An update rewrites every column of the row
 * with that id. Insert and update share one parameter builder, so both statements must keep the
 * same parameter names.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using Plants.IDAL;
using Plants.Model;
using Plants.Utility;

namespace Plants.OracleDAL
{
    /// <summary>
    /// Data access class for customers; USERNAME holds the e-mail a customer signs in with.
    /// </summary>
    public class Customer : ICustomer
    {
        /// <summary>
        /// NEXTVAL advances the sequence on every call, so an id drawn for an insert that then
        /// fails is used up.
        /// </summary>
        private const string SQL_GET_CUSTOMERID = "SELECT SEQ_CUSTID.NEXTVAL FROM DUAL";
        private const string SQL_INSERT_CUSTOMER = "INSERT INTO CUSTOMER (CUSTOMERID, PASSWORD, FIRSTNAME, LASTNAME, ADDR1, ADDR2, ADDRCITY, ADDRSTATE, ADDRZIP, PHONE, USERNAME) " +
                                                   "VALUES (:custid, :pass, :firstname, :lastname, :addr1, :addr2, :addrcity, :addrstate, :addrzip, :phone, :usernm)";
        private const string SQL_UPDATE_CUSTOMER = "UPDATE CUSTOMER SET PASSWORD = :pass, FIRSTNAME = :firstname, LASTNAME = :lastname, ADDR1 = :addr1, ADDR2 = :addr2, " +
                                                   "ADDRCITY = :addrcity, ADDRSTATE = :addrstate, ADDRZIP = :addrzip, PHONE = :phone, USERNAME = :usernm WHERE CUSTOMERID = :custid";
        /// <summary>
        /// A wrong e-mail or password yields no row, not an error, and validateUser then returns
        /// null.
        /// </summary>
        private const string SQL_VALIDATE_USER = "SELECT CUSTOMERID, PASSWORD, FIRSTNAME, LASTNAME, ADDR1, ADDR2, ADDRCITY, ADDRSTATE, ADDRZIP, PHONE, USERNAME " +
                                                 "FROM CUSTOMER WHERE USERNAME = :usernm AND PASSWORD = :pass";

        /// <summary>
        /// Returns the customer whose e-mail and password match, or null.
        /// </summary>
        public CustomerInfo validateUser(string email, string password)
        {
            OracleParameter[] parms = {
                new OracleParameter(":usernm", OracleType.VarChar, 100),
                new OracleParameter(":pass", OracleType.VarChar, 100)
            };
            parms[0].Value = email;
            parms[1].Value = password;
            // OraHelper opens the reader with CloseConnection, so leaving this using block also
            // closes the connection, including on the early return of null.
            using (OracleDataReader dr = OraHelper.ExecuteReader(Util.ORA_CONN_STRING, CommandType.Text, SQL_VALIDATE_USER, parms))
            {
                // Only the first matching row is read; with no ORDER BY, if two rows share an
                // e-mail and password, which one comes back is up to the database.
                if (!dr.Read())
                    return null;
                CustomerInfo customer = new CustomerInfo();
                // These indexes follow the column order of SQL_VALIDATE_USER, so changing that
                // list means renumbering every read.
                customer.customerid = dr.GetInt32(0);
                customer.password = dr.GetString(1);
                customer.firstname = dr.GetString(2);
                customer.lastname = dr.GetString(3);
                customer.addr1 = dr.GetString(4);
                // ADDR2 is the only column checked for NULL; a NULL in any other column makes
                // GetString throw.
                customer.addr2 = dr.IsDBNull(5) ? null : dr.GetString(5);
                customer.city = dr.GetString(6);
                customer.state = dr.GetString(7);
                customer.zip = dr.GetString(8);
                customer.phone = dr.GetString(9);
                customer.username = dr.GetString(10);
                return customer;
            }
        }

        /// <summary>
        /// Stores a new customer under the next SEQ_CUSTID value and returns that id.
        /// </summary>
        public int insert(CustomerInfo customer)
        {
            // Convert.ToInt32 accepts the sequence value in whatever numeric type the provider
            // returns, so a decimal 42 becomes 42.
            int customerid = Convert.ToInt32(OraHelper.ExecuteScalar(Util.ORA_CONN_STRING, CommandType.Text, SQL_GET_CUSTOMERID));
            // The method returns the id drawn above, not the row count of the insert.
            OraHelper.ExecuteNonQuery(Util.ORA_CONN_STRING, CommandType.Text, SQL_INSERT_CUSTOMER, GetCustomerParameters(customer, customerid));
            return customerid;
        }

        /// <summary>
        /// Writes the customer's fields to its row and returns the number of rows changed.
        /// </summary>
        public int update(CustomerInfo customer)
        {
            // This returns 0 when no row has customer.customerid, for example for a CustomerInfo
            // whose id was never set.
            return OraHelper.ExecuteNonQuery(Util.ORA_CONN_STRING, CommandType.Text, SQL_UPDATE_CUSTOMER, GetCustomerParameters(customer, customer.customerid));
        }

        /// <summary>
        /// Parameters for SQL_INSERT_CUSTOMER and SQL_UPDATE_CUSTOMER, bound by name.
        /// </summary>
        private static OracleParameter[] GetCustomerParameters(CustomerInfo customer, int customerid)
        {
            // names and values must stay in the same order, because entry i of one is bound with
            // entry i of the other.
            string[] names = { ":pass", ":firstname", ":lastname", ":addr1", ":addr2", ":addrcity", ":addrstate", ":addrzip", ":phone", ":usernm" };
            object[] values = { customer.password, customer.firstname, customer.lastname, customer.addr1, customer.addr2,
                                customer.city, customer.state, customer.zip, customer.phone, customer.username };
            // The one extra slot holds :custid, giving 11 entries: the ten strings, then the id.
            OracleParameter[] parms = new OracleParameter[names.Length + 1];
            for (int i = 0; i < names.Length; i++)
            {
                parms[i] = new OracleParameter(names[i], OracleType.VarChar, 100);
                parms[i].Value = values[i];
            }
            // :custid comes last here but first in the INSERT; binding by name lets the array
            // order differ from the SQL.
            parms[names.Length] = new OracleParameter(":custid", OracleType.Number, 10);
            parms[names.Length].Value = customerid;
            return parms;
        }
    }
}
