/*
 * Signs two new customers up through the business layer on a live database. It then checks sign-in
 * by e-mail and password, rejection of a wrong password, and that an update changes only its own
 * customer's row.
 */
using System;
using Loader;
using Plants.BLL;
using Plants.Model;
using Xunit;

namespace Plants.Tests
{
    public class CustomerTests
    {
        private static CustomerInfo Register(Customer customers, string email, string password)
        {
            CustomerInfo customer = Form1.newCustomer();
            customer.username = email;
            customer.password = password;
            // Keeps the id that insert returns on the object.
            customer.customerid = customers.insert(customer);
            return customer;
        }

        [Fact]
        public void RegisterSignInAndUpdate()
        {
            Customer customers = new Customer();
            // Guid-based e-mails keep these sign-ins from matching rows left by earlier runs.
            string ann = Guid.NewGuid() + "@ann.example", bob = Guid.NewGuid() + "@bob.example";
            int annId = Register(customers, ann, "secret").customerid;
            int bobId = Register(customers, bob, "secret").customerid;
            Assert.NotEqual(annId, bobId);

            CustomerInfo signedIn = customers.validateUser(ann, "secret");
            Assert.Equal(annId, signedIn.customerid);
            // Springfield is expected to be the city that Form1.newCustomer fills in.
            Assert.Equal("Springfield", signedIn.city);
            Assert.Null(customers.validateUser(ann, "wrong"));

            signedIn.password = "changed";
            signedIn.city = "Raleigh";
            customers.update(signedIn);
            // The old password no longer signs in, because PASSWORD is part of the sign-in query.
            Assert.Null(customers.validateUser(ann, "secret"));
            Assert.Equal("Raleigh", customers.validateUser(ann, "changed").city);
            // Bob's row keeps its city, since the update targets only Ann's customerid.
            Assert.Equal("Springfield", customers.validateUser(bob, "secret").city);
        }
    }
}
