/*
 * Lets a popup close itself, optionally passing back a result object.
 */
namespace EvneTro.Popups
{
    public interface IPopupRef
    {
        void Close(object? result = null);
    }
}
