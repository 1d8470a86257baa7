using System;

namespace Acme.Utils.StatusLogger
{
    /// <summary>
    /// Defines methods for creating an output pane that contains messages that are associated with Teltarex components
    /// </summary>
    public interface IAcmeStatusLogger
    {
        /// <summary>
        ///  Writes a text string and a timestamp to the output pane and saves the string in a log file.
        ///  The string is included in the currently defined log filters.
        /// </summary>
        /// <param name="componentId">ID assigned to a specific Teltarex component.
        /// The component ID and the va Ann that is associated with the component make up the full name of the component.</param>
        /// <param name="category">Defines the type of informaAon in a log message, such as error, warning, or informaAon message.</param>
        /// <param name="message">A string that is wriXen to the output pane and to the log file. The string is included in the currently defined log filters.</param>
        void LogMessage(int componentId, MessageCategory category, string message);
        /// <summary>
        /// Same as the overload above, with an exception attached to the message.
        /// </summary>
        void LogMessage(int componentId, MessageCategory category, string message, Exception exception);

        /// <summary>
        /// Overloads without a component ID log without naming a specific component.
        /// </summary>
        void LogMessage(MessageCategory category, string message);
        void LogMessage(MessageCategory category, string message, Exception exception);
    }
}
