/*
 * Describes a text style: font family, size, line-height multiplier, an auto-scaling flag and a
 * font feature.
 */
namespace EvneTro.Controls;

public interface ITypography
{
    string FontFamily { get; }
    double FontSize { get; }
    double LineHeightMultiplier { get; }
    bool AutoScalingEnabled { get; }
    string FontFeature { get; }
}
