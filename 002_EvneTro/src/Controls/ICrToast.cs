/*
 * A disposable toast contract with Show and Dismiss tasks, each taking an optional cancellation
 * token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace EvneTro.Controls;

public interface ICrToast : IDisposable
{
    Task Show(CancellationToken token = default);
    Task Dismiss(CancellationToken token = default);
}
