// Payslips, IRPF certificates, timesheet templates and the job-seeker certificate.

namespace Melbenia.Tests;

public class NominasTests
{
    [Fact]
    public void Las_nominas_se_filtran_y_se_descargan()
    {
        using var s = new Sesion();
        s.LoginA();
        // Unfiltered, payslips from both 2024 and 2025 are listed.
        var p = s.Menu("nóminas e irpf");
        Assert.Contains("noviembre | 2024", p);
        Assert.Contains("marzo | 2025", p);

        // Filters combine: company 2 removes LOGISTICA, then month marzo keeps only March;
        // btnClean resets them, so year 1 alone hides INDUSTRIAS, and a second clean brings it
        // back.
        p = s.Run("pick companyPicker 2");
        Assert.DoesNotContain("LOGISTICA", p);
        p = s.Run("pick monthPicker marzo");
        Assert.Contains("marzo | 2025", p);
        Assert.DoesNotContain("febrero | 2025", p);
        p = s.Run("tap btnClean", "pick yearPicker 1");
        Assert.DoesNotContain("INDUSTRIAS", p);
        p = s.Run("tap btnClean");
        Assert.Contains("INDUSTRIAS", p);

        // The payslip is found by its month and year text; the opened PDF must carry the period,
        // the client company and the worker's name.
        var pdf = Pantalla.Visto(s.Run("tap " + Pantalla.Id(p, "diciembre | 2024", 1)));
        Assert.Contains("Periodo: diciembre de 2024", pdf);
        Assert.Contains("Empresa usuaria: Logistica Ebro S.L.", pdf);
        Assert.Contains("Laura Martin Navarro", pdf);
    }

    [Fact]
    public void El_certificado_de_IRPF_de_un_ano_se_descarga()
    {
        using var s = new Sesion();
        s.LoginA();
        s.Menu("nóminas e irpf");
        var p = s.Run("tab 2");
        // Tab 2 holds the IRPF certificates, one per year; the 2025 one is found by its "Año 2025"
        // text.
        var pdf = Pantalla.Visto(s.Run("tap " + Pantalla.Id(p, "Año 2025", 1)));
        Assert.Contains("Ejercicio: 2025", pdf);
        Assert.Contains("NIF: 25471836A", pdf);
    }

    [Fact]
    public void Las_plantillas_de_partes_de_horas_se_descargan()
    {
        using var s = new Sesion();
        s.LoginA();
        var p = s.Menu("partes de horas");
        // Each template tap first asks whether to open it; answering "sí" opens it in the viewer.
        Assert.Contains("alert: parte semanal", s.Run("tap " + Pantalla.Id(p, "SEMANAL", 1)));
        Assert.Contains("PARTE SEMANAL DE HORAS", Pantalla.Visto(s.Run("answer sí")));

        // Answering "no" opens no viewer but still stores the file in the app's cache.
        p = s.Run("tap " + Pantalla.Id(p, "MENSUAL", 1), "answer no");
        Assert.DoesNotContain("viewer:", p);
        // The cache is under s.Home because Sesion sets HOME to that temporary directory.
        Assert.True(File.Exists(Path.Combine(s.Home, "Melbenia", "cache", "ParteMensualMelbenia.pdf")));
    }

    [Fact]
    public void El_justificante_de_demanda_de_empleo_se_descarga()
    {
        using var s = new Sesion();
        s.LoginA();
        var p = s.Menu("justificante de demanda de empleo");
        var pdf = Pantalla.Visto(s.Run("tap " + Pantalla.Id(p, "<")));
        Assert.Contains("Laura Martin Navarro, con DNI/NIE 25471836A", pdf);
    }

    [Fact]
    public void Una_descarga_sin_servidor_da_el_mensaje_de_error()
    {
        using var s = new Sesion();
        s.LoginA();
        // Apagar stops the server for the rest of this test, so each later download gets the same
        // error message and no viewer opens.
        s.Apagar();
        var p = s.Menu("nóminas e irpf");
        p = s.Run("tap " + Pantalla.Id(p, "noviembre | 2024", 1));
        Assert.Contains("alert: nóminas", p);
        Assert.Contains("no se ha podido descargar el fichero.", p);

        // The error alert must be answered before the menu can be used again.
        p = s.Run("answer vale");
        p = s.Menu("justificante de demanda de empleo");
        p = s.Run("tap " + Pantalla.Id(p, "<"));
        Assert.Contains("no se ha podido descargar el fichero.", p);
        Assert.DoesNotContain("viewer:", p);
    }
}
