// Studies, languages and IT skills (menu "formación"), their forms' checks and a save that fails.
namespace Melbenia.Tests;

/// <summary>
/// Unicode's Private Use Area runs from U+E000 to U+F8FF; every character in it is dropped and
/// everything else is kept in order.
/// </summary>
static class Iconos
{
    /// <summary>The screen without the icon-font glyphs (private-use characters) that the icon labels show.</summary>
    public static string Sin(string pantalla) => new(pantalla.Where(c => c < '\ue000' || c > '\uf8ff').ToArray());
}

public class FormacionTests
{
    /// <summary>
    /// Opens training through menu row 3 and switches to the given tab.
    /// </summary>
    static string Formacion(Sesion s, int tab) => s.Run("menu", "row MenuItemsListView 3", "tab " + tab);

    /// <summary>
    /// Reads one field from each stored item of a list, then sorts and joins them so the comparison
    /// ignores the stored order.
    /// </summary>
    static string Lista(Sesion s, string lista, string campo) =>
        string.Join(", ", Intranet.Get(s, $"{lista}/ZARAGOZA/1001").AsArray().Select(x => x[campo].ToString()).OrderBy(x => x));

    [Fact]
    public void Anadir_editar_y_borrar_estudios()
    {
        using var s = new Sesion();
        s.LoginA();
        Formacion(s, 1);
        // Year options run down from the current year, so position Year − 2010 + 1 is 2010: in
        // 2025, 2025 − 2010 + 1 = 16 picks 2010.
        var pantalla = s.Run("tap 1", "type txtCentro IES Goya", "pick pickerNiveles Bachillerato", "type txtTitulacion Bachillerato de Ciencias",
            "pick pickerAnoFin " + (DateTime.Now.Year - 2010 + 1), "type txtHoras 1200", "toggle tituloSwich", "tap 13");
        // The new study is third in the list.
        Assert.Contains("3. BACHILLERATO DE CIENCIAS |  | IES Goya |  | Bachillerato | 2010", Iconos.Sin(pantalla));
        var estudio = Intranet.Get(s, "formacion/ZARAGOZA/1001")[2];
        Assert.Equal("Bachillerato de Ciencias 1200 true", $"{estudio["titulacion"]} {estudio["horas"]} {estudio["titulo"]}");

        pantalla = s.Run("row listViewItems 3");
        Assert.Contains("== editar estudios ==", pantalla);
        Assert.Contains("[tituloSwich] switch: on", pantalla);
        s.Run("type txtHoras 1300", "tap 13");
        Assert.Equal("1300", Intranet.Get(s, "formacion/ZARAGOZA/1001")[2]["horas"].ToString());

        // Row 1 is the INAEM ZARAGOZA study; element 12 deletes it after confirmation.
        pantalla = s.Run("row listViewItems 1", "tap 12");
        Assert.Contains("se eliminará el siguiente registro: \n INAEM ZARAGOZA", pantalla);
        s.Run("answer vale");
        Assert.Equal("Bachillerato de Ciencias, Técnico en Actividades Comerciales", Lista(s, "formacion", "titulacion"));

        // After a restart the remaining studies come back in the order shown, and nothing with
        // ALMACÉN remains.
        s.Arrancar();
        pantalla = Formacion(s, 1);
        Assert.Contains("1. TÉCNICO EN ACTIVIDADES COMERCIALES", pantalla);
        Assert.Contains("2. BACHILLERATO DE CIENCIAS", pantalla);
        Assert.DoesNotContain("ALMACÉN", pantalla);
    }

    [Fact]
    public void Anadir_editar_y_borrar_idiomas()
    {
        using var s = new Sesion();
        s.LoginA();
        Formacion(s, 2);
        var pantalla = s.Run("tap 1");
        // The language picker starts empty and its options leave out Francés and Inglés, the
        // languages the account already has.
        Assert.Contains("[pickerIdiomas] picker: \"\" | 1) Alemán 2) Árabe 3) Catalán 4) Chino 5) Español 6) Euskera 7) Italiano 8) Portugués 9) Rumano\n", pantalla);
        // Level option 2 is Intermedio (B1-B2); element 8 saves.
        pantalla = s.Run("pick pickerIdiomas Alemán", "pick pickerNiveles 2", "type txtTitulacion Goethe B1", "tap 8");
        Assert.Contains("1. ALEMÁN |  | Intermedio (B1-B2) |  | Goethe B1", Iconos.Sin(pantalla));
        Assert.Equal("Alemán, Francés, Inglés", Lista(s, "idiomas", "idioma"));

        // listViewItems.1.1 edits row 1, Alemán; level option 3 is Avanzado (C1-C2).
        s.Run("tap listViewItems.1.1", "pick pickerNiveles 3", "tap 8");
        Assert.Equal("Avanzado (C1-C2)", Intranet.Get(s, "idiomas/ZARAGOZA/1001").AsArray().Single(x => x["idioma"].ToString() == "Alemán")["nivel"].ToString());

        // listViewItems.2.2 asks to delete row 2, Francés, so the second number picks between edit
        // and delete.
        pantalla = s.Run("tap listViewItems.2.2");
        Assert.Contains("se eliminará el siguiente registro: \n FRANCÉS", pantalla);
        pantalla = s.Run("answer vale");
        Assert.Contains("2. INGLÉS", pantalla);
        Assert.Equal("Alemán, Inglés", Lista(s, "idiomas", "idioma"));
    }

