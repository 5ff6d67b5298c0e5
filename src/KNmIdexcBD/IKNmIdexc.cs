/*
 * Exposes a COM-visible object that forwards each call from a COM client to a WCF service channel.
 * Along the way it reshapes arguments: plain objects become object[] and DBNull becomes a
 * placeholder value. It also turns service exceptions into COMException. Set_Appserver has to run
 * first, because it remembers the server and service and creates the channel that every other
 * method calls through. ProgramLogin stores its input so that InicializaServer can later rebuild
 * the channel, log in again and let some methods retry once. Dispose releases the channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Midas;
using KNmIdexcBD.ServiceReference;
using KactusDiscovery;

namespace KNmIdexcBD
{
	// NOTE: For information on adding or removing methods in this interface, please see the article
	// "How to Add and Remove Methods from an Existing COM Interface" in the Visual Studio .NET Help.
	[GuidAttribute("7B6237E8-D347-47DB-B092-BE24CB049CE8"), ComVisibleAttribute(true)]
	public interface IKNmIdexc
	{
		/// <summary>
		/// A COM client calls Set_Appserver before anything else; until then the implementing class
		/// has no channel, and any other call fails.
		/// </summary>
		void Set_Appserver(string server, string service);
		int ProgramLogin(object p_data_in, out Object p_data_out, out  string p_txtError);
		int Generic(object pDataIN, out object pDataOUT);
		DateTime BuscarFechaServidor();
		void ActualizarSalidas(string pStCodProg);
		void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
		int GenerarRMT(object pDataIN);
		void AsignaEmpresa(object pDataIN);
		int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
		int Procesar(object pDataIn, out object pDataOut, out string pStError);
		int Progreso(object pDataIn, out object pDataOut, out string pStError);
		int ProcTercero(object pDataIn, out object pDataOut, out string pStError);
		
	}

	/// <summary>
	/// AutoDual exposes a dual class interface, and the ProgId lets COM clients create the object
	/// by name.
	/// </summary>
	[GuidAttribute("063A6A19-93EF-49A6-93F7-C31925D1B3E8"), ProgId("KNmIdexcBD.KNmIdexc"), ComVisibleAttribute(true), ClassInterface(ClassInterfaceType.AutoDual)]
    public class KNmIdexc : IKNmIdexc, Midas.IAppServer, IDisposable
	{
        /// <summary>
        /// Fixed text about an exceeded inactivity time, appended to the exception type name when a
        /// call hits a timeout or communication failure that is not retried.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

		/// <summary>
		/// Stays null until Set_Appserver runs, and is replaced each time InicializaServer
		/// reconnects.
		/// </summary>
		private IAppServiceWcf com = null;

		/// <summary>
		/// Holds the most recent ProgramLogin input so that InicializaServer can log in again with
		/// the same data after rebuilding the channel.
		/// </summary>
		private object g_data_in;
		/// <summary>
		/// Receives the re-login output and error text from InicializaServer; nothing else here
		/// reads them.
		/// </summary>
		private object g_data_out;
		private string g_Txterror;
		/// <summary>
		/// Kept so that a reconnect can rebuild the channel to the same endpoint without the caller
		/// supplying it again.
		/// </summary>
		private string g_server, g_service;

		/// <summary>
		/// Forwards a delta to the service, reconnecting and retrying once on a communication
		/// failure.
		/// </summary>
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out  int ErrorCount, ref object OwnerData)
		{
			try
			{
				object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				// A null result is returned as DBNull.Value, which COM interop marshals as a Null
				// variant instead of an empty one.
				if (data == null)
				{
					return DBNull.Value;
				}
				else
				{
					return data;
				}
			}
			catch(FaultException ex)
			{
                // A FaultException carries the service-side error; only its message is passed on
                // to the COM client.
                throw (new COMException(ex.Message));
			}
            catch (CommunicationException)
            {
                // The retry runs inside the catch block, so if it fails too, its exception leaves
                // the method as is rather than being wrapped by the later catch clauses.
                InicializaServer();
                object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (data == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return data;
                }
            }
            catch (TimeoutException ex)
            {
                // Timeouts are not retried here; the type name and Message are joined with no
                // separator.
                throw (new COMException(ex.GetType().FullName + Message));
            }
			catch(Exception ex)
			{
				throw(new COMException(ex.GetType().FullName + ex.Message));
			}
		}

		/// <summary>
		/// Normalizes the command text and parameters into the array form the service contract
		/// needs, then fetches records, retrying after reconnect on both communication and timeout
		/// failures.
		/// </summary>
		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
			if (CommandText == null) CommandText = "";
			// DBNull becomes an empty string so that the following test wraps it as a one-element
			// array.
			if (Params is DBNull) Params = "";
			object[] objParams;

			// An object[] passes through unchanged; any other value is wrapped, so Params = 5
			// becomes {5} and DBNull becomes {""}.
			if(Params is object[] && (!(Params is DBNull)))
			{
				objParams = (object[])Params;
			}
			else
			{
				objParams = new object[]{Params};
			}

			try
			{
				object data = com.AS_GetRecords(ProviderName,Count,out RecsOut,Options, CommandText, ref objParams, ref OwnerData);
				// Any array the service returns through objParams is not copied back; the caller's
				// Params always ends up as an empty string.
				Params = "";
				return data;
			}
			catch(FaultException ex)
			{
				throw (new COMException(ex.Message));
			}
            catch (CommunicationException)
            {
                InicializaServer();
                object data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objParams, ref OwnerData);
                Params = "";
                return data;
            }
            catch (TimeoutException)
            {
                // Unlike most methods here, a timeout also triggers a reconnect and a single
                // retry.
                InicializaServer();
                object data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objParams, ref OwnerData);
                Params = "";
                return data;
            }
			catch(Exception ex)
			{
				throw (new COMException(ex.GetType().FullName + ex.Message));
			}
		}

		/// <summary>
		/// Sends a request to a named provider, reconnecting and retrying once on a communication
		/// failure.
		/// </summary>
		public object AS_DataRequest(string ProviderName, object Data)
		{
			object[] objData;

			// This cast runs outside the try, so a non-array, non-DBNull Data reaches the caller
			// as an InvalidCastException rather than a COMException.
			if(!(Data is DBNull))
			{
				objData = (object[])Data;
			}
			else
			{
				// DBNull is replaced by a one-element array holding an empty string.
				objData = new object[]{""};
			}				
			
			try
			{
				return com.AS_DataRequest(ProviderName, objData);
			}
			catch(FaultException ex)
			{
				throw (new COMException(ex.Message));
			}
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, objData);
            }
            catch (TimeoutException ex)
            {
                throw (new COMException(ex.GetType().FullName +Message ));
            }
            catch (Exception ex)
            {
				throw (new COMException(ex.GetType().FullName + ex.Message));
			}			
		}

		/// <summary>
		/// Returns the service's provider names, with the same reconnect-and-retry-once rule for
		/// communication failures.
		/// </summary>
		public object AS_GetProviderNames()
		{
			try
			{
				return com.AS_GetProviderNames();
			}
			catch(FaultException ex)
			{
				throw (new COMException(ex.Message));
			}
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw (new COMException(ex.GetType().FullName +Message ));
            }
            catch (Exception ex)
			{
				throw (new COMException(ex.GetType().FullName + ex.Message));
			}			
		}

		/// <summary>
		/// Forwards a parameter request; communication failures reconnect and retry once, and
		/// timeouts are reported with Message.
		/// </summary>
		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			try
			{
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch(FaultException ex)
			{
				throw (new COMException(ex.Message));
			}
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw (new COMException(ex.GetType().FullName +Message ));
            }
            catch (Exception ex)
			{
				throw (new COMException(ex.GetType().FullName + ex.Message));
			}										
		}

		/// <summary>
		/// Forwards a row request under the same error rules as AS_GetParams.
		/// </summary>
		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			try
			{
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch(FaultException ex)
			{
				throw (new COMException(ex.Message));
			}
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw (new COMException(ex.GetType().FullName +Message ));
            }
            catch (Exception ex)
			{
				throw (new COMException(ex.GetType().FullName + ex.Message));
			}										
		}

		/// <summary>
		/// Runs a provider command with no retry; a communication failure becomes a COMException
		/// carrying only its own message.
		/// </summary>
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch(FaultException ex)
			{
				throw (new COMException(ex.Message));
			}
			catch(CommunicationException ex)
			{
				throw (new COMException(ex.Message));
			}
            catch (TimeoutException ex)
            {
                throw (new COMException(ex.GetType().FullName +Message ));
            }
            catch (Exception ex)
			{
				throw (new COMException(ex.GetType().FullName + ex.Message));
			}
		}

		/// <summary>
		/// Logs in on the current channel and reports communication and timeout failures through
		/// the return value and error text instead of throwing.
		/// </summary>
		public int ProgramLogin(object  p_data_in, out object p_data_out, out string p_txtError)
		{
			try
			{
				// The input is saved before the cast so that a later reconnect can repeat exactly
				// this login.
				g_data_in = p_data_in;
				object[] objDataIn = (object[])p_data_in;
				object[] objDataOut;
				int data = com.ProgramLogin(objDataIn, out objDataOut, out p_txtError);
				p_data_out = objDataOut;
				return data;
			}
			catch(FaultException ex)
			{
				throw (new COMException(ex.Message));
			}
			catch(CommunicationException ex)
			{
				// The output becomes a boxed 0 and the result 0; InicializaServer treats only 1 as
				// failure, so a failed re-login of this kind does not stop the caller's retry.
				p_data_out = 0;
				p_txtError = ex.Message;
				return 0;
			}
			catch(TimeoutException ex)
			{
				p_data_out = 0;
				p_txtError = ex.Message;
				return 0;
			}
			catch(Exception ex)
			{
				throw (new COMException(ex.Message));
			}
		}

		/// <summary>
		/// Generic request with no retry; a DBNull input is sent as {""}.
		/// </summary>
		public int Generic(object pDataIN, out object pDataOUT)
		{
            object[] objDataIN;

            if (pDataIN is DBNull)
            {
                objDataIN = new object[] { "" };
            }
            else
            {
                // This cast is outside the try, so a non-array input escapes as an
                // InvalidCastException.
                objDataIN = (object[])pDataIN;
            }

			try
			{
                object[] objDataOUT;
                int data = com.Generic(objDataIN, out objDataOUT);
                pDataOUT = objDataOUT;
				return data;
			}
			catch(FaultException ex)
			{
				throw (new COMException(ex.Message));
			}
            catch (CommunicationException ex)
            {
                // Communication failures are not retried here; they surface as the type name
                // followed by Message.
                throw (new COMException(ex.GetType().FullName+ Message ));
            }
            catch (TimeoutException ex)
            {
                throw (new COMException(ex.GetType().FullName +Message ));
            }
            catch (Exception ex)
			{
				throw (new COMException(ex.GetType().FullName + ex.Message));
			}
		}

		/// <summary>
		/// Reads the server's date and time; failures are wrapped with a two-space separator after
		/// the type name.
		/// </summary>
		public DateTime BuscarFechaServidor()
		{
			try
			{
				return com.BuscarFechaServidor();
			}
			catch(FaultException ex)
			{
				throw (new COMException(ex.Message));
			}
            catch (CommunicationException ex)
            {
                throw (new COMException(ex.GetType().FullName+"  "+Message ));
            }
            catch (TimeoutException ex)
            {
                throw (new COMException(ex.GetType().FullName + "  " + Message));
            }
			catch(Exception ex)
			{
				throw (new COMException(ex.GetType().FullName + "  " + ex.Message));
			}
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			try
			{
				com.ActualizarSalidas(pStCodProg);
			}
			catch(FaultException ex)
			{
				throw (new COMException(ex.Message));
			}
            catch (CommunicationException ex)
            {
                throw (new COMException(ex.GetType().FullName + "  " + Message));
			}
            catch (TimeoutException ex)
            {
                throw (new COMException(ex.GetType().FullName + "  " + Message));
			}
			catch(Exception ex)
			{
				throw (new COMException(ex.GetType().FullName + "  " + ex.Message));
			}
		}

		/// <summary>
		/// Casts the program array and returns the service's output array, with no retry on any
		/// failure.
		/// </summary>
		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
		{
			try
			{
				
				object[] objDataIN = (object[])pArrPrograma;
				object[] objDataOut;
				com.BuscarPathProgramaArreglo(objDataIN, pStParams, pStTipUsua, pStCodUsua, out objDataOut);
				pDataOUT = objDataOut;
			}
			catch(FaultException ex)
			{
				throw (new COMException(ex.Message));
			}
			catch(CommunicationException ex)
			{
                throw (new COMException(ex.GetType().FullName + "  " + Message));
			}
            catch (TimeoutException ex)
            {
                throw (new COMException(ex.GetType().FullName + "  " + Message));
			}
			catch(Exception ex)
			{
				throw (new COMException(ex.GetType().FullName + "  " + ex.Message));
			}
		}

		/// <summary>
		/// Sends the input array and returns the service's integer result; a cast failure is
		/// wrapped by the last catch.
		/// </summary>
		public int GenerarRMT(object pDataIN)
		{
			try
			{
                object[] objDataIN = (object[])pDataIN;
				return com.GenerarRMT(objDataIN);
			}
			catch(FaultException ex)
			{
				throw (new COMException(ex.Message));
			}
			catch(CommunicationException ex)
			{
                throw (new COMException(ex.GetType().FullName + "  " + Message));
			}
            catch (TimeoutException ex)
            {
                throw (new COMException(ex.GetType().FullName + "  " + Message));
			}
            catch (Exception ex)
            {
               throw (new COMException(ex.GetType().FullName + "  " + ex.Message));
			}
		}
		
		/// <summary>
		/// Sends the input array with no result and no retry.
		/// </summary>
		public void AsignaEmpresa(object pDataIN)
		{
			try
			{
				object[] objDataIN = (object[])pDataIN;
				com.AsignaEmpresa(objDataIN);
			}
			catch(FaultException ex)
			{
				throw (new COMException(ex.Message));
			}
			catch(CommunicationException ex)
			{
                throw (new COMException(ex.GetType().FullName + "  " + Message));
			}
			catch(TimeoutException ex)
			{
                throw (new COMException(ex.GetType().FullName + "  " + Message));
			}
			catch(Exception ex)
			{
				throw (new COMException(ex.GetType().FullName + "  " + ex.Message));
			}
		}

		/// <summary>
		/// Runs SQL through the service, reconnecting and retrying once only on communication
		/// failures; timeouts are not retried.
		/// </summary>
		public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
		{
            object[] objDataIN;
            object[] objDataOUT;
            int data;


			try
            {
                objDataIN = (object[])pDataIN;
                data = com.EjecutarSQL(objDataIN, out objDataOUT, out pStError);
                pDataOUT = objDataOUT;
                return data;
            }
            catch (FaultException ex)
            {
                throw (new COMException(ex.Message));
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The input is cast again on the retry path; the cast is repeated rather than
                // reusing the variable from the try block.
                objDataIN = (object[])pDataIN;
                data = com.EjecutarSQL(objDataIN, out objDataOUT, out pStError);
                pDataOUT = objDataOUT;
                return data;
            }
            catch (TimeoutException ex)
            {
                throw (new COMException(ex.GetType().FullName + "  " + Message));
            }
			catch(Exception ex)
            { 
                throw (new COMException(ex.GetType().FullName + "  " + ex.Message));
			}
		}

        /// <summary>
        /// Like ProgramLogin, this returns 0 with the error text on communication or timeout
        /// failures instead of throwing.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
		{
			try
			{
				object[] objDataIN = (object[])pDataIn;
				object[] objDataOUT;
				int data = com.Procesar(objDataIN, out objDataOUT, out pStError);
                pDataOut = objDataOUT;
				return data;
			}
			catch(FaultException ex)
			{
				throw (new COMException(ex.Message));
			}
			catch(CommunicationException ex)
			{
				pDataOut = 0;
				pStError=ex.Message;
				return 0;
			}
			catch(TimeoutException ex)
			{
				pDataOut = 0;
				pStError=ex.Message;
				return 0;
			}
			catch(Exception ex)
			{
				throw (new COMException(ex.GetType().FullName + "  " + ex.Message));
			}
		}

        /// <summary>
        /// Reconnects and retries once on both communication and timeout failures, as AS_GetRecords
        /// does.
        /// </summary>
        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
		{
            object[] objDataIN;
            object[] objDataOUT;
            int data;

			try
            {
                objDataIN = (object[])pDataIn;
                data = com.Progreso(objDataIN, out objDataOUT, out pStError);
                pDataOut = objDataOUT;
                return data;
            }
            catch (FaultException ex)
            {
                throw (new COMException(ex.Message));
            }
            catch (CommunicationException)
            {
                InicializaServer();
                objDataIN = (object[])pDataIn;
                data = com.Progreso(objDataIN, out objDataOUT, out pStError);
                pDataOut = objDataOUT;
                return data;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                objDataIN = (object[])pDataIn;
                data = com.Progreso(objDataIN, out objDataOUT, out pStError);
                pDataOut = objDataOUT;
                return data;
            }
            catch (Exception ex)
            {
 
                throw (new COMException(ex.GetType().FullName + "  " + ex.Message));
			}
		}

        /// <summary>
        /// Makes no retry; communication and timeout failures are reported with Message.
        /// </summary>
        public int ProcTercero(object pDataIn, out object pDataOut, out string pStError)
		{
			try
			{
				object[] objDataIN = (object[])pDataIn;
				object[] objDataOUT;
				int data = com.ProcTercero(objDataIN, out objDataOUT, out pStError);
                pDataOut = objDataOUT;
				return data;
				
			}
			catch(FaultException ex)
			{
				throw (new COMException(ex.Message));
			}
			catch(CommunicationException ex)
			{
                throw (new COMException(ex.GetType().FullName + "  " + Message));
			}
			catch(TimeoutException ex)
			{
                throw (new COMException(ex.GetType().FullName + "  " + Message));
			}
			catch(Exception ex)
			{
				throw (new COMException(ex.GetType().FullName + "  " + ex.Message));
			}
		}

        /// <summary>
        /// Rebuilds the channel to the saved endpoint and logs in again with the saved input, so it
        /// depends on earlier Set_Appserver and ProgramLogin calls.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_server, g_service);
            // A login result of 1 is treated as failure, and its error text is thrown; any other
            // result lets the caller go on to its retry.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

		/// <summary>
		/// Remembers the endpoint for later reconnects and replaces the current channel with the
		/// one from a new ServiceWrapper.
		/// </summary>
		public void Set_Appserver(string server, string service)
		{
			g_server = server;
			g_service = service;
            this.com = new ServiceWrapper<IAppServiceWcf>(server, service).Channel;
		}

		private void OnChannelFaulted(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Releases the channel; does nothing if Set_Appserver never ran.
		/// </summary>
		public void Dispose()
		{
			if (com != null)
			{
				// The cast relies on the channel object also implementing IClientChannel, as WCF
				// channel proxies do.
				IClientChannel channel = (IClientChannel)com;
				if (channel.State == CommunicationState.Faulted)
				{
					// A faulted WCF channel cannot be closed gracefully and Close would throw, so
					// it is aborted instead.
					channel.Abort();
				}
				else
				{
					channel.Close();
				}
			}
		}
	}
}
