/*
 * Holds a directory path for binding. Setting the path raises PropertyChanged, and each read of
 * the folder name is derived from the path.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace SVCUtilGenerator.Classes
{
	public class DirectoryReference : INotifyPropertyChanged
	{
		private string _directoryLocation;

		public string DirectoryLocation
		{
			get { return _directoryLocation; }
			set
			{
				_directoryLocation = value;
				NotifyPropertyChanged( "DirectoryLocation" );
			}
		}

		public string DirectoryName
		{
			get
			{
				// Computed on every read: a location of C:\Sdk\v4.0 gives v4.0, and a null
				// location makes the constructor throw.
				DirectoryInfo directoryInfo = new DirectoryInfo( DirectoryLocation );
				return directoryInfo.Name;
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
