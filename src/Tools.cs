/*
 * The event arguments and handlers of the Tools namespace, raised by ListXS and XS_Database.
 * Their events may come with a null sender, so each args class carries all that a handler reads.
 */
using System;

namespace Tools
{
    /// <summary>
    /// Carries one object, or an old and a new value, to an event handler.
    /// </summary>
    public class EventArgs_Object : EventArgs
    {
        /// <summary>
        /// Args that carry no value.
        /// </summary>
        public static new readonly EventArgs_Object Empty = new EventArgs_Object(null);

        /// <summary>
        /// Carries one object, read through Value.
        /// </summary>
        public EventArgs_Object(object value)
        {
            Value = value;
        }

        /// <summary>
        /// Carries a value before and after a change, read through OldValue and NewValue.
        /// </summary>
        public EventArgs_Object(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        /// The object the event is about.
        /// </summary>
        public object Value { get; }
        /// <summary>
        /// The value before the change.
        /// </summary>
        public object OldValue { get; }
        /// <summary>
        /// The value after the change.
        /// </summary>
        public object NewValue { get; }
    }

    /// <summary>
    /// Carries a message to an event handler.
    /// </summary>
    public class EventArgs_Message : EventArgs
    {
        /// <summary>
        /// Args with an empty message.
        /// </summary>
        public static new readonly EventArgs_Message Empty = new EventArgs_Message("");

        /// <summary>
        /// Carries the given message.
        /// </summary>
        public EventArgs_Message(string message)
        {
            Message = message;
        }

        /// <summary>
        /// The message the event is about.
        /// </summary>
        public string Message { get; }
    }

    /// <summary>
    /// Handles an event that carries an object.
    /// </summary>
    public delegate void EventHandler_Object(object sender, EventArgs_Object e);

    /// <summary>
    /// Handles an event that carries a message.
    /// </summary>
    public delegate void EventHandler_Message(object sender, EventArgs_Message e);
}
