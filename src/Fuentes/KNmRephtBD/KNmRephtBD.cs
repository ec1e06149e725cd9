/*
 * Exposes a COM class that forwards each call to a session-based WCF service channel and reports
 * service failures to COM callers as COMException. Set_Appserver must run first to build the
 * channel and record server and port. ProgramLogin then stores its input, so InicializaServer can
 * rebuild the channel and log in again. Several methods respond to a CommunicationException or
 * TimeoutException by reconnecting that way and repeating the call once, while others only report
 * the failure. Incoming variants are reshaped into object arrays for the service, and Dispose
 * closes or aborts the channel.
 */
using KactusDiscovery;
using KNmRephtBD.ServiceReference;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KNmRephtBD
{
	[ProgId("KNmRephtBD.KNmRepht")]
	[Guid("2595fbc2-a8b8-4844-a878-e05c2edd3563")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	public class KNmRepht : IKNmRepht, Midas.IAppServer, IDisposable
	{
		/// <summary>
		/// Client channel to the service. It is null until Set_Appserver runs and is replaced on
		/// each reconnect by InicializaServer.
		/// </summary>
		private IKNmRephtWCF com;

		/// <summary>
		/// Last input passed to ProgramLogin, kept so InicializaServer can repeat the login on a
		/// new channel. It stays null if ProgramLogin was never called.
		/// </summary>
		private object g_data_in;

		private object g_data_out;

		/// <summary>
		/// Error text from a reconnect's login, used as the COMException message when that login
		/// returns 1.
		/// </summary>
		private string g_Txterror;

		/// <summary>
		/// Server and port from the last Set_Appserver call, reused by InicializaServer to build a
		/// fresh channel.
		/// </summary>
		private string g_servidor;

		private string g_puerto;

		/// <summary>
		/// Fixed user-facing text appended after the exception type name when a call times out or,
		/// in some methods, loses communication, in place of the exception's own message.
		/// </summary>
		private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

		public KNmRepht()
		{
		}

		/// <summary>
		/// Rebuilds the channel and logs in again with the stored input. The contract requires a
		/// session, so a new channel has no login state and the login must be repeated before any
		/// retry. A result of 1, which ProgramLogin also returns for communication and timeout
		/// errors, becomes a COMException carrying the error text.
		/// </summary>
		private void InicializaServer()
		{
			Set_Appserver(g_servidor, g_puerto);
			if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
			{
				throw new COMException(g_Txterror);
			}
		}

		/// <summary>
		/// Sends a delta to the service. A null result is returned as DBNull.Value, which COM
		/// interop marshals as a Null variant rather than an empty one.
		/// </summary>
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			object variable;
			try
			{
				variable = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (variable != null)
				{
					return variable;
				}
				else
				{
					return DBNull.Value;
				}
			}
			catch (FaultException faultException)
			{
				// FaultException derives from CommunicationException, so this handler must stay
				// ahead of the retry handler. Otherwise an error reported by the service itself
				// would trigger a reconnect and a second send.
				FaultException faultException1 = faultException;
				throw new COMException(faultException1.Message);
			}
			catch (CommunicationException)
			{
				// The connection failed, not the service logic, so the code reconnects and resends
				// once. An exception from this second attempt is not caught by the sibling
				// handlers and reaches the caller unchanged.
				InicializaServer();
				variable = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (variable != null)
				{
					return variable;
				}
				else
				{
					return DBNull.Value;
				}
			}
			catch (TimeoutException)
			{
				// TimeoutException is not a CommunicationException, so it needs its own
				// reconnect-and-retry branch.
				InicializaServer();
				variable = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (variable != null)
				{
					return variable;
				}
				else
				{
					return DBNull.Value;
				}
			}
			catch (Exception exception3)
			{
				Exception exception2 = exception3;
				// Any other exception becomes a COMException whose message is the type's full name
				// followed directly by its message, with no separator, e.g.
				// "System.InvalidCastException" then the text.
				throw new COMException(string.Concat(exception2.GetType().FullName, exception2.Message));
			}
		}

		/// <summary>
		/// Brings the COM arguments into the shape the service signature needs, a non-null
		/// CommandText and an object array for Params, then fetches records.
		/// </summary>
		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
			object[] objArray;
			object variable;
			if (CommandText == null)
			{
				CommandText = "";
			}
			// DBNull is first replaced by an empty string, so the wrap below sends {""} instead of
			// a DBNull element.
			if (Params is DBNull)
			{
				Params = "";
			}
			// A non-array value is wrapped as a single element: Params = 5 becomes {5}, and DBNull
			// becomes {""} through the step above. An existing object[] is passed through as is.
			if (!(Params is object[]) || Params is DBNull)
			{
				objArray = new object[1];
				objArray[0] = Params;
			}
			else
			{
				objArray = (object[])Params;
			}
			try
			{
				variable = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
				// Params is reset to an empty string after the call, so the caller does not
				// receive the array returned through objArray.
				Params = "";
				return variable;
			}
			catch (FaultException faultException)
			{
				FaultException faultException1 = faultException;
				throw new COMException(faultException1.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				variable = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
				Params = "";
				return variable;
			}
			catch (TimeoutException)
			{
				InicializaServer();
				variable = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
				Params = "";
				return variable;
			}
			catch (Exception exception3)
			{
				Exception exception2 = exception3;
				throw new COMException(string.Concat(exception2.GetType().FullName, exception2.Message));
			}
		}

		/// <summary>
		/// Requests data from a provider. It reconnects and retries once on a communication error
		/// but reports a timeout without retrying.
		/// </summary>
		public object AS_DataRequest(string ProviderName, object Data)
		{
			object[] data;
			// DBNull becomes a one-element array holding an empty string. Any other value is cast
			// to object[] before the try block, so a non-array argument throws
			// InvalidCastException without being turned into a COMException.
			if (!(Data is DBNull))
			{
				data = (object[])Data;
			}
			else
			{
				data = new object[1];
				data[0] = "";
			}
			try
			{
				return com.AS_DataRequest(ProviderName, data);
			}
			catch (FaultException faultException)
			{
				FaultException faultException1 = faultException;
				throw new COMException(faultException1.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				return com.AS_DataRequest(ProviderName, data);
			}
			catch (TimeoutException timeoutException1)
			{
				// A timeout here is not retried. It is reported as the type name followed directly
				// by the fixed inactivity text.
				TimeoutException timeoutException = timeoutException1;
				throw new COMException(string.Concat(timeoutException.GetType().FullName, Message));
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				throw new COMException(string.Concat(exception.GetType().FullName, exception.Message));
			}
		}

		/// <summary>
		/// Uses the same pattern as AS_DataRequest: one reconnect and retry on a communication
		/// error, and the fixed text on a timeout.
		/// </summary>
		public object AS_GetProviderNames()
		{
			try
			{
				return com.AS_GetProviderNames();
			}
			catch (FaultException faultException)
			{
				FaultException faultException1 = faultException;
				throw new COMException(faultException1.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				return com.AS_GetProviderNames();
			}
			catch (TimeoutException timeoutException1)
			{
				TimeoutException timeoutException = timeoutException1;
				throw new COMException(string.Concat(timeoutException.GetType().FullName, Message));
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				throw new COMException(string.Concat(exception.GetType().FullName, exception.Message));
			}
		}

		/// <summary>
		/// OwnerData is passed by reference straight to the service, so any value the reply sets
		/// there reaches the COM caller, including on the retried call.
		/// </summary>
		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			try
			{
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (FaultException faultException)
			{
				FaultException faultException1 = faultException;
				throw new COMException(faultException1.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (TimeoutException timeoutException1)
			{
				TimeoutException timeoutException = timeoutException1;
				throw new COMException(string.Concat(timeoutException.GetType().FullName, Message));
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				throw new COMException(string.Concat(exception.GetType().FullName, exception.Message));
			}
		}

		/// <summary>
		/// Same handling as AS_GetParams. Row is forwarded unchanged, without the array reshaping
		/// that other methods apply.
		/// </summary>
		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			try
			{
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (FaultException faultException)
			{
				FaultException faultException1 = faultException;
				throw new COMException(faultException1.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (TimeoutException timeoutException1)
			{
				TimeoutException timeoutException = timeoutException1;
				throw new COMException(string.Concat(timeoutException.GetType().FullName, Message));
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				throw new COMException(string.Concat(exception.GetType().FullName, exception.Message));
			}
		}

		/// <summary>
		/// Reports communication errors with their own message and never reconnects, so the command
		/// is sent at most once per call.
		/// </summary>
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (FaultException faultException)
			{
				FaultException faultException1 = faultException;
				throw new COMException(faultException1.Message);
			}
			catch (CommunicationException communicationException1)
			{
				CommunicationException communicationException = communicationException1;
				throw new COMException(communicationException.Message);
			}
			catch (TimeoutException timeoutException1)
			{
				TimeoutException timeoutException = timeoutException1;
				throw new COMException(string.Concat(timeoutException.GetType().FullName, Message));
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				throw new COMException(string.Concat(exception.GetType().FullName, exception.Message));
			}
		}

		/// <summary>
		/// Logs in on the current channel. The input is stored before the cast so a later reconnect
		/// replays it. A non-array input throws InvalidCastException, which the last handler turns
		/// into a COMException with only the message.
		/// </summary>
		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		{
			int num;
			try
			{
				g_data_in = p_data_in;
				object[] objArray = (object[])p_data_in;
				object[] objArray1;
				num = com.ProgramLogin(objArray, out objArray1, out p_txtError);
				p_data_out = objArray1;
			}
			catch (FaultException faultException)
			{
				FaultException faultException1 = faultException;
				throw new COMException(faultException1.Message);
			}
			catch (CommunicationException communicationException1)
			{
				CommunicationException communicationException = communicationException1;
				// Communication and timeout errors are not thrown. They return 1 with the boxed
				// integer 0 as output and the exception message as error text, the same failure
				// code that InicializaServer checks for.
				p_data_out = 0;
				p_txtError = communicationException.Message;
				return 1;
			}
			catch (TimeoutException timeoutException1)
			{
				TimeoutException timeoutException = timeoutException1;
				p_data_out = 0;
				p_txtError = timeoutException.Message;
				return 1;
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				throw new COMException(exception.Message);
			}
			return num;
		}

		/// <summary>
		/// Returns the service's result code together with its output array. DBNull input becomes
		/// {""}, and the cast of other input happens outside the try block. Nothing is retried
		/// here, and communication errors and timeouts both carry the fixed inactivity text.
		/// </summary>
		public int Generic(object pDataIN, out object pDataOUT)
		{
			object[] objArray;
			int num1;
			object[] objArray2;
			if (!(pDataIN is DBNull))
			{
				objArray = (object[])pDataIN;
			}
			else
			{
				objArray = new object[1];
				objArray[0] = "";
			}

			try
			{
				num1 = com.Generic(objArray, out objArray2);
				pDataOUT = objArray2;
				return num1;
			}
			catch (FaultException faultException)
			{
				FaultException faultException1 = faultException;
				throw new COMException(faultException1.Message);
			}
			catch (CommunicationException communicationException1)
			{
				CommunicationException communicationException = communicationException1;
				throw new COMException(string.Concat(communicationException.GetType().FullName, Message));
			}
			catch (TimeoutException timeoutException1)
			{
				TimeoutException timeoutException = timeoutException1;
				throw new COMException(string.Concat(timeoutException.GetType().FullName, Message));
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				throw new COMException(string.Concat(exception.GetType().FullName, exception.Message));
			}
		}

		/// <summary>
		/// Returns the service's date value. Failures are not retried, and these messages put two
		/// spaces between the type name and the text.
		/// </summary>
		public DateTime BuscarFechaServidor()
		{
			try
			{
				return com.BuscarFechaServidor();
			}
			catch (FaultException faultException)
			{
				FaultException faultException1 = faultException;
				throw new COMException(faultException1.Message);
			}
			catch (CommunicationException communicationException1)
			{
				CommunicationException communicationException = communicationException1;
				throw new COMException(string.Concat(communicationException.GetType().FullName, "  ", Message));
			}
			catch (TimeoutException timeoutException1)
			{
				TimeoutException timeoutException = timeoutException1;
				throw new COMException(string.Concat(timeoutException.GetType().FullName, "  ", Message));
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				throw new COMException(string.Concat(exception.GetType().FullName, "  ", exception.Message));
			}
		}

		/// <summary>
		/// Forwards the code to the service with the same no-retry reporting as
		/// BuscarFechaServidor.
		/// </summary>
		public void ActualizarSalidas(string pStCodProg)
		{
			try
			{
				com.ActualizarSalidas(pStCodProg);
			}
			catch (FaultException faultException)
			{
				FaultException faultException1 = faultException;
				throw new COMException(faultException1.Message);
			}
			catch (CommunicationException communicationException1)
			{
				CommunicationException communicationException = communicationException1;
				throw new COMException(string.Concat(communicationException.GetType().FullName, "  ", Message));
			}
			catch (TimeoutException timeoutException1)
			{
				TimeoutException timeoutException = timeoutException1;
				throw new COMException(string.Concat(timeoutException.GetType().FullName, "  ", Message));
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				throw new COMException(string.Concat(exception.GetType().FullName, "  ", exception.Message));
			}
		}

		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
		{
			object[] objArray;
			try
			{
				// The cast sits inside the try block, so a non-array argument surfaces as a
				// COMException that starts with System.InvalidCastException.
				objArray = (object[])pArrPrograma;
				object[] objArray1;
				com.BuscarPathProgramaArreglo(objArray, pStParams, pStTipUsua, pStCodUsua, out objArray1);
				pDataOUT = objArray1;
			}
			catch (FaultException faultException)
			{
				FaultException faultException1 = faultException;
				throw new COMException(faultException1.Message);
			}
			catch (CommunicationException communicationException1)
			{
				CommunicationException communicationException = communicationException1;
				throw new COMException(string.Concat(communicationException.GetType().FullName, "  ", Message));
			}
			catch (TimeoutException timeoutException1)
			{
				TimeoutException timeoutException = timeoutException1;
				throw new COMException(string.Concat(timeoutException.GetType().FullName, "  ", Message));
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				throw new COMException(string.Concat(exception.GetType().FullName, "  ", exception.Message));
			}
		}

		/// <summary>
		/// Casts the input to object[] and returns the service's integer result. Failures are
		/// reported as in BuscarFechaServidor, with no retry.
		/// </summary>
		public int GenerarRMT(object pDataIN)
		{
			object[] objArray;
			try
			{
				objArray = (object[])pDataIN;
				return com.GenerarRMT(objArray);
			}
			catch (FaultException faultException)
			{
				FaultException faultException1 = faultException;
				throw new COMException(faultException1.Message);
			}
			catch (CommunicationException communicationException1)
			{
				CommunicationException communicationException = communicationException1;
				throw new COMException(string.Concat(communicationException.GetType().FullName, "  ", Message));
			}
			catch (TimeoutException timeoutException1)
			{
				TimeoutException timeoutException = timeoutException1;
				throw new COMException(string.Concat(timeoutException.GetType().FullName, "  ", Message));
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				throw new COMException(string.Concat(exception.GetType().FullName, "  ", exception.Message));
			}
		}

		/// <summary>
		/// Casts the input inside the try block and forwards it, so invalid input and service
		/// failures both surface as a COMException.
		/// </summary>
		public void AsignaEmpresa(object pDataIN)
		{
			object[] objArray;
			try
			{
				objArray = (object[])pDataIN;
				com.AsignaEmpresa(objArray);
			}
			catch (FaultException faultException)
			{
				FaultException faultException1 = faultException;
				throw new COMException(faultException1.Message);
			}
			catch (CommunicationException communicationException1)
			{
				CommunicationException communicationException = communicationException1;
				throw new COMException(string.Concat(communicationException.GetType().FullName, "  ", Message));
			}
			catch (TimeoutException timeoutException1)
			{
				TimeoutException timeoutException = timeoutException1;
				throw new COMException(string.Concat(timeoutException.GetType().FullName, "  ", Message));
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				throw new COMException(string.Concat(exception.GetType().FullName, "  ", exception.Message));
			}
		}

		/// <summary>
		/// Runs the call with one reconnect and retry on communication errors and timeouts. Each
		/// retry branch casts the input again, and the output and error text come from the second
		/// call.
		/// </summary>
		public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
		{
			object[] objArray;
			int num;
			object[] objArray1;
			try
			{
				objArray = (object[])pDataIN;
				num = com.EjecutarSQL(objArray, out objArray1, out pStError);
				pDataOUT = objArray1;
				return num;
			}
			catch (FaultException faultException)
			{
				FaultException faultException1 = faultException;
				throw new COMException(faultException1.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				objArray = (object[])pDataIN;
				num = com.EjecutarSQL(objArray, out objArray1, out pStError);
				pDataOUT = objArray1;
				return num;
			}
			catch (TimeoutException)
			{
				InicializaServer();
				objArray = (object[])pDataIN;
				num = com.EjecutarSQL(objArray, out objArray1, out pStError);
				pDataOUT = objArray1;
				return num;
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				throw new COMException(string.Concat(exception.GetType().FullName, "  ", exception.Message));
			}
		}

		private void OnChannelFaulted(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Records server and port for later reconnects and replaces the channel with one taken
		/// from a ServiceWrapper for that address. It must run before any service call, since com
		/// is null until then.
		/// </summary>
		public void Set_Appserver(string servidor, string puerto)
		{
			g_servidor = servidor;
			g_puerto = puerto;
			com = new ServiceWrapper<IKNmRephtWCF>(servidor, puerto).Channel;
		}

		/// <summary>
		/// Releases the channel with Close when it is usable and with Abort when it is faulted,
		/// because closing a faulted WCF channel throws.
		/// </summary>
		public void Dispose()
		{
			if (com != null)
			{
				if (((IClientChannel)com).State != CommunicationState.Faulted)
				{
					((IClientChannel)com).Close();
				}
				else
				{
					((IClientChannel)com).Abort();
				}
			}
		}
	}
}
