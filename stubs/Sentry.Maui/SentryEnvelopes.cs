// Stands in for the Sentry ingest server: keeps every envelope the SDK sends.
using System.Collections.Concurrent;
using Sentry.Extensibility;
using Sentry.Protocol.Envelopes;

namespace Sentry.Maui;

public sealed class SentryEnvelopes : ITransport
{
    public ConcurrentQueue<Envelope> Sent { get; } = new();

    public Task SendEnvelopeAsync(Envelope envelope, CancellationToken cancellationToken = default)
    {
        Sent.Enqueue(envelope);
        return Task.CompletedTask;
    }
}
