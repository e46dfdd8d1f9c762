// Stands in for the maker's row-to-DTO list mapper (MapList, imported through QuaviNia.XTime.Concurrency), which is not published.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaviNia.XTime.Concurrency
{
    /// <summary>
    /// Maps query rows (e.g. anonymous joins of entities) to DTOs by member name.
    /// </summary>
    public static class MapListExtensions
    {
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        });

        /// <summary>
        /// Runs the query and maps each row: a DTO property takes the row's same-named member, else the same-named
        /// property of the first row member that has one (e.g. Id from the first joined entity). Values of another
        /// type are converted through JSON, so nested DTOs are filled by name too; a value that cannot be converted
        /// leaves the property at its default.
        /// </summary>
        public static List<TDest> MapList<TDest>(this IEnumerable source)
            where TDest : new()
        {
            var targets = typeof(TDest).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite && p.GetIndexParameters().Length == 0)
                .ToList();
            var result = new List<TDest>();
            foreach (var row in source)
            {
                var item = new TDest();
                if (row != null)
                {
                    var members = row.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.GetIndexParameters().Length == 0)
                        .ToList();
                    foreach (var target in targets)
                    {
                        if (TryFind(row, members, target.Name, out var value))
                        {
                            Assign(item, target, value);
                        }
                    }
                }

                result.Add(item);
            }

            return result;
        }

        private static bool TryFind(object row, List<PropertyInfo> members, string name, out object value)
        {
            var own = members.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));
            if (own != null)
            {
                value = own.GetValue(row);
                return true;
            }

            foreach (var member in members)
            {
                var inner = member.GetValue(row);
                var property = inner?.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .FirstOrDefault(p => p.GetIndexParameters().Length == 0 && string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
                if (property != null)
                {
                    value = property.GetValue(inner);
                    return true;
                }
            }

            value = null;
            return false;
        }

        private static void Assign(object item, PropertyInfo target, object value)
        {
            if (value == null)
            {
                return;
            }

            if (target.PropertyType.IsInstanceOfType(value))
            {
                target.SetValue(item, value);
                return;
            }

            try
            {
                target.SetValue(item, JToken.FromObject(value, Serializer).ToObject(target.PropertyType, Serializer));
            }
            catch (Exception ex) when (ex is JsonException || ex is FormatException || ex is InvalidCastException || ex is ArgumentException || ex is OverflowException)
            {
                // Left at its default, as documented above.
            }
        }
    }
}
