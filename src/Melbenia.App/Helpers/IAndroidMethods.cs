/*
 * Contract exposing a single parameterless operation, CloseApp, for implementations to supply.
 */
namespace Melbenia.App.Helpers
{
    public interface IAndroidMethods
    {
        void CloseApp();
    }
}
