// Stand-in for the Melbenia intranet server: the REST API (/api/...), the intranet pages (/trabajadores/..., /moodle/...) and the PDFs, all from an in-memory store seeded from seed.json.
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Melbenia.Server;

public static class Servidor
{
    /// <summary>Every mail and SMS the server "sends", one line each (recipient and code/password).</summary>
    public static List<string> Outbox { get; } = new();

    static readonly JsonNodeOptions CaseInsensitive = new() { PropertyNameCaseInsensitive = true };
    static readonly JsonSerializerOptions JsonOptions = new() { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly string[] Meses = { "", "enero", "febrero", "marzo", "abril", "mayo", "junio", "julio", "agosto", "septiembre", "octubre", "noviembre", "diciembre" };

    public static WebApplication Build(string[] args)
    {
        var wb = WebApplication.CreateBuilder(args);
        wb.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var app = wb.Build();
        var store = JsonNode.Parse(File.ReadAllText(wb.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json")), CaseInsensitive).AsObject();
        var plantillas = store["plantillas"].AsObject();
        var otp = new Dictionary<string, string>();
        var gate = new SemaphoreSlim(1);
        var auth = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("API_USER:API_PASSWORD"));

        // --- store helpers ---
        string Str(JsonNode n) => n?.ToString() ?? "";
        int ToInt(string s) => int.TryParse(s, out var i) ? i : 0;
        int IntOf(JsonNode n) => ToInt(Str(n));
        bool IsTrue(JsonNode n) => Str(n) is "true" or "1";
        bool Si(string s) => s.Trim().ToLower() is "si" or "sí" or "s" or "on" or "true" or "1";
        bool Eq(JsonNode n, string s) => string.Equals(Str(n).Trim(), s?.Trim(), StringComparison.OrdinalIgnoreCase);
        JsonArray ListOf(JsonNode o, string k) => o[k] as JsonArray ?? (JsonArray)(o[k] = new JsonArray());
        JsonNode Add(JsonArray a, JsonNode x) { a.Add(x); return x; }
        JsonArray Arr(IEnumerable<JsonNode> xs, Action<JsonNode> f = null) => new(xs.Select(x => { var c = x.DeepClone(); f?.Invoke(c); return c; }).ToArray());
        void Fill(JsonNode x, JsonNode t) { if (x is JsonObject o && t is JsonObject p) foreach (var (k, v) in p) if (o[k] == null) o[k] = v?.DeepClone(); }
        void Norm(JsonObject h) { foreach (var (k, t) in plantillas) if (h[k] is JsonArray a) foreach (var x in a) Fill(x, t); else Fill(h[k], t); }
        IEnumerable<JsonObject> Cvs() => ListOf(store, "cvs").Select(x => x.AsObject());
        JsonObject Dp(JsonNode c) => c["datoPersonal"].AsObject();
        JsonObject Cv(string s, int n) => Cvs().FirstOrDefault(c => IntOf(c["codcv"]) == n && Eq(c["sede"], s));
        JsonObject CvOrEmpty(string s, int n) => Cv(s, n) ?? new JsonObject();
        JsonObject ByEmail(string s, string e) => Cvs().FirstOrDefault(c => Eq(c["sede"], s) && Eq(Dp(c)["email"], e));
        JsonObject ByDni(string s, string d) => Cvs().FirstOrDefault(c => Eq(c["sede"], s) && Eq(Dp(c)["DNINIE"], d));
        string Sede(int col, string v, int r) => Str(ListOf(store, "sedes").FirstOrDefault(x => Eq(x[col], v))?[r]); // columns: delegación, sede (base de datos), directorio de contratos
        string Nom(JsonNode c) => $"{Dp(c)["nombre"]} {Dp(c)["apellido1"]} {Dp(c)["apellido2"]}".Trim();
        JsonNode Curso(int id) => ListOf(store, "cursos").FirstOrDefault(x => IntOf(x["courseid"]) == id);
        IEnumerable<JsonNode> Insc(string s, int n) => ListOf(store, "inscripciones").Where(x => Eq(x["sede"], s) && IntOf(x["codCv"]) == n);
        IEnumerable<JsonNode> Pend(JsonObject c) => ListOf(c, "llamamientos").Where(l => l["aceptado"] == null);
        // In this stub the line is only printed to the console and appended to Outbox under its
        // lock, and nothing is delivered. The imitated server sends the new password by mail and
        // the signing code by SMS, as the page texts say.
        void Send(string line) { Console.WriteLine(line); lock (Outbox) Outbox.Add(line); }
        int Login(JsonNode u) { var c = ByEmail(Str(u["sede"]), Str(u["Email"])); return c == null ? -1 : IsTrue(c["baja"]) ? -6 : Str(c["password"]) != Str(u["Password"]) ? -2 : IntOf(c["codcv"]); }
        JsonObject New(string s, string d, string e, string p, string n, string a1, string a2, string m, bool r1, bool r2)
        {
            int id = Cvs().Select(x => IntOf(x["codcv"])).DefaultIfEmpty(1000).Max() + 1;
            var dp = plantillas["datoPersonal"].DeepClone().AsObject();
            foreach (var (k, v) in new (string, JsonNode)[] { ("codcv", id), ("DNINIE", d), ("email", e), ("nombre", n), ("apellido1", a1), ("apellido2", a2), ("movil", m), ("rpgd1", r1), ("rpgd2", r2), ("nacionalidad", "XYZ".Contains(d[0]) ? "" : "ESPAÑA") }) dp[k] = v;
            ListOf(store, "moodle").Add(new JsonObject { ["id"] = ListOf(store, "moodle").Select(x => IntOf(x["id"])).DefaultIfEmpty().Max() + 1, ["email"] = e, ["password"] = p, ["codcv"] = id });
            return Add(ListOf(store, "cvs"), new JsonObject { ["sede"] = s, ["codcv"] = id, ["password"] = p, ["datoPersonal"] = dp }).AsObject();
        }
        Norm(store);
        foreach (var c in Cvs()) { c["datoPersonal"] ??= new JsonObject(); Norm(c); Dp(c)["codcv"] = IntOf(c["codcv"]); }

        // --- reply helpers ---
        IResult Json(object x) => Results.Text(x is JsonNode n ? n.ToJsonString(JsonOptions) : JsonSerializer.Serialize(x, JsonOptions), "application/json");
        string Base(HttpContext h) => $"{h.Request.Scheme}://{h.Request.Host}";
        string Query(HttpContext h, string k) => h.Request.Query[k].ToString().Trim();
        async Task<JsonNode> Body(HttpContext h) => JsonNode.Parse(await new StreamReader(h.Request.Body).ReadToEndAsync(), CaseInsensitive) ?? new JsonObject();
        async Task<IFormCollection> Form(HttpContext h) => HttpMethods.IsPost(h.Request.Method) && h.Request.HasFormContentType ? await h.Request.ReadFormAsync() : null;
        string Encode(object s) => WebUtility.HtmlEncode($"{s}");
        IResult Html(string t, string b) => Results.Content($"<!DOCTYPE html><html lang=\"es\"><head><meta charset=\"utf-8\"><title>{t}</title></head><body><h1>{t}</h1>{b}</body></html>", "text/html; charset=utf-8");
        IResult MoodlePage(string t, string b) => Html(t, $"<header>Moodle · Formación PRL Melbenia</header><nav>Mis cursos</nav><div id=\"page-header\"></div><div id=\"region-main\">{b}</div><div id=\"page-footer\">Melbenia</div>");
        IResult Pdf(params string[][] pages) => Results.Bytes(PdfBytes(pages), "application/pdf");
        string Fecha(JsonNode d) => DateTime.TryParse(Str(d), out var t) ? t.ToString("dd/MM/yyyy") : "";
        // with a candidate (useralldata), the offers that any CV of its DNI applied to come marked as inscrito
        JsonArray Visibles(JsonObject d = null) => Arr(ListOf(store, "ofertas").Where(o => IsTrue(o["visibleEnWeb"])), x => x["inscrito"] = d != null
            && ByDni(Sede(0, Str(x["delegacion"]), 1), Str(d["DNINIE"])) is { } cv && Insc(Str(cv["sede"]), IntOf(cv["codcv"])).Any(i => IntOf(i["codOferta"]) == IntOf(x["codigo"])));
        JsonArray Docs(JsonObject c, string k, HttpContext h) => Arr(ListOf(c, k), x =>
        {
            if (k == "contratos") foreach (var f in ListOf(x, "listaFiles")) f["ruta"] = $"{Base(h)}/trabajadores/ficheros/contratos/{f["codigo"]}.pdf";
            else x["ruta"] = $"{Base(h)}/trabajadores/ficheros/{k}/{x["id"]}.pdf";
        });
        JsonArray Cursos(JsonObject c, HttpContext h) => new(ListOf(c, "prl").Select(p => Curso(IntOf(p["courseid"])) is { } k ? (JsonNode)new JsonObject
        {
            ["courseid"] = IntOf(k["courseid"]), ["fullname"] = Str(k["fullname"]), ["aprobado"] = IsTrue(p["aprobado"]), ["firmado"] = IsTrue(p["firmado"]), ["tipo"] = IntOf(k["tipo"]),
            ["dni"] = Str(Dp(c)["DNINIE"]), ["oficina"] = Sede(1, Str(c["sede"]), 0), ["ruta"] = IsTrue(p["firmado"]) ? $"{Base(h)}/trabajadores/ficheros/prl/{c["codcv"]}/{k["courseid"]}.pdf" : "",
            ["pdfUrl"] = "", ["testUrl"] = "", ["obligatorio"] = IsTrue(k["obligatorio"])
        } : null).Where(x => x != null).ToArray());
        JsonObject All(JsonObject c, HttpContext h)
        {
            var d = Dp(c);
            var o = new JsonObject
            {
                ["result"] = 0,
                ["usuario"] = new JsonObject { ["Email"] = Str(d["email"]), ["Password"] = Str(c["password"]), ["sede"] = Str(c["sede"]), ["DNI"] = Str(d["DNINIE"]), ["nuevoRegistro"] = false, ["rpgd1"] = IsTrue(d["rpgd1"]), ["rpgd2"] = IsTrue(d["rpgd2"]), ["listaErrores"] = new JsonArray(), ["result"] = 0 },
                ["datoPersonal"] = d.DeepClone(), ["listOfertasDisponibles"] = Visibles(d), ["listNominasDisponibles"] = Docs(c, "nominas", h), ["listIrpfDisponibles"] = Docs(c, "irpf", h), ["listContratosDisponibles"] = Docs(c, "contratos", h),
                ["rpgd"] = IsTrue(d["rpgd1"]) && IsTrue(d["rpgd2"]), ["showPlanesAcogida"] = IsTrue(d["showPlanesAcogida"])
            };
            foreach (var p in "listFormacion formacion listIdioma idiomas listInformatica informatica listExperiencia experiencia listExperienciaMelbenia melbenia".Split(' ').Chunk(2)) o[p[0]] = ListOf(c, p[1]).DeepClone();
            foreach (var p in "listNacionalidades paises listPermisoConduccion permisosconduccion listMunicipios municipios listProvincias provincias listIdiomasDisponibles idiomas listNivelesFormacion formacion/niveles listNivelesIdioma idiomas/niveles listAplicaciones informatica/aplicaciones listEtts experiencia/etts listMotivosSalida experiencia/motivos listMutuasDisponibles mutuas".Split(' ').Chunk(2)) o[p[0]] = ListOf(store, p[1]).DeepClone();
            return o;
        }

        // --- transport: trim every segment and collapse "//" before routing; Basic auth on /api; one request at a time on the store ---
        app.Use(async (h, next) =>
        {
            h.Request.Path = "/" + string.Join('/', h.Request.Path.Value.Split('/').Select(s => s.Trim()).Where(s => s != ""));
            if (h.Request.Path.StartsWithSegments("/api") && h.Request.Headers.Authorization != auth)
            {
                h.Response.StatusCode = 401;
                h.Response.Headers.WWWAuthenticate = "Basic realm=\"Melbenia\"";
                return;
            }
            await gate.WaitAsync();
            try { await next(h); } finally { gate.Release(); }
        });
        app.UseRouting();
        var a = app.MapGroup("/api");

        // --- account ---
        a.MapGet("/alive/isAlive", () => Json(1));
        a.MapPost("/login", async (HttpContext h) => { return Json(Login(await Body(h))); }); // block body: an expression lambda would bind as a RequestDelegate
        a.MapPost("/useralldata", async (HttpContext h) => { var u = await Body(h); var r = Login(u); return Json(r > 0 ? All(Cv(Str(u["sede"]), r), h) : new JsonObject { ["result"] = r }); });
        a.MapPost("/forgotpassword", async (HttpContext h) =>
        {
            var u = await Body(h);
            var c = ByEmail(Str(u["sede"]), Str(u["Email"]));
            if (c == null || IsTrue(c["baja"])) return Json(c == null ? -2 : -6);
            var pw = $"Mb{Random.Shared.Next(100000, 1000000)}x";
            foreach (var m in ListOf(store, "moodle").Where(m => Eq(m["email"], Str(Dp(c)["email"])))) m["password"] = pw;
            c["password"] = pw;
            Send($"mail to {Dp(c)["email"]} (sede {c["sede"]}): nueva contraseña {pw}");
            return Json(0);
        });
        a.MapPost("/register", async (HttpContext h) =>
        {
            var u = await Body(h);
            string s = Str(u["sede"]), e = Str(u["Email"]).Trim(), d = Str(u["DNI"]).Trim().ToUpper(), p = Str(u["Password"]);
            var c = ByDni(s, d);
            var ce = ByEmail(s, e);
            int r = (c ?? ce) is { } x && IsTrue(x["baja"]) ? -6
                : c != null ? (Str(Dp(c)["email"]) == "" ? 3 : !Eq(Dp(c)["email"], e) ? 4 : Str(c["password"]) == p ? 1 : 2)
                : ce != null ? -2 : !Dni(d) || e == "" || p == "" || Sede(1, s, 1) == "" ? -1 : 0;
            if (r == 0) New(s, d, e, p, "", "", "", "", IsTrue(u["rpgd1"]), IsTrue(u["rpgd2"]));
            if (r == 4) e = Str(Dp(c)["email"]);
            return Json(new JsonObject { ["Email"] = e, ["Password"] = p, ["sede"] = s, ["DNI"] = d, ["nuevoRegistro"] = false, ["rpgd1"] = IsTrue(u["rpgd1"]), ["rpgd2"] = IsTrue(u["rpgd2"]), ["listaErrores"] = new JsonArray(), ["result"] = r });
        });
        a.MapGet("/rpgd/{s}/{n}", (string s, int n) => Json(Cv(s, n) is { } c ? IsTrue(Dp(c)["rpgd1"]) && IsTrue(Dp(c)["rpgd2"]) ? 1 : 0 : -1));
        a.MapPost("/rpgd", async (HttpContext h) =>
        {
            var r = await Body(h);
            if (Cv(Str(r["sede"]), IntOf(r["codCv"])) is not { } c) return Json(-1);
            Dp(c)["rpgd1"] = IsTrue(r["rpgd1"]);
            Dp(c)["rpgd2"] = IsTrue(r["rpgd2"]);
            return Json(0);
        });
        a.MapPost("/configuracion", async (HttpContext h) =>
        {
            var r = await Body(h);
            var c = Cv(Str(r["sede"]), IntOf(r["codcv"]));
            string e = Str(r["newEmail"]).Trim(), p = Str(r["newPassword"]);
            if (c == null || IsTrue(c["baja"])) return Json(-1);
            if (Str(c["password"]) != Str(r["password"])) return Json(-2);
            if (e != "" && !Eq(Dp(c)["email"], e))
            {
                if (ByEmail(Str(c["sede"]), e) != null) return Json(-3);
                Dp(c)["email"] = e;
            }
            if (p != "") c["password"] = p;
            return Json(0);
        });
        a.MapPost("/eliminarcuenta/{n}", async (HttpContext h, int n) =>
        {
            var b = await Body(h);
            if (Cv(Str(b["usuario"]?["sede"]), n) is not { } c) return Json(-1);
            c["baja"] = true;
            c["motivoBaja"] = Str(b["motivo"]);
            return Json(0);
        });

        // --- personal data, CV lists, catalogues ---
        a.MapGet("/datospersonales/{s}/{n}", (string s, int n) => Cv(s, n) is { } c ? Json(Dp(c)) : Results.NotFound());
        a.MapPost("/datospersonales/{s}", async (HttpContext h, string s) =>
        {
            var d = (await Body(h)).AsObject();
            if (Cv(s, IntOf(d["codcv"])) is not { } c) return Json(-1);
            Fill(d, Dp(c));
            d["email"] = Str(Dp(c)["email"]);
            d["codcv"] = IntOf(c["codcv"]);
            c["datoPersonal"] = d;
            return Json(IntOf(c["codcv"]));
        });
        foreach (var k in new[] { "formacion", "idiomas", "informatica", "experiencia" })
        {
            a.MapGet($"/{k}/{{s}}/{{n}}", (string s, int n) => Json(ListOf(CvOrEmpty(s, n), k)));
            a.MapPost($"/{k}/{{s}}/{{n}}", async (HttpContext h, string s, int n) =>
            {
                if (Cv(s, n) is not { } c) return Json(-1);
                var l = (await Body(h)).AsArray();
                foreach (var x in l) Fill(x, plantillas[k]);
                c[k] = l;
                return Json(l.Count);
            });
        }
        a.MapGet("/experiencia/melbenia/{s}/{n}", (string s, int n) => Json(ListOf(CvOrEmpty(s, n), "melbenia")));
        foreach (var k in "paises permisosconduccion municipios provincias idiomas formacion/niveles idiomas/niveles informatica/aplicaciones experiencia/motivos experiencia/etts".Split(' '))
            a.MapGet($"/{k}/{{s?}}", () => Json(ListOf(store, k)));

        // --- offers ---
        a.MapGet("/ofertas", () => Json(Visibles()));
        a.MapGet("/codcv/{s}/{d}", (string s, string d) => Json(ByDni(s, d) is { } c && !IsTrue(c["baja"]) ? IntOf(c["codcv"]) : 0));
        a.MapGet("/ofertas/killerquestions/{s}/{o}", (string s, int o) => Json(Arr(ListOf(store, "killerquestions").Where(k => IntOf(k["codOferta"]) == o))));
        a.MapGet("/ofertas/filtros/{s}/{o}", (string s, int o) => Json(Arr(ListOf(store, "filtros").Where(k => IntOf(k["codOferta"]) == o))));
        a.MapPost("/ofertas/kqrespuestas/{s}/{n}", async (HttpContext h, string s, int n) =>
        {
            var l = (await Body(h)).AsArray();
            if (Cv(s, n) == null || l.Count == 0) return Json(new { code = -1, message = "CV o respuestas no válidos" });
            foreach (var x in l) { var y = x.DeepClone(); y["sede"] = s; y["codCv"] = n; ListOf(store, "kqrespuestas").Add(y); }
            return Json(new { code = l.Count, message = "Respuestas guardadas" });
        });
        a.MapPost("/ofertas/inscripcion/{s}/{n}", async (HttpContext h, string s, int n) =>
        {
            var o = (await Body(h)).AsObject();
            int of = IntOf(o["codOferta"]);
            var oferta = ListOf(store, "ofertas").FirstOrDefault(x => IntOf(x["codigo"]) == of && Eq(x["delegacion"], Sede(1, s, 0)));
            if (Cv(s, n) == null || oferta == null) return Json(new { code = -3, message = "CV u oferta no encontrados" });
            if (!IsTrue(oferta["visibleEnWeb"]) || IsTrue(oferta["cerrada"])) return Json(new { code = -4, message = "La oferta ya no está disponible" });
            if (Insc(s, n).Any(i => IntOf(i["codOferta"]) == of)) return Json(new { code = -1, message = "Ya estás inscrito en la oferta" });
            var kq = ListOf(store, "kqrespuestas");
            o["pasaPreguntas"] = ListOf(store, "killerquestions").Where(k => IntOf(k["codOferta"]) == of)
                .All(k => kq.LastOrDefault(r => IntOf(r["codCv"]) == n && Eq(r["sede"], s) && IntOf(r["codPregunta"]) == IntOf(k["codigo"])) is { } r && IsTrue(r["respuesta"]) == IsTrue(k["respuesta"]));
            o["sede"] = s;
            o["codCv"] = n;
            ListOf(store, "inscripciones").Add(o);
            return Json(new { code = ListOf(store, "inscripciones").Count, message = "Inscripción realizada" });
        });
        a.MapGet("/ofertas/inscritas/{s}/{n}", (string s, int n) => Json(Insc(s, n).Select(i => IntOf(i["codOferta"]))));
        a.MapGet("/ofertas/inscritasObject/{s}/{n}", (string s, int n) => Json(Insc(s, n).Select(i => new { codOferta = IntOf(i["codOferta"]), delegacion = Sede(1, s, 0) })));
        // the applications of every CV of the candidate's DNI, as useralldata marks them
        a.MapGet("/ofertas/inscritasList/{s}/{n}", (string s, int n) => Json(Arr(ListOf(store, "ofertas").Where(o => Cvs().Where(c => Cv(s, n) is { } m && Eq(Dp(c)["DNINIE"], Str(Dp(m)["DNINIE"])))
            .Any(c => Insc(Str(c["sede"]), IntOf(c["codcv"])).Any(i => IntOf(i["codOferta"]) == IntOf(o["codigo"])))), x => x["inscrito"] = true)));

        // --- employment documents, PRL, welcome plans ---
        foreach (var k in new[] { "contratos", "nominas", "irpf" })
            a.MapGet($"/{k}/{{s}}/{{n}}", (HttpContext h, string s, int n) => Json(Docs(CvOrEmpty(s, n), k, h)));
        a.MapGet("/modelo145/{d}", (string d) => Json(IntOf(ListOf(store, "modelos145").FirstOrDefault(m => Eq(m["dni"], d) && !IsTrue(m["completado"]))?["id"])));
        a.MapPost("/cursosprl", async (HttpContext h) => { var b = await Body(h); return Json(Cursos(CvOrEmpty(Str(b["sede"]), IntOf(b["codcv"])), h)); });
        a.MapGet("/planesacogida/{s}/{n}/{v}", (string s, int n, int v) =>
        {
            if (Cv(s, n) is not { } c || v < 1 || v > 7) return Json(0);
            if (!ListOf(c, "videos").Any(x => IntOf(x) == v)) ListOf(c, "videos").Add(v);
            return Json(1);
        });

        // --- uploads (the forklift licence is one more accreditation) ---
        async Task<IResult> Upload(HttpContext h, string s, int n, bool carretillero)
        {
            var f = await Form(h);
            if (Cv(s, n) is not { } c || f?.Files.FirstOrDefault() is not { } file) return Json(-1);
            using var ms = new MemoryStream();
            await file.CopyToAsync(ms);
            var o = new JsonObject { ["id"] = Cvs().SelectMany(x => ListOf(x, "acreditaciones")).Select(x => IntOf(x["id"])).DefaultIfEmpty().Max() + 1, ["nombre"] = file.FileName.Trim('"'), ["fichero"] = Convert.ToBase64String(ms.ToArray()) };
            foreach (var k in "tipo documento fecha fechaCaducidad entidadEmisora numeroHoras".Split(' ')) o[k] = f[k].ToString();
            if (carretillero) { o["tipo"] = "carretillero"; o["documento"] = "Carretillero"; }
            ListOf(c, "acreditaciones").Add(o);
            return Json(IntOf(o["id"]));
        }
        a.MapPost("/carretillero/{s}/{n}", (HttpContext h, string s, int n) => Upload(h, s, n, true));
        a.MapPost("/acreditacionprofesional/{s}/{n}", (HttpContext h, string s, int n) => Upload(h, s, n, false));
        a.MapGet("/acreditacionprofesional/{s}/{n}", (string s, int n) => Json(ListOf(CvOrEmpty(s, n), "acreditaciones").Select(x => new { id = IntOf(x["id"]), tipo = Str(x["tipo"]), nombre = Str(x["nombre"]), documento = Str(x["documento"]) })));

        // --- call-ups and availability ---
        a.MapGet("/llamamiento/{s}/{n}", (string s, int n) => Json(Arr(Pend(CvOrEmpty(s, n)))));
        a.MapGet("/llamamiento/show/{s}/{n}", (string s, int n) => Json(Pend(CvOrEmpty(s, n)).Count()));
        a.MapPost("/llamamiento", async (HttpContext h) =>
        {
            var b = await Body(h);
            var l = ListOf(CvOrEmpty(Str(b["sede"]), IntOf(b["codcv"])), "llamamientos").FirstOrDefault(x => IntOf(x["llid"]) == IntOf(b["llid"]));
            if (l == null) return Json(-1);
            if (l["aceptado"] != null) return Json(IntOf(l["aceptado"]) == IntOf(b["aceptado"]) ? 0 : -2);
            l["aceptado"] = IntOf(b["aceptado"]);
            l["fechaRespuesta"] = DateTime.Now.ToString("s");
            return Json(0);
        });
        a.MapGet("/disponibilidad/{s}/{n}", (string s, int n) => Json(Cv(s, n) is { } c ? IsTrue(c["disponible"]) ? 1 : 0 : -1));
        a.MapPost("/disponibilidad", async (HttpContext h) =>
        {
            var b = await Body(h);
            if (Cv(Str(b["sede"]), IntOf(b["codcv"])) is not { } c) return Json(-1);
            c["disponible"] = IsTrue(b["disponible"]);
            return Json(IsTrue(b["disponible"]) ? 1 : 0);
        });

        // --- PDFs written from the store ---
        app.MapGet("/trabajadores/ficheros/{k}/{id}.pdf", (string k, int id) =>
        {
            if (k is not ("contratos" or "nominas" or "irpf")) return Results.NotFound();
            foreach (var c in Cvs())
                foreach (var d in ListOf(c, k))
                {
                    string who = $"Trabajador/a: {Nom(c)}   DNI/NIE: {Dp(c)["DNINIE"]}", del = $"Delegación: {Sede(1, Str(c["sede"]), 0)}";
                    if (k == "contratos" && ListOf(d, "listaFiles").FirstOrDefault(x => IntOf(x["codigo"]) == id) is { } f)
                        return Pdf(new[] { $"#MELBENIA ETT - {f["descripcion"]}", $"Contrato n. {d["numContrato"]}   Documento n. {id}", $"Empresa usuaria: {d["nombreEmpresa"]}", who,
                            $"Categoría: {d["categoria"]}   Código de contrato: {d["codContrato"]}", $"Fecha de inicio: {Fecha(d["fInicio"])}   Fecha de fin: {Fecha(d["fFin"])}", del,
                            IsTrue(d["todoFirmado"]) ? "Estado: FIRMADO electrónicamente por el trabajador/a con firma OTP" : "Estado: PENDIENTE DE FIRMA" });
                    if (k != "contratos" && IntOf(d["id"]) == id)
                    {
                        var ns = ListOf(c, "nominas").Where(x => k == "nominas" ? x == d : Eq(x["ano"], Str(d["ano"]))).Select(x => (double?)x["bruto"] ?? 0).ToList();
                        double b = ns.Sum();
                        return k == "nominas"
                            ? Pdf(new[] { $"#NÓMINA {Meses[IntOf(d["mes"])].ToUpper()} {d["ano"]}", $"Periodo: {Meses[IntOf(d["mes"])]} de {d["ano"]}, {IntOf(d["mes"]):00}/{d["ano"]}", $"Empresa usuaria: {d["nombreEmpresa"]}", "Empresa pagadora: MELBENIA ETT S.L.", who, del, "",
                                $"Devengos: salario base, pagas y pluses ... {b:F2} EUR", $"Seguridad Social del trabajador/a, 6,47% ... -{b * .0647:F2} EUR", $"Retención IRPF, 12% ....................... -{b * .12:F2} EUR", $"LÍQUIDO A PERCIBIR ........................ {b * (1 - .0647 - .12):F2} EUR" })
                            : Pdf(new[] { "#CERTIFICADO DE RETENCIONES E INGRESOS A CUENTA DEL IRPF", $"Ejercicio: {d["ano"]}", "Pagador: MELBENIA ETT S.L.", $"Perceptor/a: {Nom(c)}   NIF: {Dp(c)["DNINIE"]}", del, "",
                                $"Nóminas del ejercicio: {ns.Count}", $"Rendimientos del trabajo dinerarios ...... {b:F2} EUR", $"Retenciones e ingresos a cuenta ............ {b * .12:F2} EUR" });
                    }
                }
            return Results.NotFound();
        });
        app.MapGet("/trabajadores/ficheros/prl/{n}/{id}.pdf", (int n, int id) =>
            Cvs().FirstOrDefault(c => IntOf(c["codcv"]) == n) is { } c && ListOf(c, "prl").Any(p => IntOf(p["courseid"]) == id && IsTrue(p["firmado"])) && Curso(id) is { } k
                ? Pdf(new[] { "#CERTIFICADO DE FORMACIÓN EN PREVENCIÓN DE RIESGOS LABORALES", $"Melbenia ETT certifica que {Nom(c)}, con DNI/NIE {Dp(c)["DNINIE"]},", $"ha superado el curso \"{k["fullname"]}\", de {k["horas"]} horas,", "y ha firmado con firma OTP la recepción de la formación.", $"Delegación: {Sede(1, Str(c["sede"]), 0)}" })
                : Results.NotFound());
        app.MapGet("/trabajadores/justificante/RecogidaDatos.aspx", (HttpContext h) =>
            Cv(Query(h, "del"), ToInt(Query(h, "cv"))) is { } c && Eq(Dp(c)["DNINIE"], Query(h, "dni"))
                ? Pdf(new[] { "#JUSTIFICANTE DE DEMANDA DE EMPLEO", "Melbenia ETT, agencia de colocación autorizada, certifica que", $"{Nom(c)}, con DNI/NIE {Dp(c)["DNINIE"]},", $"está inscrito/a como demandante de empleo en la delegación de {Sede(1, Str(c["sede"]), 0)}", $"con el número de candidato {c["codcv"]}.", "", $"Fecha de emisión: {DateTime.Now:dd/MM/yyyy}" })
                : Results.NotFound());
        string[] Parte(string t, string cab, IEnumerable<string> filas) => new[] { $"#{t}", "Trabajador/a: ________________________   DNI/NIE: _____________", $"Empresa usuaria: _____________________   {cab}", "" }
            .Concat(new[] { "+------------+---------+--------+---------+--------+-------------+", "| Día        | Entrada | Salida | Entrada | Salida | Total horas |", "+------------+---------+--------+---------+--------+-------------+" })
            .Concat(filas.Select(f => $"| {f,-10} |         |        |         |        |             |"))
            .Concat(new[] { "+------------+---------+--------+---------+--------+-------------+", "", "Firma del trabajador/a:               Firma y sello de la empresa:" }).ToArray();
        var semana = Parte("PARTE SEMANAL DE HORAS - MELBENIA", "Semana del ___/___/____ al ___/___/____", "Lunes Martes Miércoles Jueves Viernes Sábado Domingo".Split(' '));
        var mes = Parte("PARTE MENSUAL DE HORAS - MELBENIA", "Mes: ____________   Año: ______", Enumerable.Range(1, 31).Select(d => $"{d}"));
        app.MapGet("/trabajadores/{f}.pdf", (string f) => f switch
        {
            "ParteSemanalMelbenia" => Pdf(semana), "ParteMensualMelbenia" => Pdf(mes), "Partes" => Pdf(semana, mes), _ => Results.NotFound()
        });
        app.MapGet("/trabajadores/videos/{f}", (string f) =>
        {
            var m = Regex.Match(f, @"^V([1-7]) Workforce es\.mp4$");
            var t = $"Melbenia - video de bienvenida {m.Groups[1]}";
            // This stub returns only a short MP4 header and a "free" box holding a title, with no
            // video frames, whereas the imitated server serves the welcome video itself.
            return m.Success ? Results.Bytes(Encoding.Latin1.GetBytes($"\0\0\0\u001cftypisom\0\0\u0002\0isomiso2mp41\0\0\0{(char)(8 + t.Length)}free{t}"), "video/mp4") : Results.NotFound();
        });

        // --- OTP signing pages: contract (Recopilar.aspx) and passed PRL courses (RecopilarPRL.aspx) ---
        app.Map("/trabajadores/FirmaOTP/{p}", async (HttpContext h, string p) =>
        {
            bool prl = p.Equals("RecopilarPRL.aspx", StringComparison.OrdinalIgnoreCase);
            if (!prl && !p.Equals("Recopilar.aspx", StringComparison.OrdinalIgnoreCase)) return Results.NotFound();
            string dni = Query(h, "DNI"), sede = Sede(2, Query(h, "DELEGACION"), 1), key = $"{prl}|{sede}|{dni}|{Query(h, "NUMCONTRATO")}";
            var c = ByDni(sede, dni);
            var pend = c == null || IsTrue(c["baja"]) ? new List<JsonNode>() : prl ? ListOf(c, "prl").Where(x => IsTrue(x["aprobado"]) && !IsTrue(x["firmado"])).ToList()
                : ListOf(c, "contratos").Where(x => IntOf(x["numContrato"]) == ToInt(Query(h, "NUMCONTRATO")) && !IsTrue(x["todoFirmado"])).ToList();
            if (pend.Count == 0) return Html("Firma de documentos", prl ? "<p id=\"lblMensaje\">No tienes formación PRL pendiente de firma.</p>" : "<p id=\"lblMensaje\">No hay ningún contrato pendiente de firma con esos datos.</p>");
            var f = await Form(h);
            string msg = "", movil = Str(Dp(c)["movil"]);
            if (f != null && f["accion"] == "enviar")
            {
                if (movil.Length < 9) msg = "No tenemos ningún móvil tuyo: ponte en contacto con tu delegación.";
                else
                {
                    otp[key] = $"{Random.Shared.Next(100000, 1000000)}";
                    Send($"sms to {movil} (DNI {dni}): código {otp[key]}");
                    msg = $"Te hemos enviado un SMS con el código al móvil ******{movil[^3..]}.";
                }
            }
            else if (f != null)
            {
                if (!otp.TryGetValue(key, out var code) || code != f["codigo"].ToString().Trim()) msg = "El código introducido no es correcto.";
                else
                {
                    otp.Remove(key);
                    foreach (var x in pend)
                        if (prl) x["firmado"] = true;
                        else
                        {
                            x["todoFirmado"] = true;
                            foreach (var fi in ListOf(x, "listaFiles")) fi["firmado"] = "S";
                        }
                    return Html("Firma completada", prl ? "<p>Has firmado la formación PRL.</p><span id=\"lblFinalizar\">PULSA VOLVER PARA FINALIZAR</span>"
                        : "<p>Has firmado el contrato.</p><input type=\"button\" id=\"btnFinalizar\" name=\"btnFinalizar\" value=\"FINALIZAR\">");
                }
            }
            var docs = prl ? "<p>Formación que vas a firmar:</p><ul>" + string.Concat(pend.Select(x => $"<li>{Encode(Curso(IntOf(x["courseid"]))?["fullname"])}</li>")) + "</ul>"
                : $"<p>Contrato {Encode(pend[0]["numContrato"])} · {Encode(pend[0]["nombreEmpresa"])} · {Encode(pend[0]["categoria"])} · del {Fecha(pend[0]["fInicio"])} al {Fecha(pend[0]["fFin"])}</p><ul>"
                  + string.Concat(ListOf(pend[0], "listaFiles").Select(x => $"<li><a href=\"{Base(h)}/trabajadores/ficheros/contratos/{x["codigo"]}.pdf\">{Encode(x["descripcion"])}</a></li>")) + "</ul>";
            return Html(prl ? "Firma de la formación PRL" : "Firma de contrato", $"{docs}<p>{Encode(Nom(c))} · DNI/NIE {Encode(dni)}</p><p id=\"lblMensaje\">{msg}</p>"
                + "<form method=\"post\"><input type=\"hidden\" name=\"accion\" value=\"enviar\"><input type=\"submit\" id=\"btnEnviar\" name=\"btnEnviar\" value=\"ENVIAR CÓDIGO\"></form>"
                + "<form method=\"post\"><input type=\"hidden\" name=\"accion\" value=\"firmar\"><label for=\"codigo\">Código recibido por SMS</label> <input type=\"text\" id=\"codigo\" name=\"codigo\" autocomplete=\"off\"> <input type=\"submit\" id=\"btnFirmar\" name=\"btnFirmar\" value=\"FIRMAR\"></form>");
        });
        app.MapGet("/trabajadores/NDFirmarPRL.php", () => Html("Firma de la formación PRL", "<p>Vas a firmar la formación PRL que has superado: te enviaremos un código por SMS.</p>"));

        // --- Moodle (PRL courses): course page, course PDF, quiz, user update ---
        JsonNode MoodleUser(HttpContext h) => ListOf(store, "moodle").FirstOrDefault(u => Eq(u["email"], Query(h, "PRLUser")) && Str(u["password"]) == Query(h, "PRLPass"));
        JsonNode Progress(JsonNode u, int id)
        {
            var l = ListOf(Cvs().FirstOrDefault(c => IntOf(c["codcv"]) == IntOf(u["codcv"])) ?? new JsonObject(), "prl");
            return l.FirstOrDefault(x => IntOf(x["courseid"]) == id) ?? Add(l, new JsonObject { ["courseid"] = id, ["aprobado"] = false, ["firmado"] = false, ["pdf"] = false });
        }
        const string denegado = "<p id=\"lblError\">Usuario o contraseña de Moodle incorrectos.</p>";
        app.MapGet("/moodle/course/view_app.php", (HttpContext h) =>
        {
            var u = MoodleUser(h);
            var k = Curso(ToInt(Query(h, "id")));
            if (u == null || k == null) return MoodlePage("Moodle", u == null ? denegado : "<p>No existe el curso.</p>");
            var b = Base(h);
            var q = $"PRLUser={Uri.EscapeDataString(Query(h, "PRLUser"))}&amp;PRLPass={Uri.EscapeDataString(Query(h, "PRLPass"))}";
            var st = Progress(u, IntOf(k["courseid"]));
            return MoodlePage(Encode(k["fullname"]), $"<ul><li class=\"activity resource modtype_resource\"><a href=\"{b}/moodle/pluginfile_app.php?{q}&amp;id={k["pdf"]}\">Temario del curso (PDF)</a> "
                + $"<img class=\"smallicon\" alt=\"completado\" src=\"{b}/moodle/theme/image.php/clean/core/1522848820/i/completion-auto-{(IsTrue(st["pdf"]) ? "y" : "n")}\"></li>"
                + $"<li class=\"activity quiz modtype_quiz\"><a href=\"{b}/moodle/mod/quiz/view_app.php?{q}&amp;id={k["quiz"]}\">Test de evaluación</a></li></ul>"
                + $"<p id=\"estado\">{(IsTrue(st["firmado"]) ? "Curso aprobado y firmado" : IsTrue(st["aprobado"]) ? "Curso aprobado, pendiente de firma" : "Curso pendiente: lee el temario y haz el test")}</p>");
        });
        app.MapGet("/moodle/pluginfile_app.php", (HttpContext h) =>
        {
            if (MoodleUser(h) is not { } u) return Results.StatusCode(403);
            if (ListOf(store, "cursos").FirstOrDefault(x => IntOf(x["pdf"]) == ToInt(Query(h, "id"))) is not { } k) return Results.NotFound();
            Progress(u, IntOf(k["courseid"]))["pdf"] = true;
            return Pdf(new[] { $"#{k["fullname"]}", $"Temario del curso: {k["horas"]} horas", "" }.Concat(ListOf(k, "temario").Select(t => $"- {t}")).Concat(new[] { "", "Cuando termines de leer el temario, haz el test del curso." }).ToArray());
        });
        app.Map("/moodle/mod/quiz/view_app.php", async (HttpContext h) =>
        {
            var u = MoodleUser(h);
            var k = ListOf(store, "cursos").FirstOrDefault(x => IntOf(x["quiz"]) == ToInt(Query(h, "id")));
            if (u == null || k == null) return MoodlePage("Test", u == null ? denegado : "<p>No existe el test.</p>");
            var ps = ListOf(k, "preguntas");
            var r = "";
            if (await Form(h) is { } f)
            {
                if (ps.Select((p, i) => Si(f[$"p{i + 1}"].ToString()) == IsTrue(p["respuesta"])).All(ok => ok))
                {
                    Progress(u, IntOf(k["courseid"]))["aprobado"] = true;
                    return MoodlePage(Encode(k["fullname"]), "<p id=\"resultado\">¡Enhorabuena! Has superado el test. Vuelve al curso para firmar la formación.</p><input type=\"button\" value=\"Volver al curso\">");
                }
                r = "<p id=\"resultado\">No has superado el test: repasa el temario e inténtalo de nuevo.</p>";
            }
            return MoodlePage(Encode(k["fullname"]), r + "<form method=\"post\">" + string.Concat(ps.Select((p, i) => $"<p><label for=\"p{i + 1}\">{i + 1}. {Encode(p["pregunta"])}</label> <select id=\"p{i + 1}\" name=\"p{i + 1}\"><option value=\"\"></option><option value=\"si\">Sí</option><option value=\"no\">No</option></select></p>"))
                + "<input type=\"submit\" id=\"btnTerminar\" name=\"btnTerminar\" value=\"Terminar intento\"> <input type=\"button\" value=\"Volver al curso\"></form>");
        });
        app.MapPost("/moodle/app_update_user.php", async (HttpContext h) =>
        {
            var m = await Body(h);
            var u = ListOf(store, "moodle").FirstOrDefault(x => Eq(x["email"], Str(m["emailAnt"])));
            if (u == null || Cvs().FirstOrDefault(c => IntOf(c["codcv"]) == IntOf(m["codcv"])) is not { } c) return Json(-1);
            u["email"] = Str(Dp(c)["email"]);
            u["password"] = Str(c["password"]);
            u["codcv"] = IntOf(c["codcv"]);
            return Json(IntOf(u["id"]));
        });

        // --- Modelo 145 wizard ---
        app.Map("/trabajadores/modelo145/asistente145.aspx", async (HttpContext h) =>
        {
            var m = ListOf(store, "modelos145").FirstOrDefault(x => IntOf(x["id"]) == ToInt(Query(h, "IDMODELO")) && Eq(x["dni"], Query(h, "DNI")));
            if (m == null || IsTrue(m["completado"])) return Html("Modelo 145", "<p id=\"lblMensaje\">No tienes ningún modelo 145 pendiente de completar.</p>");
            if (await Form(h) is { } f && f["situacion"].ToString() is "1" or "2" or "3")
            {
                m["completado"] = true;
                m["ano"] = Query(h, "ANO");
                m["datos"] = new JsonObject(f.Select(kv => KeyValuePair.Create(kv.Key, (JsonNode)kv.Value.ToString())));
                return Html("Modelo 145", "<p id=\"lblFinalizar\">Modelo 145 completado. Pulsa volver para ver tus contratos.</p>");
            }
            string Sel(string n, string l, string ops) => $"<p><label for=\"{n}\">{l}</label> <select id=\"{n}\" name=\"{n}\">{string.Concat(ops.Split('|').Select((o, i) => $"<option value=\"{i}\"{(i == 0 && n == "situacion" ? " disabled" : "")}>{o}</option>"))}</select></p>";
            string In(string n, string l) => $"<p><label for=\"{n}\">{l}</label> <input type=\"text\" id=\"{n}\" name=\"{n}\" value=\"{(n == "nifConyuge" ? "" : "0")}\"></p>";
            return Html("Modelo 145: comunicación de datos al pagador", $"<p>Ejercicio {Encode(Query(h, "ANO"))} · NIF {Encode(Query(h, "DNI"))} · Delegación {Encode(Query(h, "DELEGACION"))}</p><form method=\"post\">"
                + Sel("situacion", "Situación familiar", "Elige tu situación|1. Soltero/a, viudo/a, divorciado/a o separado/a con hijos a cargo|2. Casado/a con cónyuge sin rentas superiores a 1.500 €|3. Otras situaciones").Replace("value=\"3\"", "value=\"3\" selected")
                + In("nifConyuge", "NIF del cónyuge (situación 2)") + In("hijos", "Hijos menores de 25 años a cargo") + In("ascendientes", "Ascendientes mayores de 65 años a cargo")
                + Sel("discapacidad", "Grado de discapacidad", "Sin discapacidad|Igual o superior al 33% e inferior al 65%|Igual o superior al 65%") + Sel("movilidad", "Movilidad geográfica", "No|Sí")
                + In("pension", "Pensión compensatoria al cónyuge (€/año)") + Sel("vivienda", "Préstamo de vivienda habitual anterior a 2011", "No|Sí")
                + "<input type=\"submit\" id=\"btnFirmar\" name=\"btnFirmar\" value=\"FIRMAR Y ENVIAR\"></form>");
        });

