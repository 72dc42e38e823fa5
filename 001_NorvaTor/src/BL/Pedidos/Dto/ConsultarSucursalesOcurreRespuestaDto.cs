/*
 * Response to the Ocurre branch lookup, pairing the inherited status and message with a list of
 * SucursalOcurreDto branches.
 */
using NorvaTor.Core.Negocio;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.Pedidos.Dto
{
	[DataContract]
	public class ConsultarSucursalesOcurreRespuestaDto : DtoRespuesta
	{
		public ConsultarSucursalesOcurreRespuestaDto()
		{
		}

		public ConsultarSucursalesOcurreRespuestaDto(EstatusProceso estatusProceso, string mensajeProceso) : base(estatusProceso, mensajeProceso)
		{
		}

		/// <summary>
		/// Both constructors leave this null, so it must be set before it is read.
		/// </summary>
		[DataMember]
		public List<SucursalOcurreDto> Sucursales {get; set;}
	}
}
