namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Regalo del programa Stellar en el pedido (PedidoGlobal.RegalosPorPromocion); nadie lee aún sus datos.
    /// </summary>
    public class ItemProgramaStellar
    {
    }
}
