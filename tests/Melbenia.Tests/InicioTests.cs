// The app starts at its first screens; the login form's own checks (no server needed).
namespace Melbenia.Tests;

public class InicioTests
{
    /// <summary>
    /// Runs with conServidor false, so no server is started and the app's URL points where nothing
    /// answers; only the login form's own checks are reached.
    /// </summary>
    [Fact]
    public void Arranca_en_la_intro_y_el_formulario_de_login_comprueba_sus_campos()
    {
        using var s = new Sesion(conServidor: false);
        Assert.Contains("[btnTextKernel] <registrarme>", s.Pantalla);
        var pantalla = s.Run("tap btnSession");
        Assert.Contains("1) Syverel 2) Lorlelia 3) Calvodor 4) Branolia 5) Veldedor 6) Briraria", pantalla);
        pantalla = s.Run("pick pckZones Calvodor");
        Assert.Contains("1) Granollers 2) Martorell 3) Sabadell 4) Sant Boi 5) Tarragona", pantalla);

        // Tapping login with the email still empty gives the required-fields alert.
        pantalla = s.Run("pick pckCities Sabadell", "tap btnLogin");
        Assert.Contains("alert: revisa los campos obligatorios(*)", pantalla);
        Assert.Contains("- el email no puede estar vacío.", pantalla);

        // The alert must be answered before typing again; a non-empty but malformed email then
        // gives the "not valid" message instead of the empty one.
        pantalla = s.Run("answer inténtalo de nuevo", "type txtMail abc", "type txtPassword x", "tap btnLogin");
        Assert.Contains("- el email no es válido.", pantalla);
    }
}
