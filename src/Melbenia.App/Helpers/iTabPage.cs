/*
 * Exposes two read-only strings, TabIcon and SelectedTabIcon, for implementing pages to provide.
 */
namespace Melbenia.App.Helpers
{
    public interface ITabPage
    {
        string TabIcon { get; }
        string SelectedTabIcon { get; }
    }
}
