/*
 * Relative routes for file uploads; the multipart-create route carries a query string.
 */
using System;

namespace IxtaTra.Client.Constants;

public sealed class CareApiFileEndpoints
{
    public const string Upload = "/files/upload";
    public const string CompleteMultipartUpload = "/files/complete-multipart-upload";

    /// <summary>
    /// A null name becomes an empty fileName value, and any name is percent-escaped.
    /// </summary>
    public static string CreateMultipartUpload(string fileName, int parts) =>
        $"/files/create-multipart-upload?fileName={Uri.EscapeDataString(fileName ?? string.Empty)}&parts={parts}";
}
