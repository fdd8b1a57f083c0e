/*
 * Contract for items that supply a string value for binding.
 */
namespace Belmebex.Integration
{
    public interface IBindable
    {
        string GetBindingValue();
    }
}
