/*
 * Outcomes of VerifyAccountPasscodeAsync, including expiry, already-active accounts and network
 * failures.
 */
namespace EvneTro.Models;

public enum VerifyAccountPasscodeResult
{
    Success,

    Expired,

    AlreadyActive,

    NotParentEmail,

    InvalidPasscode,

    NetworkError,

    FatalError,
}
