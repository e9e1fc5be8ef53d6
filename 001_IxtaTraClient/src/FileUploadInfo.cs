/*
 * Holds a file's local path, upload name and an optional multipart name that defaults to null.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using IxtaTra.Client.Responses;

namespace IxtaTra.Client;

public record FileUploadInfo(
  string FilePath,
  string FileName,
  string? MultipartName = null
);
