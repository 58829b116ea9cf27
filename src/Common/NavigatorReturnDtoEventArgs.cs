using System;

namespace Telbeno.Lmo.Common
{
    public class NavigatorReturnDtoEventArgs : EventArgs
    {
        public string Url { get; set; }

        public int TotalNumber { get; set; }

        public int Start { get; set; }

        public int SignalId { get; set; }

        public int CurrentAnalysisIndex { get; set; }

        /// <summary>
        /// Sets the paging fields to their starting values; Url is left as it is.
        /// </summary>
        public void Init()
        {
            TotalNumber = 0;
            Start = 0;
            SignalId = 0;
            CurrentAnalysisIndex = 0;
        }
    }
}
