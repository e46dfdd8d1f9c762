// Stands in for two enums of the maker's shared modules (QuaviNia.XTime.Common.Enum.Sex, QuaviNia.XTime.Sport.Model.SectionStatus), which are not published.
namespace QuaviNia.XTime.Common.Enum
{
    /// <summary>
    /// A user's sex (stored as an int in the user's extra properties).
    /// </summary>
    public enum Sex
    {
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}

namespace QuaviNia.XTime.Sport.Model
{
    /// <summary>
    /// Whether a section (league) is in use.
    /// </summary>
    public enum SectionStatus
    {
        DISABLED = 0,
        ENABLED = 1
    }
}
