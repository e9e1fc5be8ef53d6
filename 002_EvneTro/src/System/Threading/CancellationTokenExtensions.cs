/*
 * Makes a CancellationToken awaitable. The struct awaiter counts as complete once cancellation is
 * requested and passes continuations to the token's Register, so AsTask returns a task that ends
 * canceled when the token is canceled.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace System.Threading;

[ExcludeFromCodeCoverage(Justification = "Copied from a trusted source.")]
public static class CancellationTokenExtensions
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static CancellationTokenAwaiter GetAwaiter(this CancellationToken ct)
  {
    return new CancellationTokenAwaiter(ct);
  }

  public static async Task AsTask(this CancellationToken ct)
  {
    await ct;
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public readonly struct CancellationTokenAwaiter : ICriticalNotifyCompletion, INotifyCompletion
  {
    private readonly CancellationToken _cancellationToken;

    public CancellationTokenAwaiter(CancellationToken cancellationToken)
    {
      _cancellationToken = cancellationToken;
    }

    /// <summary>
    /// By the time this runs the token is canceled, so awaiting never returns normally. The
    /// InvalidOperationException is thrown only when GetResult is called directly before
    /// cancellation.
    /// </summary>
    public object GetResult()
    {
      if (IsCompleted)
      {
        throw new OperationCanceledException();
      }

      throw new InvalidOperationException("The cancellation token has not yet been cancelled.");
    }

    public bool IsCompleted => _cancellationToken.IsCancellationRequested;

    public void OnCompleted(Action continuation)
    {
      // A token that can never be canceled never runs the continuation.
      _cancellationToken.Register(continuation);
    }

    public void UnsafeOnCompleted(Action continuation)
    {
      _cancellationToken.Register(continuation);
    }
  }
}
