/*
 * Outcomes of account activation, returned by IAccountService.ActivateAccountAsync.
 */
namespace EvneTro.Models;

public enum SetupPasswordResult
{
    Success,

    AccountAlreadyActive,

    NotAParent,

    CodeExpired,

    CodeInvalid,

    FatalError,
}
