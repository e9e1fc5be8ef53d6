/*
 * A data template with one shared static instance, built from its markup.
 */
using EvneTro.Constants;
using EvneTro.Controls;
using EvneTro.ViewModels;

namespace EvneTro.Views;

public partial class SpacerTemplate : DataTemplate
{
    public static readonly SpacerTemplate Instance = new SpacerTemplate();

    public SpacerTemplate()
    {
        InitializeComponent();
    }
}
