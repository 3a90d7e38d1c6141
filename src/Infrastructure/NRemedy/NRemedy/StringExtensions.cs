namespace Valravia.PELNELIX.NRemedy
{
    /// <summary>
    /// 拼写AR查询条件
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// 字段名：'Field Name'
        /// </summary>
        public static string S(string fieldName)
        {
            // Example: S("Is_Delete") + "=" + D("no") gives 'Is_Delete'="no".
            return "'" + fieldName + "'";
        }

        /// <summary>
        /// 字符值："value"
        /// </summary>
        public static string D(string value)
        {
            return "\"" + value + "\"";
        }
    }
}
