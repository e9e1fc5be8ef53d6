/*
 * Three tag modes, Implicit, Explicit and New, numbered zero to two.
 */
namespace EvneTro.ViewModels;

public enum AssignedToMeTagMode
{
    Implicit,

    Explicit,

    New
}
