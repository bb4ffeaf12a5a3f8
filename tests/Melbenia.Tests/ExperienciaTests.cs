// Work experience (menu "experiencia"): own jobs, the jobs done with Melbenia, the form's checks and a save that fails.
namespace Melbenia.Tests;

public class ExperienciaTests
{
    /// <summary>
    /// Menu row 4 opens work experience.
    /// </summary>
    static string Experiencia(Sesion s) => s.Run("menu", "row MenuItemsListView 4");

    /// <summary>
    /// Company names are sorted before joining so the comparison ignores the stored order.
    /// </summary>
    static string Empresas(Sesion s) =>
        string.Join(", ", Intranet.Get(s, "experiencia/ZARAGOZA/1001").AsArray().Select(x => x["empresa"].ToString()).OrderBy(x => x));

    [Fact]
    public void Anadir_editar_y_borrar_experiencia_laboral()
    {
        using var s = new Sesion();
        s.LoginA();
        Experiencia(s);
        // Numbered ids: 4 company, 7 post, 10 functions, 13 and 17 open date prompts for start and
        // end, 23 salary, 26 agency, 29 reason, 31 saves.
        var pantalla = s.Run("tap 1", "type 4 Bodegas Ebro", "type 7 Mozo", "type 10 Carga y descarga", "tap 13", "answer 2020-01-10", "tap 17", "answer 2021-05-31",
            "type 23 15000", "pick 26 Randstad", "pick 29 Fin de contrato", "tap 31");
        // The list shows the company upper-cased and dates as dd-MM-yyyy; Iconos.Sin strips icon
        // glyphs so the separators line up.
        Assert.Contains("1. BODEGAS EBRO |  | Mozo |  | 10-01-2020 - 31-05-2021", Iconos.Sin(pantalla));
        // Index 2 is the third stored job, after the two the account already had.
        var trabajo = Intranet.Get(s, "experiencia/ZARAGOZA/1001")[2];
        Assert.Equal("Bodegas Ebro 15000 Randstad Fin de contrato 2021-05-31T00:00:00 false",
            $"{trabajo["empresa"]} {trabajo["salario"]} {trabajo["ett"]} {trabajo["motivo"]} {trabajo["fechasalida"]} {trabajo["trabajando"]}");

        // Toggling 20 hides the end date 17 and fills the reason with "Actualmente trabajando".
        pantalla = s.Run("tap 1", "type 4 Talleres Norte", "type 7 Soldador", "type 10 Soldadura MIG", "tap 13", "answer 2024-02-01", "toggle 20");
        Assert.DoesNotContain("[17]", pantalla);
        Assert.Contains("[29] picker: \"Actualmente trabajando\"", pantalla);
        pantalla = s.Run("tap 31");
        // An ongoing job is listed with today's date as its end.
        Assert.Contains($"1. TALLERES NORTE |  | Soldador |  | 01-02-2024 - {DateTime.Today:dd-MM-yyyy}", Iconos.Sin(pantalla));
        trabajo = Intranet.Get(s, "experiencia/ZARAGOZA/1001")[3];
        Assert.Equal("Talleres Norte Actualmente trabajando true", $"{trabajo["empresa"]} {trabajo["motivo"]} {trabajo["trabajando"]}");

        // The newest job is row 1, and its edit form shows the ongoing switch on.
        pantalla = s.Run("row listViewItems 1");
        Assert.Contains("== editar experiencia ==", pantalla);
        Assert.Contains("[20] switch: on", pantalla);
        s.Run("type 7 Soldador oficial", "tap 31");
        Assert.Equal("Soldador oficial", Intranet.Get(s, "experiencia/ZARAGOZA/1001").AsArray().Single(x => x["empresa"].ToString() == "Talleres Norte")["puesto"].ToString());

        // Bodegas Ebro is now row 2; element 30 deletes it after a confirmation naming it.
        pantalla = s.Run("row listViewItems 2", "tap 30");
        Assert.Contains("se eliminará el siguiente registro: \n BODEGAS EBRO", pantalla);
        pantalla = s.Run("answer vale");
        Assert.DoesNotContain("BODEGAS EBRO", pantalla);
        Assert.Equal("Supermercados Aragón S.A., Talleres Norte, Transportes Moncayo S.L.", Empresas(s));
    }

    [Fact]
    public void La_experiencia_en_melbenia_lista_los_trabajos_hechos()
    {
        using var s = new Sesion();
        s.LoginA();
        var pantalla = Iconos.Sin(s.Run("menu", "row MenuItemsListView 4", "tab 2"));
        Assert.Contains("tabs: 1 experiencia laboral | 2 experiencia en melbenia [current]", pantalla);
        Assert.Contains("1. LOGISTICA EBRO S.L. |  | 04-11-2024 - 20-12-2024 |  | Mozo/a de almacén", pantalla);
        Assert.Contains("2. INDUSTRIAS CIERZO S.A. |  | 07-01-2025 - 31-03-2025 |  | Operario/a de producción", pantalla);
    }

    [Fact]
    public void El_formulario_pide_los_obligatorios_y_deshace_lo_que_no_se_guarda()
    {
        using var s = new Sesion();
        s.LoginA();
        Experiencia(s);
        // With only the company filled, the alert lists five missing or invalid fields.
        var pantalla = s.Run("tap 1", "type 4 Bodegas Ebro", "tap 31");
        Assert.Contains("--- alert: error al validar los datos ---\nPUESTO no puede estar vacío\nFUNCIONES no puede estar vacío\nMOTIVO DE SALIDA no puede estar vacío\nLa fecha de entrada no es válida\nLa fecha de salida no es válida\n", pantalla);
        // An end date before the start date is refused in field 17 itself.
        pantalla = s.Run("answer inténtalo de nuevo", "tap 13", "answer 2022-06-01", "tap 17", "answer 2021-01-01");
        Assert.Contains("[17] = \"Fecha no válida\"", pantalla);
        s.Run("back");

        // The server variable is pointed at port 9 on the local host, and the saves that follow
        // are expected to fail there; the variable stays set for the process.
        Environment.SetEnvironmentVariable("MELBENIA_SERVER", "http://127.0.0.1:9");
        pantalla = s.Run("row listViewItems 1", "type 7 Jefa de almacén", "tap 31");
        Assert.Contains("--- alert: error ---\nha ocurrido un error general intentando guardar tu experiencia. repite la operación.\n", pantalla);
        pantalla = s.Run("answer vale", "back");
        // After the failed save and back, the list still shows the original post, so the unsaved
        // edit is dropped.
        Assert.Contains("1. TRANSPORTES MONCAYO S.L. |  | Carretillera", Iconos.Sin(pantalla));
        pantalla = s.Run("row listViewItems 2", "tap 30", "answer vale");
        Assert.Contains("--- alert: error ---", pantalla);
        pantalla = s.Run("answer vale", "back");
        // A delete that fails keeps the job listed.
        Assert.Contains("2. SUPERMERCADOS ARAGÓN S.A.", pantalla);
        // The intranet still holds only the two original companies.
        Assert.Equal("Supermercados Aragón S.A., Transportes Moncayo S.L.", Empresas(s));
    }
}
