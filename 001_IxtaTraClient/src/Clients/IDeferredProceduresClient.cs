/*
 * Contract for reporting an error, keyed by an ObjectId, with an arbitrary body object; it takes
 * no cancellation token.
 */
using System.Threading.Tasks;

using MongoDB.Bson;

namespace IxtaTra.Client.Clients;

public interface IDeferredProceduresClient{
    Task DumpErrorAsync(ObjectId errorId, object body);
}
