/*
 * Final state of an encoding job: done, failed or cancelled.
 */
namespace EvneTro.ViewModels;

public enum EncodingResult
{
    Done,

    Failed,

    Cancelled
}
