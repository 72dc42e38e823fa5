/*
 * Drives the branch, inbox, reminder, push and link flows from the launcher and checks the dumped
 * screens, plus the backend state for changes made on the server. Runs without a session start
 * from Inicio, which only accepts the opening notice. Inbox and reminder runs add the SesionAna
 * log-in and a folder of their own, so estado.json reflects only that run. Each run's output is
 * split by Telefono.Pantallas, and p[i] is the dump of the script's i-th dump command.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace NorvaTor.Tests.Jobs
{
    /// <summary>Branches (list, map, detail with the route), notifications inbox, reminders, pushes and links, from the launcher.</summary>
    public class ServiciosTests
    {
        const string Inicio = "tap tv_aceptar\n";
        static readonly string SesionAna = Telefono.Sesion("ana@example.com", "Ana12345") + "tap btnCancelarOpcion\n";

        [Fact]
        public void LaListaDeSucursalesVaPorEstadoYElDetalleTrazaLaRutaDesdeLaUbicacion()
        {
            // The location command fixes the device position, and the same coordinates come back
            // as the Mi ubicación marker. Row 2 of the list opens the Coyoacán branch checked in
            // p[1].
            var p = Telefono.Pantallas(Telefono.Ejecutar(Inicio + "location 19.4326 -99.1332\nmenu home\nitem list_slidermenu 6\ntap imgLista\ndump\n" +
                "item lvSucursales 2\ndump"));
            Assert.Contains("fragments: FragmentListaSucursales", p[0]);
            // Cutting at lvSucursales limits the order checks below to the list itself.
            var lista = p[0].Substring(p[0].IndexOf("lvSucursales"));
            // Each state name must come before its own branches: Ciudad de México before Centro,
            // Coyoacán before Jalisco, and Jalisco before Zapopan.
            Assert.True(lista.IndexOf("\"Ciudad de México\"") < lista.IndexOf("\"Sucursal Centro\"")
                && lista.IndexOf("\"Sucursal Coyoacán\"") < lista.IndexOf("\"Jalisco\"")
                && lista.IndexOf("\"Jalisco\"") < lista.IndexOf("\"Sucursal Zapopan\""));
            Assert.Contains("\"Hidalgo 12, Ciudad de México\"", lista);
            Assert.Contains("FragmentMapaSucursalDetalle", p[1]);
            Assert.Contains("txvColonia TextView \"Del Carmen, C.P: 04100\\nCoyoacán, Ciudad de México\"", p[1]);
            Assert.Contains("marker Mi ubicación |  @ 19.4326,-99.1332", p[1]);
            Assert.Contains("marker Sucursal Coyoacán |  @ 19.35,-99.162", p[1]);
            Assert.Contains("polyline", p[1]);
            Assert.DoesNotContain("crash:", string.Concat(p));
        }

        [Fact]
        public void ElMapaTieneUnaMarcaPorSucursalYSuVentanaAbreElDetalle()
        {
            var p = Telefono.Pantallas(Telefono.Ejecutar(Inicio + "location 20.67 -103.35\nmenu home\nitem list_slidermenu 6\ntap imgMapa\ndump\n" +
                "marker Sucursal Guadalajara\ninfowindow\ndump"));
            // This counts every trimmed line of the first dump that starts with "marker ", and
            // four are expected.
            var marcas = p[0].Split('\n').Where(l => l.Trim().StartsWith("marker ")).ToList();
            Assert.Equal(4, marcas.Count);
            Assert.Contains(marcas, l => l.Contains("Sucursal Zapopan | Av. Vallarta 5000  @ 20.676,-103.43"));
            // The camera is centred on the position given by the location command, at zoom 12.
            Assert.Contains("map camera=20.67,-103.35 zoom=12", p[0]);
            Assert.Contains("infowindow Sucursal Guadalajara [Sucursal Guadalajara | Av. Chapultepec 80]", p[1]);
            Assert.Contains("txvNombre TextView \"Sucursal Guadalajara\"", p[1]);
            Assert.Contains("marker Mi ubicación |  @ 20.67,-103.35", p[1]);
        }

        [Fact]
        public void LaBandejaMarcaLeidaYBorraEnElServidor()
        {
            var carpeta = Telefono.Carpeta();
            // The first row is opened through its NEmailNotificacion view and the second is swiped
            // left. The inbox is then reopened from the drawer, so p[1] shows the reloaded list.
            var p = Telefono.Pantallas(Telefono.Ejecutar(SesionAna + "menu home\nitem list_slidermenu 0\nmenu action_goto_notifications\ndump\n" +
                "item recyclerView 0 NEmailNotificacion\nswipe recyclerView 1 left\n" +
                "menu home\nitem list_slidermenu 0\nmenu action_goto_notifications\ndump", carpeta));
            Assert.Contains("\"Bienvenida\"", p[0]);
            Assert.Contains("\"Nueva temporada\"", p[0]);
            Assert.Contains("\"Bienvenida\"", p[1]);
            Assert.DoesNotContain("\"Nueva temporada\"", p[1]);
            var estados = Telefono.Estado(carpeta)["EstatusNotificaciones"];
            // For customer 100001, the opened notification must have a record with EstatusId 2 and
            // the swiped one a record with 3.
            Assert.Contains(estados, e => (string)e["ClienteId"] == "100001" && (string)e["IdmNotificacion"] == "100001001" && (string)e["EstatusId"] == "2");
            Assert.Contains(estados, e => (string)e["ClienteId"] == "100001" && (string)e["IdmNotificacion"] == "100001002" && (string)e["EstatusId"] == "3");
        }

        [Fact]
        public void LosRecordatoriosSeCreanEditanYBorranEnElServidor()
        {
            var carpeta = Telefono.Carpeta();
            // There are four dumps: p[0] after saving an empty reminder, whose dialog the positive
            // button then dismisses; p[1] after saving a title and content; p[2] after editing the
            // first reminder's title; and p[3] after swiping that reminder away.
            var p = Telefono.Pantallas(Telefono.Ejecutar(SesionAna + "menu home\nitem list_slidermenu 14\nmenu action_add\ntap btnAceptar\ndump\nbutton positive\n" +
                "type textTitulo Cita\ntype textContenido Recoger pedido\ntap btnAceptar\nmenu home\nitem list_slidermenu 14\ndump\n" +
                "item recyclerViewRecordatorios 0\ntype textTitulo Cita en Coyoacán\ntap btnAceptar\nmenu home\nitem list_slidermenu 14\ndump\n" +
                "swipe recyclerViewRecordatorios 0 left\ndump", carpeta));
            Assert.Contains("dialog: AlertDialog \"Recordatorio\" message=\"Completa todos los campos\"", p[0]);
            Assert.Contains("TipoEvento TextView \"Cita\"", p[1]);
            Assert.Contains("TipoEvento TextView \"Cita en Coyoacán\"", p[2]);
            Assert.Contains("recyclerViewRecordatorios RecyclerView items=0", p[3]);
            // Swiping must also remove the reminder on the backend, not only from the list.
            Assert.Empty(Telefono.Estado(carpeta)["Recordatorios"]);
        }

        [Fact]
        public void UnPushConLaAppAbiertaMuestraElAvisoYVerAbreLaPantallaQueNombra()
        {
            // The first push has no u field and its header becomes the dialog title. The second
            // carries u, a JSON object encoded as a string, and gets the Notificación title and a
            // Ver button.
            var p = Telefono.Pantallas(Telefono.Ejecutar(Inicio +
                "push {\"data\":{\"header\":\"Zalvazo\",\"title\":\"Gracias por tu compra\"}}\ndump\nbutton positive\n" +
                "push {\"data\":{\"header\":\"Zalvazo\",\"title\":\"Conoce nuestras sucursales\",\"u\":\"{\\\"Pantalla\\\":\\\"3\\\",\\\"Valor\\\":\\\"\\\"}\"}}\ndump\n" +
                "button positive\ndump"));
            Assert.Contains("dialog: AlertDialog \"Zalvazo\" message=\"Gracias por tu compra\"", p[0]);
            Assert.Contains("dialog: AlertDialog \"Notificación\" message=\"Conoce nuestras sucursales\"", p[1]);
            Assert.Contains("\"Ver\"", p[1]);
            // Pantalla 3 in the second push leads to the branch list once the positive button is
            // pressed.
            Assert.Contains("fragments: FragmentListaSucursales", p[2]);
            Assert.Contains("\"Sucursal Centro\"", p[2]);
        }

        [Fact]
        public void UnPushConLaAppEnSegundoPlanSeAvisaYAlAbrirloLlevaALaPantalla()
        {
            // The home command sends the app to the background before the push arrives, so the
            // push shows as a system notification. Opening it with notification 0 brings up the
            // dialog, and Pantalla 1 leads to the catalog list.
            var p = Telefono.Pantallas(Telefono.Ejecutar(Inicio +
                "home\npush {\"data\":{\"header\":\"Zalvazo\",\"title\":\"Nuevo catálogo\",\"u\":\"{\\\"Pantalla\\\":\\\"1\\\",\\\"Valor\\\":\\\"\\\"}\"}}\ndump\n" +
                "notification 0\ndump\nbutton positive\ndump"));
            Assert.Contains("(background)", p[0]);
            Assert.Contains("notification: Zalvazo: Nuevo catálogo", p[0]);
            Assert.Contains("dialog: AlertDialog \"Notificación\" message=\"Nuevo catálogo\"", p[1]);
            Assert.Contains("fragments: FragmentListaCatalogos", p[2]);
        }

        [Fact]
        public void LosEnlacesDelLanzadorAbrenCatalogoBolsaYSeguimiento()
        {
            // Each open command delivers one link to the launcher and is followed by its own dump,
            // so p[0] to p[2] belong to the catalog, bag and tracking links.
            var p = Telefono.Pantallas(Telefono.Ejecutar(Inicio + "open https://zalvazo.example/catalogo\ndump\n" +
                "open https://zalvazo.example/bolsa\ndump\nopen https://zalvazo.example/seguimiento\ndump"));
            Assert.Contains("fragments: FragmentListaCatalogos", p[0]);
            // Without a session the bag and the order tracking ask to log in first.
            Assert.Contains("fragments: FragmentLogin", p[1]);
            Assert.Contains("fragments: FragmentLogin", p[2]);
            Assert.DoesNotContain("crash:", string.Concat(p));
        }
    }
}
