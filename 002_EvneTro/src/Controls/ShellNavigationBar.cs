/*
 * Builds a bottom navigation bar as a Grid from the current Shell item, with one star-width column
 * per distinct ShellContent. Each column stacks an icon, a notification dot and a title, all bound
 * to its ShellContent, and tapping it navigates to that content's route through the
 * INavigationService resolved from the Shell's handler. The menu is rebuilt on every handler
 * change: Dispose first clears the old children, then CreateMenu runs only when a new handler is
 * attached. The content's IsChecked state sets the label color and typography through two
 * converters.
 */
using System.Globalization;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Internals;
using Nalu;
using EvneTro.Constants;
using EvneTro.Views;

namespace EvneTro.Controls;

public sealed class ShellNavigationBar : Grid, IDisposable
{
    private readonly bool _isAndroid;
    /// <summary>
    /// Attached flag set on a ShellContent; the dot in that content's column is visible while it is
    /// true. It defaults to false, so dots stay hidden unless set.
    /// </summary>
    public static readonly BindableProperty HasNotificationsProperty =
        BindableProperty.CreateAttached("HasNotifications", typeof(bool), typeof(ShellNavigationBar), false,
            BindingMode.OneWay);

    /// <summary>
    /// Sets whether the item has notifications.
    /// </summary>
    /// <param name="bindable">The bindable object.</param>
    /// <param name="value">The value.</param>
    public static void SetHasNotifications(BindableObject bindable, bool value)
        => bindable.SetValue(HasNotificationsProperty, value);

    /// <summary>
    /// Gets whether the item has notifications.
    /// </summary>
    /// <param name="bindable">The bindable object.</param>
    /// <returns>The value.</returns>
    public static bool GetHasNotifications(BindableObject bindable)
        => (bool)bindable.GetValue(HasNotificationsProperty);

    public ShellNavigationBar()
    {
        // Stored so the constructor and CreateMenu apply the same platform split.
        _isAndroid = DeviceInfo.Current.Platform == DevicePlatform.Android;
        // Android gets 6 units top and bottom; other platforms get 2 on top and 34 at the bottom.
        Padding = _isAndroid ? new Thickness(0, 6) : new Thickness(0, 2, 0, 34); 
        RowDefinitions = [new(GridLength.Auto)];
        // The negative Y offset casts the shadow upward, above the bar.
        Shadow = new()
        {
            Brush = Brush.Black,
            Opacity = 0.12f,
            Offset = new(0, -2),
            Radius = 2
        };
        BackgroundColor = Palette.White;
    }

    protected override void OnHandlerChanging(HandlerChangingEventArgs args)
    {
        base.OnHandlerChanging(args);

        // Clearing first keeps repeated handler changes from stacking duplicate columns; when the
        // handler is removed the bar is simply left empty.
        Dispose();
        // only make menu once handler is connected
        if (args.NewHandler is not null)
        {
            // Without a Shell main page that has a current item, no menu is built.
            if (Application.Current?.MainPage is not Shell { CurrentItem: var currentShellItem })
                return;
            CreateMenu(currentShellItem);
        }
    }
    
