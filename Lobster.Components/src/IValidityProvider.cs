/*
 * Reports whether an object is usable, with a message about it.
 */
namespace Lobster.Components
{
    public interface IValidityProvider
    {
        bool IsValid { get; }
        string ValidityMessage { get; }
    }
}
