// Stands in for the care API server: start it with `dotnet run --project stubs/CareApi -- --urls http://127.0.0.1:PORT`.
CareApi.CareApiServer.Create(args).Run();
