/*
 * Opens or assigns a lesson given only its title and description.
 */
using EvneTro.Models;
using System.Threading.Tasks;

namespace EvneTro.ViewModels;

public interface ILessonAssigner
{
    Task OpenOrAssignLessonAsync(ITitleDescription lesson);
}
