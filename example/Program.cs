// Plays the Delphi caller: Example.exe <host:port> <service> <user>
using System;
using KNmRpacaBD;

class Program
{
    static int Main(string[] args)
    {
        KNmRpaca rpaca = new KNmRpaca();
        // Points rpaca at the server named by the first two arguments before any other call; with
        // fewer than three arguments the indexing of args throws before anything is sent.
        rpaca.Set_Appserver(args[0], args[1]);
        object dataOut;
        string error;
        // A result of 1 means the server refused the login and error holds its reason, so the
        // example stops with exit code 1.
        if (rpaca.ProgramLogin(new object[] { args[2] }, out dataOut, out error) == 1)
        {
            Console.WriteLine("ProgramLogin: " + error);
            return 1;
        }
        // On success dataOut holds an array, here the user name.
        Console.WriteLine("ProgramLogin: " + string.Join(", ", (object[])dataOut));

        rpaca.AsignaEmpresa(new object[] { "01" });
        Console.WriteLine("AsignaEmpresa: 01");
        Console.WriteLine("BuscarFechaServidor: " + rpaca.BuscarFechaServidor());

        int count = rpaca.Generic(new object[] { "uno", "dos" }, out dataOut);
        Console.WriteLine("Generic: " + count + " -> " + string.Join(", ", (object[])dataOut));

        count = rpaca.EjecutarSQL(new object[] { "SELECT * FROM EMPLEADOS" }, out dataOut, out error);
        Console.WriteLine("EjecutarSQL: " + count + " -> " + string.Join(", ", (object[])dataOut));

        int recsOut;
        // DBNull.Value as Params is sent as a one-element array, as
        // DBNullAndSingleValues_ReachTheServerAsArrays shows.
        object parameters = DBNull.Value;
        object ownerData = null;
        object records = rpaca.AS_GetRecords("dspEmpleados", -1, out recsOut, 0, "", ref parameters, ref ownerData);
        Console.WriteLine("AS_GetRecords: " + recsOut + " -> " + records);

        // Dispose runs only on the success path.
        rpaca.Dispose();
        return 0;
    }
}
