using Microsoft.Maui.Handlers;

namespace EvneTro.Handlers;

/// <summary>
/// The passcode boxes' handler. A native box reports backspace on an empty box to PasscodeEntry.OnDeleteBackward;
/// this platform's entry has no key events, so it maps as a plain entry.
/// </summary>
public class PasscodeEntryHandler : EntryHandler;
