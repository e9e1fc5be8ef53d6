namespace EvneTro.Controls;

/// <summary>
/// Common root of the app's XAML views and item templates.
/// </summary>
public class ViewBase : ContentView;
