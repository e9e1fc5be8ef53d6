/*
 * A popup contract that exposes one settable IsOpen flag.
 */
namespace EvneTro.Controls;

public interface IControlledPopup
{
    bool IsOpen { get; set; }
}
