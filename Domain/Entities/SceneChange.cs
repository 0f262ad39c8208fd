/*
 * Identifies a scene switch by broadcast, camera, scene id and scene name.
 */
namespace Domain.Entities
{
    public class SceneChange
    {
        public int BroadcastId { get; set; }

        public int CameraId { get; set; }

        public int SceneId { get; set; }

        public string? SceneName { get; set; }
    }
}
