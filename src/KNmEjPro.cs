/*
 * Exposes to COM a class that forwards each IAppServer and IAppServerBridge call to a sessionful
 * WCF channel of IKNmEjProWCF. Set_Appserver stores host and port and builds the channel.
 * ProgramLogin stores its input so that InicializaServer can rebuild the channel and log in again
 * after a communication or timeout failure. COM variants are turned into object arrays, with
 * DBNull becoming a one-element array holding an empty string. Failures come back as COMException,
 * whose text is the exception type name joined to the server message, the exception message or a
 * fixed inactivity message. Some data reads retry once after reconnecting, the update and SQL
 * calls reconnect without retrying, and the rest only throw.
 */
using System;
using KNmEjProBD.ServiceReference;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;

namespace KNmEjProBD
{
    /// <summary>
    /// The ProgId lets COM clients create the class by name, and the fixed Guid keeps its CLSID
    /// stable. AutoDual also publishes the class's own public members through a generated class
    /// interface.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("6080BB0E-994C-404C-BC25-CA847D348703")]
    [ProgId("KNmEjProBD.KNmEjPro")]
    public class KNmEjPro : IAppServerBridge, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs. It is cast to IClientChannel wherever the channel must be
        /// aborted, closed or inspected.
        /// </summary>
        private IKNmEjProWCF com;
        /// <summary>
        /// Appended straight after the exception type name, with no separator here and two spaces
        /// in the later methods. For example, "System.TimeoutException" followed by this text.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Leaves com null, so Set_Appserver has to be called before any forwarding method.
        /// </summary>
        public KNmEjPro()
        {

        }

        /// <summary>
        /// Holds the last ProgramLogin input, which InicializaServer replays on reconnect.
        /// g_data_out and g_Txterror just receive the replayed login's results.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;

