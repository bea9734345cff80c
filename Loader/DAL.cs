namespace Loader {
  using System;
  using System.Windows.Forms;
  using System.Data;
  using System.Data.OracleClient;
  using Plants.Model;
  using Plants.OracleDAL;

/// <summary>
/// <para>A class to handle all the various database access routines</para>
/// <para>This includes routines to create a new inventory and customer</para>
/// </summary>
public class DAL
{
	#region Queries
	/// <summary>
	/// <para>Gets the next index number for the customer sequence</para>
	/// </summary>
	private static string SQL_SELECTCUSTOMERSEQ = @"Select SEQ_CUSTID.NEXTVAL FROM DUAL";
	/// <summary>
	/// <para>Gets the next index number for the inventory sequence</para>
	/// </summary>
	private static string SQL_SELECTINVENTORYSEQ = @"Select SEQ_INVENTORYID.NEXTVAL FROM DUAL";
	/// <summary>
	/// <para>The insertion query for a customer item</para>
	/// </summary>
	private static string SQL_INSERTCUSTOMER = @"Insert into CUSTOMER (CUSTOMERID, PASSWORD, FIRSTNAME, LASTNAME, ADDR1, ADDR2, ADDRCITY, ADDRSTATE, ADDRZIP, PHONE, USERNAME) " + 
																			 " values (:custid, :pass, :firstname, :lastname, :addr1, :addr2, :addrcity, :addrstate, :addrzip, :phone, :usernm)";
	/// <summary>
	/// <para>The insertion query for a product inventory item</para>
	/// </summary>
	private static string SQL_INSERTINVENTORY = @"Insert into INVENTORY values (:inventoryid, :name, :heading, :description, :pkginfo, :image, '0', :price, :cost, :category, :notes, :ispublic, :min, :max, :quantity)";
	#endregion
	#region Parameter Names
	/// <summary>
	/// <para>Customer ID param name</para>
	/// </summary>
	private static string PARM_CUSTID = ":custid";
	/// <summary>
	/// <para>Customer password param name</para>
	/// </summary>
	private static string PARM_PASSWORD = ":pass";
	/// <summary>
	/// <para>Customer Username param name</para>
	/// </summary>
	private static string PARM_USERNAME = ":usernm";
	/// <summary>
	/// <para>Customer lastname param name</para>
	/// </summary>
	private static string PARM_LASTNAME = ":lastname";
	/// <summary>
	/// <para>Customer firstname param name</para>
	/// </summary>
	private static string PARM_FIRSTNAME = ":firstname";
	/// <summary>
	/// <para>Customer address line 1 param name</para>
	/// </summary>
	private static string PARM_ADD1 = ":addr1";
	/// <summary>
	/// <para>Customer address line 2 param name</para>
	/// </summary>
	private static string PARM_ADD2 = ":addr2";
	/// <summary>
	/// <para>Customer city param name</para>
	/// </summary>
	private static string PARM_CITY = ":addrcity";
	/// <summary>
	/// <para>Customer state param name</para>
	/// </summary>
	private static string PARM_STATE = ":addrstate";
	/// <summary>
	/// <para>Customer zip param name</para>
	/// </summary>
	private static string PARM_ZIP = ":addrzip";
	/// <summary>
	/// <para>Customer phone# param name</para>
	/// </summary>
	private static string PARM_PHONE = ":phone";
	
	/// <summary>
	/// <para>Inventory id param name</para>
	/// </summary>
	private static string PARM_INVENTORYID = ":inventoryid";
	/// <summary>
	/// <para>Inventory name param name</para>
	/// </summary>
	private static string PARM_NAME = ":name";
	/// <summary>
	/// <para>Inventory heading param name</para>
	/// </summary>
	private static string PARM_HEADING = ":heading";
	/// <summary>
	/// <para>Inventory package info param name</para>
	/// </summary>
	private static string PARM_PKGINFO = ":pkginfo";
	/// <summary>
	/// <para>Inventory description param name</para>
	/// </summary>
	private static string PARM_DESCRIPTION = ":description";
	/// <summary>
	/// <para>Inventory image path param name</para>
	/// </summary>
	private static string PARM_IMAGE = ":image";
	/// <summary>
	/// <para>Inventory price param name</para>
	/// </summary>
	private static string PARM_PRICE = ":price";
	/// <summary>
	/// <para>Inventory cost param name</para>
	/// </summary>
	private static string PARM_COST = ":cost";
	/// <summary>
	/// <para>Inventory cateogry param name</para>
	/// </summary>
	private static string PARM_CATEGORY = ":category";
	/// <summary>
	/// <para>Inventory notes param name</para>
	/// </summary>
	private static string PARM_NOTES = ":notes";
	/// <summary>
	/// <para>Is Inventory public param name</para>
	/// </summary>
	private static string PARM_ISPUBLIC = ":ispublic";
	/// <summary>
	/// <para>Inventory minimum threshold param name</para>
	/// </summary>
	private static string PARM_MIN = ":min";
	/// <summary>
	/// <para>Inventory maximum threshold param name</para>
	/// </summary>
	private static string PARM_MAX = ":max";
	/// <summary>
	/// <para>Inventory quantity param name</para>
	/// </summary>
	private static string PARM_QUANTITY = ":quantity";
	#endregion
	/// <summary>
	/// <para>The connection string</para>
	/// </summary>
	private static string CONN_STRING = @"";

	/// <summary>
	/// <para>The default empty constructor does nothing</para>
	/// </summary>
	public DAL(){}

	/// <summary>
	/// <para>Sets the connection string for all the class operations</para>
	/// <para>This will be used to create OraHelper connections</para>
	/// </summary>
	/// <param name="DB">The database that we want to connect to.</param>
	public void setConnString(string DB)
	{
		// CONN_STRING is static, so this sets the connection for every DAL instance at once. It
		// starts empty, so it must be called before any query runs.
		CONN_STRING = "Data Source=" + DB + ";password=YOUR_PASSWORD;user id=PLANTS;";
	}

	/// <summary>
	/// <para>Gets the next value of the SEQ_CUSTID sequence</para>
	/// </summary>
	/// <returns>The next value of the SEQ_CUSTID sequence</returns>
	public int getCurrCustSeqNumber()
	{
		// NEXTVAL advances SEQ_CUSTID on every call. The number returned here is never the one
		// createCustomerItem uses, because that method draws its own.
		Object custIdObj = OraHelper.ExecuteScalar(CONN_STRING, CommandType.Text, SQL_SELECTCUSTOMERSEQ, null);
		// The sequence value arrives as an Oracle number, so Convert.ToInt32 throws an
		// OverflowException once the sequence passes Int32.MaxValue.
		return Convert.ToInt32(custIdObj);
	}

	/// <summary>
	/// <para>Gets the next value of the SEQ_INVENTORYID sequence</para>
	/// </summary>
	/// <returns>The next value of the SEQ_INVENTORYID sequence</returns>
	public int getProductSeqNumber()
	{
		// Like the customer sequence, each call consumes an SEQ_INVENTORYID value, separate from
		// the one createInventoryItem takes.
		Object inventoryObj = OraHelper.ExecuteScalar(CONN_STRING, CommandType.Text, SQL_SELECTINVENTORYSEQ, null);
		return Convert.ToInt32(inventoryObj);
	}

	/// <summary>
	/// <para>Creates a new customer item</para>
	/// <para>Each parameter will make use of a sequence for unique primary constraints</para>
	/// </summary>
	/// <param name="customerinfo">A filled CustomerInfo object</param>
	/// <returns>The db row index of the updated item</returns>
	public int createCustomerItem(CustomerInfo customerinfo)
	{
		//The parameters we want to inset into our query.
		// Our query is:
		// Insert into CUSTOMER ( 0        ,1       ,2          ,3         ,4     ,5     ,6       ,7        , 8      ,9     , 10     ) 
		// Values              (:custid  ,:pass   ,:firstname ,:lastname ,:addr1,:addr2,:addrcity,:addrstate ,:addrzip ,:phone ,:usernm)";
		OracleParameter[] parms = new OracleParameter[11];

		//Get a unique id to use for the primary key in the customer table
		Object tempId = OraHelper.ExecuteScalar(CONN_STRING, CommandType.Text, SQL_SELECTCUSTOMERSEQ, null);
		//Convert the object we get back to an int
		customerinfo.setcustomerid(Convert.ToInt32(tempId));

		//We also want to make sure that our customer's information has a unique value
		//We'll do this by appending our new customer id to the string.
		customerinfo.setcustomerfirstname(customerinfo.firstname + tempId);
		// The suffix is the sequence value's string form: with id 42, "Smith" becomes "Smith42".
		// The passed object is changed in place before the insert, so a failed insert still leaves
		// it suffixed and burns the id.
		customerinfo.setcustomerlastname(customerinfo.lastname + tempId);
		// Reusing the same CustomerInfo object stacks suffixes. "ann" becomes "ann42" on the first
		// call and "ann4243" on the next.
		customerinfo.setcustomerusername(customerinfo.username + tempId);

		//Now make all our parameters
		parms[0] = new OracleParameter(PARM_CUSTID, OracleType.Int32, 10);
		// Each text parameter is declared with a size of 100. A template value plus its appended
		// id has to fit within that.
		parms[1] = new OracleParameter(PARM_PASSWORD, OracleType.VarChar, 100);
		parms[2] = new OracleParameter(PARM_FIRSTNAME, OracleType.VarChar, 100);
		parms[3] = new OracleParameter(PARM_LASTNAME, OracleType.VarChar, 100);
		parms[4] = new OracleParameter(PARM_ADD1, OracleType.VarChar, 100);
		parms[5] = new OracleParameter(PARM_ADD2, OracleType.VarChar, 100);
		parms[6] = new OracleParameter(PARM_CITY, OracleType.VarChar, 100);
		parms[7] = new OracleParameter(PARM_STATE, OracleType.VarChar, 100);
		parms[8] = new OracleParameter(PARM_ZIP, OracleType.VarChar, 100);
		parms[9] = new OracleParameter(PARM_PHONE, OracleType.VarChar, 100);
		parms[10] = new OracleParameter(PARM_USERNAME, OracleType.VarChar, 100);

		//Give them all values
		parms[0].Value = customerinfo.customerid;
		// The password is bound exactly as the object holds it; only the names get the id suffix.
		parms[1].Value = customerinfo.password;
		parms[2].Value = customerinfo.firstname;
		parms[3].Value = customerinfo.lastname;
		parms[4].Value = customerinfo.addr1;
		parms[5].Value = customerinfo.addr2;
		parms[6].Value = customerinfo.city;
		parms[7].Value = customerinfo.state;
		parms[8].Value = customerinfo.zip;
		parms[9].Value = customerinfo.phone;
		parms[10].Value = customerinfo.username;

		//Execute the insert command
		OraHelper.ExecuteNonQuery(CONN_STRING, CommandType.Text, SQL_INSERTCUSTOMER, parms);

		//Return the customerid
		return customerinfo.customerid;
	}
	
	/// <summary>
	/// <para>Creates a new inventory item</para>
	/// <para>Each parameter will make use of a sequence for unique primary constraints</para>
	/// </summary>
	/// <param name="productinfo">A filled ProductInfo object</param>
	/// <returns>The original ID of the product for history/transaction logging</returns>
	public int createInventoryItem(ProductInfo productinfo)
	{
		//The parameters that the insert query is going to use
		OracleParameter[] parms = new OracleParameter[14];
		
		//Get a unique id to use for our primary key id
		Object tempId = OraHelper.ExecuteScalar(CONN_STRING, CommandType.Text, SQL_SELECTINVENTORYSEQ, null);
		// The id is stored before the suffixes are built, and this stored value is what the method
		// returns.
		productinfo.setid(Convert.ToInt32(tempId));
		
		//We also want to make sure that our inventory's information has a unique value
		//We'll do this by appending our new inventory id to the string.
		productinfo.setname(productinfo.name + tempId);
		// The same suffix goes on the description: "Red rose" with id 7 becomes "Red rose7".
		// Repeated calls on one object keep appending.
		productinfo.setdesc(productinfo.desc + tempId);
		productinfo.setheading(productinfo.heading + tempId);

		//Now make all our parameters
		parms[0] = new OracleParameter(PARM_INVENTORYID, OracleType.Int32, 10);
		// Inventory text parameters are sized 250. Name, heading and description also carry the
		// appended id digits.
		parms[1] = new OracleParameter(PARM_NAME, OracleType.VarChar, 250);
		parms[2] = new OracleParameter(PARM_HEADING, OracleType.VarChar, 250);
		parms[3] = new OracleParameter(PARM_DESCRIPTION, OracleType.VarChar, 250);
		parms[4] = new OracleParameter(PARM_PKGINFO, OracleType.VarChar, 250);
		parms[5] = new OracleParameter(PARM_IMAGE, OracleType.VarChar, 250);
		// Price and cost are bound as floating point rather than fixed decimal.
		parms[6] = new OracleParameter(PARM_PRICE, OracleType.Float);
		parms[7] = new OracleParameter(PARM_COST, OracleType.Float);
		parms[8] = new OracleParameter(PARM_CATEGORY, OracleType.Int32, 10);
		parms[9] = new OracleParameter(PARM_NOTES, OracleType.VarChar, 250);
		// The public flag is bound as text, so isPublic goes in as whatever string the object
		// holds.
		parms[10] = new OracleParameter(PARM_ISPUBLIC, OracleType.VarChar, 250);
		parms[11] = new OracleParameter(PARM_MIN, OracleType.Int32, 10);
		parms[12] = new OracleParameter(PARM_MAX, OracleType.Int32, 10);
		parms[13] = new OracleParameter(PARM_QUANTITY, OracleType.Int32, 10);
		
		//Give them all values
		parms[0].Value = productinfo.id;
		parms[1].Value = productinfo.name;
		parms[2].Value = productinfo.heading;
		parms[3].Value = productinfo.desc;
		parms[4].Value = productinfo.pkginfo;
		parms[5].Value = productinfo.image;
		parms[6].Value = productinfo.price;
		parms[7].Value = productinfo.cost;
		parms[8].Value = productinfo.category;
		parms[9].Value = productinfo.notes;
		parms[10].Value = productinfo.isPublic;
		parms[11].Value = productinfo.minThreshold;
		parms[12].Value = productinfo.maxThreshold;
		parms[13].Value = productinfo.quantity;
		
		// SQL_INSERTINVENTORY names no columns, so its values land in INVENTORY strictly by column
		// position, with the literal '0' filling the seventh. Adding, removing or reordering table
		// columns shifts every value after the change.
		OraHelper.ExecuteNonQuery(CONN_STRING, CommandType.Text, SQL_INSERTINVENTORY, parms);

		//Return our original inventory id
		return productinfo.id;
	}
}

/// <summary>
/// <para>Some static utility function in case we ever need them</para>
/// </summary>
internal static class Utility
{
	/// <summary>
	/// <para>How many threads we want to use</para>
	/// </summary>
	public const int NUM_THREADS = 4;
}
}
