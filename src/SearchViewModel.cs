/*
 * Holds the fields of a search as strings, except Take, which is an int. Each setter stores the
 * new value and raises PropertyChanged only when the value differs from the current one, so
 * assigning an equal value notifies no one.
 */
using System.ComponentModel;

namespace NorteDor
{
	public class SearchViewModel
	{
		/// <summary>
		/// Of these fields, only Obj, Tag, Take and the two time range values are written into a
		/// saved query line; Key and DataTag are not.
		/// </summary>
		private string _key;
		private string _obj;
		private string _timerangeStart;
		private string _timerangeEnd;
		private int _take;
		private string _tag;
		private string _dataTag;
		
		public string Key
		{
			get { return _key; }
			set
			{
				if (value != _key)
				{
					_key = value;
					OnPropertyChanged("Key");
				}
			}
		}
		public string Obj
		{
			get { return _obj; }
			set
			{
				if (value != _obj)
				{
					_obj = value;
					OnPropertyChanged("Obj");
				}
			}
		}
		public string TimerangeStart
		{
			get { return _timerangeStart; }
			set
			{
				if (value != _timerangeStart)
				{
					_timerangeStart = value;
					OnPropertyChanged("TimerangeStart");
				}
			}
		}
		public string TimerangeEnd
		{
			get { return _timerangeEnd; }
			set
			{
				if (value != _timerangeEnd)
				{
					_timerangeEnd = value;
					OnPropertyChanged("TimerangeEnd");
				}
			}
		}
		public int Take
		{
			get { return _take; }
			set
			{
				if (value != _take)
				{
					_take = value;
					OnPropertyChanged("Take");
				}
			}
		}
		public string Tag
		{
			get { return _tag; }
			set
			{
				if (value != _tag)
				{
					_tag = value;
					OnPropertyChanged("Tag");
				}
			}
		}
		public string DataTag
		{
			get { return _dataTag; }
			set
			{
				if (value != _dataTag)
				{
					_dataTag = value;
					OnPropertyChanged("DataTag");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// The null check covers the case where nothing has subscribed yet; each raise passes the
		/// property name as a string literal.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
