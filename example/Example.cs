// Plays the desktop client: connects, logs in and calls each method of KNmEjPro once.
// Usage: mono Example.exe HOST PORT USER PASSWORD
using System;
using System.Linq;
using KNmEjProBD;

public static class Example
{
    /// <summary>
    /// Renders a value for the console and nests arrays in braces. For example, { "a", { 1, 2 } }
    /// prints as {a, {1, 2}}. A null prints as an empty string, because Convert.ToString gives ""
    /// for a null object.
    /// </summary>
    private static string Show(object value)
    {
        return value is object[] ? "{" + string.Join(", ", ((object[])value).Select(Show)) + "}" : Convert.ToString(value);
    }

    /// <summary>
    /// Reads host, port, user and password from args, and fewer than four makes the indexing throw.
    /// Returns 1 when login fails and 0 once every call has run.
    /// </summary>
    public static int Main(string[] args)
    {
        KNmEjPro server = new KNmEjPro();
        server.Set_Appserver(args[0], args[1]);
        object data;
        string error;
        // Only a code of 1 counts as a failed login. Any other code goes on to the calls below.
        if (server.ProgramLogin(new object[] { args[2], args[3] }, out data, out error) == 1)
        {
            Console.WriteLine("ProgramLogin failed: " + error);
            return 1;
        }
        Console.WriteLine("ProgramLogin: " + Show(data));

        // The tests expect the assigned company to appear as the second item in later echoed
        // answers, after the user.
        server.AsignaEmpresa(new object[] { "company of " + args[2] });
        Console.WriteLine("AsignaEmpresa: done");

        object owner = "owner of " + args[2];
        object parameters = args[3].Length;
        int count;
        Console.WriteLine("AS_GetProviderNames: " + server.AS_GetProviderNames());
        Console.WriteLine("AS_GetParams: " + server.AS_GetParams("provider", ref owner));
        // The tests expect a null command text to arrive as "" and the lone int parameter as a
        // one-item array, so the count printed here is 1.
        Console.WriteLine("AS_GetRecords: " + server.AS_GetRecords("provider", -1, out count, 0, null, ref parameters, ref owner) + ", " + count + " params");
        Console.WriteLine("AS_RowRequest: " + server.AS_RowRequest("provider", args[2], 1, ref owner));
        Console.WriteLine("AS_DataRequest: " + server.AS_DataRequest("provider", DBNull.Value));

        object delta = "delta of " + args[2];
        // The tests expect a null result from the server to come back as DBNull.Value, so this
        // prints DBNull. The same count variable now receives the error count.
        Console.WriteLine("AS_ApplyUpdates: " + server.AS_ApplyUpdates("provider", delta, 0, out count, ref owner).GetType().Name + ", " + count + " errors");
        parameters = "params of " + args[2];
        server.AS_Execute("provider", "update by " + args[2], ref parameters, ref owner);
        // The tests expect AS_Execute to leave both ref values as they were sent.
        Console.WriteLine("AS_Execute: done, params " + parameters + ", owner " + owner);

        int rows = server.EjecutarSQL(new object[] { "select user", args[2] }, out data, out error);
        Console.WriteLine("EjecutarSQL: " + rows + " " + Show(data) + " '" + error + "'");
        rows = server.PrepararSp(new object[] { "sp_" + args[2] }, out data, out error);
        Console.WriteLine("PrepararSp: " + rows + " " + Show(data) + " '" + error + "'");
        rows = server.EjecutarSP(new object[] { "sp_" + args[2], args[3].Length }, out data, out error);
        Console.WriteLine("EjecutarSP: " + rows + " " + Show(data) + " '" + error + "'");
        rows = server.Generic(new object[] { "generic", args[2] }, out data);
        Console.WriteLine("Generic: " + rows + " " + Show(data));

        Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
        server.BuscarPathProgramaArreglo(new object[] { "program" }, "params", "type", args[2], out data);
        Console.WriteLine("BuscarPathProgramaArreglo: " + Show(data));
        server.ActualizarSalidas("program");
        Console.WriteLine("ActualizarSalidas: done");
        Console.WriteLine("GenerarRMT: " + server.GenerarRMT(new object[] { "rmt", args[2] }));

        // The tests expect every call after Dispose to throw COMException, which is why Dispose
        // comes last.
        server.Dispose();
        Console.WriteLine("Dispose: done");
        return 0;
    }
}
