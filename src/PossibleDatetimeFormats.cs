/*
 * Holds one date-time format string for binding and raises PropertyChanged only when the value
 * actually changes.
 */
using System.ComponentModel;

namespace NorteDor
{
    class PossibleDatetimeFormats : INotifyPropertyChanged
    {
        private string _possibleFormat;

        public string PossibleFormat
        {
            get { return _possibleFormat; }
            set
            {
                if (_possibleFormat != value)
                {
                    _possibleFormat = value;
                    NotifyPropertyChanged("PossibleFormat");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propName)
        {
            // Raises nothing when no handler is attached; the name passed must match the property
            // for bindings to refresh.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
    }
}
