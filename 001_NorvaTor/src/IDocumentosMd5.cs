/*
 * Contract for an object that carries a settable Md5 string and a settable TerminoIndexar flag.
 */
namespace NorvaTor.Core
{
	public interface IDocumentosMd5
    {
        string Md5 { get; set; }
        bool TerminoIndexar { get; set; }
    }
}
