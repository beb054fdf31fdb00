using System;
using System.ComponentModel;

namespace Cyrofen.Utilities
{
    /// <summary>
    /// Base class for models and view models: property change notification and a Dispose that
    /// subclasses extend through OnDispose.
    /// </summary>
    public abstract class PropertyChangeNotifier : INotifyPropertyChanged, IDisposable
    {
        private string m_DisplayName;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies only when the value changes, because view models assign it on every read of
        /// their Title.
        /// </summary>
        public string DisplayName
        {
            get { return m_DisplayName; }
            set
            {
                if (m_DisplayName != value)
                {
                    m_DisplayName = value;
                    NotifyPropertyChanged("DisplayName");
                }
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Releases what the subclass holds; overrides call the base.
        /// </summary>
        protected virtual void OnDispose()
        {
        }

        public void Dispose()
        {
            OnDispose();
        }
    }
}
