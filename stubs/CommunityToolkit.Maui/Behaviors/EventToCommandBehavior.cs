// Stands in for CommunityToolkit.Maui's EventToCommandBehavior: when the named event of the view fires, the command runs.
using System.Reflection;
using System.Windows.Input;

namespace CommunityToolkit.Maui.Behaviors;

public class EventToCommandBehavior : BindingContextBehavior<VisualElement>
{
    public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

    private static readonly MethodInfo s_onEvent = typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic)!;

    private EventInfo? _event;
    private Delegate? _handler;

    public string? EventName { get => (string?)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        _event = bindable.GetType().GetEvent(EventName ?? "") ?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}.");
        _handler = Delegate.CreateDelegate(_event.EventHandlerType!, this, s_onEvent);
        _event.AddEventHandler(bindable, _handler);
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        _event?.RemoveEventHandler(bindable, _handler);
        base.OnDetachingFrom(bindable);
    }

    /// <summary>
    /// Unlike the toolkit's behavior, this stub has no EventArgsConverter. The event args are
    /// always dropped, so the command gets only CommandParameter, which is null when none is set.
    /// </summary>
    private void OnEvent(object? sender, EventArgs e)
    {
        if (Command?.CanExecute(CommandParameter) == true)
            Command.Execute(CommandParameter);
    }
}
