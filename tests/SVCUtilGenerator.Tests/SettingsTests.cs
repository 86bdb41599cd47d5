/*
 * Tests Settings persistence. The first test fills every property, saves it to a temp file, loads
 * a new object from that file and compares each value, the reference list included. The second
 * shows Deserialize reporting bad XML through its return value and out parameters rather than by
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;

using SVCUtilGenerator.Templates;
using Xunit;

namespace SVCUtilGenerator.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void SaveToFile_ThenLoadFromFile_GivesBackTheSameValues()
		{
			// GetTempFileName creates an empty file, and the finally block deletes it even when an
			// assert fails.
			var fileName = Path.GetTempFileName();
			try
			{
				new Settings
				{
					ServiceReference = "http://localhost/Service.svc",
					OutputFolder = @"C:\Generated",
					OutputFileName = "Proxy.cs",
					CollectionType = "ObservableCollection",
					Timeout = 5,
					NamespaceDefinition = "My.Client",
					OpenFolderComplete = true,
					GenerateAsyncMethods = true,
					SelectedLanguage = "VisualBasic",
					SelectedPlatform = "Silverlight",
					SelectedPlatformVersion = @"C:\SDKs\v5.0",
					References = new List<string> { @"C:\Lib\A.dll", @"C:\Lib\B.dll" }
				}.SaveToFile( fileName );

				var settings = Settings.LoadFromFile( fileName );

				Assert.Equal( "http://localhost/Service.svc", settings.ServiceReference );
				Assert.Equal( @"C:\Generated", settings.OutputFolder );
				Assert.Equal( "Proxy.cs", settings.OutputFileName );
				Assert.Equal( "ObservableCollection", settings.CollectionType );
				Assert.Equal( 5, settings.Timeout );
				Assert.Equal( "My.Client", settings.NamespaceDefinition );
				Assert.True( settings.OpenFolderComplete );
				Assert.True( settings.GenerateAsyncMethods );
				Assert.Equal( "VisualBasic", settings.SelectedLanguage );
				Assert.Equal( "Silverlight", settings.SelectedPlatform );
				Assert.Equal( @"C:\SDKs\v5.0", settings.SelectedPlatformVersion );
				Assert.Equal( new[] { @"C:\Lib\A.dll", @"C:\Lib\B.dll" }, settings.References );
			}
			finally
			{
				File.Delete( fileName );
			}
		}

		[Fact]
		public void Deserialize_MalformedXml_ReturnsFalseWithTheException()
		{
			Settings settings;
			Exception exception;

			// The root and child elements are never closed, so parsing fails.
			Assert.False( Settings.Deserialize( "<Settings><ServiceReference>", out settings, out exception ) );
			// On failure the settings come back null and the exception is handed out, not thrown.
			Assert.Null( settings );
			Assert.NotNull( exception );
		}
	}
}
