/*
 * Entry that raises DeleteBackwardEvent when OnDeleteBackward is called, but only while it has
 * focus.
 */
using System;

namespace EvneTro.Controls.Passcode;

public class PasscodeEntry : Entry
{
    public event EventHandler? DeleteBackwardEvent;

    public void OnDeleteBackward()
    {
        if (IsFocused)
        {
            DeleteBackwardEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
