/*
 * Exposes a single IsValid flag that any holder can read and set.
 */
namespace Melbenia.App.Validation
{
    public interface IValidity
    {
        bool IsValid { get; set; }
    }
}
