/*
 * Picks a lesson step's view by its content: an audio URL wins, then an image URL, then text, and
 * any other step falls back to the video template.
 */
using IxtaTra.Client.Models.Lesson;
using EvneTro.Pages.Lesson;
using Microsoft.Maui.Controls;

namespace EvneTro.Views.Lesson;

public sealed class StepsDataTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// One template instance per kind is created with the selector and returned for every matching
    /// item.
    /// </summary>
    private readonly DataTemplate _stepsAudioTemplate  = new StepAudioTemplate();
    private readonly DataTemplate _stepsImageTemplate  = new StepsImageTemplate();
    private readonly DataTemplate _stepsTextTemplate   = new StepsTextTemplate();
    private readonly DataTemplate _stepsVideoTemplate  = new StepVideoTemplate();

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        var step = (StepModel)item;
        if (step.Audio?.Url != null) return _stepsAudioTemplate;
        if(step.Image?.Url != null) return _stepsImageTemplate;
        if(step.Text  != null) return _stepsTextTemplate;
        return _stepsVideoTemplate;
    }
}
