/*
 * Exposes and toggles a developer-mode flag, and notifies listeners of property changes.
 */
using System.ComponentModel;

namespace EvneTro.Services;
public interface IDeveloperService : INotifyPropertyChanged
{
    bool IsDeveloper { get; }

    void ToggleDeveloperMode();
}
