/*
 * Reads and writes entries of the AR form named by T's [ARForm] through a login context's handle.
 * Writes turn the properties T marked as changed into a field-id-to-value dictionary. Reads build
 * a new T for each returned entry, filling each [ARField] property from the value stored under its
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BMC.ARSystem;

namespace Valravia.PELNELIX.NRemedy
{
    /// <summary>
    /// 按模型T的[ARForm]和[ARField]读写AR表单
    /// </summary>
    public class ARProxy<T> where T : ARBaseForm, new()
    {
        private readonly ARLoginContext _context;
        /// <summary>
        /// Evaluated for each new proxy; if T has no [ARForm], GetCustomAttribute returns null and
        /// construction throws NullReferenceException.
        /// </summary>
        private readonly string _formName = typeof(T).GetCustomAttribute<ARFormAttribute>().FormName;

        public ARProxy(ARLoginContext context)
        {
            _context = context;
        }

        public string CreateEntry(T entry)
        {
            return _context.ServerInstance.CreateEntry(_formName, ChangedValues(entry));
        }

        /// <param name="fieldIds">要读取的字段，null为全部</param>
        public IList<T> GetListEntry(string qualification, uint[] fieldIds)
        {
            var result = new List<T>();
            // The server call fetches every field; fieldIds only filters while values are copied
            // into the model.
            foreach (var values in _context.ServerInstance.GetListEntry(_formName, qualification))
            {
                var entry = new T();
                foreach (var property in typeof(T).GetProperties())
                {
                    var field = property.GetCustomAttribute<ARFieldAttribute>();
                    object value;
                    // A property keeps its default when it has no [ARField], its id is not
                    // requested, the entry lacks that id, or the stored value is null.
                    if (field == null || (fieldIds != null && !fieldIds.Contains(field.DatabaseID))
                        || !values.TryGetValue(field.DatabaseID, out value) || value == null)
                        continue;
                    var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    // Nullable types are unwrapped first. An enum property gets Enum.ToObject of
                    // the stored number, so 1 becomes the member whose value is 1; other types go
                    // through Convert.ChangeType.
                    property.SetValue(entry, type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type));
                }
                result.Add(entry);
            }
            return result;
        }

        public void SetEntryByQuery(T entry, string qualification, Server.SetEntryByQuery_NoMatchOption noMatchOption,
            Server.SetEntryByQuery_MultiMatchOption multiMatchOption)
        {
            _context.ServerInstance.SetEntryByQuery(_formName, qualification, ChangedValues(entry), noMatchOption, multiMatchOption);
        }

        /// <summary>
        /// Only properties listed in ChangedProperties and carrying [ARField] are sent, and enum
        /// values go out as Int32, so a member with value 2 is sent as 2.
        /// </summary>
        private static IDictionary<uint, object> ChangedValues(T entry)
        {
            var values = new Dictionary<uint, object>();
            foreach (var property in typeof(T).GetProperties().Where(p => entry.ChangedProperties.Contains(p.Name)))
            {
                var field = property.GetCustomAttribute<ARFieldAttribute>();
                var value = property.GetValue(entry);
                if (field != null)
                    values[field.DatabaseID] = value is Enum ? Convert.ToInt32(value) : value;
            }
            return values;
        }
    }
}
