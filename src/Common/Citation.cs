/*
 * A citation offers only its cite URL, and Citation makes that URL settable.
 */
namespace Telbeno.Lmo.Common
{
    public interface ICitation
    {
        string CiteUrl { get; }
    }

    public class Citation : ICitation
    {
        public string CiteUrl { get; set; }
    }
}
