/*
 * Exception for an unrecognised media mode whose Message always returns the same fixed text,
 * whatever the base exception holds.
 */
using System;

namespace SimpleShareWPF.ExceptionHandling
{
    class InvalidMediaModeException : Exception
    {
        public override string Message
        {
            get
            {
                return "Invalid media mode. It should be either All Media/Only Images/Only Videos";
            }
        }
        public InvalidMediaModeException() : base() { }

    }
}
