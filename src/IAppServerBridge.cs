/*
 * Declares the COM interface, with a fixed GUID, that KNmEjPro implements. COM clients use it to
 * point the bridge at a server, log in, and run the generic, SQL and stored-procedure calls.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmEjProBD
{
    [ComVisible(true)]
    [Guid("03476B0B-4B32-4538-8257-65A1E219FC79")]
    public interface IAppServerBridge
    {
        /// <summary>
        /// Every other member in KNmEjPro calls through the channel this creates, so this must come
        /// first.
        /// </summary>
        void Set_Appserver(string host, string port);
        /// <summary>
        /// Returns 0 with the text in p_txtError on communication or timeout failure.
        /// InicializaServer fails only on 1.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int EjecutarSP(object pDataIn, out object pDataOut, out string pStError);
        int PrepararSp(object pDataIn, out object pDataOut, out string pStError);
    }
}
