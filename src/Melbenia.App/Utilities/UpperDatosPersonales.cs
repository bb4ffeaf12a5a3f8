/*
 * Declares an empty class with no members or behavior.
 */
namespace Melbenia.App.Utilities
{
    public class UpperDatosPersonales
    {
    }
}
