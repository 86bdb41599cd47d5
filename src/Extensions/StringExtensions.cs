using System;
using System.Text.RegularExpressions;

namespace SVCUtilGenerator.Extensions
{
    public static class StringExtensions
    {
        #region Public Methods
        /// <summary>
        /// Splits a camel-case identifier into words for display. A null value is not guarded.
        /// </summary>
        public static string ToDisplayString(this string value)
        {
            // this pattern will work for normal cases, e.g.:
            // PositiveReaction -> Positive Reaction
            // 500MB -> 500 MB
            // however it will not work if it begins with an acronym, e.g.
            // MBToGB -> MB To GB

            var s = Regex.Replace(value, @"(\B[A-Z]+?(?=[A-Z][a-z]))|((?<=[a-z0-9])[A-Z])|((?<=[a-z])[0-9])", @" $1$2$3", RegexOptions.Compiled)
                .Trim();

            // so we need to fix that case
            return Regex.Replace(s, @"(?<!\S)((([A-Z]{2,}([a-z]+(?=(\s+|$))|$))|([A-Z]+(?=[A-Z][a-z])))(\s+)?)+", @" $0", RegexOptions.Compiled)
                .Trim();
        }
        #endregion
    }
}
