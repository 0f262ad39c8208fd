/*
 * Notification carrying the SceneChange for a completed scene switch.
 */
using Domain.Common;
using Domain.Entities;

namespace Domain.Events
{
    public class SceneChangedEvent(SceneChange sceneChange) : BaseEvent
    {
        public SceneChange SceneChange { get; } = sceneChange;
    }
}
