/*
 * Sets the page size for lesson search results at 15 items.
 */
using System.Diagnostics.CodeAnalysis;

namespace EvneTro.Constants;

[ExcludeFromCodeCoverage]
public static class LessonSearchConfig
{
    public const int PageSize = 15;
}
