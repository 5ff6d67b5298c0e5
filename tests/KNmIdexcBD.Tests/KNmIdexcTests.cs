using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using KNmIdexcBD;
using KNmIdexcBD.ServiceReference;
using Midas;
using Xunit;

// Drives KNmIdexc as the Delphi MIDAS client does, against the stand-in application server hosted here.
public class KNmIdexcTests : IDisposable
{
	/// <summary>
	/// This is the text the tests expect inside the COMException message when a dropped session is
	/// not recovered.
	/// </summary>
	const string Inactivity = "El tiempo de inactividad ha sido superado";
	/// <summary>
	/// Field initializers run before the constructor body, so the host is already listening when
	/// Set_Appserver runs.
	/// </summary>
	ServiceHost host = Open();
	KNmIdexc server = new KNmIdexc();

	public KNmIdexcTests()
	{
		// The port and service name must match the endpoint opened in Open.
		server.Set_Appserver("localhost:8091", "KNmIdexcWCF");
	}

	public void Dispose()
	{
		host.Close();
	}

	static ServiceHost Open()
	{
		ServiceHost opened = new ServiceHost(typeof(AppServer.AppServiceWcf));
		opened.AddServiceEndpoint(typeof(IAppServiceWcf), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:8091/KNmIdexcWCF");
		opened.Open();
		return opened;
	}

	/// <summary>
	/// Closing the host ends every session on it. The new host's session has no login, so the next
	/// call needs a new login to succeed.
	/// </summary>
	void DropSession()
	{
		host.Close();
		host = Open();
	}

	int Login(string user, out object dataOut, out string error)
	{
		return server.ProgramLogin(new object[] { user, "clave" }, out dataOut, out error);
	}

	void Login()
	{
		object dataOut;
		string error;
		Assert.Equal(0, Login("ana", out dataOut, out error));
	}

	[Fact]
	public void ProgramLoginReturnsTheServersAnswer()
	{
		object dataOut;
		string error;
		Assert.Equal(0, Login("ana", out dataOut, out error));
		Assert.Equal(new object[] { "ana", "clave" }, (object[])dataOut);
		Assert.Equal(1, Login("", out dataOut, out error));
		Assert.Equal("Usuario no valido", error);
	}

	[Fact]
	public void ProviderReadsThroughIAppServer()
	{
		Login();
		IAppServer appServer = server;
		int recsOut;
		object parameters = new object[] { "2026", "A" }, ownerData = "dueno";
		// Text turns the array into "[2026, A]", so the answer is "dsp" + ": " + "select" + " " +
		// "[2026, A]". RecsOut is Params.Length, which is 2.
		Assert.Equal("dsp: select [2026, A]", appServer.AS_GetRecords("dsp", -1, out recsOut, 0, "select", ref parameters, ref ownerData));
		Assert.Equal(2, recsOut);
		Assert.Equal("", parameters);
		Assert.Equal("dsp: dueno", appServer.AS_GetParams("dsp", ref ownerData));
		Assert.Equal("Proveedores de ana", appServer.AS_GetProviderNames());
		Assert.Equal("dsp: fila 3", appServer.AS_RowRequest("dsp", "fila", 3, ref ownerData));
		Assert.Equal("dsp: [x]", appServer.AS_DataRequest("dsp", new object[] { "x" }));
	}

	[Fact]
	public void ProviderWritesThroughIAppServer()
	{
		Login();
		IAppServer appServer = server;
		int errorCount;
		object parameters = "p", ownerData = "";
		Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("dsp", "delta", 0, out errorCount, ref ownerData));
		Assert.Equal(0, errorCount);
		appServer.AS_Execute("dsp", "delete", ref parameters, ref ownerData);
	}

	[Fact]
	public void GenericReturnsTheServersData()
	{
		Login();
		object dataOut;
		// Generic answers with the input's length: two elements give 2.
		Assert.Equal(2, server.Generic(new object[] { "a", 1 }, out dataOut));
		Assert.Equal(new object[] { "a", 1 }, (object[])dataOut);
	}

	[Fact]
	public void BuscarFechaServidorReturnsTheServersClock()
	{
		Login();
		Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
	}

	[Fact]
	public void ActualizarSalidasAndAsignaEmpresaComplete()
	{
		Login();
		server.ActualizarSalidas("PRG01");
		server.AsignaEmpresa(new object[] { "EMP01" });
	}

	[Fact]
	public void BuscarPathProgramaArregloReturnsTheServersData()
	{
		Login();
		object dataOut;
		server.BuscarPathProgramaArreglo(new object[] { "PRG01" }, "", "A", "ana", out dataOut);
		Assert.Equal(new object[] { "PRG01" }, (object[])dataOut);
	}

	[Fact]
	public void GenerarRMTReturnsTheServersAnswer()
	{
		Login();
		Assert.Equal(3, server.GenerarRMT(new object[] { "a", "b", "c" }));
	}

