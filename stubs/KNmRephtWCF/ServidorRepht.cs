// Stand-in: reemplaza el servidor de aplicación KNmRephtWCF, que aquí no se tiene. Guarda los datos en una base SQLite en memoria.
using KNmRephtBD.ServiceReference;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace KNmRephtWCF
{
	// Mono sólo devuelve el mensaje de una FaultException con IncludeExceptionDetailInFaults.
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class ServidorRepht : IKNmRephtWCF
	{
		private static readonly SqliteConnection conexion = Abrir();

		private string usuario;

		private string empresa;

		public static ServiceHost Iniciar(int puerto)
		{
			ServiceHost host = new ServiceHost(typeof(ServidorRepht));
			host.AddServiceEndpoint(typeof(IKNmRephtWCF), new NetTcpBinding(SecurityMode.None), string.Format("net.tcp://localhost:{0}/KNmRephtWCF", puerto));
			host.Open();
			return host;
		}

		public static void Main(string[] args)
		{
			int puerto = args.Length > 0 ? int.Parse(args[0]) : 8733;
			Iniciar(puerto);
			Console.WriteLine("KNmRephtWCF en net.tcp://localhost:{0}/KNmRephtWCF", puerto);
			Thread.Sleep(Timeout.Infinite);
		}

		private static SqliteConnection Abrir()
		{
			SqliteConnection nueva = new SqliteConnection("Data Source=:memory:");
			nueva.Open();
			new SqliteCommand("create table salidas(programa, usuario, empresa, fecha); create table rmt(id integer primary key, datos, usuario); create table programas(codigo, ruta)", nueva).ExecuteNonQuery();
			return nueva;
		}

		private static SqliteCommand Comando(string sql, object[] valores)
		{
			SqliteCommand comando = new SqliteCommand(sql, conexion);
			foreach (object valor in valores ?? new object[0])
			{
				comando.Parameters.Add(new SqliteParameter { Value = valor });
			}
			return comando;
		}

		// Filas como texto: valores separados por tabulador; a lo sumo maximo filas (todas si es negativo).
		private static List<object> Consultar(string sql, object[] valores, int maximo = -1)
		{
			List<object> filas = new List<object>();
			lock (conexion)
			{
				using (SqliteDataReader lector = Comando(sql, valores).ExecuteReader())
				{
					while (filas.Count != maximo && lector.Read())
					{
						object[] fila = new object[lector.FieldCount];
						lector.GetValues(fila);
						filas.Add(string.Join("\t", fila));
					}
				}
			}
			return filas;
		}

		private void Sesion()
		{
			if (usuario == null)
			{
				throw new FaultException("Sesión no iniciada");
			}
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			string nombre = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
			if (nombre == "")
			{
				pDataOUT = new object[0];
				pStError = "Usuario requerido";
				return 1;
			}
			usuario = nombre;
			pDataOUT = new object[] { usuario };
			pStError = "";
			return 0;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			Sesion();
			empresa = Convert.ToString(pDataIN[0]);
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			Sesion();
			Consultar("insert into salidas values (?, ?, ?, ?)", new object[] { pStCodProg, usuario, empresa, DateTime.Now });
		}

		public DateTime BuscarFechaServidor()
		{
			Sesion();
			return DateTime.Now;
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			Sesion();
			pDataOUT = new object[pArrPrograma.Length];
			for (int i = 0; i < pArrPrograma.Length; i++)
			{
				List<object> ruta = Consultar("select ruta from programas where codigo = ?", new object[] { pArrPrograma[i] });
				pDataOUT[i] = ruta.Count > 0 ? ruta[0] + " " + pStParams : "";
			}
		}

		public int GenerarRMT(object[] pDataIN)
		{
			Sesion();
			return Convert.ToInt32(Consultar("insert into rmt(datos, usuario) values (?, ?); select last_insert_rowid()", new object[] { string.Join("\t", pDataIN), usuario })[0]);
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			Sesion();
			pDataOUT = pDataIN;
			return pDataIN.Length;
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Sesion();
			try
			{
				pDataOUT = Consultar(Convert.ToString(pDataIN[0]), pDataIN.Skip(1).ToArray()).ToArray();
				pStError = "";
				return 0;
			}
			catch (SqliteException exception)
			{
				pDataOUT = new object[0];
				pStError = exception.Message;
				return 1;
			}
		}

		public object AS_GetProviderNames()
		{
			Sesion();
			return string.Join("\n", Consultar("select name from sqlite_master where type = 'table'", null));
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			Sesion();
			List<object> filas = Consultar(string.IsNullOrEmpty(CommandText) ? "select * from " + ProviderName : CommandText, Params, Count);
			RecsOut = filas.Count;
			return string.Join("\n", filas);
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			Sesion();
			try
			{
				Consultar(Convert.ToString(Delta), null);
				ErrorCount = 0;
				return null;
			}
			catch (SqliteException exception)
			{
				ErrorCount = 1;
				return exception.Message;
			}
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			Sesion();
			return string.Join("\t", Data);
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			Sesion();
			return string.Join("\t", Consultar("select name from pragma_table_info(?)", new object[] { ProviderName }));
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			Sesion();
			return string.Join("\n", Consultar("select * from " + ProviderName + " where rowid = ?", new object[] { Row }));
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			Sesion();
			object[] valores = Params == null || "".Equals(Params) ? null : new object[] { Params };
			lock (conexion)
			{
				OwnerData = Comando(CommandText, valores).ExecuteNonQuery();
			}
		}
	}
}
