/*
 * Tracks one broadcast's current BroadcastState, its category and the time of its last start
 * attempt; ToString gives just the state name, such as Broadcasting.
 */
using System;
using Domain.Enums;

namespace Domain.Entities
{
    public class StreamState
    {
        public int BroadcastId { get; set; }

        public int CategoryId { get; set; }

        public DateTime? LastStartAttempt { get; set; }

        public BroadcastState BroadcastState { get; set; }

        public override string ToString()
        {
            return BroadcastState.ToString();
        }
    }
}
