// Stand-in for the Kactus application server's service, which can't be had here: one instance per
// session, a login that remembers the user, and answers built from each call's inputs.
// IncludeExceptionDetailInFaults: without it Mono's WCF sends a generic text instead of the fault's message.
using System;
using System.Linq;
using System.ServiceModel;
using KNmIdexcBD.ServiceReference;

namespace AppServer
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class AppServiceWcf : IAppServiceWcf
	{
		private string user;

		private void Receive(string operation, params object[] inputs)
		{
			Console.WriteLine(operation + "(" + string.Join(", ", inputs.Select(Text)) + ")");
			if (user == null && operation != "ProgramLogin")
			{
				throw new FaultException("La sesion no ha iniciado: llame primero a ProgramLogin");
			}
		}

		private static string Text(object value)
		{
			object[] array = value as object[];
			return array == null ? Convert.ToString(value) : "[" + string.Join(", ", array.Select(Text)) + "]";
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			Receive("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			Receive("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
			RecsOut = Params.Length;
			return ProviderName + ": " + CommandText + " " + Text(Params);
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			Receive("AS_DataRequest", ProviderName, Data);
			return ProviderName + ": " + Text(Data);
		}

		public object AS_GetProviderNames()
		{
			Receive("AS_GetProviderNames");
			return "Proveedores de " + user;
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			Receive("AS_GetParams", ProviderName, OwnerData);
			return ProviderName + ": " + Text(OwnerData);
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			Receive("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
			return ProviderName + ": " + Text(Row) + " " + RequestType;
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			Receive("AS_Execute", ProviderName, CommandText, Params, OwnerData);
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Receive("ProgramLogin", pDataIN);
			pDataOUT = pDataIN;
			pStError = "";
			if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
			{
				pStError = "Usuario no valido";
				return 1;
			}
			user = Convert.ToString(pDataIN[0]);
			return 0;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			Receive("Generic", pDataIN);
			pDataOUT = pDataIN;
			return pDataIN.Length;
		}

		public DateTime BuscarFechaServidor()
		{
			Receive("BuscarFechaServidor");
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			Receive("ActualizarSalidas", pStCodProg);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			Receive("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
			pDataOUT = pArrPrograma;
		}

		public int GenerarRMT(object[] pDataIN)
		{
			Receive("GenerarRMT", pDataIN);
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			Receive("AsignaEmpresa", pDataIN);
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Receive("EjecutarSQL", pDataIN);
			return Answer(pDataIN, out pDataOUT, out pStError);
		}

		public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			Receive("Procesar", pDataIn);
			return Answer(pDataIn, out pDataOut, out pStError);
		}

		public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			Receive("Progreso", pDataIn);
			return Answer(pDataIn, out pDataOut, out pStError);
		}

		public int ProcTercero(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			Receive("ProcTercero", pDataIn);
			return Answer(pDataIn, out pDataOut, out pStError);
		}

		private static int Answer(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			pDataOut = pDataIn;
			pStError = "";
			return pDataIn.Length;
		}
	}
}
