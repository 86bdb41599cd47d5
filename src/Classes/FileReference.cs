/*
 * Holds an assembly file path for binding. Setting it raises PropertyChanged, and on each read it
 * checks whether the file exists and yields its bare name.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace SVCUtilGenerator.Classes
{
	public class FileReference : INotifyPropertyChanged
	{
		private string _assemblyFile;

		public string AssemblyFile
		{
			get { return _assemblyFile; }
			set
			{
				_assemblyFile = value;
				NotifyPropertyChanged( "AssemblyFile" );
			}
		}

		public bool Exists
		{
			get { return File.Exists( AssemblyFile ); }
		}

		public string FileName
		{
			get
			{
				// A missing file gives a fixed placeholder text. File.Exists also treats a null or
				// empty path as missing. An existing C:\lib\Foo.dll gives Foo.
				if ( !Exists )
					return "File Not Exist";

				return Path.GetFileNameWithoutExtension( AssemblyFile );
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyPropertyChanged( String propertyName )
		{
			if ( PropertyChanged != null )
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
		}
	}
}
