using System;
using System.Collections.Generic;

namespace Cyteno.CamProps.Helpers
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The exception's message followed by the messages of its inner exceptions.
        /// </summary>
        public static String GetMessage(this Exception exception)
        {
            List<String> messages = new List<String>();
            for (Exception? current = exception; current != null; current = current.InnerException)
            {
                messages.Add(current.Message);
            }

            return String.Join(" ", messages);
        }
    }
}
