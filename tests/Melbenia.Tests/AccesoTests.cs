// Logging in, forgotten password, RGPD consents, closed office, menu, logout and restart, against the server.

namespace Melbenia.Tests;

public class AccesoTests
{
    [Fact]
    public void El_login_lleva_a_las_ofertas()
    {
        // Each scenario uses its own Sesion, declared with using so it is disposed when the method
        // ends; no session object is shared between methods.
        using var s = new Sesion();
        var pantalla = s.LoginA();
        // The screen returned right after LoginA must be the offers page with the first tab
        // current and exactly one offer counted.
        Assert.Contains("tabs: 1 ofertas ett [current] | 2 ofertas de selección | 3 mis inscripciones", pantalla);
        Assert.Contains("[labelNumOfertas] 1 oferta", pantalla);
        Assert.Contains("MOZO/A DE ALMACÉN", pantalla);
        // The menu header shows the delegation of the logged-in candidate, read here from the
        // txtDelegacion label.
        Assert.Contains("[txtDelegacion] aragonmpleo - zaragoza", s.Run("menu"));
    }

    [Fact]
    public void El_login_distingue_contrasena_mala_y_email_desconocido()
    {
        using var s = new Sesion();
        // The zone and email are those of the valid account and only the password is wrong, which
        // gives the generic wrong-credentials message.
        Assert.Contains("el email o la contraseña no son correctos.", s.Login("Branolia", null, "laura.martin@example.com", "Mala2024"));
        // The alert left by the failed login is answered first; only the email changes, and an
        // unknown address gets a different message from a wrong password.
        var pantalla = s.Run("answer vale", "type txtMail nadie@example.com", "tap btnLogin");
        Assert.Contains("comprueba que los datos son correctos y repite el proceso.", pantalla);
        // Asking to restore the password for the same unknown address is refused with its own
        // message.
        pantalla = s.Run("answer vale", "tap btnRestorePassword", "answer sí");
        Assert.Contains("no hay ningún usuario registrado con este email.", pantalla);
    }

    [Fact]
    public void La_contrasena_olvidada_llega_por_mail_y_sirve_para_entrar()
    {
        using var s = new Sesion();
        var pantalla = s.Run("tap btnSession", "pick pckZones Branolia", "type txtMail laura.martin@example.com", "tap btnRestorePassword", "answer sí");
        Assert.Contains("te hemos enviado un email con tu nueva contraseña.", pantalla);
        // Sesion.Enviado gives what was sent to the address, here the new password from the
        // restore mail, and that password must open the offers.
        pantalla = s.Run("answer vale", "type txtPassword " + Sesion.Enviado("laura.martin@example.com"), "tap btnLogin");
        Assert.Contains("== ofertas ==", pantalla);
    }

    [Fact]
    public void Sin_consentimientos_pide_el_rgpd_una_sola_vez()
    {
        using var s = new Sesion();
        // This account has no RGPD consents yet, so the first login stops on the data-protection
        // screen instead of the offers.
        var pantalla = s.Login("Briraria", null, "sergio.ruiz@example.com", "Sergio2024");
        Assert.Contains("== información sobre protección de datos ==", pantalla);
        // Both consent switches are turned on before element 8 is tapped, and only then do the
        // offers appear.
        Assert.Contains("== ofertas ==", s.Run("toggle rpgd1Switch", "toggle rpgd2Switch", "tap 8"));
        s.Menu("cerrar sesión");
        s.Run("answer sí");
        // After logging out and in again the offers come straight away, so the consents given once
        // are not asked for again.
        Assert.Contains("== ofertas ==", s.Login("Briraria", null, "sergio.ruiz@example.com", "Sergio2024"));
    }

    [Fact]
    public void La_oficina_cerrada_muestra_el_aviso_y_el_menu_reducido()
    {
        using var s = new Sesion();
        // The fourth argument picks the Sabadell office of the Calvodor zone, which is closed and
        // shows a notice instead of the offers.
        var pantalla = s.Login("Calvodor", "Sabadell", "marta.vidal@example.com", "Marta2024");
        Assert.Contains("actualmente no tenemos operativa nuestra oficina en Sabadell", pantalla);
        pantalla = s.Run("menu");
        Assert.Contains("| contratos", pantalla);
        Assert.Contains("| cerrar sesión", pantalla);
        // The reduced menu keeps contracts and logout but has no offers entry.
        Assert.DoesNotContain("| ofertas", pantalla);
    }

    [Fact]
    public void Cerrar_sesion_vuelve_a_la_intro_y_olvida_el_login()
    {
        using var s = new Sesion();
        s.LoginA();
        Assert.Contains("¿seguro que deseas cerrar sesión?", s.Menu("cerrar sesión"));
        Assert.Contains("== bienvenido a tu app ==", s.Run("answer sí"));
        // Arrancar starts the app again within the same session; landing on the intro shows that
        // the logout also discarded the stored login.
        Assert.Contains("== bienvenido a tu app ==", s.Arrancar());
    }

    [Fact]
    public void Al_volver_a_abrir_la_app_sigue_dentro()
    {
        using var s = new Sesion();
        s.LoginA();
        // Without a logout, starting again skips the intro and shows the same offer as before.
        var pantalla = s.Arrancar();
        Assert.Contains("== ofertas ==", pantalla);
        Assert.Contains("MOZO/A DE ALMACÉN", pantalla);
    }
}
