// Espacios de nombres que los archivos nombran con "using" y que ya no tienen tipos en este proyecto.
namespace NorvaTor.Core.BD.Modelos { }
namespace NorvaTor.Core.Modelos { }
namespace NorvaTor.Core.Helper { }
namespace NorvaTor.Core.Utilidades { }
namespace NorvaTor.Core.Entidades { }
namespace NorvaTor.Core.ServiciosUtilitarios { }
namespace NorvaTor.Core.Datos.InformacionPedidoCreada { }
namespace NorvaTor.Core.BL.Promociones.Dto { }
namespace NorvaTor.Core.BL.OrdenDeTrabajo.Dto { }
namespace NorvaTor.Core.BL.FormasPago.Negocio { }
namespace NorvaTor.Core.SL.Compras.Dto { }
namespace NorvaTor.Core.SL.Promociones.Dto { }
namespace NorvaTor.Core.SL.Premia.Dto.Request { }
namespace NorvaTor.Core.SL.Premia.Dto.Response { }
namespace NorvaTor.Core.SL.Productos.Dto.Response { }
namespace NorvaTor.Core.SL.Verificador.Dto { }
namespace NorvaTor.Core.SL.Venta.Dto.Response { }
