/*
 * Notification giving the name and Uri of a found NDI camera, fixed at construction.
 */
using System;
using Domain.Common;

namespace Domain.Events
{
    public class NDICameraFoundEvent(string name, Uri uri) : BaseEvent
    {
        public string Name { get; } = name;

        public Uri Uri { get; } = uri;


    }
        
}
