namespace Telbeno.Lmo.Common
{
    /// <summary>
    /// The kind of viewer behind a pipe.
    /// </summary>
    public enum ApplicationType
    {
        TaskPane,
        ResearchBrowser
    }
}
