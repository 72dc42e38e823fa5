/*
 * Unserialized in-memory contact entry whose name, phone and email are set through the constructor
 * and can still be changed afterwards.
 */
namespace NorvaTor.Core.Negocio
{
    public class ItemContactoAgenda
    {
        public ItemContactoAgenda(string NombreContacto, string TelefonoContacto, string EmailContacto)
        {
            // The parameters share the property names, so without "this." each line would only
            // assign the parameter to itself.
            this.NombreContacto = NombreContacto;
            this.TelefonoContacto = TelefonoContacto;
            this.EmailContacto = EmailContacto;
        }

        public string NombreContacto { get; set; }
        public string TelefonoContacto { get; set; }
        public string EmailContacto { get; set; }
    }
}
