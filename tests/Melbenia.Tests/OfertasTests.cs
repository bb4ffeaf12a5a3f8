// Browsing the offers, an offer's detail, applying with killer questions, my applications.
namespace Melbenia.Tests;

public class OfertasTests
{
    /// <summary>
    /// Success text the app shows after applying; shared by the apply tests below.
    /// </summary>
    const string Ok = "te has inscrito en la oferta correctamente.";

    [Fact]
    public void Las_listas_filtran_se_amplian_y_se_recargan_del_servidor()
    {
        using var s = new Sesion();
        s.LoginA();
        // Turning on switchTodasDelegacion widens the first tab's list to offers of all offices,
        // here 5.
        var pantalla = s.Run("toggle switchTodasDelegacion");
        Assert.Contains("[labelNumOfertas] 5 ofertas", pantalla);
        Assert.Contains("REPONEDOR/A", pantalla);
        // The search box filters by text: "almacen" leaves one offer, and the count label switches
        // to the singular.
        pantalla = s.Run("type buscador almacen");
        Assert.Contains("[labelNumOfertas] 1 oferta", pantalla);
        Assert.DoesNotContain("REPONEDOR/A", pantalla);
        Assert.Contains("ADMINISTRATIVO/A CONTABLE", s.Run("tab 2"));

        // Applies to offer 301 with CV 1001 through the API, as another device would; tapping the
        // list then reloads from the server, and with the "almacen" search still in place the
        // count drops to 0.
        s.Api("ofertas/inscripcion/ZARAGOZA/1001", "{\"codOferta\":301,\"codCv\":1001}");
        pantalla = s.Run("tab 1", "tap listViewItems");
        Assert.Contains("[labelNumOfertas] 0 ofertas", pantalla);
        Assert.DoesNotContain("MOZO/A DE ALMACÉN", pantalla);
    }

    [Fact]
    public void El_detalle_muestra_la_oferta_ett_y_la_de_seleccion()
    {
        using var s = new Sesion();
        s.LoginA();
        // The first tab's offer shows hourly pay, while the second tab's offer shows an annual
        // salary.
        var pantalla = s.Run("row listViewItems 1");
        Assert.Contains("== detalle de la oferta ==", pantalla);
        Assert.Contains("Lunes a viernes de 6:00 a 14:00", pantalla);
        Assert.Contains("10,00 €/hora", pantalla);
        pantalla = s.Run("tap btnVolver", "tab 2", "row listViewItems 1");
        Assert.Contains("ADMINISTRATIVO/A CONTABLE", pantalla);
        Assert.Contains("24.000 €/anuales", pantalla);
        // With the server unreachable the apply fails; after the alert the button still reads
        // "inscribirme", so the offer stays unapplied.
        Environment.SetEnvironmentVariable("MELBENIA_SERVER", "http://127.0.0.1:9");
        pantalla = s.Run("tap btnInscribirse", "answer vale");
        Environment.SetEnvironmentVariable("MELBENIA_SERVER", s.Url);
        Assert.Contains("[btnInscribirse] <inscribirme>", pantalla);
    }

    [Fact]
    public void Inscribirse_la_pasa_a_mis_inscripciones_tambien_al_volver_a_entrar()
    {
        using var s = new Sesion();
        s.LoginA();
        // Applying to this offer opens its questions screen, whose first row shows the question
        // with its Si and No options.
        var pantalla = s.Run("tab 2", "row listViewItems 1", "tap btnInscribirse", "row listViewItems 1");
        Assert.Contains("¿Tienes titulación en Administración y Finanzas? | Si | ○ | ● | No | ○", pantalla);
        Assert.Contains(Ok, s.Run("tap 1"));
        // After success the offer leaves tab 2 and shows up in tab 3, the candidate's
        // applications.
        Assert.DoesNotContain("ADMINISTRATIVO/A CONTABLE", s.Run("answer vale", "tap btnVolver"));
        Assert.Contains("ADMINISTRATIVO/A CONTABLE", s.Run("tab 3"));

        // The move survives logging out and back in; row 1 of tab 2 is then a different offer, and
        // applying to it succeeds.
        s.Menu("cerrar sesión");
        s.Run("answer sí");
        s.LoginA();
        Assert.DoesNotContain("ADMINISTRATIVO/A CONTABLE", s.Run("tab 2"));
        Assert.Contains("ADMINISTRATIVO/A CONTABLE", s.Run("tab 3"));
        Assert.Contains(Ok, s.Run("tab 2", "row listViewItems 1", "tap btnInscribirse"));
    }

    [Fact]
    public void Inscribirse_en_otra_sede_usa_el_cv_de_esa_sede()
    {
        using var s = new Sesion();
        s.LoginB();
        // User B opens an offer of another office through switchTodasDelegacion; the API shows the
        // application under GRANOLLERS/3001, that office's CV.
        var pantalla = s.Run("tab 2", "toggle switchTodasDelegacion", "row listViewItems 2");
        Assert.Contains("COMERCIAL DE ZONA", pantalla);
        Assert.Contains(Ok, s.Run("tap btnInscribirse", "tap 1"));
        Assert.Contains("\"codOferta\":322", s.Api("ofertas/inscritasObject/GRANOLLERS/3001"));
        // Tab 3 then lists the new offer next to one user B already had.
        pantalla = s.Run("answer vale", "tap btnVolver", "tab 3");
        Assert.Contains("COMERCIAL DE ZONA", pantalla);
        Assert.Contains("PREPARADOR/A DE PEDIDOS", pantalla);
    }

    [Fact]
    public void Una_segunda_inscripcion_o_una_sede_sin_cv_dan_el_error_de_la_app()
    {
        using var s = new Sesion();
        s.LoginA();
        // Applying twice to the same offer: the second attempt gets the app's combined error
        // message.
        Assert.Contains(Ok, s.Run("row listViewItems 1", "tap btnInscribirse", "tap 1"));
        var pantalla = s.Run("answer vale", "tap btnInscribirse", "tap 1");
        Assert.Contains("no se ha podido realizar la inscripción o ya estás inscrito en la oferta", pantalla);

        // After backing out of the questions, user A picks RECEPCIONISTA from another office,
        // where saving the answers fails.
        pantalla = s.Run("answer vale", "back", "tap btnVolver", "tab 2", "toggle switchTodasDelegacion", "row listViewItems 1");
        Assert.Contains("RECEPCIONISTA", pantalla);
        Assert.Contains("no se han podido guardar tus respuestas.", s.Run("tap btnInscribirse", "tap 1"));
    }

    [Fact]
    public void Con_datos_personales_incompletos_no_deja_inscribirse()
    {
        using var s = new Sesion();
        // This account's personal data is incomplete, so applying stops with a warning before the
        // questions screen opens.
        s.Login("Branolia", null, "ahmed.benali@example.com", "Ahmed2024");
        var pantalla = s.Run("row listViewItems 1", "tap btnInscribirse");
        Assert.Contains("para inscribirte en una oferta debes completar tus datos personales.", pantalla);
        Assert.DoesNotContain("== responde a las preguntas ==", pantalla);
    }
}
