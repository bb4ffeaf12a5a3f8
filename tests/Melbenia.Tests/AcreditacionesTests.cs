// Uploading a professional accreditation (menu "acreditaciones profesionales") and the form's checks.
namespace Melbenia.Tests;

public class AcreditacionesTests
{
    /// <summary>
    /// Shared form steps: document type 2, a date answered in ISO form at the date prompt, issuing
    /// body and hours; callers prepend or append taps and answers. Being a property, it builds a
    /// new array on every use.
    /// </summary>
    static string[] Rellenar => new[] { "pick pickerDocList 2", "tap entryFecha", "answer 2024-03-15", "type entryEntidadEmisora Fundación Laboral", "type entryNumeroHoras 20" };

    [Fact]
    public void Subir_una_acreditacion()
    {
        using var s = new Sesion();
        var pdf = Path.Combine(s.Home, "puente.pdf");
        // The content holds only the PDF header and end marker; the file goes into the session's
        // Home so the file prompt can be answered with its full path.
        File.WriteAllText(pdf, "%PDF-1.4\n%%EOF\n");
        s.LoginA();
        // Menu row 14 opens the professional accreditations form.
        s.Run("menu", "row MenuItemsListView 14");
        var pantalla = s.Run(Rellenar.Append("tap 12").ToArray());
        Assert.Contains("--- pick a file: answer PATH", pantalla);
        pantalla = s.Run("answer " + pdf);
        Assert.Contains("--- alert: Acreditaciones profesionales ---\nEl fichero se ha subido correctamente.", pantalla);
        // After the success alert is closed the form is emptied, shown by the blank issuing body.
        Assert.Contains("[entryEntidadEmisora] = \"\"", s.Run("answer Vale"));
        // The last accreditation stored for user 1001 in ZARAGOZA must be the new one, with its
        // type, file name and document read straight from the intranet API.
        var subida = Intranet.Get(s, "acreditacionprofesional/ZARAGOZA/1001").AsArray().Last();
        Assert.Equal("puentegrua puente.pdf Gruista", $"{subida["tipo"]} {subida["nombre"]} {subida["documento"]}");
    }

    [Fact]
    public void Los_datos_o_ficheros_no_validos_se_rechazan()
    {
        using var s = new Sesion();
        var txt = Path.Combine(s.Home, "acreditacion.txt");
        var grande = Path.Combine(s.Home, "grande.pdf");
        File.WriteAllText(txt, "texto");
        // 11,000,001 bytes is one byte over 11,000,000, so the 11 MB limit must count megabytes in
        // a way that already rejects this size.
        File.WriteAllBytes(grande, new byte[11000001]);
        s.LoginA();
        s.Run("menu", "row MenuItemsListView 14");
        // With no date and no hours, element 12 is refused before any file is asked for.
        var pantalla = s.Run("pick pickerDocList 2", "type entryEntidadEmisora Fundación Laboral", "tap 12");
        Assert.Contains("--- alert: Acreditaciones profesionales ---\nNo se ha podido completar la operación.", pantalla);
        pantalla = s.Run(Rellenar.Prepend("answer Vale").Append("tap 12").Append("answer " + txt).ToArray());
        Assert.Contains("Solo se admiten ficheros PDF.", pantalla);
        pantalla = s.Run("answer Vale", "tap 12", "answer " + grande);
        Assert.Contains("El fichero es demasiado grande. El tamaño máximo es de 11 MB.", pantalla);
        // A decimal hour count is refused as well, and that refusal must not mention nube.
        pantalla = s.Run("answer Vale", "type entryNumeroHoras 12.5", "tap 12");
        Assert.Contains("No se ha podido completar la operación.", pantalla);
        Assert.DoesNotContain("nube", pantalla);
        s.Run("answer Vale");
        // None of the refused attempts stored anything: the list for user 1001 still holds a
        // single entry.
        Assert.Single(Intranet.Get(s, "acreditacionprofesional/ZARAGOZA/1001").AsArray());
    }
}
