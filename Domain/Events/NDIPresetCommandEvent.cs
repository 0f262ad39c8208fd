/*
 * Notification wrapping a preset recall command entity, exposed read-only as PresetCommand.
 */
using Domain.Common;
using Domain.Entities.NDI;

namespace Domain.Events
{
    public class NDIPresetCommandEvent(NDIPresetCommandEntity presetCommand) : BaseEvent
    {
        public NDIPresetCommandEntity PresetCommand { get; } = presetCommand;
    }
}
