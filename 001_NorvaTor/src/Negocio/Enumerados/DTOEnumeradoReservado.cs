/*
 * Defines three enumerations: product kinds, the result of reserving one alternative, and the
 * outcomes of ResultadoEliminarPreparacion. Each member carries an EnumMember label.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio.Enumerados
{
    /// <summary>
    /// The numeric values 0 to 5 match the EnumMember labels, so NoDefinido is also the value of an
    /// unset field.
    /// </summary>
    public enum EnumTipoProducto
    {
        [EnumMember(Value = "0")]
        NoDefinido,
        [EnumMember(Value = "1")]
        Normal,
        [EnumMember(Value = "2")]
        PromocionFlete,
        [EnumMember(Value = "3")]
        Promocion2x1,
        [EnumMember(Value = "4")]
        Regalo,
        [EnumMember(Value = "5")]
        PromocionPoliza
    }

    /// <summary>
    /// Numeric values follow the order of declaration, with OK at 0 and NegadoPromocion at 1. The
    /// EnumMember labels are even numbers that jump from 12 to 20, so they do not match casts to
    /// int: (int)EnBusqueda is 9, while its label is "24".
    /// </summary>
    public enum ResultadoReservadoAlternativa
    {
        [EnumMember(Value = "0")]
        OK,
        [EnumMember(Value = "2")]
        NegadoPromocion,
        [EnumMember(Value = "4")]
        NegadoStockInsuficiente,
        [EnumMember(Value = "6")]
        NegadoInventarioInsuficiente,
        [EnumMember(Value = "8")]
        ReservadoForaneo,
        [EnumMember(Value = "10")]
        NegadoTallaNoDefinida,
        [EnumMember(Value = "12")]
        NegadoBusqueda,
        [EnumMember(Value = "20")]
        ErrorExcepcion,
        [EnumMember(Value = "22")]
        LimitePedidoExcedido,
        [EnumMember(Value = "24")]
        EnBusqueda
    }

    public enum ResultadoEliminarPreparacion
    {
        [EnumMember(Value = "SinCambio")]
        SinCambio,
        [EnumMember(Value = "LimpiarPedido")]
        LimpiarPedido,
        [EnumMember(Value = "QuitarUnidades")]
        QuitarUnidades,
        [EnumMember(Value = "QuitarPromocionFlete")]
        QuitarPromocionFlete
    }
}
