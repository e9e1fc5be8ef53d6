namespace EvneTro.Core.Models;

/// <summary>
/// The names after Production are other names used for the same environments, so each of them
/// resolves to an address.
/// </summary>
public enum CareEnvironment
{
    Local,
    LocalWebAPI,
    Dev,
    Test,
    Rch,
    Stage,
    Production,

    Development = Dev,
    SIT = Test,
    Hotfix = Rch,
    Release = Stage,
    LocalAlternative = LocalWebAPI
}
