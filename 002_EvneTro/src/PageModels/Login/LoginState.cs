/*
 * Bit flags tracking finished login steps; Completed is 1|2|4|8 = 15, so a state equals it only
 * when all four steps are set.
 */
using IxtaTra.Client.Models.User;

namespace EvneTro.PageModels.Login;

[Flags]
public enum LoginState
{
    None = 0,

    Authenticated = 1,

    OnboardingCompleted = 1 << 1,

    JournalTemplatesRetrieved = 1 << 2,

    JournalEntriesRetrieved = 1 << 3,

    Completed = Authenticated
                | OnboardingCompleted
                | JournalTemplatesRetrieved
                | JournalEntriesRetrieved
}
