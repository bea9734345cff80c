namespace Loader {
  using System;
  using System.Threading;
  using System.Windows.Forms;
  using Plants.Model;

/// <summary>
/// <para>The Loader's window: takes a data source and how many customers and inventory items to create</para>
/// </summary>
public class Form1 : Form
{
	private TextBox dataSource = new TextBox();
	private NumericUpDown customers = new NumericUpDown();
	private NumericUpDown items = new NumericUpDown();
	private Button create = new Button();
	private Label result = new Label();

	public Form1()
	{
		Text = "Loader";
		customers.Maximum = items.Maximum = 1000000;
		create.Text = "Create";
		create.Click += new EventHandler(create_Click);
		result.AutoSize = true;
		FlowLayoutPanel panel = new FlowLayoutPanel();
		panel.Dock = DockStyle.Fill;
		panel.FlowDirection = FlowDirection.TopDown;
		panel.Controls.Add(new Label { Text = "Data source" });
		panel.Controls.Add(dataSource);
		panel.Controls.Add(new Label { Text = "Customers" });
		panel.Controls.Add(customers);
		panel.Controls.Add(new Label { Text = "Inventory items" });
		panel.Controls.Add(items);
		panel.Controls.Add(create);
		panel.Controls.Add(result);
		Controls.Add(panel);
	}

	[STAThread]
	public static void Main()
	{
		Application.Run(new Form1());
	}

	/// <summary>
	/// <para>Creates the items away from the window's thread and shows the outcome when done</para>
	/// </summary>
	private void create_Click(object sender, EventArgs e)
	{
		string db = dataSource.Text;
		int customerCount = (int)customers.Value, itemCount = (int)items.Value;
		create.Enabled = false;
		result.Text = "Creating...";
		new Thread(() =>
		{
			string text = createItems(db, customerCount, itemCount);
			BeginInvoke((MethodInvoker)delegate { result.Text = text; create.Enabled = true; });
		}).Start();
	}

	/// <summary>
	/// <para>Creates the customers and inventory items on Utility.NUM_THREADS threads</para>
	/// </summary>
	/// <returns>What was created and the sequence numbers, or the error that stopped it</returns>
	public static string createItems(string db, int customerCount, int itemCount)
	{
		DAL dal = new DAL();
		dal.setConnString(db);
		int customersMade = 0, itemsMade = 0;
		Exception error = null;
		Thread[] threads = new Thread[Utility.NUM_THREADS];
		for (int t = 0; t < threads.Length; t++)
		{
			int first = t;
			threads[t] = new Thread(() =>
			{
				try
				{
					for (int i = first; i < customerCount; i += threads.Length)
					{
						dal.createCustomerItem(newCustomer());
						Interlocked.Increment(ref customersMade);
					}
					for (int i = first; i < itemCount; i += threads.Length)
					{
						dal.createInventoryItem(newProduct());
						Interlocked.Increment(ref itemsMade);
					}
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			threads[t].Start();
		}
		foreach (Thread thread in threads)
			thread.Join();
		string made = "Created " + customersMade + " customers and " + itemsMade + " inventory items.";
		try
		{
			if (error != null)
				throw error;
			return made + " Customer sequence: " + dal.getCurrCustSeqNumber() + ", product sequence: " + dal.getProductSeqNumber();
		}
		catch (Exception ex)
		{
			return made + " Error: " + ex.Message;
		}
	}

	/// <summary>
	/// <para>A fresh customer from the template; the DAL appends the id to its names</para>
	/// </summary>
	public static CustomerInfo newCustomer()
	{
		CustomerInfo customer = new CustomerInfo();
		customer.password = "password";
		customer.firstname = "First";
		customer.lastname = "Last";
		customer.addr1 = "1 Garden Way";
		customer.addr2 = "Suite 1";
		customer.city = "Springfield";
		customer.state = "NC";
		customer.zip = "27513";
		customer.phone = "555-0100";
		customer.username = "user";
		return customer;
	}

	/// <summary>
	/// <para>A fresh inventory item from the template; the DAL appends the id to its name, heading and description</para>
	/// </summary>
	public static ProductInfo newProduct()
	{
		ProductInfo product = new ProductInfo();
		product.name = "Plant";
		product.heading = "Heading";
		product.desc = "Description";
		product.pkginfo = "1 pot";
		product.image = "plant.jpg";
		product.price = 9.99m;
		product.cost = 5m;
		product.category = 1;
		product.notes = "Notes";
		product.isPublic = "1";
		product.minThreshold = 10;
		product.maxThreshold = 50;
		product.quantity = 100;
		return product;
	}
}
}
