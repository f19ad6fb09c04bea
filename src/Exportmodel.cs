using System;
using System.IO;

namespace NorteDor
{
    /// <summary>
    /// Export options of the Get Data tab, read by the preview, the CSV writer and the saved
    /// searches. The defaults are what the window shows at start.
    /// </summary>
    public class Exportmodel : BaseViewModel
    {
        string _columnSeparator = ";";
        string _rowSeparator = "";
        string _datetimeformat = "yyyy-MM-ddTHH\\:mm\\:ss.zzz";
        bool _showHeaders = true;
        int _average;
        string _filename;
        string _fileDirectory;

        public string ColumnSeparator
        {
            get => _columnSeparator;
            set
            {
                if (_columnSeparator != value)
                {
                    _columnSeparator = value;
                    OnPropertyChanged("ColumnSeparator");
                }
            }
        }
        public string RowSeparator
        {
            get => _rowSeparator;
            set
            {
                if (_rowSeparator != value)
                {
                    _rowSeparator = value;
                    OnPropertyChanged("RowSeparator");
                }
            }
        }
        public bool ShowHeaders
        {
            get => _showHeaders;
            set
            {
                if (_showHeaders != value)
                {
                    _showHeaders = value;
                    OnPropertyChanged("ShowHeaders");
                }
            }
        }
        /// <summary>
        /// Number of rows averaged into one; 0 or 1 leaves the rows as they are.
        /// </summary>
        public int Average
        {
            get => _average;
            set
            {
                if (_average != value)
                {
                    _average = value;
                    OnPropertyChanged("Average");
                }
            }
        }
        public string Datetimeformat { get => _datetimeformat; }
        public string Filename { get => _filename; }
        public string FileDirectory { get => _fileDirectory; }
        public bool overWrite { get; set; }

        public void SetDatetimeFormat(string format)
        {
            _datetimeformat = format;
            OnPropertyChanged("Datetimeformat");
        }

        /// <summary>
        /// Throws when the name is empty or holds characters not allowed in a file name.
        /// </summary>
        public void SetFilename(string name)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new Exception("Filename \"" + name + "\" is not valid!");
            }
            _filename = name;
            OnPropertyChanged("Filename");
        }

        /// <summary>
        /// Throws when the directory is empty or doesn't exist.
        /// </summary>
        public void SetDirectory(string directory)
        {
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
            {
                throw new Exception("Directory \"" + directory + "\" doesn't exist!");
            }
            _fileDirectory = directory;
            OnPropertyChanged("FileDirectory");
        }
    }
}
