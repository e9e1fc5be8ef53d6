using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.Core;

public static class ForcedTonalPalette
{
  /// <summary>
  /// Creates a tonal palette whose tone 40 is exactly the supplied color.
  /// </summary>
  public static TonalPalette CreateTonalPalette(Color color)
  {
    // Tones 0 to 100 come from the generated palette; only index 40 is swapped, so the supplied
    // color survives any rounding the generator applies.
    var primaryTonalPalette = new TonalPalette(color);

    return new TonalPalette(Enumerable.Range(0, 101)
                                      .Select(i => i == 40 ? color : primaryTonalPalette[i])
                                      .ToArray());
  }
}
