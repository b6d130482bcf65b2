/*
 * Sends analytics events by id, with no parameters, with one named parameter value, or with a
 * dictionary of string parameters.
 */
using System.Collections.Generic;

namespace SeguroApp.Infrastructure.Interfaces
{
    public interface IEventTracker
    {
        void SendEvent(string eventId);
        void SendEvent(string eventId, string paramName, string value);
        void SendEvent(string eventId, IDictionary<string, string> parameters);
    }
}
