/*
 * Holds one sensor's display text and a Select flag. Each setter calls OnPropertyChanged from
 * BaseViewModel with the property's name, and only when the value changes.
 */
using System.ComponentModel;

namespace NorteDor
{
	public class SensorViewModel : BaseViewModel
	{
		private string _tag;
		private string _name;
		private string _description;
		private string _rounding;
		private string _unit;
		private bool _Select;

		public string Tag
		{
			get { return _tag; }
			set
			{
				if (_tag != value)
				{
					_tag = value;
					OnPropertyChanged("Tag");
				}
			}
		}

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_name = value;
					OnPropertyChanged("Name");
				}
			}
		}

		public string Description
		{
			get { return _description; }
			set
			{
				if (_description != value)
				{
					_description = value;
					OnPropertyChanged("Description");
				}
			}
		}

		/// <summary>
		/// Rounding is stored as text, so a caller that needs a number must parse it.
		/// </summary>
		public string Rounding
		{
			get { return _rounding; }
			set
			{
				if (_rounding != value)
				{
					_rounding = value;
					OnPropertyChanged("Rounding");
				}
			}
		}

		public string Unit
		{
			get { return _unit; }
			set
			{
				if (_unit != value)
				{
					_unit = value;
					OnPropertyChanged("Unit");
				}
			}
		}

		/// <summary>
		/// Select raises its notification only on a real change, so setting it to its current value
		/// triggers nothing.
		/// </summary>
		public bool Select
		{
			get { return _Select; }
			set
			{
				if (_Select != value)
				{
					_Select = value;
					OnPropertyChanged("Select");
				}
			}
		}
	}
}