	[Fact]
	public void EjecutarSQLReturnsTheServersAnswer()
	{
		Login();
		object dataOut;
		string error;
		Assert.Equal(1, server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
		Assert.Equal(new object[] { "select 1" }, (object[])dataOut);
		Assert.Equal("", error);
	}

	[Fact]
	public void ProcesarProgresoAndProcTerceroReturnTheServersAnswer()
	{
		Login();
		object dataOut;
		string error;
		Assert.Equal(1, server.Procesar(new object[] { "P" }, out dataOut, out error));
		Assert.Equal(new object[] { "P" }, (object[])dataOut);
		Assert.Equal(2, server.Progreso(new object[] { "P", 50 }, out dataOut, out error));
		Assert.Equal(new object[] { "P", 50 }, (object[])dataOut);
		Assert.Equal(1, server.ProcTercero(new object[] { "T" }, out dataOut, out error));
		Assert.Equal(new object[] { "T" }, (object[])dataOut);
	}

	[Fact]
	public void DisposeClosesTheChannel()
	{
		Login();
		server.Dispose();
		// The failure after Dispose surfaces as a COMException, not as a WCF exception.
		Assert.Throws<COMException>(() => server.GenerarRMT(new object[] { "a" }));
	}

	[Fact]
	public void ServerFaultReachesTheCallerAsCOMException()
	{
		COMException ex = Assert.Throws<COMException>(() => server.GenerarRMT(new object[] { "a" }));
		Assert.Contains("ProgramLogin", ex.Message);
	}

	// Under Mono a dropped session arrives as a TimeoutException, which the updates report instead of
	// sending again (TimedOutWritesAreReportedAndNotSentAgain), so only the reads are retried here.
	[Fact]
	public void DroppedSessionIsRecoveredByLoggingInAgain()
	{
		Login();
		DropSession();
		int count;
		object parameters = new object[] { "2026" }, ownerData = "", dataOut;
		string error;
		Assert.Equal("dsp: select [2026]", server.AS_GetRecords("dsp", -1, out count, 0, "select", ref parameters, ref ownerData));
		DropSession();
		Assert.Equal(1, server.Progreso(new object[] { "P" }, out dataOut, out error));
	}

	// The server takes longer than the client waits, but still carries the call out.
	class SlowServer : StringWriter
	{
		/// <summary>
		/// Receive logs each operation before doing its work. The 500 ms pause therefore outlasts
		/// the 200 ms set by ShortenTimeout, while the call is still logged and completed.
		/// </summary>
		public override void WriteLine(string value)
		{
			base.WriteLine(value);
			Thread.Sleep(500);
		}
	}

	void ShortenTimeout()
	{
		// This reads KNmIdexc's private field "com" by reflection and treats it as a WCF channel.
		// Renaming or retyping that field breaks these tests.
		object channel = typeof(KNmIdexc).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
		((IContextChannel)channel).OperationTimeout = TimeSpan.FromMilliseconds(200);
	}

	[Fact]
	public void TimedOutWritesAreReportedAndNotSentAgain()
	{
		TextWriter output = Console.Out;
		SlowServer received = new SlowServer();
		try
		{
			Login();
			Console.SetOut(received);
			ShortenTimeout();
			int errorCount;
			object ownerData = "", dataOut;
			string error;
			Assert.Contains("TimeoutException", Assert.Throws<COMException>(() => server.AS_ApplyUpdates("dsp", "delta", 0, out errorCount, ref ownerData)).Message);
			// A fresh session and login are set up before the second case, and the timeout is
			// shortened again.
			server.Set_Appserver("localhost:8091", "KNmIdexcWCF");
			Login();
			ShortenTimeout();
			Assert.Contains("TimeoutException", Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "insert" }, out dataOut, out error)).Message);
			string log = received.ToString();
			// Split yields one more piece than there are matches, so a result of 1 means the write
			// reached the server exactly once and was not resent.
			Assert.Equal(1, log.Split(new[] { "AS_ApplyUpdates(" }, StringSplitOptions.None).Length - 1);
			Assert.Equal(1, log.Split(new[] { "EjecutarSQL(" }, StringSplitOptions.None).Length - 1);
		}
		finally
		{
			// Console.Out is restored even when an assertion fails, so later tests are not slowed.
			Console.SetOut(output);
		}
	}

	[Fact]
	public void DroppedSessionIsReportedWhereNotRecovered()
	{
		Login();
		DropSession();
		object dataOut;
		// Generic is not recovered after a drop; the inactivity text reaches the caller instead.
		Assert.Contains(Inactivity, Assert.Throws<COMException>(() => server.Generic(new object[] { "a" }, out dataOut)).Message);
		server.Set_Appserver("localhost:8091", "KNmIdexcWCF");
		Login();
		DropSession();
		Assert.Contains(Inactivity, Assert.Throws<COMException>(() => server.BuscarFechaServidor()).Message);
	}

	[Fact]
	public void FailedLoginWhileRecoveringIsReported()
	{
		object dataOut, parameters = "", ownerData = "";
		string error;
		Login("", out dataOut, out error);
		DropSession();
		int recsOut;
		COMException ex = Assert.Throws<COMException>(() => server.AS_GetRecords("dsp", -1, out recsOut, 0, "select", ref parameters, ref ownerData));
		Assert.Equal("Usuario no valido", ex.Message);
	}

	[Fact]
	public void DBNullAndNullInputsAreAccepted()
	{
		Login();
		int recsOut;
		object parameters = DBNull.Value, ownerData = "", dataOut;
		// "[]" shows that an empty array arrived, since Text of DBNull would give "". The null
		// CommandText adds nothing, which leaves two spaces.
		Assert.Equal("dsp:  []", server.AS_GetRecords("dsp", -1, out recsOut, 0, null, ref parameters, ref ownerData));
		Assert.Equal("dsp: []", server.AS_DataRequest("dsp", DBNull.Value));
		// Here DBNull arrives as a one-element array holding an empty string, so the length is 1.
		Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
		Assert.Equal(new object[] { "" }, (object[])dataOut);
	}

	[Fact]
	public void DroppedSessionBeforeLoginIsReportedByProgramLogin()
	{
		Assert.Throws<COMException>(() => server.BuscarFechaServidor());
		DropSession();
		object dataOut;
		string error;
		// The login still succeeds with 0, but its error text carries the report of the dropped
		// session.
		Assert.Equal(0, Login("ana", out dataOut, out error));
		Assert.NotEmpty(error);
	}
}
