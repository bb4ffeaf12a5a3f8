// Settings (password, email), deleting the account, web registration and app links.
namespace Melbenia.Tests;

public class ConfiguracionTests
{
    /// <summary>
    /// Text of the alert that follows every successful save on the settings screen.
    /// </summary>
    const string Guardado = "los datos se han guardado correctamente.";

    [Fact]
    public void Cambiar_contrasena_y_email_y_entrar_con_los_nuevos()
    {
        using var s = new Sesion();
        s.LoginA();
        s.Menu("configuración");
        // Elements 6 and 9 take the new password and its confirmation; element 10 saves once the
        // question is answered with sí.
        Assert.Contains(Guardado, s.Run("type 6 Nueva2025x", "type 9 Nueva2025x", "tap 10", "answer sí"));
        // switchEmail is toggled before entryEmail is typed, and the same save button then stores
        // the new address.
        Assert.Contains(Guardado, s.Run("answer vale", "toggle switchEmail", "type entryEmail laura.nueva@example.com", "tap 10", "answer sí"));
        s.Run("answer vale");
        s.Menu("cerrar sesión");
        s.Run("answer sí");
        // Logging in with both the new address and the new password shows that the server kept
        // both changes.
        Assert.Contains("== ofertas ==", s.Login("Branolia", null, "laura.nueva@example.com", "Nueva2025x"));

        using var c = new HttpClient();
        // The Moodle page under the server's Url must accept the new credentials as well; .Result
        // waits for the reply synchronously, and a page holding lblError would mean they were
        // refused.
        var moodle = c.GetStringAsync(s.Url + "/moodle/course/view_app.php?PRLUser=laura.nueva@example.com&PRLPass=Nueva2025x&id=101").Result;
        Assert.DoesNotContain("lblError", moodle);
    }

    [Fact]
    public void El_formulario_rechaza_contrasena_debil_distinta_o_actual_equivocada()
    {
        using var s = new Sesion();
        s.LoginA();
        s.Menu("configuración");
        // "debil" breaks the strength rule: more than 7 characters, mixing upper case, lower case
        // and digits.
        var pantalla = s.Run("type 6 debil", "type 9 debil", "tap 10", "answer sí");
        Assert.Contains("- la contraseña debe tener mas de 7 caracteres con mayúsculas, minúsculas y números.", pantalla);
        // A strong password with a confirmation that differs by one character gives the mismatch
        // message.
        pantalla = s.Run("answer inténtalo de nuevo", "type 6 Nueva2025x", "type 9 Nueva2025y", "tap 10", "answer sí");
        Assert.Contains("- la contraseña y confirmar contraseña no son iguales.", pantalla);

        // Resetting the password through the intranet API changes the stored password behind the
        // app's back, so the save that follows, with a matching confirmation, must fail.
        s.Api("forgotpassword", "{\"Email\":\"laura.martin@example.com\",\"sede\":\"ZARAGOZA\"}");
        pantalla = s.Run("answer inténtalo de nuevo", "type 9 Nueva2025x", "tap 10", "answer sí");
        Assert.Contains("no se han podido guardar los datos.", pantalla);
    }

    [Fact]
    public void Eliminar_la_cuenta_da_de_baja_al_usuario()
    {
        using var s = new Sesion();
        s.LoginA();
        s.Menu("configuración");
        // Element 13 starts the removal; after confirmar, the first row of listViewItems is chosen
        // and element 2 sends it.
        var pantalla = s.Run("tap 13", "answer confirmar", "row listViewItems 1", "tap 2");
        Assert.Contains("tu cuenta ha dejado de estar activa.", pantalla);
        Assert.Contains("== bienvenido a tu app ==", s.Run("answer ok"));
        // Logging in again with the old credentials now reports the user as deregistered instead
        // of opening the offers.
        Assert.Contains("tu usuario está dado de baja.", s.LoginA());
    }

    [Fact]
    public void El_registro_web_lleva_al_login_y_el_nuevo_candidato_entra()
    {
        using var s = new Sesion();
        // btnTextKernel opens the web registration; the "web" commands fill and submit fields of
        // that page rather than app controls.
        var pantalla = s.Run("tap btnTextKernel", "web type sede ZARAGOZA", "web type dni 12345678Z", "web type nombre Pablo", "web type apellido1 Gil",
            "web type movil 612345678", "web type email pablo.gil@example.com", "web type password Pablo2024", "web type rgpd1 si", "web type rgpd2 si", "web tap btnRegistrarme");
        Assert.Contains("registro completado", pantalla);
        Assert.Contains("== iniciar sesión ==", s.Run("answer ok"));
        // The new candidate logs in with the registered email and password, choosing the Branolia
        // zone.
        pantalla = s.Run("pick pckZones Branolia", "type txtMail pablo.gil@example.com", "type txtPassword Pablo2024", "tap btnLogin");
        Assert.Contains("== ofertas ==", pantalla);
    }

    [Fact]
    public void Los_enlaces_de_trabajadores_reinician_y_los_demas_van_al_navegador()
    {
        using var s = new Sesion();
        s.LoginA();
        s.Menu("configuración");
        // A link under /trabajadores/ is handled inside the app and leads to the offers, while the
        // /empresas/ link is handed to the launcher.
        Assert.Contains("== ofertas ==", s.Run("link https://www.melbenia.com/trabajadores/ofertas"));
        Assert.Contains("launcher: https://www.melbenia.com/empresas/contacto", s.Run("link https://www.melbenia.com/empresas/contacto"));
    }
}
