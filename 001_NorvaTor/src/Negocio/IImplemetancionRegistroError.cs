namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Plataforma que entrega su registro de errores.
    /// </summary>
    public interface IImplemetancionRegistroError
    {
        /// <summary>
        /// Has a setter, so the reporter can be assigned or replaced after the object is built.
        /// </summary>
        IRegistroError RegistroError { get; set; }
    }
}
