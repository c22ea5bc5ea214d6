using System;
using System.Runtime.InteropServices;
using KNmRpacaBD;
using Xunit;

namespace KNmRpacaBD.Tests {
    // Every call of KNmRpaca against the stand-in application server on a loopback port.
    public class KNmRpacaTests : ServerTests
    {
        /// <summary>
        /// Port 8091 differs from the 8092 used by ReconnectTests, so the two classes can host
        /// their servers at the same time.
        /// </summary>
        public KNmRpacaTests() : base("localhost:8091")
        {
        }

        void Login()
        {
            // Asserting 0 here makes a failed login fail the test at this step, not later as a
            // refused-session fault.
            Assert.Equal(0, Login("ana"));
        }

        [Fact]
        public void ProgramLogin_GivesTheUserBack_AndRefusesAnEmptyUser()
        {
            object dataOut;
            string error;
            // The stub tests the first element with IsNullOrEmpty, so "" gives 1, a null dataOut
            // and the refusal text.
            Assert.Equal(1, Login("", out dataOut, out error));
            Assert.Contains("Usuario vacio", error);

            Assert.Equal(0, Login("ana", out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
        }

        [Fact]
        public void Generic_CountsAndHandsBackItsInput()
        {
            Login();
            object dataOut;
            // The count is the input length, 2, and the string and the int both survive the round
            // trip.
            Assert.Equal(2, this.rpaca.Generic(new object[] { "a", 5 }, out dataOut));
            Assert.Equal(new object[] { "a", 5 }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_AnswersTheServerClock()
        {
            Login();
            // The one-minute window covers the call time and the gap between the two readings of
            // DateTime.Now.
            Assert.InRange(this.rpaca.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_RunsForAProgram_AndAnEmptyCodeFaults()
        {
            Login();
            this.rpaca.ActualizarSalidas("NMPRG01");
            // The server's FaultException for an empty program code reaches the caller as a
            // COMException whose message still carries the fault text.
            COMException ex = Assert.Throws<COMException>(() => this.rpaca.ActualizarSalidas(""));
            Assert.Contains("falta el codigo", ex.Message);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_AnswersOneEntryPerProgram()
        {
            Login();
            object dataOut;
            this.rpaca.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "x=1", "A", "ana", out dataOut);
            // Each program gives one entry: its name joined by spaces with the params, user type
            // and user code.
            Assert.Equal(new object[] { "P1 x=1 A ana", "P2 x=1 A ana" }, (object[])dataOut);
        }

        [Fact]
        public void GenerarRMT_SendsItsInput()
        {
            Login();
            Assert.Equal(3, this.rpaca.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQL_AnswersAsTheLoggedUser()
        {
            Login();
            object dataOut;
            string error;
            Assert.Equal(1, this.rpaca.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            // The stub puts user and company in front of the input: "ana", then null because
            // AsignaEmpresa was not called in this session, then "SELECT 1". The count 1 is the
            // input length.
            Assert.Equal(new object[] { "ana", null, "SELECT 1" }, (object[])dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void AsignaEmpresa_ShowsInTheNextEjecutarSQL()
        {
            Login();
            this.rpaca.AsignaEmpresa(new object[] { "01" });
            object dataOut;
            string error;
            this.rpaca.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error);
            // Element 1 is the company, so this shows that state set by one call persists to the
            // next call on the same client.
            Assert.Equal("01", ((object[])dataOut)[1]);
        }

        [Fact]
        public void AS_ApplyUpdates_NullAnswerReachesTheCallerAsDBNull()
        {
            Login();
            int errorCount;
            object ownerData = null;
            // The stub answers null, and the caller gets DBNull.Value. Assert.Same works because
            // DBNull.Value is a single shared instance.
            Assert.Same(DBNull.Value, this.rpaca.AS_ApplyUpdates("dsp", new byte[] { 1 }, -1, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            Assert.Equal("ana", ownerData);
        }

        [Fact]
        public void AS_GetRecords_SendsParams_AndHandsThemBackAsEmpty()
        {
            Login();
            int recsOut;
            object parameters = new object[] { "a", 5 };
            object ownerData = null;
            // The stub answers the text of Params, so {"a", 5} shows the whole array crossed. A
            // null CommandText is accepted.
            Assert.Equal("{\"a\", 5}", this.rpaca.AS_GetRecords("dsp", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal(2, recsOut);
            // The stub leaves Params untouched, yet the caller's parameters come back as an empty
            // string.
            Assert.Equal("", parameters);
            Assert.Equal("ana", ownerData);
        }

        [Fact]
        public void AS_DataRequest_SendsItsData()
        {
            Login();
            Assert.Equal("{\"x\", 1}", this.rpaca.AS_DataRequest("dsp", new object[] { "x", 1 }));
        }

        [Fact]
        public void AS_GetProviderNames_AnswersForTheSession()
        {
            Login();
            // The stub answers the session's user, so this proves the call ran in the session that
            // logged in.
            Assert.Equal("ana", this.rpaca.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams_SendsTheProvider()
        {
            Login();
            object ownerData = null;
            Assert.Equal("dsp", this.rpaca.AS_GetParams("dsp", ref ownerData));
            Assert.Equal("ana", ownerData);
        }

        [Fact]
        public void AS_RowRequest_SendsTheRow()
        {
            Login();
            object ownerData = null;
            // The int row 7 is echoed unchanged.
            Assert.Equal(7, this.rpaca.AS_RowRequest("dsp", 7, 1, ref ownerData));
            Assert.Equal("ana", ownerData);
        }

        [Fact]
        public void AS_Execute_SendsTheCommand()
        {
            Login();
            object parameters = null;
            object ownerData = null;
            this.rpaca.AS_Execute("dsp", "DELETE FROM T", ref parameters, ref ownerData);
            // The stub writes CommandText into Params, so the ref value shows the command arrived.
            Assert.Equal("DELETE FROM T", parameters);
            Assert.Equal("ana", ownerData);
        }

        [Fact]
        public void DBNullAndSingleValues_ReachTheServerAsArrays()
        {
            Login();
            object dataOut;
            // DBNull.Value goes out as a one-element array holding "": the count is 1 and the echo
            // is {""}.
            Assert.Equal(1, this.rpaca.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);

            Assert.Equal("{\"\"}", this.rpaca.AS_DataRequest("dsp", DBNull.Value));

            int recsOut;
            object ownerData = null;
            object parameters = DBNull.Value;
            Assert.Equal("{\"\"}", this.rpaca.AS_GetRecords("dsp", -1, out recsOut, 0, "", ref parameters, ref ownerData));
            Assert.Equal(1, recsOut);
            parameters = 5;
            // The lone 5 is wrapped as {5}, and parameters again comes back as "".
            Assert.Equal("{5}", this.rpaca.AS_GetRecords("dsp", -1, out recsOut, 0, "", ref parameters, ref ownerData));
            Assert.Equal(1, recsOut);
            Assert.Equal("", parameters);
        }

        [Fact]
        public void Errors_ReachTheCallerAsCOMException()
        {
            // This test does not log in, so the server's session check refuses the call, and the
            // fault arrives as a COMException.
            COMException fault = Assert.Throws<COMException>(() => this.rpaca.GenerarRMT(new object[] { 1 }));
            Assert.Contains("llame primero a ProgramLogin", fault.Message);

            object dataOut;
            // A string where the contract wants an array gives an InvalidCastException, which also
            // surfaces as a COMException naming that type.
            COMException cast = Assert.Throws<COMException>(() => this.rpaca.BuscarPathProgramaArreglo("P1", "", "", "", out dataOut));
            Assert.Contains("InvalidCastException", cast.Message);
        }
    }
}
