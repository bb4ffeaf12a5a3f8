// PRL courses (tabs, course page, PDF, quiz, OTP signing, certificate) and welcome plans.
using System.Diagnostics;

namespace Melbenia.Tests;

public class CursosPrlTests
{
    [Fact]
    public void Las_tres_pestanas_listan_los_cursos_con_los_obligatorios_primero()
    {
        using var s = new Sesion();
        s.LoginA();
        var p = s.Menu("cursos prl");
        Assert.Contains("tabs: 1 sin firmar [current] | 2 firmados | 3 empresa", p);
        // (?s) lets . cross line ends, so the three courses must appear in this order on the
        // unsigned tab.
        Assert.Matches("(?s)riesgos generales en almacenes.*manejo seguro de carretillas.*pantallas de visualización", p);
        Assert.Contains("prl primeros auxilios", s.Run("tab 2"));
        Assert.Contains("plan de acogida industrias cierzo", s.Run("tab 3"));
    }

    [Fact]
    public void Un_curso_carga_su_pagina_y_descarga_su_pdf_que_habilita_el_test()
    {
        using var s = new Sesion();
        s.LoginA();
        var p = s.Run("tap " + Pantalla.Id(s.Menu("cursos prl"), "riesgos generales"));
        Assert.Contains("== prl riesgos generales en almacenes ==", p);
        // Before the course PDF has been opened there is no test button.
        Assert.DoesNotContain("<hacer el test>", p);

        var pdf = Pantalla.Visto(s.Run("tap " + Pantalla.Id(p, "<ver el curso>")));
        Assert.Contains("PRL Riesgos generales en almacenes", pdf);
        // s.Pantalla is the current screen, which after viewing the PDF is still the course page.
        Assert.Contains("<ver el curso>", s.Pantalla);
        p = s.Run("back");
        // Reopening the course after viewing its PDF now shows the test button.
        Assert.Contains("<hacer el test>", s.Run("tap " + Pantalla.Id(p, "riesgos generales")));
    }

    [Fact]
    public void Aprobar_el_test_deja_el_curso_aprobado_y_ofrece_la_firma()
    {
        using var s = new Sesion();
        s.LoginA();
        var p = s.Run("tap " + Pantalla.Id(s.Menu("cursos prl"), "carretillas"));
        // The PDF is viewed and the course reopened first, because the test button appears only
        // after that.
        s.Run("tap " + Pantalla.Id(p, "<ver el curso>"));
        p = s.Run("back");
        p = s.Run("tap " + Pantalla.Id(p, "carretillas"));
        p = s.Run("tap " + Pantalla.Id(p, "<hacer el test>"));
        // The quiz address carries the user with @ escaped as %40, the password and quiz id 1202.
        Assert.Contains("mod/quiz/view_app.php?PRLUser=laura.martin%40example.com&PRLPass=Laura2024&id=1202", p);
        // The Moodle navigation texts must not be shown in the app's view of the quiz.
        Assert.DoesNotContain("Mis cursos", p);
        Assert.DoesNotContain("Volver al curso", p);

        Assert.Contains("Has superado el test", s.Run("web type p1 si", "web type p2 no", "web tap btnTerminar"));

        p = s.Run("tap " + Pantalla.Id(s.Menu("cursos prl"), "carretillas"));
        // A passed test adds btnGoFirma to the course page.
        Assert.Contains("[btnGoFirma] <firmar el curso>", p);
    }

    [Fact]
    public void Firmar_la_formacion_por_OTP_la_pasa_a_firmados_con_su_certificado()
    {
        using var s = new Sesion();
        s.LoginA();
        var p = s.Run("tap " + Pantalla.Id(s.Menu("cursos prl"), "pantallas de visualización"), "tap btnGoFirma");
        Assert.Contains("RecopilarPRL.aspx?DNI=25471836A&DELEGACION=Zaragoza&MOVIL=SI", p);
        s.Run("web tap btnEnviar");
        p = s.Run("web type codigo " + Sesion.Enviado("600111222"), "web tap btnFirmar");
        Assert.Contains("== cursos prl ==", p);
        // Once signed, the course leaves the unsigned tab.
        Assert.DoesNotContain("pantallas de visualización", p);

        p = s.Run("tab 2");
        p = s.Run("tap " + Pantalla.Id(p, "pantallas de visualización"));
        p = s.Run("tap " + Pantalla.Id(p, "<descargar documento firmado>"));
        // Downloading the signed document asks for confirmation before the viewer opens.
        Assert.Contains("alert: Descargar documento firmado", p);
        var pdf = Pantalla.Visto(s.Run("answer sí"));
        Assert.Contains("Laura Martin Navarro, con DNI/NIE 25471836A", pdf);
        Assert.Contains("PRL Pantallas de visualiz", pdf);
    }

    [Fact]
    public void Planes_de_acogida_video_registrado_y_planes_de_la_empresa()
    {
        var pedidas = new List<string>();
        // Collects the full URL and status code of each HttpClient request through the
        // System.Net.Http activity source; AllData makes every request record its tags, and the
        // lock guards the list from the threads that stop activities.
        using var escucha = new ActivityListener
        {
            ShouldListenTo = f => f.Name == "System.Net.Http",
            Sample = (ref ActivityCreationOptions<ActivityContext> _) => ActivitySamplingResult.AllData,
            ActivityStopped = a => { lock (pedidas) pedidas.Add(a.GetTagItem("url.full") + " " + a.GetTagItem("http.response.status_code")); }
        };
        // The listener is registered before the session starts so the app's requests are captured;
        // it is disposed when the method ends.
        ActivitySource.AddActivityListener(escucha);
        using var s = new Sesion();
        s.LoginA();
        Melbenia.App.Services.Data.usuario = null; // as in a new process: the app starts logged in
        s.Arrancar();
        var p = s.Menu("planes de acogida");
        p = s.Run("tap " + Pantalla.Id(p, "<tu contrato>"));
        // Spaces in the video file name are escaped as %20, and the view reports the media type.
        Assert.Contains("/trabajadores/videos/V3%20Workforce%20es.mp4", p);
        Assert.Contains("(video/mp4)", p);
        // The API call for plan 3 of user 1001 must have answered 200; the list is read under the
        // same lock that guards its writes.
        lock (pedidas) Assert.Contains(s.Url + "/api/planesacogida/ZARAGOZA/1001/3 200", pedidas);

        p = s.Menu("planes de acogida");
        // On the second tab the dotted id listViewItems.1.2 opens the company's own plan as a
        // course page.
        p = s.Run("tab 2", "tap listViewItems.1.2");
        Assert.Contains("== plan de acogida industrias cierzo ==", p);
        Assert.Contains("<ver el curso>", p);
    }

    [Fact]
    public void Sin_planes_de_acogida_en_el_perfil_no_hay_esa_entrada_en_el_menu()
    {
        using var s = new Sesion();
        s.LoginB();
        var menu = s.Run("menu");
        Assert.Contains("| contratos", menu);
        // The second candidate's profile has no welcome plans, so the menu leaves that entry out.
        Assert.DoesNotContain("planes de acogida", menu);
    }
}
