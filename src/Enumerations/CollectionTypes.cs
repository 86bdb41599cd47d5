/*
 * Collection types for generated code, with Unknown as the zero default.
 */
using SVCUtilGenerator.Attributes;

namespace SVCUtilGenerator.Enumerations
{
	public enum CollectionTypes
	{
		[MemberVisible(false)]
		Unknown = 0,

		List = 1,

		ObservableCollection = 2,
	}
}
