/*
 * Base for bindable view models. Subclasses raise PropertyChanged by name, and the event fires
 * only when a handler is attached.
 */
using System;
using System.ComponentModel;

namespace SVCUtilGenerator.ViewModels
{
	public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged( String propertyName )
		{
			if ( PropertyChanged != null )
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
		}

		#region IDisposable Members

		/// <summary>
		/// Empty by default; derived view models may override it.
		/// </summary>
		public virtual void Dispose()
		{
		}

		#endregion
	}
}
