/*
 * Response that carries one customer's delivery address together with the status fields inherited
 * from DtoRespuesta.
 */
namespace NorvaTor.Core.Negocio
{
	using System.Runtime.Serialization;

	/// <summary>
	/// The contract name differs from the class name, so DataContractSerializer reads and writes
	/// this type as ConsultarDomiciliosClienteRespuestaDto.
	/// </summary>
	[DataContract(Name = "ConsultarDomiciliosClienteRespuestaDto", Namespace = "Zalvazo.Internet.DataContract.Clientes")]
	public class ConsultarDireccionEnvioClienteRespuestaDto : DtoRespuesta
	{
		public ConsultarDireccionEnvioClienteRespuestaDto() { }
		public ConsultarDireccionEnvioClienteRespuestaDto(EstatusProceso estatus, string mensajeEstatus)
			: base(estatus, mensajeEstatus) { }

		[DataMember()]
		public DireccionDto DomicilioEntrega { get; set; }
	}
}
