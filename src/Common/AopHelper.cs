using Telbeno.Lmo.Logger;

namespace Telbeno.Lmo.Common
{
    public static class AopHelper
    {
        /// <summary>
        /// Attaches to the running processes of that name, writing each one's id to the trace;
        /// does nothing when none runs.
        /// </summary>
        public static void Attach(string processName)
        {
            foreach (var process in Helpers.GetProcessesByName(processName))
            {
                AddInTrace.WriteLine("Attached to " + processName + ": " + process.Id);
            }
        }
    }
}
