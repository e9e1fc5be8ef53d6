/*
 * Immutable record pairing a token string with its issue and expiry times.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxtaTra.Client.Models;

[ExcludeFromCodeCoverage]
public sealed record TokenDetails(string Token, DateTime IssuedAt, DateTime ExpiresAt);
