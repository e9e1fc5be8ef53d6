/*
 * A six-digit passcode input spread over six single-character entries, whose concatenated text is
 * kept in the two-way bindable Passcode property. Text changes validate each digit and move focus
 * forward, backward deletes move focus back, and taps can't jump past unfilled boxes. Pasting six
 * digits into an empty control fills every box at once, and _pastedText carries that state into
 * the TextChanged events the fill itself raises.
 */
using System.Collections.Immutable;
using Microsoft.Maui.Controls;

namespace EvneTro.Controls.Passcode;

public partial class PasscodeView
{
    /// <summary>
    /// Last entry that got focus, used to send focus back when a tap lands on a box that can't be
    /// selected yet.
    /// </summary>
    private Microsoft.Maui.Controls.Entry _focusedEntry;
    private const int _passcodeLength = 6;
    private readonly ImmutableList<Microsoft.Maui.Controls.Entry> _passcodeEntries;

    public static readonly BindableProperty PasscodeProperty = BindableProperty.Create(nameof(Passcode), typeof(string), typeof(PasscodeView), string.Empty, BindingMode.TwoWay);

    public string Passcode
    {
        get => (string)GetValue(PasscodeProperty);
        set => SetValue(PasscodeProperty, value);
    }

    private string _pastedText = string.Empty;

    public PasscodeView()
    {
        InitializeComponent();

        // List order defines box order for GetAdjacentEntry and FillPasscodeEntries, so it must
        // match the visual layout.
        _passcodeEntries = [Entry1, Entry2, Entry3, Entry4, Entry5, Entry6];

        var tapGestureRecognizer = new TapGestureRecognizer();
        tapGestureRecognizer.Tapped += TapGestureRecognizerOnTapped;

        foreach (var entry in _passcodeEntries) entry.GestureRecognizers.Add(tapGestureRecognizer);
    }

    private void TapGestureRecognizerOnTapped(object sender, TappedEventArgs e)
    {
        if (sender is not Microsoft.Maui.Controls.Entry currentEntry)
            return;

        if (string.IsNullOrEmpty(Passcode))
        {
            Entry1.Focus();
            return;
        }

        // A tapped box is accepted if it is the first, its left neighbour has text, or it already
        // holds a digit; otherwise focus returns to the last focused box, so digits can't be
        // entered past a gap.
        if (currentEntry == Entry1 ||
            !string.IsNullOrEmpty(GetAdjacentEntry(currentEntry).previousEntry?.Text) ||
            !string.IsNullOrEmpty(currentEntry.Text))
        {
            currentEntry.Focus();
            return;
        }

        _focusedEntry?.Focus();
    }

    private void Entry_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (sender is not Microsoft.Maui.Controls.Entry currentEntry)
            return;

        var newText = e.NewTextValue.Trim();
        var oldText = e.OldTextValue ?? "";

        var isNumericText = newText.All(char.IsDigit);

        // Only a six-digit paste into a still-empty control is spread across the boxes.
        if (newText.Length == _passcodeLength && isNumericText && Passcode.Length == 0 && string.IsNullOrEmpty(Passcode))
        {
            FillPasscodeEntries(newText);
        }
        else
        {
            // After a fill, the pasted-into box fires again when reset to one digit, reporting six
            // characters of old text, which ends the paste and focuses the last box.
            if (_pastedText.Length > 0 && oldText.Length == _passcodeLength)
            {
                _pastedText = string.Empty;
                Entry6.Focus();
            }
            else if (newText.Length == 1 && isNumericText)
            {
                GetAdjacentEntry(currentEntry).nextEntry?.Focus();
            }
            else if (newText.Length > 1 || !isNumericText)
            {
                // Multi-character or non-digit input reverts the box to its previous text.
                currentEntry.Text = oldText;
            }
        }

        Passcode = $"{Entry1.Text}{Entry2.Text}{Entry3.Text}{Entry4.Text}{Entry5.Text}{Entry6.Text}";
    }

    private void Entry_OnFocused(object sender, FocusEventArgs e)
    {
        if (sender is not Microsoft.Maui.Controls.Entry entry)
            return;

        _focusedEntry = entry;

        // Queued on the dispatcher rather than set inline; selecting the one character lets the
        // next keystroke replace it.
        Dispatcher.Dispatch(() =>
        {
            entry.CursorPosition = 0;
            entry.SelectionLength = 1;
        });
    }

    private void OnDeleteBackwardEvent(object sender, EventArgs e)
    {
        if (sender is not Microsoft.Maui.Controls.Entry currentEntry)
            return;

        GetAdjacentEntry(currentEntry).previousEntry?.Focus();
    }

    private void FillPasscodeEntries(string text)
    {
        _pastedText = text;
        // Passcode is set before the loop, so the TextChanged events raised by each assignment see
        // a non-empty passcode and skip the fill branch.
        Passcode = _pastedText;

        for (var i = 0; i < _passcodeEntries.Count; i++)
        {
            _passcodeEntries[i].Text = text[i].ToString();
        }
    }

    private (Microsoft.Maui.Controls.Entry? previousEntry, Microsoft.Maui.Controls.Entry? nextEntry) GetAdjacentEntry(Microsoft.Maui.Controls.Entry currentEntry)
    {
        var currentEntryIndex = _passcodeEntries.IndexOf(currentEntry);

        // Index 0 has no previous box and index 5 has no next one, giving null in those slots.
        var previousEntry = currentEntryIndex < 1 ? null : _passcodeEntries[currentEntryIndex - 1];

        var nextEntry = currentEntryIndex >= _passcodeEntries.Count - 1 ? null : _passcodeEntries[currentEntryIndex + 1];

        return (previousEntry, nextEntry);
    }
}
