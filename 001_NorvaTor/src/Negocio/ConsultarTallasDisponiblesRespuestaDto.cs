/*
 * Response that lists available sizes as TallasConsultaDto items, with inherited status fields.
 * Its data contract gives an explicit name and namespace.
 */
namespace NorvaTor.Core.Negocio
{
	using System.Runtime.Serialization;
	using System.Collections.Generic;
	
	[DataContract(Name = "ConsultarTallasDisponiblesRespuestaDto", Namespace = "Zalvazo.Internet.DataContract.Almacen")]
	public class ConsultarTallasDisponiblesRespuestaDto : DtoRespuesta
	{
		/// <summary>
		/// This constructor passes status and message to DtoRespuesta, and the parameterless one
		/// below serves deserialization.
		/// </summary>
		public ConsultarTallasDisponiblesRespuestaDto(EstatusProceso estatusProceso, string mensajeEstatusProceso) 
			: base(estatusProceso, mensajeEstatusProceso) { }

		public ConsultarTallasDisponiblesRespuestaDto() { }

		[DataMember()]
		public List<TallasConsultaDto> Tallas { get; set; }
	}
}
