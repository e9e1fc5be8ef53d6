/*
 * Outcomes of VerifyAccountEmailAsync, from success through account, email and network failures.
 */
namespace EvneTro.Models;

public enum VerifyAccountEmailResult
{
    Success,

    AlreadyActive,

    NotParentEmail,

    InvalidEmail,

    InactiveEmail,

    NetworkError,

    FatalError,
}
