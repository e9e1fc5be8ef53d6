/*
 * Chooses a data template for each lesson browse item by its runtime type, so pending lessons,
 * content areas and spacers each get their own template.
 */
using System;
using EvneTro.PageModels;
using EvneTro.ViewModels;
using EvneTro.ViewModels.ContentArea;
using EvneTro.Views;
using Microsoft.Maui.Controls;

namespace EvneTro.Pages.Lesson.Templates;

public sealed class BrowseAreasTemplateSelector : DataTemplateSelector
{
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        switch (item)
        {
            case PendingLessonAreaViewModel:
                return new BrowseTabContinueLessonsTemplate();
            case LessonsContentAreaViewModel:
                return new BrowseTabContentAreasTemplate();
            case Spacer:
                // Spacers reuse one static template instance, while the other cases build a new
                // template on each call.
                return SpacerTemplate.Instance;
            default:
                // Any other item type throws, so each new kind of browse area needs its own case
                // here.
                throw new NotSupportedException($"Unknown lesson browse area type: {item.GetType()}");
        }
    }
}
