/*
 * Declares two global event delegates: one passes only the sender, the other adds a typed payload.
 */
using System;

public delegate void EventHandler(object sender);
public delegate void EventHandler<EventDataType>(object sender, EventDataType data);