        /// <summary>
        /// Reconnects to the last stored host and port, then replays the stored login. It throws
        /// COMException only when the login returns 1, so a login that fails with a communication
        /// error (return 0) lets the caller continue.
        /// </summary>
        private void InicializaServer()
        {
            // Set_Appserver aborts the current, probably faulted channel before creating the new
            // one.
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// Kept so InicializaServer can rebuild the channel without the caller passing the address
        /// again.
        /// </summary>
        private string g_host;
        private string g_port;
        public void Set_Appserver(String host, String port)
        {
            g_host = host;
            g_port = port;
            // Each call aborts the old channel and replaces com with a new one. Because the
            // contract requires sessions, any server-side session state starts fresh on the new
            // channel.
            if (com != null)
                ((IClientChannel)com).Abort();
            com = new ServiceWrapper<IKNmEjProWCF>(host, port).Channel;
        }

        /// <summary>
        /// A null result becomes DBNull.Value, so the COM caller gets a Null variant rather than an
        /// empty one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object retVal;
            try
            {
                retVal = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (retVal == null)
                    return DBNull.Value;
                else
                    return retVal;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                // Reconnects and logs in again, but does not resend: the update may already have
                // been applied on the server, so the caller gets the inactivity message instead.
                InicializaServer();
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                // Same as the communication case: the session is rebuilt and the update is not
                // resent.
                InicializaServer();
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                // Anything else, such as a null com before Set_Appserver, is reported as the type
                // name followed by the message.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The null-to-empty change keeps a missing command text from being sent as null to the
            // server.
            if (CommandText == null)
                CommandText = "";

            // Normalizes Params so the contract's object[] always gets an array. DBNull becomes
            // [""], a scalar such as 5 becomes [5], and an existing object[] passes through
            // unchanged.
            if (Params is DBNull)
                Params = "";

            object[] arrParams;

            if (Params is object[])
                arrParams = (object[])Params;
            else
            {
                arrParams = new object[1];
                arrParams[0] = Params;
            }

            object retVal;

            try
            {
                retVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                // Params is overwritten with an empty string, so changes the server makes to
                // arrParams through the ref parameter do not reach the COM caller.
                Params = "";
                return retVal;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Reading records is repeatable, so after reconnecting the call is sent once more.
                // This retry runs outside the try, so a second failure propagates as the raw WCF
                // exception.
                InicializaServer();
                retVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
                return retVal;
            }
            catch (TimeoutException)
            {
                // Timeouts get the same reconnect and single retry as communication failures.
                InicializaServer();
                retVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
                return retVal;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arrData;
            // The cast sits outside the try, so a non-array Data throws InvalidCastException
            // directly instead of a COMException. DBNull becomes [""].
            if (!(Data is DBNull))
                arrData = (object[])Data;
            else
            {
                arrData = new object[1];
                arrData[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, arrData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Retries once after reconnecting on a communication failure only. A timeout below
                // is reported without reconnecting.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arrData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Same reconnect-and-retry-once pattern as AS_DataRequest, which also applies to
                // AS_GetParams and AS_RowRequest.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref  OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref  OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref  OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref  OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Never reconnects. After a communication failure the channel stays as it is until another
        /// method or Set_Appserver replaces it.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                 com.AS_Execute(ProviderName, CommandText, ref  Params, ref   OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                // Only the exception's own message is passed on, without the type name or the
                // inactivity text.
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so even a failed attempt replaces the data
                // InicializaServer will replay.
                g_data_in = p_data_in;
                object[] pDataIN = (object[])p_data_in;

                object[] pDataOUT;
                int ret = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;

                return ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                // Communication and timeout failures do not throw here. The caller gets 0, a boxed
                // 0 in place of the output array, and the exception message in p_txtError.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] ArrDataIN;
            // DBNull becomes [""]. Any other non-array value fails the cast outside the try, so it
            // is not wrapped in COMException.
            if (pDataIN is DBNull)
            {
                ArrDataIN = new object[1];
                ArrDataIN[0] = "";
            }
            else
                ArrDataIN = (object[])pDataIN;


            try
            {
                object[] pArrDataOut;
                int ret = com.Generic(ArrDataIN, out pArrDataOut);

                pDataOUT = pArrDataOut;

                return ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                // No reconnect here. The caller sees the inactivity message and the channel is
                // left unchanged.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                // From here on, the type name and message are joined with two spaces.
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pArrProg = (object[])pArrPrograma;
                object[] pArrDataOut;
                com.BuscarPathProgramaArreglo(pArrProg, pStParams, pStTipUsua, pStCodUsua, out pArrDataOut);
                pDataOUT = pArrDataOut;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // This cast is inside the try, so a non-array input surfaces as a COMException
                // reading "System.InvalidCastException" plus two spaces and the cast error.
                object[] ArrDataIN = (object[])pDataIN;
                return com.GenerarRMT(ArrDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] ArrDataIN = (object[])pDataIN;
                com.AsignaEmpresa(ArrDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] ArrDataIN = (object[])pDataIN;
                object[] pArrDataOut;
                int retVal = com.EjecutarSQL(ArrDataIN, out pArrDataOut, out pStError);
                pDataOUT = pArrDataOut;
                return retVal;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                // Reconnects and logs in again, but does not rerun the statement: it may already
                // have run on the server.
                InicializaServer();
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                // Timeouts also reconnect without rerunning the statement.
                InicializaServer();
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        public int EjecutarSP(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] ArrDataIn = (object[])pDataIn;
                object[] pArrDataOut;
                int retVal = com.EjecutarSP(ArrDataIn, out pArrDataOut, out pStError);
                pDataOut = pArrDataOut;
                return retVal;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                // Unlike EjecutarSQL, this does not reconnect. A later call on the same channel
                // may fail until a reconnecting method or Set_Appserver replaces it.
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int PrepararSp(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] ArrDataIn = (object[])pDataIn;
                object[] pArrDataOut;
                // Same conversion as EjecutarSP: the array cast happens inside the try, and the
                // output array is handed back as a plain object.
                int retVal = com.PrepararSp(ArrDataIn, out pArrDataOut, out pStError);
                pDataOut = pArrDataOut;
                return retVal;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        public void Dispose()
        {
            // A faulted channel must be aborted, because Close on a faulted channel throws. Only
            // the current channel is left to release here; Set_Appserver aborts the ones it replaces.
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                    channel.Abort();
                else
                    channel.Close();
            }
        }

    }
}
