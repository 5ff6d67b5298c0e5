// Does the part of the Delphi MIDAS client that loads KNmIdexcBD.KNmIdexc over COM.
// Arguments: server (host:port), service name, user, password.
using System;
using KNmIdexcBD;
using Midas;

namespace Example
{
	class Program
	{
		static void Main(string[] args)
		{
			KNmIdexc server = new KNmIdexc();
			server.Set_Appserver(args[0], args[1]);
			object dataOut;
			string error;
			if (server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error) == 1)
			{
				Console.WriteLine("Login fallido: " + error);
				return;
			}
			Console.WriteLine("ProgramLogin: " + string.Join(", ", (object[])dataOut));

			// The ref arguments may come back replaced: the tests show the parameters array
			// returned as an empty string.
			IAppServer appServer = server;
			int recsOut;
			object parameters = new object[] { "2026" }, ownerData = "";
			object records = appServer.AS_GetRecords("dspEmpleados", -1, out recsOut, 0, "select * from empleados", ref parameters, ref ownerData);
			Console.WriteLine("AS_GetRecords: " + records + " (" + recsOut + " registros)");

			IKNmIdexc knmIdexc = server;
			int result = knmIdexc.EjecutarSQL(new object[] { "update empleados set activo = 1" }, out dataOut, out error);
			Console.WriteLine("EjecutarSQL: " + result + " " + string.Join(", ", (object[])dataOut));
			Console.WriteLine("BuscarFechaServidor: " + knmIdexc.BuscarFechaServidor());
			// Once disposed, every further call fails with a COMException, as
			// DisposeClosesTheChannel checks.
			server.Dispose();
		}
	}
}
