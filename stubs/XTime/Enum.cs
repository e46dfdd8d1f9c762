// Stands in for the maker's shared enums (QuaviNia.XTime.Enum), which are not published.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace QuaviNia.XTime.Enum
{
    /// <summary>
    /// Whether a row is active.
    /// </summary>
    public enum EntityStatus
    {
        [Description("否")]
        No = 0,
        [Description("是")]
        Yes = 1
    }

    /// <summary>
    /// The kind of a soccer section.
    /// </summary>
    public enum BallGameType
    {
        [Description("足球交锋历史")]
        SoccerConfrontHistory = 1,
        [Description("足球比分")]
        SoccerGScore = 2
    }

    /// <summary>
    /// The line of a section.
    /// </summary>
    public enum EnumLineType
    {
        [Description("主线")]
        Main = 1,
        [Description("副线")]
        Sub = 2
    }

    /// <summary>
    /// Sort direction.
    /// </summary>
    public enum SortType
    {
        Asc = 1,
        Desc = 2
    }

    /// <summary>
    /// One enum member as a value and a display name.
    /// </summary>
    public class EnumListItem<TEnum>
    {
        public TEnum Value { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// Enum helpers.
    /// </summary>
    public static class EnumExtentions
    {
        /// <summary>
        /// Lists the members of an enum with their Description (else their name).
        /// </summary>
        public static List<EnumListItem<TEnum>> BuildListItem<TEnum>(bool withAll)
            where TEnum : struct, System.Enum
        {
            return typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(f => new EnumListItem<TEnum>
                {
                    Value = (TEnum)f.GetValue(null),
                    Name = f.GetCustomAttribute<DescriptionAttribute>()?.Description ?? f.Name
                })
                .ToList();
        }
    }
}
