/*
 * Notification carrying the SceneChange for a scene switch in progress.
 */
using Domain.Common;
using Domain.Entities;

namespace Domain.Events
{
    public class SceneChangingEvent(SceneChange sceneChange) : BaseEvent
    {

        public SceneChange SceneChange { get; } = sceneChange;
    }
}
