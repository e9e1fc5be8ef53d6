/*
 * Reference-type record carrying only an email, compared by value.
 */
namespace EvneTro.Models;

public record WelcomeBackIntent(string Email);
