/*
 * Checks how ConfigViewModel and the shared SVCUtilEnvironmentConfig find SDK versions on disk and
 * build the service tool's command line. The constructor makes a unique temp folder, switches the
 * current directory into it and creates both SDK roots there, and Dispose switches back and
 * deletes the tree. The helpers lay out a version folder with or without its tool file. The tests
 * then read the folder lists, the default selections or the argument string.
 */
using System;
using System.IO;
using System.Linq;

using SVCUtilGenerator.Classes;
using SVCUtilGenerator.Config;
using SVCUtilGenerator.Enumerations;
using SVCUtilGenerator.ViewModels;
using Xunit;

namespace SVCUtilGenerator.Tests
{
	/// <summary>
	/// Each test runs in a fresh folder that stands in for Program Files (x86), which is "" under
	/// Mono, so the SDK roots are made relative to the current directory.
	/// </summary>
	public class ConfigViewModelTests : IDisposable
	{
		/// <summary>
		/// Saved before the constructor changes it, so Dispose can put the process-wide current
		/// directory back for later tests.
		/// </summary>
		private readonly string _previousDirectory = Environment.CurrentDirectory;
		/// <summary>
		/// A new GUID per instance, and xUnit builds one instance per test, so no two tests share a
		/// folder.
		/// </summary>
		private readonly string _programFiles = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		private readonly SVCUtilEnvironmentConfig _config = SVCUtilEnvironmentConfig.Instance;

		public ConfigViewModelTests()
		{
			Directory.CreateDirectory( _programFiles );
			Environment.CurrentDirectory = _programFiles;
			// Runs after the directory change, so the relative SDK roots are created inside the
			// temp folder.
			Directory.CreateDirectory( _config.DotNetFolder );
			Directory.CreateDirectory( _config.SilverlightFolder );
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = _previousDirectory;
			// Recursive, so every version folder and tool file a test made is removed too.
			Directory.Delete( _programFiles, true );
		}

		private void AddVersion( string root, string version, string toolsFolder, string tool, bool withTool )
		{
			// FullName anchors the relative root to the temp folder. The tool name begins with a
			// backslash, so plain concatenation below yields the file path.
			var subDirectory = Path.Combine( new DirectoryInfo( Path.Combine( root, version ) ).FullName, toolsFolder );
			Directory.CreateDirectory( subDirectory );
			// Without the tool the version folder still exists, which lets tests check that a
			// version missing its tool is skipped.
			if ( withTool )
				File.WriteAllText( subDirectory + tool, string.Empty );
		}

		private void AddDotNetVersion( string version, bool withTool )
		{
			AddVersion( _config.DotNetFolder, version, @"bin\NETFX 4.0 Tools", @"\SvcUtil.exe", withTool );
		}

		private void AddSilverlightVersion( string version, bool withTool )
		{
			AddVersion( _config.SilverlightFolder, version, "Tools", @"\SlSvcUtil.exe", withTool );
		}

		[Fact]
		public void AvailableFolders_ListOnlyVersionsHoldingTheTool()
		{
			AddDotNetVersion( "v7.0A", true );
			AddDotNetVersion( "v6.0A", false );
			// A Silverlight version with no Tools folder at all, the other way a version can lack
			// its tool.
			Directory.CreateDirectory( Path.Combine( _config.SilverlightFolder, "v4.0" ) );
			AddSilverlightVersion( "v5.0", true );

			Assert.Equal( new[] { "v7.0A" }, _config.AvailableDotNetFolders().Select( a => a.DirectoryName ) );
			Assert.Equal( new[] { "v5.0" }, _config.AvailableSilverlightFolders().Select( a => a.DirectoryName ) );
		}

		[Fact]
		public void Constructor_SelectsTheLastVersionFound()
		{
			AddDotNetVersion( "v7.0A", true );
			AddDotNetVersion( "v8.0A", true );
			AddSilverlightVersion( "v4.0", true );
			AddSilverlightVersion( "v5.0", true );

			var viewModel = new ConfigViewModel();

			Assert.Equal( 2, viewModel.DotNetPlatformVersions.Count );
			// Same, not Equal: the selection must be the very item at the end of the list.
			Assert.Same( viewModel.DotNetPlatformVersions.Last(), viewModel.SelectedDotNetPlatformVersion );
			Assert.Equal( 2, viewModel.SilverlightPlatformVersions.Count );
			Assert.Same( viewModel.SilverlightPlatformVersions.Last(), viewModel.SelectedSilverlightPlatformVersion );
		}

		[Fact]
		public void GetServiceProcessArguments_WritesEverySwitchOfAFullForm()
		{
			var viewModel = new ConfigViewModel
			                {
			                	ServiceReference = "http://localhost:8080/Service.svc?wsdl",
			                	OutputDirectory = @"C:\Gen""erated",
			                	NamespaceDefinition = "My.Client",
			                	OutputFileName = "Proxy.cs",
			                	GenerateAsyncMethods = true,
			                	CollectionType = CollectionTypes.ObservableCollection
			                };
			viewModel.References.Add( new FileReference { AssemblyFile = @"C:\Lib\A.dll" } );
			viewModel.References.Add( new FileReference { AssemblyFile = @"C:\Lib\B.dll" } );

			// Expected order is the reference, /d, /ct, /namespace, /out, /async, then one /r per
			// reference, each followed by a space. The quote inside the output folder is dropped,
			// so C:\Gen"erated is written as "C:\Generated".
			Assert.Equal(
				@"http://localhost:8080/Service.svc?wsdl /d:""C:\Generated"" /ct:System.Collections.ObjectModel.ObservableCollection`1 " +
				@"/namespace:*,My.Client /out:""Proxy.cs"" /async /r:""C:\Lib\A.dll"" /r:""C:\Lib\B.dll"" ",
				viewModel.GetServiceProcessArguments() );
		}

		[Fact]
		public void GetServiceProcessArguments_SilverlightLeavesOutAsyncAndBlankSwitches()
		{
			var viewModel = new ConfigViewModel
			                {
			                	ServiceReference = "http://localhost/Service.svc",
			                	OutputDirectory = "Out",
			                	NamespaceDefinition = " ",
			                	OutputFileName = string.Empty,
			                	GenerateAsyncMethods = true,
			                	SelectedPlatform = Platforms.Silverlight
			                };

			// GenerateAsyncMethods is true, yet /async is missing for Silverlight. The blank
			// namespace and the empty file name add no switch, and the unset collection type gives
			// List`1.
			Assert.Equal( @"http://localhost/Service.svc /d:""Out"" /ct:System.Collections.Generic.List`1 ",
			              viewModel.GetServiceProcessArguments() );
		}
	}
}
