/*
 * Navigation intent with no data, asking for the logout path.
 */
namespace EvneTro.PageModels;

public sealed record LogoutIntent;
