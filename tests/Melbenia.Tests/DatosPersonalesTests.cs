// Personal data, driving licences, the menu's unsaved-changes guard and the profile photo.
using System.Text.Json.Nodes;

namespace Melbenia.Tests;

/// <summary>The intranet's own API, to read or set what it stores (as the office would).</summary>
static class Intranet
{
    /// <summary>
    /// Parses the JSON that Sesion.Api returns for a route.
    /// </summary>
    public static JsonNode Get(Sesion s, string ruta) => JsonNode.Parse(s.Api(ruta));

    /// <summary>
    /// Serializes the node and passes it as the body along with the route, returning the raw reply.
    /// </summary>
    public static string Post(Sesion s, string ruta, JsonNode cuerpo) => s.Api(ruta, cuerpo.ToJsonString());
}

public class DatosPersonalesTests
{
    /// <summary>
    /// Opens personal data through menu row 2 and answers the alert shown on entry.
    /// </summary>
    static string MisDatos(Sesion s) => s.Run("menu", "row MenuItemsListView 2", "answer vale");

    [Fact]
    public void Editar_los_datos_personales_y_guardarlos()
    {
        using var s = new Sesion();
        s.LoginA();
        MisDatos(s);
        // Dotted ids address form fields; these fill name, mobile and address.
        s.Run("type 2.2.1 Lauri", "type 2.18.1 611222333", "type 2.20.1 Calle Mayor 1");
        // Row 9 opens the nationality search, and typing "esp" leaves España first.
        Assert.Contains("1. España", s.Run("row 2 9", "type 1 esp"));
        s.Run("row listNacionalidades 1", "row 2 11", "row listSexos 1");
        // A Coruña is chosen and then replaced by Huesca, so only the last choice must be saved.
        Assert.Contains("[2.24.1] = \"A Coruña\"", s.Run("row 2 24", "type 1 coru", "row listProvincias 1"));
        Assert.Contains("1. Huesca", s.Run("row 2 24", "type 1 hues"));
        // With Huesca set, searching municipalities for "ute" gives Utebo; row 38 takes option 10
        // of the gross-salary list.
        s.Run("row listProvincias 1", "row 2 23", "type 1 ute", "row listMunicipios 1", "row 2 38", "row listBrutoAnual 10");
        var pantalla = s.Run("tap 1");
        Assert.DoesNotContain("alert", pantalla);
        Assert.Contains("[2.39.1] = \">= 12 €\"", pantalla);

        // Restarting and reopening shows that the values were stored, not only kept on screen.
        s.Arrancar();
        pantalla = MisDatos(s);
        foreach (var valor in new[] { "Lauri", "611222333", "Calle Mayor 1", "España", "Hombre", "Huesca", "Utebo", ">= 22.000 €" })
            Assert.Contains($"= \"{valor}\"", pantalla);
    }

    [Fact]
    public void Los_datos_erroneos_se_rechazan_con_los_mensajes_de_la_app()
    {
        // Two separate sessions: the second starts afresh and alters the stored DNI through the
        // intranet API before logging in.
        using (var s = new Sesion())
        {
            s.LoginA();
            MisDatos(s);
            var pantalla = s.Run("row 2 9", "type 1 marr", "row listNacionalidades 1", "tap 1");
            Assert.Contains("--- alert: error al validar los datos ---\nel dni/nie no corresponde a la nacionalidad indicada.\n", pantalla);
            // The refused save leaves the nationality stored on the server unchanged.
            Assert.Equal("ESPAÑA", Intranet.Get(s, "datospersonales/ZARAGOZA/1001")["nacionalidad"].ToString());
        }
        using (var s = new Sesion())
        {
            var dato = Intranet.Get(s, "datospersonales/ZARAGOZA/1001");
            // 25471836B differs from the account's DNI only in its final letter.
            dato["DNINIE"] = "25471836B";
            Intranet.Post(s, "datospersonales/ZARAGOZA/", dato);
            s.LoginA();
            MisDatos(s);
            // Typing "" empties the name, 6112 is too short a mobile number, and a 2015 birth date
            // makes the candidate a minor; all four errors come in one alert.
            var pantalla = s.Run("type 2.2.1 \"\"", "type 2.18.1 6112", "date 2.7.2 2015-01-01", "tap 1");
            Assert.Contains("NOMBRE no puede estar vacío", pantalla);
            Assert.Contains("El móvil debe tener 9 dígitos.", pantalla);
            Assert.Contains("el dni/nie no es válido.", pantalla);
            Assert.Contains("la fecha de nacimiento indicada es incorrecta o corresponde a un menor de edad.", pantalla);
            // Nothing from the refused form reached the server.
            Assert.Equal("Laura", Intranet.Get(s, "datospersonales/ZARAGOZA/1001")["nombre"].ToString());
        }
    }

