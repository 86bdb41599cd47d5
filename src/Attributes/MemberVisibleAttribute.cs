/*
 * Attaches to a field a required run-time visibility flag and an optional display name, which the
 * converter below shows in place of an enum member's split name.
 */
using System;

namespace SVCUtilGenerator.Attributes
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public class MemberVisibleAttribute : Attribute
    {
        #region Construction
        public MemberVisibleAttribute(bool runTimeVisible)
        {
            RunTimeVisible = runTimeVisible;
        }
        #endregion

        #region Public Properties
        public bool RunTimeVisible { get; set; }
        public string DisplayName { get; set; }
        #endregion
    }
}
