// Stands in for DevExpress.Maui.Core's TonalPalette: tones 0 (black) to 100 (white) of one color. Here a tone keeps the
// color's hue and saturation and takes the tone as its lightness.
namespace DevExpress.Maui.Core;

public class TonalPalette
{
    private readonly Color[] _tones;

    public TonalPalette(Color color)
    {
        color.ToHsl(out var hue, out var saturation, out _);
        _tones = Enumerable.Range(0, 101).Select(tone => Color.FromHsla(hue, saturation, tone / 100.0, color.Alpha)).ToArray();
    }

    public TonalPalette(Color[] tones)
    {
        _tones = tones;
    }

    public Color this[int tone] => _tones[tone];
}
