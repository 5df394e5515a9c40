/*
 * Checks KNmEjPro from the client side against AppServerService, most of whose answers echo the
 * session's user and company and the values received, so each assertion shows how the client
 * converted its arguments. xUnit builds a new instance per test, so the constructor opens a fresh
 * host and Dispose aborts it. The data and error fields collect out values for whichever test
 * runs. RestartServer drops every session, which lets tests check which calls KNmEjPro logs in
 * again for and retries, and which it reports once as a COMException with the inactivity message.
 * Server faults and misuse are also expected to come back as COMException.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using Xunit;

namespace KNmEjProBD.Tests
{
    /// <summary>
    /// Reaches the stand-in app server as the desktop client does: new KNmEjPro(), Set_Appserver
    /// and ProgramLogin. Each test gets its own server on a free loopback port.
    /// </summary>
    public class KNmEjProTests : IDisposable
    {
        private readonly string port;
        /// <summary>
        /// Not readonly because RestartServer replaces it with a new host on the same port.
        /// </summary>
        private ServiceHost host;
        /// <summary>
        /// Shared out targets. LoggedIn leaves the login output here,
        /// LoginReturnsTheServersCodeDataAndError reads it, and later calls overwrite it.
        /// </summary>
        private object data;
        private string error;

        public KNmEjProTests()
        {
            // Port 0 makes the system pick a free loopback port. The listener is stopped so the
            // host can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            host = AppServerService.Open("127.0.0.1", port);
        }

        public void Dispose()
        {
            // Abort tears the host down at once, without waiting for client sessions to close as
            // Close would.
            host.Abort();
        }

        private KNmEjPro Connect()
        {
            KNmEjPro server = new KNmEjPro();
            server.Set_Appserver("127.0.0.1", port);
            return server;
        }

        /// <summary>
        /// Logs in as "ana". The server stores that name on the session, and every echoed answer
        /// below starts with it.
        /// </summary>
        private KNmEjPro LoggedIn()
        {
            KNmEjPro server = Connect();
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "secret" }, out data, out error));
            return server;
        }

        private void RestartServer()
        {
            // Closing the host ends its sessions, so the new host knows no user until ProgramLogin
            // runs again.
            host.Close();
            host = AppServerService.Open("127.0.0.1", port);
        }

        [Fact]
        public void LoginReturnsTheServersCodeDataAndError()
        {
            LoggedIn();
            Assert.Equal(new object[] { "ana" }, (object[])data);
            Assert.Equal("", error);
        }

        [Fact]
        public void FailedLoginReturnsOneWithTheServersError()
        {
            // An empty user name makes the server answer 1 with its own error text, and the client
            // is expected to pass that text through.
            Assert.Equal(1, Connect().ProgramLogin(new object[] { "", "secret" }, out data, out error));
            Assert.Contains("a user is required", error);
        }

        [Fact]
        public void ReadsThroughAProvider()
        {
            KNmEjPro server = LoggedIn();
            object owner = "own";
            object parameters = new object[] { "a", 2 };
            int count;
            Assert.Equal("ana AS_GetProviderNames()", server.AS_GetProviderNames());
            Assert.Equal("ana AS_GetParams(\"p\", \"own\")", server.AS_GetParams("p", ref owner));
            // The server quotes strings, wraps arrays in braces and counts the params it received,
            // so {"a", 2} gives a count of 2.
            Assert.Equal("ana AS_GetRecords(\"p\", 10, 3, \"sql\", {\"a\", 2}, \"own\")", server.AS_GetRecords("p", 10, out count, 3, "sql", ref parameters, ref owner));
            Assert.Equal(2, count);
            Assert.Equal("ana AS_RowRequest(\"p\", \"row\", 4, \"own\")", server.AS_RowRequest("p", "row", 4, ref owner));
            Assert.Equal("ana AS_DataRequest(\"p\", {\"x\"})", server.AS_DataRequest("p", new object[] { "x" }));
        }

        [Fact]
        public void NullCommandAndDBNullOrSingleValuesAreSentAsTheServiceExpects()
        {
            KNmEjPro server = LoggedIn();
            object owner = "own";
            object parameters = DBNull.Value;
            int count;
            // A null command text is expected to arrive as "" and DBNull.Value as one empty item,
            // so the count is 1.
            Assert.Equal("ana AS_GetRecords(\"p\", 1, 0, \"\", {\"\"}, \"own\")", server.AS_GetRecords("p", 1, out count, 0, null, ref parameters, ref owner));
            Assert.Equal(1, count);
            parameters = 5;
            // A lone value is expected to be wrapped in a one-item array.
            Assert.Equal("ana AS_GetRecords(\"p\", 1, 0, \"\", {5}, \"own\")", server.AS_GetRecords("p", 1, out count, 0, "", ref parameters, ref owner));
            Assert.Equal("ana AS_DataRequest(\"p\", {\"\"})", server.AS_DataRequest("p", DBNull.Value));
        }

        [Fact]
        public void WritesThroughAProvider()
        {
            KNmEjPro server = LoggedIn();
            object owner = "own";
            object parameters = "x";
            int errors;
            // The server returns null here, and the client is expected to hand it back as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("p", "delta", 0, out errors, ref owner));
            Assert.Equal(0, errors);
            server.AS_Execute("p", "sql", ref parameters, ref owner);
            // The server leaves the ref params untouched, so the value comes back as sent.
            Assert.Equal("x", parameters);
        }

        [Fact]
        public void RunsSqlAndStoredProcedures()
        {
            KNmEjPro server = LoggedIn();
            Assert.Equal(2, server.EjecutarSQL(new object[] { "select", 1 }, out data, out error));
            // The server answers {user, company, inputs...} and returns the number of inputs.
            // Company is "" because AsignaEmpresa has not run on this session.
            Assert.Equal(new object[] { "ana", "", "select", 1 }, (object[])data);
            Assert.Equal("", error);
            Assert.Equal(1, server.PrepararSp(new object[] { "sp" }, out data, out error));
            Assert.Equal(new object[] { "ana", "", "sp" }, (object[])data);
            Assert.Equal(2, server.EjecutarSP(new object[] { "sp", 7 }, out data, out error));
            Assert.Equal(new object[] { "ana", "", "sp", 7 }, (object[])data);
        }

        [Fact]
        public void GenericSendsItsInputAndDBNullAsOneEmptyItem()
        {
            KNmEjPro server = LoggedIn();
            Assert.Equal(2, server.Generic(new object[] { "g", 1 }, out data));
            Assert.Equal(new object[] { "ana", "", "g", 1 }, (object[])data);
            // DBNull.Value is sent as the single item "", so the count is 1 and the data ends with
            // "".
            Assert.Equal(1, server.Generic(DBNull.Value, out data));
            Assert.Equal(new object[] { "ana", "", "" }, (object[])data);
        }

        [Fact]
        public void ReadsTheServerDateProgramPathsAndRmt()
        {
            KNmEjPro server = LoggedIn();
            // Server and test run on one machine, so a minute either way covers the call time.
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            server.BuscarPathProgramaArreglo(new object[] { "prog" }, "par", "tip", "cod", out data);
            // The program items come first, then params, type and user code.
            Assert.Equal(new object[] { "ana", "", "prog", "par", "tip", "cod" }, (object[])data);
            server.ActualizarSalidas("prog");
            Assert.Equal(3, server.GenerarRMT(new object[] { "r", 1, 2 }));
        }

        [Fact]
        public void AssignsTheCompanyOfTheSession()
        {
            KNmEjPro server = LoggedIn();
            server.AsignaEmpresa(new object[] { "acme" });
            // An empty input leaves only {user, company}, which shows the company stayed on the
            // session.
            server.Generic(new object[0], out data);
            Assert.Equal(new object[] { "ana", "acme" }, (object[])data);
        }

        [Fact]
        public void RetriedCallsLogInAgainAfterTheServerRestarts()
        {
            KNmEjPro server = LoggedIn();
            object owner = "own";
            object parameters = "x";
            int count;
            RestartServer();
            // The new host knows no user. An answer naming "ana" can therefore only come after the
            // client logged in again with the saved credentials and resent the read.
            Assert.Equal("ana AS_GetRecords(\"p\", 1, 0, \"\", {\"x\"}, \"own\")", server.AS_GetRecords("p", 1, out count, 0, "", ref parameters, ref owner));
        }

        [Fact]
        public void UpdatesAndSqlAreNotResentAfterTheServerRestartsButLogInAgain()
        {
            KNmEjPro server = LoggedIn();
            object owner = "own";
            int count;
            RestartServer();
            // An update is not resent, so the first call fails with the inactivity message. The
            // next identical call succeeds, which shows the session has a login again.
            Assert.Contains("El tiempo de inactividad", Assert.Throws<COMException>(() => server.AS_ApplyUpdates("p", "delta", 0, out count, ref owner)).Message);
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("p", "delta", 0, out count, ref owner));
            RestartServer();
            Assert.Contains("El tiempo de inactividad", Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "select" }, out data, out error)).Message);
            Assert.Equal(1, server.EjecutarSQL(new object[] { "select" }, out data, out error));
            // The data starts with "ana", so the repeated SQL call also ran on a session where
            // ProgramLogin ran again.
            Assert.Equal(new object[] { "ana", "", "select" }, (object[])data);
        }

        [Fact]
        public void CallNotRetriedOnTimeoutReportsInactivity()
        {
            KNmEjPro server = LoggedIn();
            RestartServer();
            // Unlike AS_GetRecords, this read is expected to fail after a restart rather than be
            // retried.
            COMException e = Assert.Throws<COMException>(() => server.AS_GetProviderNames());
            Assert.Contains("El tiempo de inactividad ha sido superado", e.Message);
        }

        [Fact]
        public void CallBeforeLoginReportsTheServersReason()
        {
            KNmEjPro server = Connect();
            object value = "x";
            // The server's fault text is expected inside the COMException message.
            Assert.Contains("AS_Execute: no user has logged in", Assert.Throws<COMException>(() => server.AS_Execute("p", "sql", ref value, ref value)).Message);
            Assert.Contains("ActualizarSalidas: no user has logged in", Assert.Throws<COMException>(() => server.ActualizarSalidas("prog")).Message);
        }

        [Fact]
        public void CallBeforeSetAppserverAndNonArrayInputComeBackAsComException()
        {
            Assert.Throws<COMException>(() => new KNmEjPro().BuscarFechaServidor());
            // A string where an array is expected is also expected to come back as COMException.
            Assert.Throws<COMException>(() => LoggedIn().EjecutarSQL("select", out data, out error));
        }

        [Fact]
        public void CallAfterDisposeComesBackAsComException()
        {
            KNmEjPro server = LoggedIn();
            server.Dispose();
            Assert.Throws<COMException>(() => server.PrepararSp(new object[] { "sp" }, out data, out error));
        }
    }
}
