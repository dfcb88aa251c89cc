using System;

namespace ValtaRa.Helpers
{
    /// <summary>
    /// Thrown by CastingHelpers.To when the object is not of the asked type.
    /// </summary>
    public class TypeConversionException : Exception
    {
        public TypeConversionException(string message) : base(message)
        {
        }
    }
}
