/*
 * Runs the KNmRepht client against ServidorRepht, which is hosted in this process on a free
 * loopback port, with one host shared by every test of the class through an xUnit class fixture.
 * Tests log in through Conectar and check return codes, out values and the tab- and newline-joined
 * row strings the server builds. The server keeps its SQLite data in a static field, so the data
 * survives Servidor.Reiniciar and is shared between tests, which is why each test uses its own
 * table names and program codes.
 */
using KNmRephtWCF;
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KNmRephtBD.Tests
{
	public class Servidor : IDisposable
	{
		public readonly int Puerto;

		private ServiceHost host;

		public Servidor()
		{
			// Binding port 0 lets the OS pick a free loopback port, and the listener is stopped at
			// once so that ServiceHost can take that port.
			TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
			libre.Start();
			Puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
			libre.Stop();
			host = ServidorRepht.Iniciar(Puerto);
		}

		public void Reiniciar()
		{
			// Abort drops every open session and the user and company each one held on the server,
			// while the static database stays and the new host reuses Puerto.
			host.Abort();
			host = ServidorRepht.Iniciar(Puerto);
		}

		public void Dispose()
		{
			host.Abort();
		}
	}

	public class KNmRephtTests : IClassFixture<Servidor>
	{
		private readonly Servidor servidor;

		public KNmRephtTests(Servidor servidor)
		{
			this.servidor = servidor;
		}

		/// <summary>
		/// The login result is ignored, so a test can start from a failed login by passing an empty
		/// user.
		/// </summary>
		private KNmRepht Conectar(string usuario = "ana")
		{
			KNmRepht repht = new KNmRepht();
			repht.Set_Appserver("localhost", servidor.Puerto.ToString());
			object datos;
			string error;
			repht.ProgramLogin(new object[] { usuario }, out datos, out error);
			return repht;
		}

		/// <summary>
		/// The first element is the SQL text and the rest are its positional ? values; the helper
		/// asserts success and returns the rows.
		/// </summary>
		private static object[] Sql(KNmRepht repht, params object[] datos)
		{
			object salida;
			string error;
			Assert.Equal(0, repht.EjecutarSQL(datos, out salida, out error));
			return (object[])salida;
		}

		[Fact]
		public void ProgramLogin_DevuelveElUsuarioOExigeUno()
		{
			KNmRepht repht = Conectar("");
			object datos;
			string error;
			Assert.Equal(1, repht.ProgramLogin(new object[] { "" }, out datos, out error));
			Assert.Equal("Usuario requerido", error);
			Assert.Equal(0, repht.ProgramLogin(new object[] { "ana" }, out datos, out error));
			Assert.Equal(new object[] { "ana" }, (object[])datos);
			// A restart drops the server session, and the test expects the next login through this
			// client to report 1.
			servidor.Reiniciar();
			Assert.Equal(1, repht.ProgramLogin(new object[] { "ana" }, out datos, out error));
		}

		[Fact]
		public void SinSesion_ElErrorDelServidorLlegaComoCOMException()
		{
			KNmRepht repht = Conectar("");
			// Conectar("") leaves no user on the server, so Sesion raises a fault, and the test
			// expects the client to surface its message as a COMException.
			Assert.Equal("Sesión no iniciada", Assert.Throws<COMException>(() => repht.BuscarFechaServidor()).Message);
		}

		[Fact]
		public void EjecutarSQL_DevuelveLasFilasOElErrorDeSQLite()
		{
			KNmRepht repht = Conectar();
			Sql(repht, "create table t_sql(id, nombre)");
			Sql(repht, "insert into t_sql values (?, ?)", 1, "Ana");
			Assert.Equal(new object[] { "1\tAna" }, Sql(repht, "select * from t_sql where id = ?", 1));
			object salida;
			string error;
			Assert.Equal(1, repht.EjecutarSQL(new object[] { "selec" }, out salida, out error));
			Assert.Contains("syntax error", error);
		}

		[Fact]
		public void Generic_DevuelveLosDatosYSuCantidad()
		{
			KNmRepht repht = Conectar();
			object salida;
			Assert.Equal(2, repht.Generic(new object[] { "a", 3 }, out salida));
			Assert.Equal(new object[] { "a", 3 }, (object[])salida);
			// The test expects DBNull.Value to reach the server as a single empty string, so the
			// echoed count is 1.
			Assert.Equal(1, repht.Generic(DBNull.Value, out salida));
			Assert.Equal(new object[] { "" }, (object[])salida);
		}

		[Fact]
		public void BuscarFechaServidor_DevuelveLaHoraDelServidor()
		{
			Assert.InRange(Conectar().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
		}

		[Fact]
		public void ActualizarSalidas_RegistraProgramaUsuarioYEmpresa()
		{
			KNmRepht repht = Conectar("luis");
			repht.AsignaEmpresa(new object[] { "E01" });
			repht.ActualizarSalidas("NM001");
			Assert.Equal(new object[] { "luis\tE01" }, Sql(repht, "select usuario, empresa from salidas where programa = 'NM001'"));
		}

		[Fact]
		public void BuscarPathProgramaArreglo_DevuelveLaRutaConLosParametros()
		{
			KNmRepht repht = Conectar();
			Sql(repht, "insert into programas values ('NM002', '/kactus/nm002')");
			object salida;
			// NM002 has a row, which gives its path plus a space and "-e"; XX has none and gives
			// an empty string.
			repht.BuscarPathProgramaArreglo(new object[] { "NM002", "XX" }, "-e", "A", "ana", out salida);
			Assert.Equal(new object[] { "/kactus/nm002 -e", "" }, (object[])salida);
		}

		[Fact]
		public void GenerarRMT_DevuelveElIdDeLaFilaEscrita()
		{
			KNmRepht repht = Conectar();
			int id = repht.GenerarRMT(new object[] { "a", "b" });
			Assert.Equal(new object[] { "a\tb\tana" }, Sql(repht, "select datos, usuario from rmt where id = ?", id));
		}

		[Fact]
		public void IAppServer_ReenviaCadaLlamadaAlServidor()
		{
			KNmRepht repht = Conectar();
			Midas.IAppServer midas = repht;
			Sql(repht, "create table t_midas(id, nombre)");
			Sql(repht, "insert into t_midas values (1, 'Ana'), (2, 'Luis')");
			Assert.Contains("t_midas", ((string)midas.AS_GetProviderNames()).Split('\n'));
			int registros;
			object parametros = DBNull.Value;
			object propios = null;
			Assert.Equal("1\tAna", midas.AS_GetRecords("t_midas", 1, out registros, 0, null, ref parametros, ref propios));
			Assert.Equal(1, registros);
			parametros = 2;
			Assert.Equal("2\tLuis", midas.AS_GetRecords("t_midas", -1, out registros, 0, "select * from t_midas where id = ?", ref parametros, ref propios));
			Assert.Equal("", parametros);
			int errores;
			Assert.Equal(DBNull.Value, midas.AS_ApplyUpdates("t_midas", "update t_midas set nombre = 'Eva' where id = 1", 0, out errores, ref propios));
			Assert.Equal(0, errores);
			Assert.Contains("syntax error", (string)midas.AS_ApplyUpdates("t_midas", "updat", 0, out errores, ref propios));
			Assert.Equal(1, errores);
			Assert.Equal("", midas.AS_DataRequest("t_midas", DBNull.Value));
			Assert.Equal("id\tnombre", midas.AS_GetParams("t_midas", ref propios));
			Assert.Equal("1\tEva", midas.AS_RowRequest("t_midas", 1, 0, ref propios));
			parametros = 2;
			midas.AS_Execute("t_midas", "delete from t_midas where id >= ?", ref parametros, ref propios);
			// Only id 2 matches, so the affected-row count written to OwnerData is 1.
			Assert.Equal(1, propios);
		}

		[Fact]
		public void CaidaDelServidor_ReconectaEIniciaSesionDeNuevo()
		{
			KNmRepht repht = Conectar();
			servidor.Reiniciar();
			// The restarted server has no user for the new session, so the test expects the client
			// to reconnect and log in again as ana before running the query.
			Assert.Equal(new object[] { "ana" }, Sql(repht, "select ?", "ana"));
			servidor.Reiniciar();
			int registros;
			object parametros = null;
			object propios = null;
			Assert.Equal("1", ((Midas.IAppServer)repht).AS_GetRecords("", -1, out registros, 0, "select 1", ref parametros, ref propios));
		}

		[Fact]
		public void Dispose_CierraElCanal()
		{
			KNmRepht repht = Conectar();
			repht.Dispose();
			Assert.Throws<COMException>(() => repht.BuscarFechaServidor());
		}
	}
}
