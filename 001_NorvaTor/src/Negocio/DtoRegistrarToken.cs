/*
 * Request data to register a device token for a customer, with the platform as an int plus device
 * and language ids.
 */
namespace NorvaTor.Core.Negocio
{
	public class RegistrarTokenDto
	{
		public RegistrarTokenDto() : base() { }
		public string ClaveCliente { get; set; }
		public int Plataforma { get; set; }
		public string Token { get; set; }
		public string DispositivoId { get; set; }
		public string IdiomaId { get; set; }
	}
}