    [Fact]
    public void Anadir_editar_y_borrar_informatica()
    {
        using var s = new Sesion();
        s.LoginA();
        Formacion(s, 3);
        var pantalla = s.Run("tap 1");
        // The application options leave out Microsoft Excel and SGA, which the account already
        // lists.
        Assert.Contains("[pickerAplicaciones] picker: \"\" | 1) AutoCAD 2) ContaPlus 3) Google Workspace 4) Microsoft Outlook 5) Microsoft Word 6) Navision 7) SAP\n", pantalla);
        pantalla = s.Run("pick pickerAplicaciones SAP", "pick pickerNiveles Básico", "tap 6");
        Assert.Contains("2. SAP |  | Básico", Iconos.Sin(pantalla));

        pantalla = s.Run("tap listViewItems.1.1");
        // Editing row 1 opens Microsoft Excel at its stored level.
        Assert.Contains("[pickerNiveles] picker: \"Avanzado\"", pantalla);
        s.Run("pick pickerNiveles Usuario", "tap 6");
        Assert.Equal("Usuario", Intranet.Get(s, "informatica/ZARAGOZA/1001").AsArray().Single(x => x["aplicacion"].ToString() == "Microsoft Excel")["nivel"].ToString());

        // Deleting row 1 removes Excel and moves SAP to the top.
        pantalla = s.Run("tap listViewItems.1.2", "answer vale");
        Assert.Contains("1. SAP", pantalla);
        Assert.Equal("SAP, SGA (gestión de almacén)", Lista(s, "informatica", "aplicacion"));
    }

    [Fact]
    public void Los_formularios_piden_los_obligatorios_y_deshacen_lo_que_no_se_guarda()
    {
        using var s = new Sesion();
        s.LoginA();
        Formacion(s, 1);
        var pantalla = s.Run("tap 1", "type txtCentro IES Goya", "tap 13");
        // A study with only its centre lists three missing fields.
        Assert.Contains("--- alert: error al validar los datos ---\nNIVEL no puede estar vacío\nTITULACIÓN no puede estar vacío\nAÑO no puede estar vacío\n", pantalla);
        s.Run("answer inténtalo de nuevo", "back", "tab 2");
        pantalla = s.Run("tap 1", "pick pickerIdiomas Chino", "tap 8");
        // A language with only its name lists two missing fields.
        Assert.Contains("--- alert: error al validar los datos ---\nNIVEL no puede estar vacío\nTITULACIÓN no puede estar vacío\n", pantalla);
        s.Run("answer inténtalo de nuevo", "back");

        // The server address is pointed at port 9 on the local host, and the delete and save that
        // follow are expected to fail.
        Environment.SetEnvironmentVariable("MELBENIA_SERVER", "http://127.0.0.1:9");
        pantalla = s.Run("tap listViewItems.1.2", "answer vale");
        Assert.Contains("--- alert: Error ---\nHa ocurrido un error general intentando guardar tus idiomas. Repite la operación.\n", pantalla);
        pantalla = s.Run("answer Inténtalo de nuevo");
        // The failed delete leaves Francés in place.
        Assert.Contains("1. FRANCÉS", pantalla);
        s.Run("tab 1");
        pantalla = s.Run("tap 1", "type txtCentro IES Goya", "pick pickerNiveles ESO", "type txtTitulacion Graduado", "pick pickerAnoFin 3", "tap 13");
        Assert.Contains("--- alert: error ---\nha ocurrido un error general intentando guardar tu formación. repite la operación.\n", pantalla);
        pantalla = s.Run("answer vale", "back");
        // The study that failed to save is not listed, and the languages on the server are
        // unchanged.
        Assert.DoesNotContain("GRADUADO", pantalla);
        Assert.Equal("Francés, Inglés", Lista(s, "idiomas", "idioma"));
    }
}
