// Stands in for CommunityToolkit.Maui's TouchBehavior: a tap on the view runs Command, a long press runs LongPressCommand.
using System.Windows.Input;

namespace CommunityToolkit.Maui.Behaviors;

public class TouchBehavior : BindingContextBehavior<VisualElement>
{
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TouchBehavior));
    public static readonly BindableProperty LongPressCommandProperty = BindableProperty.Create(nameof(LongPressCommand), typeof(ICommand), typeof(TouchBehavior));

    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public ICommand? LongPressCommand { get => (ICommand?)GetValue(LongPressCommandProperty); set => SetValue(LongPressCommandProperty, value); }

    /// <summary>
    /// The user taps the view.
    /// </summary>
    public void SendTapped() => Run(Command);

    /// <summary>
    /// The user holds a finger on the view.
    /// </summary>
    public void SendLongPressed() => Run(LongPressCommand);

    private void Run(ICommand? command)
    {
        if (View is { IsEnabled: true } && command?.CanExecute(null) == true)
            command.Execute(null);
    }
}