    private void CreateMenu(ShellItem shellItem)
    {
        // Resolved from the parent Shell's handler, so the Shell must already have a handler when
        // this runs.
        var navigationService = Microsoft.Maui.CrElementHandlerExtensions.GetRequiredService<INavigationService>(shellItem.Parent!.Handler!);
        // Flattens every section's contents into one list, and Distinct drops repeated references;
        // for example, sections with 2 and 3 contents give 5 columns.
        var shellContents = shellItem.Items.SelectMany(section => section.Items).Distinct().ToList();
        var columnDefinitions = new ColumnDefinitionCollection();
        var columnIndex = 0;

        foreach (var shellContent in shellContents)
        {
            columnDefinitions.Add(new(GridLength.Star));

            var pageType = Nalu.Navigation.GetPageType(shellContent);
            var route = shellContent.Route;
            // Built once per item and captured by the tap command, so each tap navigates to the
            // same single-segment absolute route.
            var navigation = new AbsoluteNavigation { new NavigationSegment { SegmentName = route, Type = pageType } };
            // Row 0 holds the icon and dot, row 1 the title. Setting BindingContext to the
            // ShellContent lets the string-path bindings for Icon, Title and IsChecked resolve
            // against it.
            var menuItemButton = new Grid { RowDefinitions = [new() { Height = GridLength.Auto }, new() { Height = GridLength.Auto }], BindingContext = shellContent, AutomationId = $"{route}NavigationButton"};
            menuItemButton.GestureRecognizers.Add(new TapGestureRecognizer {Command = new AsyncRelayCommand(() => navigationService.GoToAsync(navigation))});
            var dotImage = new NotificationDotImage();
            // The getter reads the attached property and reports success with true. The handler
            // entry names HasNotificationsProperty on the content itself, so the dot refreshes
            // when that flag changes.
            var hasNotificationsBinding = new TypedBinding<ShellContent, bool>(
                static bindable => (GetHasNotifications(bindable), true),
                null,
                [Tuple.Create<Func<ShellContent, object>, string>(static o => o, HasNotificationsProperty.PropertyName)])
            {
                Source = shellContent
            };
            dotImage.SetBinding(IsVisibleProperty, hasNotificationsBinding);
            dotImage.VerticalOptions = LayoutOptions.Start;
            dotImage.HorizontalOptions = LayoutOptions.Center;
            // With center alignment, the 20-unit left margin shifts the dot right of the icon's
            // center.
            dotImage.Margin = new Thickness(20, 0, 0, 0);
            
            var image = new Image();
            image.SetBinding(Image.SourceProperty, "Icon");
            image.HorizontalOptions = LayoutOptions.Center;
            // Android fixes the icon at 24×24; other platforms use the image's own size.
            if (_isAndroid)
            {
                image.Margin = new Thickness(0, 2);
                image.HeightRequest = 24;
                image.WidthRequest = 24;
            }
            else
            {
                image.Margin = new Thickness(0, 1);
            }

            var label = new Label();
            label.HorizontalOptions = LayoutOptions.Center;
            label.SetBinding(Label.TextProperty, "Title");
            label.SetBinding(Label.TextColorProperty, "IsChecked", converter: MenuItemLabelColorConverter.Instance);
            label.SetBinding(Typography.TypographyStyleProperty, "IsChecked", converter: MenuItemLabelTypographyConverter.Instance);
            
            // Image and dot share row 0, column 0; the dot is added after the image, so it is
            // drawn on top.
            menuItemButton.Add(image);
            menuItemButton.Add(dotImage);
            menuItemButton.Add(label, 0, 1);

            // Item n goes into column n, matching the nth column definition added above.
            this.Add(menuItemButton, columnIndex++);
        }

        // Assigned after the loop, once there is one definition per added button.
        ColumnDefinitions = columnDefinitions;
    }

    public void Dispose()
    {
        // An empty bar has nothing to detach.
        if (Children.Count <= 0)
        {
            return;
        }
        // Each child's BindingContext is cleared before removal, detaching it from its
        // ShellContent.
        foreach(BindableObject child in Children)
        {
            child.BindingContext = null;
        }
        Clear();
    }
    
    /// <summary>
    /// IsChecked true gives the primary color; false, null or any non-bool value gives black.
    /// </summary>
    private class MenuItemLabelColorConverter : IValueConverter
    {
        public static readonly MenuItemLabelColorConverter Instance = new();
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is not bool isSelected || !isSelected)
                return Palette.Black;

            return Palette.PrimaryMainColor;
        }

        /// <summary>
        /// Bindings using this converter only flow one way, so converting back is not supported.
        /// </summary>
        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
    
    /// <summary>
    /// IsChecked true gives semibold 12; anything else gives regular 12.
    /// </summary>
    private class MenuItemLabelTypographyConverter : IValueConverter
    {
        public static readonly MenuItemLabelTypographyConverter Instance = new();
        
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return value is bool b && b ? TypographyStyle.TextSemiBold12 :  TypographyStyle.TextRegular12;
        }
        
        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
