/*
 * Languages offered for generation, with Unknown as the zero default.
 */
using SVCUtilGenerator.Attributes;

namespace SVCUtilGenerator.Enumerations
{
	public enum AvailableLanguages
	{
		[MemberVisible( false )] Unknown = 0,

		[MemberVisible( true, DisplayName = "C#" )] CSharp = 1,

		VisualBasic = 2
	}
}
