/*
 * Navigation intent with no data, marking a fresh login.
 */
namespace EvneTro.PageModels;

public sealed record LoginIntent;
