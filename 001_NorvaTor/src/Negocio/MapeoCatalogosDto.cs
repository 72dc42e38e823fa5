/*
 * Plain classes for a catalog page map: the constructor always creates a Pages holder, but its
 * page array stays null until it is assigned.
 */
namespace NorvaTor.Core.Negocio
{
    public class MapeoCatalogoDto
    {
        public MapeoCatalogoDto()
        {
            this.pages = new Pages();
        }

        public Pages pages { get; set; }
    }

    public class Page
    {
        public string text { get; set; }
        public int ID { get; set; }
    }

    public class Pages
    {
        public Page[] page { get; set; }
    }
}
