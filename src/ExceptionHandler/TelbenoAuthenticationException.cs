using System;

namespace Telbeno.Lmo.ExceptionHandler
{
    /// <summary>
    /// Raised when the user's authentication fails.
    /// </summary>
    public class TelbenoAuthenticationException : Exception
    {
    }
}
