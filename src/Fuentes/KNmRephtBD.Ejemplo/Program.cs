/*
 * Logs in to the application server given by host, port and user on the command line, then prints
 * the server date. If a fourth argument is given, it runs it as SQL and prints its rows or the
 * error. Finally it prints the provider names.
 */
using System;

namespace KNmRephtBD.Ejemplo
{
	// Hace la parte del anfitrión COM: KNmRephtBD.Ejemplo.exe servidor puerto usuario [sql]
	public static class Program
	{
		public static int Main(string[] args)
		{
			KNmRepht repht = new KNmRepht();
			repht.Set_Appserver(args[0], args[1]);
			object datos;
			string error;
			if (repht.ProgramLogin(new object[] { args[2] }, out datos, out error) == 1)
			{
				Console.WriteLine(error);
				return 1;
			}
			Console.WriteLine(repht.BuscarFechaServidor());
			if (args.Length > 3)
			{
				if (repht.EjecutarSQL(new object[] { args[3] }, out datos, out error) == 1)
				{
					Console.WriteLine(error);
				}
				else
				{
					foreach (object fila in (object[])datos)
					{
						Console.WriteLine(fila);
					}
				}
			}
			Console.WriteLine(repht.AS_GetProviderNames());
			repht.Dispose();
			return 0;
		}
	}
}
