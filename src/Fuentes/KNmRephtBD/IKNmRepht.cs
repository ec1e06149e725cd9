/*
 * Declares the contract, under a fixed interface GUID, through which COM clients choose the
 * server, log in and make generic, SQL, date and program-path calls, all with variant object
 * arguments.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmRephtBD
{
	[Guid("8BCB560F-8B45-4601-AFD3-49811DD7F3A4")]
	[ComVisible(true)]
	public interface IKNmRepht
	{
		void Set_Appserver(string servidor, string puerto);

		int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

		int Generic(object pDataIN, out object pDataOUT);

		DateTime BuscarFechaServidor();

		void ActualizarSalidas(string pStCodProg);

		void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

		int GenerarRMT(object pDataIN);

		void AsignaEmpresa(object pDataIN);

		int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
	}
}
