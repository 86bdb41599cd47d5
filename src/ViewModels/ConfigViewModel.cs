/*
 * Holds the generator's settings as bindable properties and turns them into a command-line
 * argument string. Each setter stores its value and raises PropertyChanged through the base class.
 * The constructor fills both platform version lists from SVCUtilEnvironmentConfig and preselects
 * an entry in each. GetServiceProcessArguments reads the current property values at the moment it
 * is called.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

using SVCUtilGenerator.Classes;
using SVCUtilGenerator.Config;
using SVCUtilGenerator.Enumerations;

namespace SVCUtilGenerator.ViewModels
{
	public class ConfigViewModel : ViewModelBase
	{
		private CollectionTypes _collectionType = CollectionTypes.List;
		private ObservableCollection<DirectoryReference> _dotNetPlatformVersions;
		private bool _generateAsyncMethods;
		private string _namespaceDefinition;
		private bool _openFolderComplete;
		private string _outputDirectory;
		private string _outputFileName;
		private DirectoryReference _selectedDotNetPlatformVersion;
		private DirectoryReference _selectedSilverlightPlatformVersion;
		private string _serviceReference;
		private ObservableCollection<DirectoryReference> _silverlightPlatformVersions;
		/// <summary>
		/// Default timeout value. GetServiceProcessArguments never reads it, and it does not read
		/// PollServiceReference either.
		/// </summary>
		private int _timeout = 2;
		/// <summary>
		/// Starts as an empty collection so the reference loop in GetServiceProcessArguments can
		/// enumerate it even when nothing has been added.
		/// </summary>
		private ObservableCollection<FileReference> _references = new ObservableCollection<FileReference>();
		private AvailableLanguages _selectedLanguage = AvailableLanguages.CSharp;
		private Platforms _selectedPlatform = Platforms.DotNet;
		private bool _pollServiceReference;

		public ConfigViewModel()
		{
			DotNetPlatformVersions =
				new ObservableCollection<DirectoryReference>( SVCUtilEnvironmentConfig.Instance.AvailableDotNetFolders() );
			SilverlightPlatformVersions =
				new ObservableCollection<DirectoryReference>( SVCUtilEnvironmentConfig.Instance.AvailableSilverlightFolders() );

			// LastOrDefault takes the final folder in the order the config returned them, or null
			// when no folders were found.
			SelectedDotNetPlatformVersion = DotNetPlatformVersions.LastOrDefault();
			SelectedSilverlightPlatformVersion = SilverlightPlatformVersions.LastOrDefault();
		}

		public bool PollServiceReference
		{
			get { return _pollServiceReference; }
			set
			{
				_pollServiceReference = value;
				NotifyPropertyChanged( "PollServiceReference" );
			}
		}

		public CollectionTypes CollectionType
		{
			get { return _collectionType; }
			set
			{
				_collectionType = value;
				NotifyPropertyChanged( "CollectionType" );
			}
		}

		public ObservableCollection<DirectoryReference> DotNetPlatformVersions
		{
			get { return _dotNetPlatformVersions; }
			set
			{
				_dotNetPlatformVersions = value;
				NotifyPropertyChanged( "DotNetPlatformVersions" );
			}
		}

		public bool GenerateAsyncMethods
		{
			get { return _generateAsyncMethods; }
			set
			{
				_generateAsyncMethods = value;
				NotifyPropertyChanged( "GenerateAsyncMethods" );
			}
		}

		/// <summary>
		/// Derived from SelectedPlatform and has no setter or field of its own.
		/// </summary>
		public bool IsSilverlightPlatForm
		{
			get { return SelectedPlatform == Platforms.Silverlight; }
		}

		public string NamespaceDefinition
		{
			get { return _namespaceDefinition; }
			set
			{
				_namespaceDefinition = value;
				NotifyPropertyChanged( "NamespaceDefinition" );
			}
		}

		public bool OpenFolderComplete
		{
			get { return _openFolderComplete; }
			set
			{
				_openFolderComplete = value;
				NotifyPropertyChanged( "OpenFolderComplete" );
			}
		}

		public string OutputDirectory
		{
			get { return _outputDirectory; }
			set
			{
				_outputDirectory = value;
				NotifyPropertyChanged( "OutputDirectory" );
			}
		}

		public string OutputFileName
		{
			get { return _outputFileName; }
			set
			{
				_outputFileName = value;
				NotifyPropertyChanged( "OutputFileName" );
			}
		}

		public ObservableCollection<FileReference> References
		{
			get { return _references; }
			set
			{
				_references = value;
				NotifyPropertyChanged( "References" );
			}
		}

		public DirectoryReference SelectedDotNetPlatformVersion
		{
			get { return _selectedDotNetPlatformVersion; }
			set
			{
				_selectedDotNetPlatformVersion = value;
				NotifyPropertyChanged( "SelectedDotNetPlatformVersion" );
			}
		}

		public AvailableLanguages SelectedLanguage
		{
			get { return _selectedLanguage; }
			set
			{
				_selectedLanguage = value;
				NotifyPropertyChanged( "SelectedLanguage" );
			}
		}

		public Platforms SelectedPlatform
		{
			get { return _selectedPlatform; }
			set
			{
				_selectedPlatform = value;

				NotifyPropertyChanged( "SelectedPlatform" );
				// Without this second notification, bindings on IsSilverlightPlatForm would keep
				// showing the old platform's value.
				NotifyPropertyChanged( "IsSilverlightPlatForm" );
			}
		}

		public DirectoryReference SelectedSilverlightPlatformVersion
		{
			get { return _selectedSilverlightPlatformVersion; }
			set
			{
				_selectedSilverlightPlatformVersion = value;
				NotifyPropertyChanged( "SelectedSilverlightPlatformVersion" );
			}
		}

		public string ServiceReference
		{
			get { return _serviceReference; }
			set
			{
				_serviceReference = value;
				NotifyPropertyChanged( "ServiceReference" );
			}
		}

		public ObservableCollection<DirectoryReference> SilverlightPlatformVersions
		{
			get { return _silverlightPlatformVersions; }
			set
			{
				_silverlightPlatformVersions = value;
				NotifyPropertyChanged( "SilverlightPlatformVersions" );
			}
		}

		public int Timeout
		{
			get { return _timeout; }
			set
			{
				_timeout = value;
				NotifyPropertyChanged( "Timeout" );
			}
		}

		/// <summary>
		/// Each option ends with its own space, so the result keeps a trailing space. For example,
		/// Svc.wsdl, C:\out, List, namespace My.Ns, no file name, .NET with async, and one
		/// reference C:\a.dll give: Svc.wsdl /d:"C:\out" /ct:System.Collections.Generic.List`1
		/// /namespace:*,My.Ns /async /r:"C:\a.dll" followed by a space.
		/// </summary>
		internal string GetServiceProcessArguments()
		{
			var space = " ";
			// StringBuilder treats a null string as empty, so a missing service reference makes
			// the string start directly with the space.
			var sb = new StringBuilder( ServiceReference );
			sb.Append( space );
			sb.Append( "/d:\"" );
			// A null directory appends nothing, which yields /d:"".
			sb.Append( StripQuotes( OutputDirectory ) );
			sb.Append( "\"" );
			sb.Append( space );

			sb.Append( "/ct:" );

			// Unknown matches no case, so only /ct: is written, followed by the space.
			switch ( CollectionType )
			{
				case CollectionTypes.List:
					sb.Append( "System.Collections.Generic.List`1" );
					break;

				case CollectionTypes.ObservableCollection:
					sb.Append( "System.Collections.ObjectModel.ObservableCollection`1" );
					break;
			}

			sb.Append( space );

			// A null, empty or whitespace-only namespace drops the whole switch.
			if ( !string.IsNullOrWhiteSpace( NamespaceDefinition ) )
			{
				sb.Append( "/namespace:*," ); // We will assume that it is a *-to-namespace mapping
				sb.Append( NamespaceDefinition );
				sb.Append( space );
			}

			// The output file name is optional in the same way as the namespace.
			if ( !string.IsNullOrWhiteSpace( OutputFileName ) )
			{
				sb.Append( "/out:\"" );
				sb.Append( StripQuotes( OutputFileName ) );
				sb.Append( "\"" );
				sb.Append( space );
			}

			// A Silverlight target suppresses /async even when GenerateAsyncMethods is set.
			if ( !IsSilverlightPlatForm && GenerateAsyncMethods )
				sb.Append( "/async " );

			foreach ( FileReference item in References )
			{
				sb.Append( "/r:\"" );
				sb.Append( StripQuotes( item.AssemblyFile ) );
				sb.Append( "\"" );
				sb.Append( space );
			}

			return sb.ToString();
		}

		/// <summary>
		/// Removes every double quote so a value cannot close its surrounding quotes early. For
		/// example, a "C:\x" input becomes C:\x. A null value stays null.
		/// </summary>
		private static string StripQuotes( string value )
		{
			return value == null ? null : value.Replace( "\"", string.Empty );
		}
	}
}