        // --- web registration ---
        app.Map("/trabajadores/inscripcion/registro/{x}", async (HttpContext h) =>
        {
            var f = await Form(h);
            string Field(string k) => f?[k].ToString().Trim() ?? "";
            string s = Field("sede"), d = Field("dni").ToUpper(), e = Field("email"), msg = "";
            if (f != null)
            {
                msg = Sede(1, s, 1) == "" ? "Elige tu oficina." : !Dni(d) ? "El DNI/NIE no es válido." : Field("nombre") == "" || Field("apellido1") == "" ? "Escribe tu nombre y tu primer apellido."
                    : !Regex.IsMatch(Field("movil"), @"^[67]\d{8}$") ? "El móvil debe tener 9 cifras." : !Regex.IsMatch(e, @"^[^@\s]+@[^@\s]+\.[^@\s]+$") ? "El email no es válido."
                    : Field("password").Length < 5 ? "La contraseña debe tener al menos 5 caracteres." : ByEmail(s, e) != null ? "Ya existe una cuenta con ese email en esa oficina."
                    : ByDni(s, d) != null ? "Ya existe un candidato con ese DNI/NIE en esa oficina." : "";
                if (msg == "")
                {
                    New(s, d, e, Field("password"), Field("nombre"), Field("apellido1"), Field("apellido2"), Field("movil"), Si(Field("rgpd1")), Si(Field("rgpd2")));
                    return Results.Redirect($"{Base(h)}/trabajadores/NDMenu.aspx");
                }
            }
            string In(string k, string l, string t = "text") => $"<p><label for=\"{k}\">{l}</label> <input type=\"{t}\" id=\"{k}\" name=\"{k}\" value=\"{(t == "password" ? "" : Encode(Field(k)))}\"></p>";
            string Ck(string k, string l) => $"<p><label for=\"{k}\">{l}</label> <select id=\"{k}\" name=\"{k}\"><option value=\"no\">No</option><option value=\"si\"{(Si(Field(k)) ? " selected" : "")}>Sí, acepto</option></select></p>";
            return Html("Inscripción de candidatos", $"<p id=\"lblError\">{Encode(msg)}</p><form method=\"post\"><p><label for=\"sede\">Oficina</label> <select id=\"sede\" name=\"sede\"><option value=\"\">Elige tu oficina</option>"
                + string.Concat(ListOf(store, "sedes").Select(x => $"<option value=\"{x[1]}\"{(Eq(x[1], s) ? " selected" : "")}>{Encode(x[0])}</option>")) + "</select></p>"
                + In("dni", "DNI/NIE") + In("nombre", "Nombre") + In("apellido1", "Primer apellido") + In("apellido2", "Segundo apellido") + In("movil", "Móvil", "tel") + In("email", "Email", "email") + In("password", "Contraseña", "password")
                + Ck("rgpd1", "Acepto la cesión de mis datos a las empresas clientes de Melbenia") + Ck("rgpd2", "Acepto la política de privacidad, publicidad y transparencia")
                + "<input type=\"submit\" id=\"btnRegistrarme\" name=\"btnRegistrarme\" value=\"REGISTRARME\"></form>");
        });
        app.MapGet("/trabajadores/NDMenu.aspx", () => Html("Registro completado", "<p id=\"lblMensaje\">Ya estás registrado/a. Inicia sesión en la app para entrar en tu área personal.</p>"));
        return app;
    }

    /// <summary>NIF/NIE with the right check letter.</summary>
    static bool Dni(string d) => Regex.IsMatch(d, @"^[XYZ\d]\d{7}[A-Z]$") && "TRWAGMYFPDXBNJZSQVHLCKE"[int.Parse("XYZ".IndexOf(d[0]) is var i and >= 0 ? i + d[1..8] : d[..8]) % 23] == d[8];

    /// <summary>A plain PDF: one page per array, one text line per string ("#" = title), uncompressed so the text can be read in the file.</summary>
    static byte[] PdfBytes(string[][] pages)
    {
        var o = new List<string> { "<</Type/Catalog/Pages 2 0 R>>", "", "<</Type/Font/Subtype/Type1/BaseFont/Helvetica-Bold/Encoding/WinAnsiEncoding>>", "<</Type/Font/Subtype/Type1/BaseFont/Courier/Encoding/WinAnsiEncoding>>" };
        var kids = "";
        foreach (var p in pages)
        {
            var s = new StringBuilder();
            int y = 800;
            foreach (var l in p)
            {
                bool t = l.StartsWith('#');
                s.Append($"BT /F{(t ? 1 : 2)} {(t ? 13 : 9)} Tf 40 {y} Td ({(t ? l[1..] : l).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")}) Tj ET\n");
                y -= t ? 24 : 14;
            }
            o.Add($"<</Length {s.Length}>>\nstream\n{s}endstream");
            o.Add($"<</Type/Page/Parent 2 0 R/MediaBox[0 0 595 842]/Resources<</Font<</F1 3 0 R/F2 4 0 R>>>>/Contents {o.Count} 0 R>>");
            kids += $"{o.Count} 0 R ";
        }
        o[1] = $"<</Type/Pages/Kids[{kids}]/Count {pages.Length}>>";
        var b = new StringBuilder("%PDF-1.4\n");
        var off = new List<int>();
        for (int i = 0; i < o.Count; i++) { off.Add(b.Length); b.Append($"{i + 1} 0 obj\n{o[i]}\nendobj\n"); }
        int x = b.Length;
        b.Append($"xref\n0 {o.Count + 1}\n0000000000 65535 f \n{string.Concat(off.Select(n => $"{n:D10} 00000 n \n"))}trailer\n<</Size {o.Count + 1}/Root 1 0 R>>\nstartxref\n{x}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(b.ToString());
    }
}