    [Fact]
    public void Anadir_y_quitar_permisos_de_conducir()
    {
        using var s = new Sesion();
        s.LoginA();
        MisDatos(s);
        s.Run("row 2 15", "tap 1", "row listTodosPermisos 1");
        var pantalla = s.Run("tap 1");
        Assert.DoesNotContain(". A - Motocicletas", pantalla);
        Assert.DoesNotContain(". B - Turismos", pantalla);
        // Choosing row 2 of the candidate's licences asks about b - turismos; accepting leaves A
        // and C listed.
        pantalla = s.Run("row listTodosPermisos 4", "row listPermisosConduccion 2");
        Assert.Contains("b - turismos", pantalla);
        pantalla = s.Run("answer vale");
        Assert.Contains("1. A - Motocicletas", pantalla);
        Assert.Contains("2. C - Camiones", pantalla);
        s.Run("back", "tap 1");
        // The saved licences are read back in their stored order: A, then C.
        var permisos = Intranet.Get(s, "datospersonales/ZARAGOZA/1001")["permisos"].AsArray().Select(p => p["codpermiso"].ToString());
        Assert.Equal(new[] { "A", "C" }, permisos);
    }

    [Fact]
    public void Salir_por_el_menu_con_cambios_sin_guardar()
    {
        using var s = new Sesion();
        s.LoginA();
        MisDatos(s);
        // Leaving through menu row 6 with an unsaved edit raises the unsaved-changes question
        // instead of leaving.
        var pantalla = s.Run("type 2.2.1 Pepa", "menu", "row MenuItemsListView 6");
        Assert.Contains("--- alert: ¿seguro que deseas guardar los datos? ---\n¿seguro que deseas volver sin guardar los cambios realizados?\nanswer: sí | no", pantalla);
        // Answering no stays on the form and keeps the typed name.
        pantalla = s.Run("answer no");
        Assert.Contains("== datos personales ==", pantalla);
        Assert.Contains("[2.2.1] = \"Pepa\"", pantalla);

        // Answering sí leaves without saving: the form reloads Laura and the server still has
        // Laura.
        pantalla = s.Run("menu", "row MenuItemsListView 6", "answer sí");
        Assert.Contains("== ofertas ==", pantalla);
        Assert.Contains("[2.2.1] = \"Laura\"", MisDatos(s));
        Assert.Equal("Laura", Intranet.Get(s, "datospersonales/ZARAGOZA/1001")["nombre"].ToString());
    }

    [Fact]
    public void Cambiar_la_foto_de_perfil()
    {
        using var s = new Sesion();
        var foto = Path.Combine(s.Home, "foto.png");
        // The PNG signature followed by three bytes; the stored Foto must be the base64 of these 7
        // bytes, iVBORwECAw==.
        File.WriteAllBytes(foto, new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 });
        s.LoginA();
        // A path that does not exist gives the no-such-file message and the prompt for a path
        // remains.
        var pantalla = s.Run("menu", "tap PhotoImage", "answer desde la galería", "answer " + foto + ".no");
        Assert.Contains("no such file: " + foto + ".no", pantalla);
        pantalla = s.Run("answer " + foto);
        Assert.Contains("[PhotoImage] image: " + foto, pantalla);
        Assert.DoesNotContain("alert", pantalla);
        Assert.Equal("iVBORwECAw==", Intranet.Get(s, "datospersonales/ZARAGOZA/1001")["Foto"].ToString());

        // An empty answer to the camera gives the general photo error.
        pantalla = s.Run("tap PhotoImage", "answer desde la cámara", "answer");
        Assert.Contains("Ha ocurrido un error general intentando actualizar tu foto. Repite la operación.\nInténtalo de nuevo más tarde.", pantalla);
        s.Arrancar();
        // After a restart the menu shows the photo as image data rather than the picked file's
        // path.
        Assert.Contains("[PhotoImage] image: (image data)", s.Run("menu"));
    }
}
