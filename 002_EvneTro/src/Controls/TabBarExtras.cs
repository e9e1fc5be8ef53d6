/*
 * Attached TabIcon property for Shell items. Setting it replaces the item's Icon with a binding
 * that switches between an outlined Material icon and a filled, primary-colored one as the item's
 * IsChecked state changes.
 */
using CommunityToolkit.Maui.Converters;
using EvneTro.Constants;

namespace EvneTro.Controls;

public static class TabBarExtras
{
	public static readonly BindableProperty TabIconProperty =
			BindableProperty.CreateAttached("TabIcon", typeof(MaterialIcons), typeof(TabBarExtras), default(MaterialIcons), propertyChanged: OnTabIconChanged);

	public static MaterialIcons GetTabIcon(BindableObject bindable) => (MaterialIcons)bindable.GetValue(TabIconProperty);
	public static void SetTabIcon(BindableObject bindable, MaterialIcons value) => bindable.SetValue(TabIconProperty, value);

	static void OnTabIconChanged(BindableObject bindable, object oldvalue, object newvalue)
	{
		// The cast assumes the property is attached to a BaseShellItem; any other target throws
		// InvalidCastException.
		var shellItem = (BaseShellItem)bindable;
		var icon = (MaterialIcons)newvalue;
		var unselectedIcon = new MaterialIconSource
		{
			Icon = icon,
			Filled = false
		};
		var selectedIcon = new MaterialIconSource
		{
			Icon = icon,
			Filled = true,
			Color = Palette.PrimaryMainColor
		};

		// Both icon sources are created once per TabIcon change and reused on every IsChecked
		// toggle.
		var iconSetter = new Binding
		{
			Source = shellItem,
			Path = nameof(BaseShellItem.IsChecked),
			Converter = new BoolToObjectConverter<ImageSource>
			{
				TrueObject = selectedIcon,
				FalseObject = unselectedIcon
			}
		};
		shellItem.SetBinding(BaseShellItem.IconProperty, iconSetter);
	}
}
