// Stands in for DevExpress.Maui.Gauges' RadialProgressBar: a ring that shows a value between a start and an end value, or
// spins while indeterminate.
namespace DevExpress.Maui.Gauges;

/// <summary>
/// Only stores the values set on it: nothing here draws the ring, spins it while IsIndeterminate is
/// true or animates changes of Value, all of which the DevExpress gauge does on screen.
/// </summary>
public class RadialProgressBar : View
{
    public static readonly BindableProperty IsIndeterminateProperty = BindableProperty.Create(nameof(IsIndeterminate), typeof(bool), typeof(RadialProgressBar), false);
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(RadialProgressBar), 0.0);
    public static readonly BindableProperty StartValueProperty = BindableProperty.Create(nameof(StartValue), typeof(double), typeof(RadialProgressBar), 0.0);
    public static readonly BindableProperty EndValueProperty = BindableProperty.Create(nameof(EndValue), typeof(double), typeof(RadialProgressBar), 100.0);
    public static readonly BindableProperty StartAngleProperty = BindableProperty.Create(nameof(StartAngle), typeof(double), typeof(RadialProgressBar), 0.0);
    public static readonly BindableProperty SweepAngleProperty = BindableProperty.Create(nameof(SweepAngle), typeof(double), typeof(RadialProgressBar), 360.0);
    public static readonly BindableProperty ThicknessProperty = BindableProperty.Create(nameof(Thickness), typeof(double), typeof(RadialProgressBar), 1.0);
    public static readonly BindableProperty ValueIndicatorThicknessProperty = BindableProperty.Create(nameof(ValueIndicatorThickness), typeof(double), typeof(RadialProgressBar), 1.0);
    public static readonly BindableProperty FillProperty = BindableProperty.Create(nameof(Fill), typeof(Brush), typeof(RadialProgressBar));
    public static readonly BindableProperty ValueIndicatorFillProperty = BindableProperty.Create(nameof(ValueIndicatorFill), typeof(Brush), typeof(RadialProgressBar));
    public static readonly BindableProperty AllowAnimationProperty = BindableProperty.Create(nameof(AllowAnimation), typeof(bool), typeof(RadialProgressBar), false);
    public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(RadialProgressBar));

    public bool IsIndeterminate { get => (bool)GetValue(IsIndeterminateProperty); set => SetValue(IsIndeterminateProperty, value); }
    public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    public double StartValue { get => (double)GetValue(StartValueProperty); set => SetValue(StartValueProperty, value); }
    public double EndValue { get => (double)GetValue(EndValueProperty); set => SetValue(EndValueProperty, value); }
    public double StartAngle { get => (double)GetValue(StartAngleProperty); set => SetValue(StartAngleProperty, value); }
    public double SweepAngle { get => (double)GetValue(SweepAngleProperty); set => SetValue(SweepAngleProperty, value); }
    public double Thickness { get => (double)GetValue(ThicknessProperty); set => SetValue(ThicknessProperty, value); }
    public double ValueIndicatorThickness { get => (double)GetValue(ValueIndicatorThicknessProperty); set => SetValue(ValueIndicatorThicknessProperty, value); }
    public Brush? Fill { get => (Brush?)GetValue(FillProperty); set => SetValue(FillProperty, value); }
    public Brush? ValueIndicatorFill { get => (Brush?)GetValue(ValueIndicatorFillProperty); set => SetValue(ValueIndicatorFillProperty, value); }
    public bool AllowAnimation { get => (bool)GetValue(AllowAnimationProperty); set => SetValue(AllowAnimationProperty, value); }
    public DataTemplate? ContentTemplate { get => (DataTemplate?)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
}
