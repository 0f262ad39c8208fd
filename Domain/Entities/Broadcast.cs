using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Common;

namespace Domain.Entities
{
    public class Broadcast: BaseEntity
    {
        /// <summary>
        /// The title of the broadcast entry
        /// </summary>
        public string? Title { get; set; }

        /// <summary>
        /// The SectionId the broadcast pertains to.
        /// </summary>
        public int SectionId { get; set; }

        /// <summary>
        /// True if the broadcast should be displayed and utilized
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// The end time for the broadcast entry (fully date/time)
        /// </summary>
        public DateTime ScheduledEnd { get; set; }

        /// <summary>
        /// The start time of the broadcast entry (fully date/time)
        /// </summary>
        public DateTime ScheduledStart { get; set; }

        /// <summary>
        /// A url for a splash image to be displayed
        /// </summary>
        public string? SplashImageUrl { get; set; }

        /// <summary>
        /// The location id for the broadcast entry
        /// </summary>
        public int? LocationId { get; set; }

        public bool IsTest { get; set; }

        /// <summary>
        /// Never returns false. Failure is reported only by throwing, so callers need to catch the
        /// exception rather than test the result.
        /// </summary>
        public bool VerifyCanStart()
        {
            var canStart = true;

            if (Active == false)
            {
                throw new Exception($"Broadcast id {Id} is not active.");
            }

            // Needs at least one active camera. An empty or null camera list throws, and so does a
            // list where every camera is inactive.
            if (Cameras == null || !Cameras.Any(s => s.Active))
            {
                throw new Exception($"No cameras are available for the broadcast id {Id}.");
            }

            return canStart;
        }

        /// <summary>
        /// Defaults to an empty sequence, so a new broadcast fails VerifyCanStart until cameras are
        /// assigned.
        /// </summary>
        public IEnumerable<BroadcastCamera> Cameras { get; set; } = Enumerable.Empty<BroadcastCamera>();

    }
}
