// Stand-in for the application server: one instance per session. ProgramLogin remembers the user
// and AsignaEmpresa the company; every other answer is made from what the call received, so a
// caller can see what crossed the wire. Mono's WCF ignores ServiceKnownType, so an array that is
// answered in a slot of type object goes back as its text, e.g. {"a", 5}.
using System;
using System.Linq;
using System.ServiceModel;
using KNmRpacaBD.ServiceReference;

namespace KNmRpacaWCF {
    // Mono sends a FaultException's text only with IncludeExceptionDetailInFaults.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmRpacaService : IKNmRpacaWCF
    {
        string user;
        string company;

        static string Text(object value)
        {
            object[] values = value as object[];
            if (values != null)
            {
                return "{" + string.Join(", ", values.Select(Text)) + "}";
            }
            return value is string ? "\"" + value + "\"" : Convert.ToString(value);
        }

        // Prints the call and refuses it when the session has no login.
        void Log(string operation, params object[] inputs)
        {
            Console.WriteLine(operation + " [" + this.user + "] " + string.Join(" ", inputs.Select(Text)));
            if (this.user == null && operation != "ProgramLogin")
            {
                throw new FaultException(operation + ": la sesion no tiene usuario, llame primero a ProgramLogin");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", pDataIN);
            string name = pDataIN.Length == 0 ? null : Convert.ToString(pDataIN[0]);
            if (string.IsNullOrEmpty(name))
            {
                pDataOUT = null;
                pStError = "Usuario vacio: no se puede iniciar la sesion";
                return 1;
            }
            this.user = name;
            pDataOUT = new object[] { name };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log("ActualizarSalidas", pStCodProg);
            if (string.IsNullOrEmpty(pStCodProg))
            {
                throw new FaultException("ActualizarSalidas: falta el codigo del programa");
            }
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)(p + " " + pStParams + " " + pStTipUsua + " " + pStCodUsua)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log("AsignaEmpresa", pDataIN);
            this.company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL", pDataIN);
            pDataOUT = new object[] { this.user, this.company }.Concat(pDataIN).ToArray();
            pStError = "";
            return pDataIN.Length;
        }

        // The AS_* calls hand OwnerData back as the session's user; AS_GetProviderNames answers it.
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            ErrorCount = 0;
            OwnerData = this.user;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            RecsOut = Params.Length;
            OwnerData = this.user;
            return Text(Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log("AS_DataRequest", ProviderName, Data);
            return Text(Data);
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames");
            return this.user;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log("AS_GetParams", ProviderName);
            OwnerData = this.user;
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log("AS_RowRequest", ProviderName, Row, RequestType);
            OwnerData = this.user;
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute", ProviderName, CommandText, Params);
            Params = CommandText;
            OwnerData = this.user;
        }
    }
}
