namespace Telbeno.Lmo.Common
{
    // Types that panes and the contract name; no line reads a member of one.
    public interface IPaneManager { }

    public interface IPaneNotifierManager { }

    public class Context { }

    public class Offset { }

    public class PrecedentsMode { }

    public class Entity { }

    public class PrecedentSearchCriteria { }

    public class DocumentOperation { }

    public class RangeOffsetBinder { }

    public class BrowserGadgetEventArgs { }

    public class ResearchBrowserEventArgs { }

    public class Jurisdiction { }

    public class JurisdictionCollection { }

    public class PinnedItem { }

    public class OfficeAppType { }

    public class PreferenceCallerType { }

    public class DocumentProperties { }
}
