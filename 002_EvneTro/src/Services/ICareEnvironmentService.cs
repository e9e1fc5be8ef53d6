/*
 * Holds the current environment, lets callers set or reset it, and notifies listeners of property
 * changes.
 */
using EvneTro.Core.Models;
using System.ComponentModel;

namespace EvneTro.Services;

public interface ICareEnvironmentService : INotifyPropertyChanged
{
    CareEnvironment CurrentEnvironment { get; }

    void SetEnvironment(CareEnvironment environment);

    void SetDefaultEnvironment();
}
