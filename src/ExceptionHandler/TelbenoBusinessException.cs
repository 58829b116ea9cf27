using System;

namespace Telbeno.Lmo.ExceptionHandler
{
    /// <summary>
    /// Raised when a request breaks a business rule.
    /// </summary>
    public class TelbenoBusinessException : Exception
    {
        public TelbenoBusinessException(string message)
            : base(message)
        {
        }
    }
}
