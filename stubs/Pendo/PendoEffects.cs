// Stands in for the Pendo plugin's effects, which expose the platform views to Pendo; without platform views there is nothing to expose.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Platform;

namespace PendoMAUIPlugin;

public class PendoRoutingEffect : RoutingEffect
{
}

public class PendoPlatformEffect : PlatformEffect
{
    protected override void OnAttached()
    {
    }

    protected override void OnDetached()
    {
    }
}
