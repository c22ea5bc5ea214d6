/*
 * Exposes a COM-visible object that passes each call from a COM client, the Midas IAppServer
 * members included, to a WCF service channel held in the com field. Set_Appserver must run first,
 * because it builds that channel and saves the address and service name. ProgramLogin saves its
 * input so that InicializaServer can rebuild the channel and log in again. Most members turn COM
 * variants into object[] for the contract and wrap service errors in COMException. On a
 * CommunicationException several members reconnect once and repeat the call, while the others
 * report the error with the inactivity text in Message.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;

namespace KNmRpacaBD {
    /// <summary>
    /// The Guid fixes this interface's COM identity. Adding, removing or reordering members changes
    /// the layout that compiled COM clients bind to.
    /// </summary>
    [ComVisible(true)]
    [Guid("EBC79459-4B2F-40AE-B356-3E5132A21851")]
    public interface IKNmRpaca {
        /// <summary>
        /// This must be called before any other member, since com stays null until it runs and
        /// every other member calls through it.
        /// </summary>
        void Set_Appserver(String serverAddress, String serviceName);
        /// <summary>
        /// Returns the service's result code. InicializaServer treats a result of 1 as a failed
        /// login.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }


    /// <summary>
    /// AutoDual also exposes the class's public members through a generated class interface, and
    /// COM clients create the object by the ProgId string.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual), Guid("C45EB733-5DD2-41CF-A866-034BB379EBF3"), ProgId("KNmRpacaBD.KNmRpaca")]
    public class KNmRpaca : IKNmRpaca, Midas.IAppServer, IDisposable
    {

        /// <summary>
        /// Holds the live service channel. Set_Appserver replaces it, and it is rebuilt whenever
        /// InicializaServer reconnects.
        /// </summary>
        KNmRpacaBD.ServiceReference.IKNmRpacaWCF com = null;
        /// <summary>
        /// This fixed text follows the exception type name in the COMException raised for timeouts
        /// and for communication errors that are not retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// The input of the last ProgramLogin call, which InicializaServer replays to log in again
        /// on a new channel.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// This field and g_Txterror receive the output of a replayed login. Nothing here reads
        /// them afterwards except the error text, which is thrown when the login fails.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Together with g_serviceName, this is saved by Set_Appserver so that a reconnect can
        /// rebuild the channel to the same endpoint.
        /// </summary>
        string g_serverAddress;
        string g_serviceName;

        #region IAppServer

        /// <summary>
        /// FaultException derives from CommunicationException, so it must be caught first.
        /// Otherwise an error reported by the service would trigger a reconnect and a second call.
        /// An exception from the repeated call inside a catch block leaves the method as it is,
        /// without being turned into a COMException.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {

            try
            {
                object lodtResult = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                
                // A null result is replaced by DBNull.Value, so the COM caller receives a Null
                // variant instead of an empty object reference.
                return (lodtResult == null) ? DBNull.Value : lodtResult;
            }
            catch (FaultException ex)
            {
                // Only the fault's own message is passed on, without the type name, so the
                // service's error text reaches the client unchanged.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) 
            {
                
                // Reconnects and logs in again through InicializaServer, then sends the same delta
                // once more on the new channel.
                InicializaServer();
                object lodtResult = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (lodtResult == null) ? DBNull.Value : lodtResult;
            }
            catch (TimeoutException exTime)
            {
                // The server may already have applied the delta, so it is not sent again.
                throw new COMException(exTime.GetType().FullName + this.Message);
            }
            catch (Exception Exc)
            {
                throw new COMException(Exc.GetType().FullName + Exc.Message);
            }

        }
        /// <summary>
        /// Normalizes the inputs before the call. A null CommandText becomes "", and a DBNull
        /// Params becomes "". Any Params value that is not an object[] is then wrapped in a
        /// one-element array: a DBNull ends up as {""}, and 5 becomes {5}.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            if (CommandText == null) { CommandText = ""; }
            if (Params is DBNull)    { Params      = ""; }
            
            object[] l_params;
            if (Params is object[] && Params is DBNull == false)
            {
                l_params = (object[])Params;
            }
            else
            {
                l_params = new object[1];
                l_params[0] = Params;
            }
            try
            {
                object lodtResult = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref l_params, ref OwnerData);
                // The array that comes back through the ref argument is dropped, and the caller's
                // Params is set to "".
                Params = "";
                return lodtResult;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) 
            {
                
                InicializaServer();
                object lodtResult = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref l_params, ref OwnerData);
                Params = "";
                return lodtResult;
            }
            catch (TimeoutException)
            {
                
                // Unlike the other members, a timeout here also leads to a reconnect and one
                // repeat of the call.
                InicializaServer();
                
                object lodtResult = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref l_params, ref OwnerData);
                Params = "";
                return lodtResult;
            }
            catch (Exception Exc)
            {
                throw new COMException(Exc.GetType().FullName + Exc.Message);
            }

        }
        /// <summary>
        /// The cast to object[] comes before the try block. A Data value that is neither DBNull nor
        /// an array therefore raises an InvalidCastException that the handlers below do not
        /// convert. A DBNull Data is sent as {""}.
        /// </summary>
        public object AS_DataRequest(string ProviderName, Object Data)
        {

            object[] l_data;
            if (Data is DBNull == false)
            {
                l_data = (object[])Data;
            }
            else
            {
                l_data = new object[1];
                l_data[0] = "";
            }
            try
            {
                return this.com.AS_DataRequest(ProviderName, l_data);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) 
            {
                
                InicializaServer();
                return this.com.AS_DataRequest(ProviderName, l_data);
            }
            catch (TimeoutException exTime)
            {
                throw new COMException(exTime.GetType().FullName + this.Message);
            }
            catch (Exception Exc)
            {
                throw new COMException(Exc.GetType().FullName + Exc.Message);
            }

        }
        /// <summary>
        /// Uses the same pattern as AS_ApplyUpdates: a fault is passed through, a
        /// CommunicationException leads to one reconnect and retry, and a timeout is reported with
        /// the inactivity text.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) 
            {
                
                InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException exTime)
            {
                throw new COMException(exTime.GetType().FullName + this.Message);
            }
            catch (Exception Exc)
            {
                throw new COMException(Exc.GetType().FullName + Exc.Message);
            }

        }
        /// <summary>
        /// OwnerData goes through by ref both times, so after a retry the caller sees the value
        /// returned by the second call.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) 
            {
                
                InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exTime)
            {
                throw new COMException(exTime.GetType().FullName + this.Message);
            }
            catch (Exception Exc)
            {
                throw new COMException(Exc.GetType().FullName + Exc.Message);
            }

        }
        /// <summary>
        /// Row is passed on as it is, without the array conversion that the other members apply.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) 
            {
                
                InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exTime)
            {
                throw new COMException(exTime.GetType().FullName + this.Message);
            }
            catch (Exception Exc)
            {
                throw new COMException(Exc.GetType().FullName + Exc.Message);
            }

        }
        /// <summary>
        /// Unlike the other AS_ members, this one does not reconnect. A CommunicationException is
        /// reported like a timeout, so the command is sent only once.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
                
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException Ex) 
            {
                throw new COMException(Ex.GetType().FullName + this.Message);
            }
            catch (TimeoutException exTime)
            {
                throw new COMException(exTime.GetType().FullName + this.Message);
            }
            catch (Exception Exc)
            {
                throw new COMException(Exc.GetType().FullName + Exc.Message);
            }

        }
        #endregion

        /// <summary>
        /// Despues de establecer las propiedades FACTORY, inicializa la comunicación
        /// </summary>
        private void InicializaServer()
        {
            
            // Rebuilds the channel to the saved endpoint and then replays the saved login input. A
            // result of 1 throws the service's error text. If the replayed login itself hits a
            // communication error or timeout, ProgramLogin returns 0 and no exception is thrown
            // here, so the caller still repeats its call on the new channel.
            this.Set_Appserver(this.g_serverAddress, this.g_serviceName);
            
            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
            {
                throw new COMException(this.g_Txterror);
            }
           
        }

        /// <summary>
        /// COM activation through the ProgId needs a public parameterless constructor. No channel
        /// exists until Set_Appserver is called.
        /// </summary>
        public KNmRpaca()
        {
        }

        /// <summary>
        /// The address and name are stored before the channel is built, so a later reconnect uses
        /// these values.
        /// </summary>
        public void Set_Appserver(String serverAddress, String serviceName)
        {

            this.g_serverAddress = serverAddress;
            this.g_serviceName = serviceName;

            // The old channel is aborted instead of closed, because Close throws on a faulted
            // channel and Abort does not.
            if (this.com != null) { ((IClientChannel)this.com).Abort(); }
            // The channel is taken from the Channel property of a new ServiceWrapper built from
            // the address and service name, and every later call goes through it.
            this.com = new ServiceWrapper<KNmRpacaBD.ServiceReference.IKNmRpacaWCF>(serverAddress, serviceName).Channel;

        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Close on a faulted channel throws, so the channel's state decides between Abort and
        /// Close. The com field keeps its reference afterwards.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                    ((IClientChannel)com).Close();
            }
           
        }

        /// <summary>
        /// The input is saved before the call, so a later reconnect replays the most recent login
        /// even if this call fails. A non-array input raises an InvalidCastException inside the try
        /// block, which the general catch turns into a COMException carrying only the message.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] l_dataIn = (object[])p_data_in;
                object[] l_outputData;
                int retValue = this.com.ProgramLogin(l_dataIn, out l_outputData, out p_txtError);
                p_data_out = l_outputData;
                return retValue;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException Ex) 
            {
                // A communication error or timeout does not throw here. The boxed value 0 goes out
                // as the data, the exception message goes out as the error text, and the method
                // returns 0.
                p_data_out = 0;
                p_txtError = Ex.Message;
                return 0;
            }
            catch(TimeoutException exTime)
            {
                p_data_out = 0;
                p_txtError = exTime.Message; 
                return 0;
            }
            catch (Exception Exc)
            {
                throw new COMException(Exc.Message);
            }
        }

        /// <summary>
        /// A DBNull input is sent as {""}. Any other value must be an object[], and the cast sits
        /// outside the try block, so a wrong type is not converted into a COMException.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] l_pDataIN;
            if (pDataIN is DBNull)
            {
                l_pDataIN=new object[1];
                l_pDataIN[0]="";
            }
            else
            {
                l_pDataIN = (object[])pDataIN;
            }

            try
            {
                object[] l_pDataOUT;
                int retValue = this.com.Generic(l_pDataIN, out l_pDataOUT);
                pDataOUT = l_pDataOUT;
                return retValue;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException Ex) 
            {
                // Generic does not reconnect. A communication error is reported with the
                // inactivity text, and the call is not repeated.
                throw new COMException(Ex.GetType().FullName + this.Message);
            }
            catch (TimeoutException exTime)
            {
                throw new COMException(exTime.GetType().FullName + this.Message);
            }
            catch (Exception Exc)
            {
                throw new COMException(Exc.GetType().FullName + Exc.Message);
            }
        }

        /// <summary>
        /// Returns the service's DateTime unchanged. This member and the ones after it join the
        /// type name and the message with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
           
            try
            {
                return this.com.BuscarFechaServidor();              
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException Ex) 
            {
                throw new COMException(Ex.GetType().FullName+"  "+this.Message);
            }
            catch(TimeoutException exT)
            {
                throw new COMException(exT.GetType().FullName + "  " + this.Message);
            }
            catch (Exception Ex) 
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
            
        }

        public void ActualizarSalidas(string pStCodProg)
        {

            try
            {
                // This call is not retried on any error.
                this.com.ActualizarSalidas(pStCodProg);
           }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException Ex) 
            {
                throw new COMException(Ex.GetType().FullName + "  " + this.Message);
            }
            catch(TimeoutException exT)
            {
                throw new COMException(exT.GetType().FullName + "  " + this.Message);
            }
            catch (Exception Ex) 
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
            
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {

            try
            {
                // The cast is inside the try block, so a non-array pArrPrograma is reported as a
                // COMException naming InvalidCastException. The output array is passed to the
                // caller as a plain object.
                object[] l_pArrPrograma = (object[])pArrPrograma;
                object[] l_pDataOUT;
                this.com.BuscarPathProgramaArreglo(l_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out l_pDataOUT);
                pDataOUT = l_pDataOUT;
           }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException Ex) 
            {
                throw new COMException(Ex.GetType().FullName + "  " + this.Message); 
            }
            catch(TimeoutException exT)
            {
                throw new COMException(exT.GetType().FullName + "  " + this.Message);
            }
            catch (Exception Ex) 
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
            
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // As in BuscarPathProgramaArreglo, a bad input type ends up in the general catch.
                // Only the service's integer result is returned.
                object[] l_dataIn = (object[])pDataIN;

                return this.com.GenerarRMT(l_dataIn);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException Ex) 
            {
                throw new COMException(Ex.GetType().FullName + "  " + this.Message); 
            }
            catch(TimeoutException exT)
            {
                throw new COMException(exT.GetType().FullName + "  " + this.Message);
            }
            catch (Exception Ex) 
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // This call sends no output back and does not reconnect on a communication error.
                object[] l_dataIn = (object[])pDataIN;

                this.com.AsignaEmpresa(l_dataIn);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException Ex) 
            {
                throw new COMException(Ex.GetType().FullName + "  " + this.Message); 
            }
            catch(TimeoutException exT)
            {
                throw new COMException(exT.GetType().FullName + "  " + this.Message);
            }
            catch (Exception Ex) 
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        /// <summary>
        /// retorno is the service's result code. It is returned by the first call, or by the single
        /// repeat that follows a reconnect.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            int retorno = 0;
            try
            {
                // convierto entrada
                object[] l_dataIn = (object[])pDataIN;
                // convierto salida
                object[] l_dataOut;
                // The error text comes only from the service through pStError. The catch blocks
                // below do not set it; they throw instead.
                retorno = this.com.EjecutarSQL(l_dataIn, out l_dataOut, out pStError);
                // paso valor salida
                pDataOUT = l_dataOut;

                return retorno;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)  
            {
                
                // After a CommunicationException, the same input is cast again and sent once on
                // the rebuilt channel. Any exception from this repeat leaves the method
                // unconverted.
                InicializaServer();
                // convierto entrada
                object[] l_dataIn = (object[])pDataIN;
                // convierto salida
                object[] l_dataOut;
                retorno = this.com.EjecutarSQL(l_dataIn, out l_dataOut, out pStError);
                // paso valor salida
                pDataOUT = l_dataOut;

                return retorno;
                
            }
            catch (System.TimeoutException exTime)
            {
                // The server may already have run the statement, so it is not sent again.
                throw new COMException(exTime.GetType().FullName + "  " + this.Message);
            }
           catch (Exception Ex)
            {
               throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }
    }
}
