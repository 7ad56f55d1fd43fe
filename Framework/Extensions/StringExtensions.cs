namespace Framework.Extensions
{
    using System.Text;

    /// <summary>
    /// Extension methods for building and formatting text.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Determines whether the string is null, empty or only white space.
        /// </summary>
        /// <param name="value">The string.</param>
        /// <returns>True when there is no visible text.</returns>
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Joins the string forms of the first object and the items, in order; null counts as empty.
        /// </summary>
        /// <param name="first">The first object.</param>
        /// <param name="items">The items to append.</param>
        /// <returns>The joined text.</returns>
        public static string AppendItems(this object first, params object[] items)
        {
            var builder = new StringBuilder(first.ToSafeString());

            foreach (var item in items)
            {
                builder.Append(item.ToSafeString());
            }

            return builder.ToString();
        }

        /// <summary>
        /// Formats the string with the args; without args the text is returned unchanged.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The args.</param>
        /// <returns>The formatted text.</returns>
        public static string GetFormattedString(this string format, params object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }

        /// <summary>
        /// Gives the string form of the object, or an empty string for null.
        /// </summary>
        /// <param name="value">The object.</param>
        /// <returns>The text.</returns>
        public static string ToSafeString(this object value)
        {
            return value == null ? string.Empty : value.ToString();
        }
    }
}
