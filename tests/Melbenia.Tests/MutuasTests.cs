// The health centres of the candidate's office (menu "salud laboral") and calling them.
namespace Melbenia.Tests;

public class MutuasTests
{
    [Fact]
    public void Los_centros_de_la_sede_y_llamar_a_uno()
    {
        using var s = new Sesion();
        s.LoginA();
        // Menu row 12 opens the health centres; only centres for user A's office are listed, so no
        // BARCELONA entry appears.
        var pantalla = s.Run("menu", "row MenuItemsListView 12");
        Assert.Contains("tabs: 1 reconocimiento médico [current] | 2 en caso de accidente | 3 atención hospitalaria", pantalla);
        Assert.Contains("2. CENTRO DE RECONOCIMIENTOS MÉDICOS SALUD LABORAL NORTE HUESCA |  | Calle del Parque 9 | Huesca |  | 974410220 |  | martes y jueves de 8:00 a 13:00", Iconos.Sin(pantalla));
        Assert.DoesNotContain("BARCELONA", pantalla);
        // Tapping the second field of an item opens the dialler with that centre's number as a
        // tel: link.
        Assert.Contains("launcher: tel:974410220", s.Run("tap listViewItems.2.1"));
        pantalla = s.Run("tab 2");
        Assert.Contains("1. MUTUA COLABORADORA · CENTRO ASISTENCIAL ZARAGOZA", pantalla);
        Assert.Contains("launcher: tel:976400003", s.Run("tap listViewItems.1.1"));
        pantalla = s.Run("tab 3");
        Assert.Contains("1. HOSPITAL CONCERTADO · URGENCIAS ZARAGOZA", pantalla);
        // Tab 3 has a single hospital for this office, so no item numbered 2 appears.
        Assert.DoesNotContain("2. ", pantalla);
        Assert.Contains("launcher: tel:976400007", s.Run("tap listViewItems.1.1"));

        // Logging out and in as the Sant Boi user shows that the hospital list follows the office
        // of whoever is logged in.
        s.Menu("cerrar sesión");
        s.Run("answer sí");
        s.Login("Calvodor", "Sant Boi", "nuria.soler@example.com", "Nuria2024");
        Assert.Contains("1. HOSPITAL CONCERTADO · URGENCIAS BARCELONA", s.Menu("salud laboral") + s.Run("tab 3"));
    }
}
