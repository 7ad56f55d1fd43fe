namespace Framework.Extensions
{
    using System.Collections.Generic;

    /// <summary>
    /// Extension methods for joining lists.
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// Gives a new list with the item, then the items of the list.
        /// </summary>
        /// <param name="item">The first item.</param>
        /// <param name="list">The items that follow it.</param>
        /// <returns>The new list.</returns>
        public static List<T> AppendList<T>(this T item, IEnumerable<T> list)
        {
            return new[] { item }.AppendList(list);
        }

        /// <summary>
        /// Gives a new list with the first list's items, then the second's.
        /// </summary>
        /// <param name="first">The first items.</param>
        /// <param name="second">The items that follow them.</param>
        /// <returns>The new list.</returns>
        public static List<T> AppendList<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            var result = new List<T>(first);
            result.AddRange(second);
            return result;
        }
    }
}
