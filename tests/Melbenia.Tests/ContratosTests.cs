// Contracts (Modelo 145 first, lists with filters, detail and file download, OTP signing).
using System.Text;
using System.Text.RegularExpressions;

namespace Melbenia.Tests;

public class ContratosTests
{
    [Fact]
    public void Con_el_modelo_145_pendiente_hay_que_completarlo_antes_de_ver_los_contratos()
    {
        using var s = new Sesion();
        // LoginB logs in the second candidate, whose Modelo 145 is still pending, so contracts
        // first raise that alert.
        s.LoginB();
        var p = s.Menu("contratos");
        Assert.Contains("alert: modelo 145", p);
        p = s.Run("answer vale");
        // Answering the alert opens the asistente145 page with DNI, delegation and model id; only
        // the start of the year parameter is checked.
        Assert.Contains("asistente145.aspx?DNI=47821359N&DELEGACION=Martorell&IDMODELO=501&ANO=", p);

        // Going back without signing brings the alert back, so the contracts stay blocked.
        Assert.Contains("alert: modelo 145", s.Run("back"));
        // Signing in the web page completes the model.
        Assert.Contains("Modelo 145 completado", s.Run("answer vale", "web tap btnFirmar"));
        p = s.Run("back");
        // Once the model is done, back shows the contract list with no alert.
        Assert.DoesNotContain("alert", p);
        Assert.Contains("08-01-2027 - FIN INTERINIDAD", p);
        // On the signed tab the December month filter keeps the contract that spans that month.
        Assert.Contains("03-11-2025 - 23-01-2026", s.Run("tab 1", "pick monthPicker diciembre"));
    }

    [Fact]
    public void Las_pestanas_listan_los_contratos_y_los_filtros_los_acotan()
    {
        using var s = new Sesion();
        s.LoginA();
        var p = s.Menu("contratos");
        // The pending tab opens first when a contract awaits signing.
        Assert.Contains("tabs: 1 firmados | 2 pendientes [current]", p);
        Assert.Contains("11-01-2027 - 31-03-2027", p);

        p = s.Run("tab 1");
        Assert.Contains("07-01-2025 - FIN OBRA", p);
        Assert.Contains("04-11-2024 - 20-12-2024", p);
        // Company option 2 hides INDUSTRIAS; after btnClean, year option 1 hides LOGISTICA, so
        // each filter is checked on its own.
        p = s.Run("pick companyPicker 2");
        Assert.DoesNotContain("INDUSTRIAS", p);
        p = s.Run("tap btnClean", "pick yearPicker 1");
        Assert.DoesNotContain("LOGISTICA", p);
        // The November month filter keeps only the contract running in that month.
        p = s.Run("tap btnClean", "pick monthPicker noviembre");
        Assert.Contains("LOGISTICA", p);
        Assert.DoesNotContain("INDUSTRIAS", p);
        // Switching the month to febrero without clearing shows the contract that began in January
        // 2025.
        Assert.Contains("07-01-2025 - FIN OBRA", s.Run("pick monthPicker febrero"));
        // btnClean drops every filter and INDUSTRIAS appears again.
        Assert.Contains("INDUSTRIAS", s.Run("tap btnClean"));
    }

    [Fact]
    public void Un_contrato_muestra_sus_datos_y_descarga_su_fichero()
    {
        using var s = new Sesion();
        s.LoginA();
        s.Menu("contratos");
        var p = s.Run("tab 1", "row listViewItems 1");
        foreach (var dato in new[] { "70012", "Industrias Cierzo S.A.", "07/01/2025", "FIN OBRA", "Operario/a de producción", "401" })
            Assert.Contains(dato, p);
        // A signed contract offers no sign button.
        Assert.DoesNotContain("<firmar>", p);

        // The download button sits on the line after "contrato de trabajo", hence the offset 1
        // passed to Pantalla.Id.
        var pdf = Pantalla.Visto(s.Run("tap " + Pantalla.Id(p, "contrato de trabajo", 1)));
        Assert.Contains("Contrato n. 70012", pdf);
        Assert.Contains("Laura Martin Navarro", pdf);
        Assert.Contains("FIRMADO", pdf);
    }

    [Fact]
    public void Firmar_un_contrato_por_OTP_lo_pasa_a_firmados()
    {
        using var s = new Sesion();
        s.LoginA();
        s.Menu("contratos");
        var p = s.Run("row listViewItems 1");
        p = s.Run("tap " + Pantalla.Id(p, "<firmar>"));
        // The signing page receives the DNI, contract number 70013, the delegation and MOVIL=SI.
        Assert.Contains("Recopilar.aspx?DNI=25471836A&NUMCONTRATO=70013&DELEGACION=Zaragoza&MOVIL=SI", p);

        s.Run("web tap btnEnviar");
        // btnEnviar sends a code to the mobile number; Sesion.Enviado reads it back so it can be
        // typed into the page.
        p = s.Run("web type codigo " + Sesion.Enviado("600111222"), "web tap btnFirmar");
        Assert.Contains("tabs: 1 firmados [current] | 2 pendientes", p);
        Assert.Contains("11-01-2027 - 31-03-2027", p);

        // After a restart the contract is still on the signed tab, so the signature outlived the
        // session's screens.
        s.Arrancar();
        p = s.Menu("contratos");
        Assert.Contains("tabs: 1 firmados [current] | 2 pendientes", p);
        Assert.Contains("11-01-2027 - 31-03-2027", p);
    }
}

/// <summary>
/// Helpers that read the text screens returned by Sesion.Run.
/// </summary>
static class Pantalla
{
    /// <summary>The id of the element on the line that holds the text (or on a line after it).</summary>
    public static string Id(string pantalla, string texto, int despues = 0)
    {
        // Only the first line containing texto counts; despues moves down from it, and the id is
        // whatever sits between the first pair of square brackets on that line.
        var lineas = pantalla.Split('\n');
        // For "[btnGoFirma] <firmar el curso>" and texto "<firmar" the result is btnGoFirma. If no
        // line matches, FindIndex gives -1, so despues 0 throws and despues 1 reads the first
        // line.
        return Regex.Match(lineas[Array.FindIndex(lineas, l => l.Contains(texto)) + despues], @"\[([^\]]+)\]").Groups[1].Value;
    }

    /// <summary>The text of the file that the viewer opened.</summary>
    public static string Visto(string pantalla)
    {
        // The viewer line gives the opened file's path before its byte count; without it the
        // assertion fails, showing the whole screen.
        var m = Regex.Match(pantalla, @"viewer: (.+) \(\d+ bytes\)");
        Assert.True(m.Success, pantalla);
        // Latin1 maps each byte to one character, so any bytes of the opened file can be searched
        // as text.
        return File.ReadAllText(m.Groups[1].Value, Encoding.Latin1);
    }
}
