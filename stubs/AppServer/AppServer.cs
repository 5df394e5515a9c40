// Stand-in for the app server, which is outside this project: it serves IKNmEjProWCF on
// net.tcp and answers each call from that call's input and from its session, with no data
// behind it.
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmEjProBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IKNmEjProWCF
    {
        private string user;
        private string company = "";

        public static void Main(string[] args)
        {
            Open(args[0], args[1]);
            Console.WriteLine("App server listening on net.tcp://" + args[0] + ":" + args[1] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Open(string host, string port)
        {
            ServiceHost server = new ServiceHost(typeof(AppServerService));
            server.AddServiceEndpoint(typeof(IKNmEjProWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + host + ":" + port + "/");
            server.Open();
            return server;
        }

        private void CheckLogin(string operation)
        {
            if (user == null)
                throw new FaultException(operation + ": no user has logged in on this session");
        }

        // { user, company } followed by the items that the call received.
        private object[] Answer(string operation, params object[] items)
        {
            CheckLogin(operation);
            return new object[] { user, company }.Concat(items).ToArray();
        }

        // One string that names the user, the operation and the values received.
        private string Describe(string operation, params object[] values)
        {
            CheckLogin(operation);
            return user + " " + operation + "(" + string.Join(", ", values.Select(Show)) + ")";
        }

        private static string Show(object value)
        {
            if (value is object[])
                return "{" + string.Join(", ", ((object[])value).Select(Show)) + "}";
            return value is string ? "\"" + value + "\"" : Convert.ToString(value ?? "null");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            if (string.IsNullOrEmpty(name))
            {
                pDataOUT = null;
                pStError = "ProgramLogin: a user is required";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            CheckLogin("AsignaEmpresa");
            company = Convert.ToString(pDataIN[0]);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            CheckLogin("AS_ApplyUpdates");
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Params.Length;
            return Describe("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Describe("AS_DataRequest", ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            return Describe("AS_GetProviderNames");
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Describe("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Describe("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            CheckLogin("AS_Execute");
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = Answer("Generic", pDataIN);
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            CheckLogin("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            CheckLogin("ActualizarSalidas");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = Answer("BuscarPathProgramaArreglo", pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray());
        }

        public int GenerarRMT(object[] pDataIN)
        {
            CheckLogin("GenerarRMT");
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = Answer("EjecutarSQL", pDataIN);
            pStError = "";
            return pDataIN.Length;
        }

        public int EjecutarSP(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            pDataOut = Answer("EjecutarSP", pDataIn);
            pStError = "";
            return pDataIn.Length;
        }

        public int PrepararSp(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            pDataOut = Answer("PrepararSp", pDataIn);
            pStError = "";
            return pDataIn.Length;
        }
    }
}
