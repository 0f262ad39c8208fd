/*
 * Notification carrying the application path, empty by default, and an optional running context.
 */
using Domain.Common;
using Application.Constants.Shared;

namespace Domain.Events
{
    public class ApplicationStartedEvent(): BaseEvent
    {
        public string ApplicationPath { get; set; } = string.Empty;

        public RunningContext? ApplicationContext { get; set; }
    }
}
