using System.Globalization;
using EvneTro.ViewModels;

namespace EvneTro.Converters.LessonModule;

/// <summary>
/// Converts a LessonViewModel and AssignedToMeTagMode to a boolean indicating whether to show the tag.
/// </summary>
public class TagAssignedToMeMultiValueConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object? parameter, CultureInfo culture)
    {
        // Needs exactly a LessonViewModel followed by an AssignedToMeTagMode; any other input
        // returns UnsetValue rather than false.
        if (values is [LessonViewModel lesson, AssignedToMeTagMode mode])
        {
            // Self-assigned lessons never show the tag in any mode; New mode also requires a
            // FirstCompletedDate.
            return mode switch
            {
                // Assigned tag only shows on new lessons
                AssignedToMeTagMode.New =>
                    lesson is { IsAssigned: true, IsSelfAssigned: false, FirstCompletedDate: not null },
                // Assigned tag only shows on active lessons
                _ =>
                    lesson is { IsAssigned: true, IsSelfAssigned: false }
            };
        }

        return BindableProperty.UnsetValue;
    }

    public object[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
