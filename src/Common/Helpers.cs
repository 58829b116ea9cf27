/*
 * Wraps Process.GetProcessesByName, which returns an empty array when no process of that name
 * runs.
 */
using System.Diagnostics;

namespace Telbeno.Lmo.Common
{
    public static class Helpers
    {
        public static Process[] GetProcessesByName(string processName)
        {
            return Process.GetProcessesByName(processName);
        }
    }
}
