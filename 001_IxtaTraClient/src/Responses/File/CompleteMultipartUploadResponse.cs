/*
 * Defines a response type with no properties, so any payload mapped onto it keeps no data.
 */
using System.Text.Json.Serialization;

namespace IxtaTra.Client.Responses.File;

public class CompleteMultipartUploadResponse
{

}
