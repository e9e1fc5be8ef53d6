/*
 * Builds a navigation-bar title as a two-row grid. The title label binds to its parent's Title. A
 * subtitle label below it shows only when Subtitle holds non-blank text. An optional Addons view
 * sits in the right-hand column and spans both rows. Property-changed callbacks update the private
 * labels and grid, and the field that holds the current addon lets it be removed when it is
 * replaced.
 */
namespace EvneTro.Controls;

public class NavigationTitleView : ContentView
{
	public static readonly BindableProperty SubtitleProperty = BindableProperty.Create(
	   nameof(Subtitle),
	   typeof(string),
	   typeof(NavigationTitleView),
	   default(string),
	   propertyChanged: SubtitleChanged);

	public static readonly BindableProperty AddonsProperty = BindableProperty.Create(
	   nameof(Addons),
	   typeof(IView),
	   typeof(NavigationTitleView),
	   default(IView),
	   propertyChanged: AddonsChanged);

	private readonly Label _subtitle;
	private readonly Grid _grid;
	/// <summary>
	/// Holds the Addons view that is currently in the grid; AddonsChanged removes the old view by
	/// this reference, not by its oldValue argument.
	/// </summary>
	private IView? _addons;

	public IView? Addons
	{
		get => (IView?)GetValue(AddonsProperty);
		set => SetValue(AddonsProperty, value);
	}

	public string? Subtitle
	{
		get => (string?)GetValue(SubtitleProperty);
		set => SetValue(SubtitleProperty, value);
	}

	public NavigationTitleView()
	{
		var title = new Label
		{
			TextColor = Colors.White,
			LineBreakMode = LineBreakMode.TailTruncation,
			AutomationId = "PageTitleLabel",
			VerticalTextAlignment = TextAlignment.Center,
		};
		// The binding's source is this view with the path Parent.Title, so the text follows the
		// Title of whatever element contains this view.
		title.SetBinding(Label.TextProperty, new Binding("Parent.Title", source: this));
		Typography.SetTypographyStyle(title, TypographyStyle.Subtitle1);

		_subtitle = new Label
		{
			IsVisible = false,
			TextColor = Colors.White,
			LineBreakMode = LineBreakMode.TailTruncation,
			AutomationId = "PageSubtitleLabel",
		};
		Typography.SetTypographyStyle(_subtitle, TypographyStyle.Body2);

		_grid = new Grid
		{
			ColumnDefinitions = new ColumnDefinitionCollection
			{
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto),
			},
			RowDefinitions = new RowDefinitionCollection
			{
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto),
			},
			Padding = new Thickness(0, 5),
		};

		_grid.Add(title, row: 0, column: 0);
		_grid.Add(_subtitle, row: 1, column: 0);
		// Headless mode lets MAUI lay out the grid's children without a native container of its
		// own.
		CompressedLayout.SetIsHeadless(_grid, true);

		Content = _grid;
	}

	private static void AddonsChanged(BindableObject bindable, object oldValue, object newValue)
	{
		var self = (NavigationTitleView)bindable;
		Grid grid = self._grid;

		// Remove the old view from the grid.
		IView? oldView = self._addons;
		if (oldView is not null)
		{
			grid.Children.Remove(oldView);
		}

		// Add the new view.
		if (newValue is IView newView)
		{
			// Places the view in row 0, column 1 with a row span of 2, so the Auto-width column
			// holds it beside both labels.
			grid.AddWithSpan(newView, 0, 1, rowSpan: 2);
			self._addons = newView;
		}
		else if (newValue != null)
		{
			throw new ArgumentException($"{nameof(Addons)} must be an IView");
		}
	}

	private static void SubtitleChanged(BindableObject bindable, object oldValue, object newValue)
	{
		var self = (NavigationTitleView)bindable;
		var subtitle = self._subtitle;
		subtitle.Text = (string?)newValue;
		// A whitespace-only subtitle is still assigned to Text but hides the label, so the
		// Auto-height second row collapses.
		subtitle.IsVisible = !string.IsNullOrWhiteSpace((string?)newValue);
	}
}
