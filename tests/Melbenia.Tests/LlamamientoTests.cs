// Answering a call-up (menu "llamamiento") and declaring availability (menu "disponibilidad").
namespace Melbenia.Tests;

public class LlamamientoTests
{
    /// <summary>
    /// User A accepts the one pending call-up, which the server keeps under
    /// llamamiento/ZARAGOZA/1001; afterwards both the app and that server list are empty.
    /// </summary>
    [Fact]
    public void Aceptar_el_llamamiento_pendiente()
    {
        using var s = new Sesion();
        s.LoginA();
        // Menu row 9 is the call-up screen, and every listed field of the pending call-up must be
        // shown.
        var pantalla = s.Run("menu", "row MenuItemsListView 9");
        foreach (var dato in new[] { "LOGISTICA EBRO S.L.", "11/01/2027", "31/03/2027", "CARRETILLERO/A", "LUNES A VIERNES DE 6:00 A 14:00", "PLATAFORMA LOGÍSTICA PLAZA, CALLE OSCA 12, ZARAGOZA", "10,80 € BRUTOS/HORA" })
            Assert.Contains(dato, pantalla);
        pantalla = s.Run("tap 25");
        // The alert is matched as a whole, so its title, both lines and the answer prompt must all
        // be exact.
        Assert.Contains("--- alert: llamamiento ---\nhas aceptado el llamamiento\n\ntu solicitud se ha procesado correctamente\nanswer: ok", pantalla);
        Assert.Contains("no tienes ningún llamamiento", s.Run("answer ok"));
        Assert.Empty(Intranet.Get(s, "llamamiento/ZARAGOZA/1001").AsArray());
        // Reopening the screen from the menu still shows no call-up.
        Assert.Contains("no tienes ningún llamamiento", s.Run("menu", "row MenuItemsListView 9"));
    }

    [Fact]
    public void Rechazar_el_llamamiento_y_el_error_del_servidor()
    {
        using var s = new Sesion();
        s.LoginB();
        s.Run("menu", "row MenuItemsListView 9");
        // Pointing MELBENIA_SERVER at an address where nothing answers makes the next request fail
        // while the in-process server keeps running; restoring s.Url lets the retry reach it.
        Environment.SetEnvironmentVariable("MELBENIA_SERVER", "http://127.0.0.1:9");
        var pantalla = s.Run("tap 22");
        Assert.Contains("--- alert: llamamiento ---\nno hemos podido procesar tu solicitud, inténtelo de nuevo.", pantalla);
        Environment.SetEnvironmentVariable("MELBENIA_SERVER", s.Url);
        // After the error alert is dismissed, the same reject (tap 22) succeeds and empties user
        // B's list at MARTORELL/2001.
        pantalla = s.Run("answer ok", "tap 22");
        Assert.Contains("has rechazado el llamamiento", pantalla);
        Assert.Empty(Intranet.Get(s, "llamamiento/MARTORELL/2001").AsArray());
    }

    [Fact]
    public void La_disponibilidad_muestra_y_guarda_el_valor()
    {
        using var s = new Sesion();
        s.LoginA();
        // With the server unreachable, the availability screen shows the error text instead of the
        // switch.
        Environment.SetEnvironmentVariable("MELBENIA_SERVER", "http://127.0.0.1:9");
        Assert.Contains("no podemos obtener tu disponibilidad del servidor.", s.Run("menu", "row MenuItemsListView 1"));
        Environment.SetEnvironmentVariable("MELBENIA_SERVER", s.Url);
        Assert.Contains("[switchDisponible] switch: on", s.Run("tap 7"));
        // Toggling the switch saves at once: the server's value becomes "0" with no other step.
        s.Run("toggle switchDisponible");
        Assert.Equal("0", Intranet.Get(s, "disponibilidad/ZARAGOZA/1001").ToString());
        // After a restart of the app, with the same server and HOME, the switch still shows off
        // and the server still holds "0".
        s.Arrancar();
        Assert.Contains("[switchDisponible] switch: off", s.Run("menu", "row MenuItemsListView 1"));
        Assert.Equal("0", Intranet.Get(s, "disponibilidad/ZARAGOZA/1001").ToString());
    }
}
