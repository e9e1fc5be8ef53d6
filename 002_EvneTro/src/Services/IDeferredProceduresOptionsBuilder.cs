/*
 * Registers procedure recipients fluently; each call returns the builder so calls can be chained.
 */
namespace EvneTro.Services;

public interface IDeferredProceduresOptionsBuilder
{
    IDeferredProceduresOptionsBuilder AddProcedures<TRecipient>();
}
