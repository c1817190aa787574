/*
 * An exception that carries only a message, for a component that could not be found.
 */
using System;

namespace Tomato.Exceptions
{
    public class NotFoundComponentException : Exception
    {
        public NotFoundComponentException(string message) : base(message)
        {
        }
    }
}
