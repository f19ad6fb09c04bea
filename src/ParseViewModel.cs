/*
 * Holds the input for ParseData: the raw text, the column and row separators, and whether the
 * first row is a header. The separator and header setters call OnPropertyChanged only when the
 * value changes, while RawData is stored without a notification. ParseData may write default
 * separators back into these properties.
 */
namespace NorteDor
{
    public class ParseViewModel : BaseViewModel
    {
        string _dataColumnSeparator;
        string _dataRowSeparator;
        bool _dataheader;
        string _rawData;

        public string DataColumnSeparator
        {
            get => _dataColumnSeparator;
            set
            {
                if (_dataColumnSeparator != value)
                {
                    _dataColumnSeparator = value;
                    OnPropertyChanged("DataColumnSeparator");
                }
            }
        }
        public string DataRowSeparator
        {
            get => _dataRowSeparator;
            set
            {
                if (_dataRowSeparator != value)
                {
                    _dataRowSeparator = value;
                    OnPropertyChanged("DataRowSeparator");
                }
            }

        }
        /// <summary>
        /// When true, ParseData takes column names from the first row and skips that row as data.
        /// </summary>
        public bool DataHeader
        {
            get => _dataheader;
            set
            {
                if (_dataheader != value)
                {
                    _dataheader = value;
                    OnPropertyChanged("DataHeader");
                }

            }

        }

        public string RawData
        {
            get => _rawData;
            set
            {
                if (_rawData != value)
                {
                    _rawData = value;
                }
            }
        }

        public ParseViewModel()
        {

        }

    }
}
