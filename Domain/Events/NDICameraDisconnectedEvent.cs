/*
 * Notification giving the name and Uri of a disconnected NDI camera, both read-only.
 */
using System;
using Domain.Common;

namespace Domain.Events
{
    public class NDICameraDisconnectedEvent(string name, Uri uri) : BaseEvent
    {
        public string Name { get; } = name;

        public Uri Uri { get; } = uri;

    }
}
