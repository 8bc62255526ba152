/*
 * Declares a single operation that shows a short text message to the user.
 */
namespace MeldeVik.Helper
{
    public interface IToast
    {
        void Show(string message);
    }
}
