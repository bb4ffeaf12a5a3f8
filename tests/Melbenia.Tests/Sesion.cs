// Test helper: the intranet server stand-in started in-process and the real app in the terminal platform, driven with the commands a user types.
using System.Net.Http.Headers;
using System.Text;
using Melbenia.Server;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms.Platform.Terminal;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Melbenia.Tests;

public sealed class Sesion : IDisposable
{
    /// <summary>
    /// Program.Init runs once per test process, though each test builds a new Sesion.
    /// </summary>
    static bool _iniciado;
    readonly WebApplication _servidor;
    TerminalPlatform _plataforma;

    public string Pantalla { get; private set; }
    public string Home { get; } = Directory.CreateTempSubdirectory("melbenia").FullName;
    public string Url { get; }

    public Sesion(bool conServidor = true)
    {
        // Port 0 lets the OS pick a free port. Urls then holds the real one once the server has
        // started.
        _servidor = Servidor.Build(new[] { "--urls", "http://127.0.0.1:0" });
        if (conServidor)
            _servidor.StartAsync().Wait();
        Url = conServidor ? _servidor.Urls.First() : "http://127.0.0.1:9";
        // Environment variables are process-wide, which is why the assembly disables parallel
        // tests.
        Environment.SetEnvironmentVariable("MELBENIA_SERVER", Url);
        // Each session gets its own HOME, so cached files from one test never reach another.
        Environment.SetEnvironmentVariable("HOME", Home);
        if (!_iniciado)
            Melbenia.Terminal.Program.Init();
        _iniciado = true;
        Arrancar();
    }

    /// <summary>Starts the app (again), as the phone does when the user opens it.</summary>
    public string Arrancar()
    {
        // The previous platform is disposed before a new one loads, so only one app instance runs.
        _plataforma?.Dispose();
        _plataforma = new TerminalPlatform();
        return Pantalla = _plataforma.Load(() => new Melbenia.App.App());
    }

    public string Run(params string[] comandos)
    {
        foreach (var comando in comandos)
            Pantalla = _plataforma.Execute(comando);
        return Pantalla;
    }

    /// <summary>Intro → login screen → zone, office, email, password → login button.</summary>
    public string Login(string zona, string oficina, string email, string password)
    {
        Run("tap btnSession", "pick pckZones " + zona);
        // Null skips the city picker for zones where the tests pick no office.
        if (oficina != null)
            Run("pick pckCities " + oficina);
        return Run("type txtMail " + email, "type txtPassword " + password, "tap btnLogin");
    }

    public string LoginA() => Login("Branolia", null, "laura.martin@example.com", "Laura2024");

    public string LoginB() => Login("Calvodor", "Martorell", "jordi.puig@example.com", "Jordi2024");

    /// <summary>Opens the side menu and taps the item with that title.</summary>
    public string Menu(string titulo)
    {
        // Menu lines look like "12. … | salud laboral"; the number before the dot is the row to
        // tap. First throws if no title matches.
        var fila = Run("menu").Split('\n').First(l => l.TrimEnd().EndsWith("| " + titulo)).Trim().Split('.')[0];
        return Run("row MenuItemsListView " + fila);
    }

    /// <summary>A call to the server's API as another device (or the office) would make it: GET, or POST with a JSON body.</summary>
    public string Api(string ruta, string json = null)
    {
        using var c = new HttpClient();
        // Basic auth with the API's own credentials, not a candidate's login.
        c.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes("API_USER:API_PASSWORD")));
        var r = json == null ? c.GetAsync(Url + "/api/" + ruta).Result : c.PostAsync(Url + "/api/" + ruta, new StringContent(json, Encoding.UTF8, "application/json")).Result;
        // Throws on a non-success status, so a rejected call fails the test here.
        return r.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
    }

    /// <summary>The last code or password the server "sent" to that recipient.</summary>
    public static string Enviado(string destinatario) =>
        Servidor.Outbox.Last(l => l.Contains(destinatario)).Split(' ').Last();

    /// <summary>The server stops answering, as when the phone loses the intranet.</summary>
    public void Apagar() => _servidor.StopAsync().Wait();

    public void Dispose()
    {
        // The platform is disposed before the server stops.
        _plataforma.Dispose();
        _servidor.StopAsync().Wait();
    }
}
