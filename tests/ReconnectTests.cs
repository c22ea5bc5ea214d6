using System;
using System.Runtime.InteropServices;
using KNmRpacaBD;
using Xunit;

namespace KNmRpacaBD.Tests {
    // KNmRpaca after the stand-in application server was stopped and started again.
    public class ReconnectTests : ServerTests
    {
        const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public ReconnectTests() : base("localhost:8092")
        {
        }

        void Restart()
        {
            // Abort drops open sessions at once. The new host keeps no state from the old one, so
            // the client's next call cannot use its old session.
            this.host.Abort();
            this.host = KNmRpacaWCF.Program.Open(Address);
        }

        [Fact]
        public void RetriedCalls_LogInAgainAsTheSameUser()
        {
            Assert.Equal(0, Login("ana"));
            Restart();
            int count;
            object parameters = new object[] { 1 };
            object ownerData = null;
            this.rpaca.AS_GetRecords("dsp", -1, out count, 0, "", ref parameters, ref ownerData);
            // The stub sets OwnerData to the session's user, so "ana" proves the retried call ran
            // after ProgramLogin was sent again.
            Assert.Equal("ana", ownerData);
        }

        [Fact]
        public void Updates_AreNotSentAgain_AfterATimeout()
        {
            Assert.Equal(0, Login("ana"));
            Restart();
            object dataOut;
            string error;
            COMException ex = Assert.Throws<COMException>(() => this.rpaca.EjecutarSQL(new object[] { "UPDATE T" }, out dataOut, out error));
            Assert.Matches(@"^System\.TimeoutException\s*" + Inactivity + "$", ex.Message);

            // After the failed update the client is pointed at the server again and logs in, so
            // the AS_ApplyUpdates half starts from a working session.
            this.rpaca.Set_Appserver(Address, "KNmRpacaWCF");
            Assert.Equal(0, Login("ana"));
            Restart();
            int count;
            object ownerData = null;
            ex = Assert.Throws<COMException>(() => this.rpaca.AS_ApplyUpdates("dsp", new byte[] { 1 }, -1, out count, ref ownerData));
            Assert.Matches(@"^System\.TimeoutException\s*" + Inactivity + "$", ex.Message);
        }

        [Fact]
        public void Generic_IsNotRetried_AndShowsTheInactivityText()
        {
            Assert.Equal(0, Login("ana"));
            Restart();
            object dataOut;
            COMException ex = Assert.Throws<COMException>(() => this.rpaca.Generic(new object[] { 1 }, out dataOut));
            Assert.Matches(@"^System\.[\w.]*Exception" + Inactivity + "$", ex.Message);
        }

        [Fact]
        public void AS_Execute_IsNotRetried_AndShowsTheInactivityText()
        {
            Assert.Equal(0, Login("ana"));
            Restart();
            object parameters = null;
            object ownerData = null;
            COMException ex = Assert.Throws<COMException>(() => this.rpaca.AS_Execute("dsp", "DELETE FROM T", ref parameters, ref ownerData));
            Assert.Matches(@"^System\.[\w.]*Exception" + Inactivity + "$", ex.Message);
        }

        [Fact]
        public void RefusedStoredLogin_StopsTheRetryWithTheServerText()
        {
            // The login of "" is refused, yet the retry is expected to send it again and stop with
            // the server's "Usuario vacio" text.
            Assert.Equal(1, Login(""));
            Restart();
            int count;
            object parameters = new object[] { 1 };
            object ownerData = null;
            COMException ex = Assert.Throws<COMException>(() => this.rpaca.AS_GetRecords("dsp", -1, out count, 0, "", ref parameters, ref ownerData));
            Assert.Contains("Usuario vacio", ex.Message);
        }

        [Fact]
        public void Dispose_AfterTheServerWentAway_DoesNotThrow()
        {
            Assert.Equal(0, Login("ana"));
            // There is no restart here; Dispose must cope with the lost channel, and
            // ServerTests.Dispose then disposes the client a second time.
            this.host.Abort();
            this.rpaca.Dispose();
        }
    }
}
