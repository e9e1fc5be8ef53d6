/*
 * Code-behind for a journal entry view built on ViewBase, whose layout comes from its XAML.
 */
using IxtaTra.Client.Models.Journal;
using EvneTro.I18n;
using EvneTro.ViewModels;
using CommunityToolkit.Mvvm.Input;
using EvneTro.Controls;
using EvneTro.Constants;
using DevExpress.Maui.Editors;
using DevExpress.Maui.Core;

namespace EvneTro.Pages.Journal;

public partial class JournalEntryItem : ViewBase
{
    public JournalEntryItem()
    {
        // Builds the XAML-defined element tree, so named elements stay unset until this runs.
        InitializeComponent();
    }
}
