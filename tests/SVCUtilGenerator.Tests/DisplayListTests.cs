/*
 * Tests the enum helpers behind the selection lists. EnumMemberCache.GetFields returns the values
 * a list shows, in a set order, and rejects non-enum types with ArgumentException. ToDisplayString
 * turns a camel-case name into spaced words.
 */
using System;

using SVCUtilGenerator.Enumerations;
using SVCUtilGenerator.Extensions;
using SVCUtilGenerator.Framework;
using Xunit;

namespace SVCUtilGenerator.Tests
{
	/// <summary>
	/// The values and text that the window's selection lists show.
	/// </summary>
	public class DisplayListTests
	{
		[Fact]
		public void GetFields_LeavesOutHiddenMembersInOrder()
		{
			// Assert.Equal compares element by element, so order counts: Silverlight must come
			// before DotNet.
			Assert.Equal( new object[] { Platforms.Silverlight, Platforms.DotNet }, EnumMemberCache.GetFields( typeof( Platforms ) ) );
			Assert.Equal( new object[] { CollectionTypes.List, CollectionTypes.ObservableCollection },
			              EnumMemberCache.GetFields( typeof( CollectionTypes ) ) );
		}

		[Fact]
		public void GetFields_NotAnEnum_Throws()
		{
			Assert.Throws<ArgumentException>( () => EnumMemberCache.GetFields( typeof( string ) ) );
		}

		[Fact]
		public void ToDisplayString_SplitsCamelCaseNames()
		{
			Assert.Equal( "Observable Collection", "ObservableCollection".ToDisplayString() );
			Assert.Equal( "Visual Basic", "VisualBasic".ToDisplayString() );
		}
	}
}
