/*
 * Lists the enum values that may be offered at run time, caching them per enum type. A value is
 * listed if its field is a literal with no MemberVisible attribute, or with one whose
 * RunTimeVisible is true. The first call for a type reflects over its fields and stores the array.
 * Later calls return that same array instance, so all callers share it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using SVCUtilGenerator.Attributes;

namespace SVCUtilGenerator.Framework
{
	internal static class EnumMemberCache
	{
		private static readonly Dictionary<Type, object[]> _enumTypeCache = new Dictionary<Type, object[]>();

		public static object[] GetFields( Type type )
		{
			if ( !type.IsEnum )
			{
				string msg = String.Format( "Type '{0}' is not an enum", type.Name );
				throw new ArgumentException( msg );
			}

			if ( !_enumTypeCache.ContainsKey( type ) )
			{
				object[] allValues =
					type.GetFields()
					    .Where(
					           f =>
					           {
						           // Enum types also expose a non-literal instance field that
						           // holds the underlying value, so this check keeps only the
						           // named constants.
						           if ( !f.IsLiteral )
						           {
						           	return false;
						           }

						           var memberVisibleAttribute =
						           	Attribute.GetCustomAttribute( f, typeof( MemberVisibleAttribute ) ) as MemberVisibleAttribute;

						           if ( memberVisibleAttribute == null )
						           	return true;

						           return memberVisibleAttribute.RunTimeVisible;
					           } )
					    .Select( f => f.GetValue( null ) )
					    .ToArray();

				_enumTypeCache[ type ] = allValues;
			}

			return _enumTypeCache[ type ];
		}
	}
}
