using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SVCUtilGenerator.Templates
{
	/// <summary>
	/// Plain settings record written to and read from XML by XmlSerializer, which needs the public
	/// parameterless constructor and public read-write properties.
	/// </summary>
	public class Settings
	{
		#region Fields

		private string serviceReferenceField;
		private string outputFolderField;
		private string outputFileNameField;
		private string collectionTypeField;
		private int timeoutField;
		private string namespaceDefinitionField;
		private bool openFolderCompleteField;
		private bool generateAsyncMethodsField;
		private string selectedLanguageField;
		private string selectedPlatformField;
		private string selectedPlatformVersionField;
		private List<string> referencesField;

		#endregion

		public Settings()
		{
			// Starts with an empty list so References is never null after construction.
			referencesField = new List<string>();
		}

		#region Properties

		public string ServiceReference
		{
			get { return serviceReferenceField; }
			set { serviceReferenceField = value; }
		}

		public string OutputFolder
		{
			get { return outputFolderField; }
			set { outputFolderField = value; }
		}

		public string OutputFileName
		{
			get { return outputFileNameField; }
			set { outputFileNameField = value; }
		}

		public string CollectionType
		{
			get { return collectionTypeField; }
			set { collectionTypeField = value; }
		}

		public int Timeout
		{
			get { return timeoutField; }
			set { timeoutField = value; }
		}

		public string NamespaceDefinition
		{
			get { return namespaceDefinitionField; }
			set { namespaceDefinitionField = value; }
		}

		public bool OpenFolderComplete
		{
			get { return openFolderCompleteField; }
			set { openFolderCompleteField = value; }
		}

		public bool GenerateAsyncMethods
		{
			get { return generateAsyncMethodsField; }
			set { generateAsyncMethodsField = value; }
		}

		public string SelectedLanguage
		{
			get { return selectedLanguageField; }
			set { selectedLanguageField = value; }
		}

		public string SelectedPlatform
		{
			get { return selectedPlatformField; }
			set { selectedPlatformField = value; }
		}

		public string SelectedPlatformVersion
		{
			get { return selectedPlatformVersionField; }
			set { selectedPlatformVersionField = value; }
		}

		/// <summary>
		/// Each entry is written as a Reference element; IsNullable false means null entries get no
		/// element.
		/// </summary>
		[XmlArrayItemAttribute( "Reference", IsNullable = false )]
		[XmlArrayAttribute]
		public List<string> References
		{
			get { return referencesField; }
			set { referencesField = value; }
		}

		#endregion

		#region Serialization
		
		/// <summary>
		/// Serialize the object
		/// </summary>
		/// <returns>Serialized string</returns>
		public virtual string Serialize()
		{
			StreamReader streamReader = null;
			MemoryStream memoryStream = null;

			try
			{
				memoryStream = new MemoryStream();
				// The serializer writes UTF-8 by default, which the StreamReader below detects
				// when reading back.
				Serializer.Serialize( memoryStream, this );

				// The stream sits at its end after writing, so it is rewound before reading the
				// text out.
				memoryStream.Seek( 0, SeekOrigin.Begin );
				streamReader = new StreamReader( memoryStream );
				return streamReader.ReadToEnd();
			}
			finally
			{
				if ( streamReader != null )
				{
					// Disposing the reader also closes the memory stream; the second Dispose is
					// harmless.
					streamReader.Dispose( );
				}

				if ( memoryStream != null )
				{
					memoryStream.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Deserialize from a string with error checking
		/// </summary>
		/// <param name="xml">Xml string</param>
		/// <param name="obj">object result</param>
		/// <param name="exception">exception in case of error</param>
		/// <returns>valid object or not</returns>
		public static bool Deserialize( string xml, out Settings obj, out Exception exception )
		{
			exception = null;
			obj = null;

			try
			{
				// Empty or malformed XML throws here and is reported through the out parameters.
				obj = Deserialize( xml );
				return true;
			}
			catch ( Exception ex )
			{
				exception = ex;
				return false;
			}
		}
		
		/// <summary>
		/// Deserialize from a string with error checking
		/// </summary>
		/// <param name="xml">Xml string</param>
		/// <param name="obj">object result</param>
		/// <returns>valid object or not</returns>
		public static bool Deserialize( string xml, out Settings obj )
		{
			Exception exception = null;
			return Deserialize( xml, out obj, out exception );
		}

		/// <summary>
		/// Deserialize from a string
		/// </summary>
		/// <param name="xml">Xml string</param>
		/// <returns>object result</returns>
		public static Settings Deserialize( string xml )
		{
			StringReader stringReader = null;

			try
			{
				stringReader = new StringReader( xml );
				// The XmlReader is not disposed here; only the StringReader under it is.
				return ( Settings )Serializer.Deserialize( XmlReader.Create( stringReader ) );
			}
			finally
			{
				if ( stringReader != null )
				{
					stringReader.Dispose( );
				}
			}
		}

		/// <summary>
		/// Save object in a file
		/// </summary>
		/// <param name="fileName">file name</param>
		/// <param name="exception">exception</param>
		/// <returns>valid file or not</returns>
		public virtual bool SaveToFile( string fileName, out Exception exception )
		{
			exception = null;

			try
			{
				SaveToFile( fileName );
				return true;
			}
			catch ( Exception ex )
			{
				exception = ex;
				return false;
			}
		}

		/// <summary>
		/// Save the istance to file
		/// </summary>
		/// <param name="fileName">file name</param>
		public virtual void SaveToFile( string fileName )
		{
			StreamWriter streamWriter = null;

			try
			{
				string xmlStr = Serialize();
				FileInfo file = new FileInfo( fileName );
				// CreateText creates the file or overwrites an existing one.
				streamWriter = file.CreateText();
				// WriteLine adds a line break after the XML, which the loader reads back as
				// trailing whitespace.
				streamWriter.WriteLine( xmlStr );
				
				streamWriter.Close();
			}
			finally
			{
				if ( streamWriter != null )
				{
					streamWriter.Dispose( );
				}
			}
		}

		/// <summary>
		/// Load object from a file
		/// </summary>
		/// <param name="fileName">file name</param>
		/// <param name="obj">object</param>
		/// <param name="exception">exception</param>
		/// <returns>valid object or not</returns>
		public static bool LoadFromFile( string fileName, out Settings obj, out Exception exception )
		{
			exception = null;
			obj = null;

			try
			{
				obj = LoadFromFile( fileName );
				return true;
			}
			catch ( Exception ex )
			{
				exception = ex;
				return false;
			}
		}

		/// <summary>
		/// Load object from a file
		/// </summary>
		/// <param name="fileName">file name</param>
		/// <param name="obj">object</param>
		/// <returns>valid object or not</returns>
		public static bool LoadFromFile( string fileName, out Settings obj )
		{
			Exception exception = null;
			return LoadFromFile( fileName, out obj, out exception );
		}
		
		/// <summary>
		/// Load object from a file
		/// </summary>
		/// <param name="fileName">file name</param>
		/// <returns>object</returns>
		public static Settings LoadFromFile( string fileName )
		{
			FileStream fileStream = null;
			StreamReader streamReader = null;

			try
			{
				// FileMode.Open throws when the file does not exist.
				fileStream = new FileStream( fileName, FileMode.Open, FileAccess.Read );
				streamReader = new StreamReader( fileStream );
				string xmlStr = streamReader.ReadToEnd();

				streamReader.Close();
				fileStream.Close();

				return Deserialize( xmlStr );
			}
			finally
			{
				if ( fileStream != null )
				{
					fileStream.Dispose();
				}

				if ( streamReader != null )
				{
					streamReader.Dispose( );
				}
			}
		}

		private static XmlSerializer serializer;
		/// <summary>
		/// Created once on first use and reused, since building an XmlSerializer for a type is
		/// costly. The lazy check is not locked, so two threads at once may each build one.
		/// </summary>
		private static XmlSerializer Serializer
		{
			get
			{
				if ( serializer == null )
				{
					serializer = new XmlSerializer( typeof( Settings ) );
				}

				return serializer;
			}
		}

		#endregion
	}
}
