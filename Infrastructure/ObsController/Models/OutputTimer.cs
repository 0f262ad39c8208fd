/*
 * Mirrors the output timer block of the scene collection's modules; new collections get it with
 * every value at its default, zero or false.
 */
namespace Infrastructure.ObsController.Models
{
    /// <summary>
    /// Settings of the output timer module.
    /// </summary>
    public class OutputTimer
    {
        public int streamTimerHours { get; set; }
        public int streamTimerMinutes { get; set; }
        public int streamTimerSeconds { get; set; }
        public int recordTimerHours { get; set; }
        public int recordTimerMinutes { get; set; }
        public int recordTimerSeconds { get; set; }
        public bool autoStartStreamTimer { get; set; }
        public bool autoStartRecordTimer { get; set; }
        public bool pauseRecordTimer { get; set; }
    }
}
