/*
 * Base class for the test classes. Its constructor starts the stub server on the given address and
 * connects a new KNmRpaca to it. Dispose, which xUnit calls after each test, disposes the client
 * before closing the host. Address and host stay reachable, so subclasses can abort and reopen the
 * server. The Login overloads wrap ProgramLogin with a one-element user array.
 */
using System;
using System.ServiceModel;
using KNmRpacaBD;

namespace KNmRpacaBD.Tests {
    // Hosts the stand-in application server on a loopback port and joins a real KNmRpaca to it.
    public abstract class ServerTests : IDisposable
    {
        protected readonly string Address;
        protected ServiceHost host;
        protected readonly KNmRpaca rpaca = new KNmRpaca();

        protected ServerTests(string address)
        {
            this.Address = address;
            this.host = KNmRpacaWCF.Program.Open(address);
            this.rpaca.Set_Appserver(address, "KNmRpacaWCF");
        }

        public void Dispose()
        {
            this.rpaca.Dispose();
            this.host.Close();
        }

        protected int Login(string user, out object dataOut, out string error)
        {
            return this.rpaca.ProgramLogin(new object[] { user }, out dataOut, out error);
        }

        protected int Login(string user)
        {
            object dataOut;
            string error;
            return Login(user, out dataOut, out error);
        }
    }
}
