/*
 * Maps a model class to an AR form and its properties to AR fields; ARProxy reads FormName from
 * the class and DatabaseID from each property to address the server's values.
 */
using System;

namespace Valravia.PELNELIX.NRemedy
{
    public enum ARType
    {
        CHAR,
        TIME,
        ENUM,
        INT
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ARFormAttribute : Attribute
    {
        public string FormName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ARFieldAttribute : Attribute
    {
        public uint DatabaseID { get; set; }

        public string DatabaseName { get; set; }

        public ARType DataType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AREntryKeyAttribute : Attribute
    {
    }
}
