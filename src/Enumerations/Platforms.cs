/*
 * Target platforms, with Unknown as the zero default and DotNet labelled.
 */
using SVCUtilGenerator.Attributes;

namespace SVCUtilGenerator.Enumerations
{
	public enum Platforms
	{
		[MemberVisible( false )] Unknown = 0,

		Silverlight = 1,

		[MemberVisible( true, DisplayName = ".Net" )] DotNet = 2
	}
}
