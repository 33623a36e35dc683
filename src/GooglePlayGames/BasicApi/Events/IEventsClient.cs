/*
 * Declares a client that fetches all events, or one event by id, from cache or network, passing a
 * ResponseStatus with the result to a callback, and that increments an event by a step count.
 */
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
  
  public interface IEventsClient
  {
    
    void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

    
    void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

    
    /// <summary>
    /// Steps are unsigned, so a negative increment cannot be passed.
    /// </summary>
    void IncrementEvent(string eventId, uint stepsToIncrement);
  }
}
