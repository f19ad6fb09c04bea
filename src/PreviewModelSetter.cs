using NorteDor.ServiceRef;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices.WindowsRuntime;

namespace NorteDor
{
	/// <summary>
	/// Builds preview rows from measurements for the table, adding one dynamic property per
	/// distinct data tag and optionally averaging groups of rows.
	/// </summary>
	class PreviewModelSetter
	{
		private List<string> _headers;
		private List<PreviewModel> _listPm;

		public MeasurementModel[] MeasurementMod { get; set; }
		public Exportmodel ExportMod { get; set; }
		public List<string> Headers { get => _headers; private set => _headers = value; }
		public List<PreviewModel> ListPm { get => _listPm; private set => _listPm = value; }

		private int rounding;

		public PreviewModelSetter()
		{ }

		public PreviewModelSetter(MeasurementModel[] measurementMod, Exportmodel exportMod) : this()
		{
			MeasurementMod = measurementMod;
			ExportMod = exportMod;
			_headers = MakeHeaders();
			rounding = exportMod.Average;
		}

		/// <summary>
		/// Resets the inputs, headers and group size on every call. Pass valuesChange as false only
		/// when the dynamic properties for these tags were already registered.
		/// </summary>
		public ObservableCollection<PreviewModel> GetModel(MeasurementModel[] measurementMod, Exportmodel exportMod, Boolean valuesChange = true)
		{
			MeasurementMod = measurementMod;
			ExportMod = exportMod;
			_headers = MakeHeaders();
			rounding = exportMod.Average;
			List<PreviewModel> avgPm = new List<PreviewModel>();
			if (valuesChange)
			{
				CreateDynamicPropertiesToPreviewModel();
			}
			ListPm = SetList();
			ObservableCollection<PreviewModel> Pm = new ObservableCollection<PreviewModel>();
			// A group size of 0 or 1 leaves the rows unaveraged.
			if (rounding > 1)
			{
				avgPm = Average(ListPm, rounding);
			}
			else
			{
				avgPm = ListPm;
			}
			foreach (PreviewModel item in avgPm)
			{
				Pm.Add(item);
			}
			return Pm;
		}

		/// <summary>
		/// Copies each row into a BindableDynamicDictionary so the grid can bind to its columns.
		/// Data columns are kept only when the first measurement has that tag, so tags found only
		/// in later measurements are dropped.
		/// </summary>
		public ObservableCollection<dynamic> SetPreviewCollection(ObservableCollection<PreviewModel> collection, MeasurementModel[] model)
		{
			ObservableCollection<dynamic> setPreviewCollection = new ObservableCollection<dynamic>();
			PreviewModel pm = new PreviewModel();
			BindableDynamicDictionary bdd = new BindableDynamicDictionary();

			PropertyInfo[] pms = pm.GetProperties();

			MeasurementModel firstMeasurement = model.FirstOrDefault();


			foreach (PreviewModel item in collection)
			{
				bdd = new BindableDynamicDictionary();
				pm = item;
				foreach (PropertyInfo pi in pms)
				{
					if (pi.Name == "Object" || pi.Name == "Tag" || pi.Name == "Location" || pi.Name == "Timestamp" || pi.Name == "Note")
					{
						object propertyValue = pm.GetPropertyValue(pi.Name);
						bdd[pi.Name] = propertyValue;
					}
					else
					{
						// firstMeasurement is null when model is empty, so this needs at least one
						// measurement whenever collection holds rows.
						foreach (DataModel dm in firstMeasurement.Data)
						{
							if (dm.Tag == pi.Name)
							{
								var dataValue = pm.GetPropertyValue(pi.Name);
								bdd[pi.Name] = dataValue;
								break;
							}
						}
					}
				}
				setPreviewCollection.Add(bdd);
			}
			return setPreviewCollection;
		}

		/// <summary>
		/// Fixed columns come first, then each data tag in the order it is first seen, with no
		/// duplicates.
		/// </summary>
		private List<string> MakeHeaders()
		{
			bool add = true;
			List<String> retList = new List<String>();
			retList.Add("Object");
			retList.Add("Tag");
			retList.Add("Timestamp");
			retList.Add("Location");
			retList.Add("Note");
			foreach (MeasurementModel mm in MeasurementMod)
			{
				foreach (DataModel dm in mm.Data)
				{
					foreach (string s in retList)
					{
						if (s == dm.Tag)
						{
							add = false;
							break;
						}
						else
						{
							add = true;
						}
					}
					if (add)
					{
						retList.Add(dm.Tag);
					}
				}
			}
			return retList;
		}

		/// <summary>
		/// Registers the fixed columns once, then every data tag of every measurement, repeated
		/// tags included.
		/// </summary>
		private void CreateDynamicPropertiesToPreviewModel()
		{
			int measSetCount = 0;
			foreach (MeasurementModel measite in MeasurementMod)
			{
				if (measSetCount == 0)
				{
					CustomTypeHelper<PreviewModel>.AddProperty("Object");
					CustomTypeHelper<PreviewModel>.AddProperty("Tag");
					CustomTypeHelper<PreviewModel>.AddProperty("Timestamp");
					CustomTypeHelper<PreviewModel>.AddProperty("Location");
					CustomTypeHelper<PreviewModel>.AddProperty("Note");
				}
				foreach (DataModel dmodel in measite.Data)
				{
					CustomTypeHelper<PreviewModel>.AddProperty(dmodel.Tag);
				}
				measSetCount++;
			}
		}

		/// <summary>
		/// Caps the row count at 100, or 100 times the group size when averaging, so that at most 100
		/// rows remain after grouping. Example: Average 5 gives a cap of 500.
		/// </summary>
		private List<PreviewModel> SetList()
		{
			List<PreviewModel> retList = new List<PreviewModel>();
			PreviewModel pm = new PreviewModel();
			int rowCount = 0;
			int dbLimit = 100;
			if (ExportMod.Average > 1)
			{
				dbLimit = 100 * ExportMod.Average;
			}
			foreach (MeasurementModel meas in MeasurementMod)
			{
				pm = new PreviewModel();
				pm.SetPropertyValue("Object", meas.Object != null ? meas.Object : "");
				pm.SetPropertyValue("Tag", meas.Tag != null ? meas.Tag : "");
				pm.SetPropertyValue("Timestamp", meas.Timestamp.ToString(ExportMod.Datetimeformat));
				pm.SetPropertyValue("Location", getLocation(meas));
				pm.SetPropertyValue("Note", meas.Note != null ? meas.Note : "");
				foreach (DataModel dm in meas.Data)
				{
					// Data tags that share a name with a fixed column are skipped so they cannot
					// overwrite it.
					if (dm.Tag != "Timestamp" && dm.Tag != "Location" && dm.Tag != "Note" && dm.Tag != "Tag" && dm.Tag != "Object")
					{
						pm.SetPropertyValue(dm.Tag, dm.Value.ToString());
					}
				}
				retList.Add(pm);
				rowCount++;
				if (rowCount >= dbLimit)
				{
					break;
				}
			}
			return retList;
		}

		private string getLocation(MeasurementModel model)
		{
			string locaString = "";
			if (model.Location != null && !string.IsNullOrEmpty(model.Location.Latitude.ToString()) && !string.IsNullOrEmpty(model.Location.Longitude.ToString()))
			{
				locaString = model.Location.Latitude.ToString() + " " + model.Location.Longitude.ToString();
			}
			else
			{
				locaString = "";
			}
			return locaString;
		}

		/// <summary>
		/// Sums every data column that parses as a number across Rounding rows, then divides it by
		/// the number of rows in the group that gave it a number. The last group can be shorter.
		/// Example: 7 rows with Rounding 3 gives averages over 3, 3 and 1 rows. The fixed columns
		/// keep the text of the group's last row.
		/// </summary>
		public List<PreviewModel> Average(List<PreviewModel> ListPm, int Rounding)
		{
			List<PreviewModel> rtnList = new List<PreviewModel>();
			PreviewModel pm = new PreviewModel();
			PropertyInfo[] pminfos = pm.GetProperties();
			string[] fixedColumns = { "Object", "Tag", "Timestamp", "Location", "Note" };

			int roundNum = 0;
			Dictionary<string, int> count = new Dictionary<string, int>();
			double dd;
			foreach (PreviewModel item in ListPm)
			{
				
				foreach (PropertyInfo pminfo in pminfos)
				{
					
					// A property that was never set gives null here, which counts as not a number.
					object value = item.GetPropertyValue(pminfo.Name);					
					

					// A data column's text that parses as a number is summed. Other text is kept only
					// until the group's first number, so a row that lacks the tag leaves the sum.
					if (!fixedColumns.Contains(pminfo.Name) && double.TryParse(value?.ToString(), out dd))
					{
						object previousValue = pm.GetPropertyValue(pminfo.Name);
						double current = double.Parse(value.ToString());
						if (count.ContainsKey(pminfo.Name))
						{
							value = (current + double.Parse(previousValue.ToString())).ToString();
							count[pminfo.Name]++;
						}
						else
						{
							value = current.ToString();
							count[pminfo.Name] = 1;
						}
					}
					else if (count.ContainsKey(pminfo.Name))
					{
						continue;
					}
					pm.SetPropertyValue(pminfo.Name, value);
				}
				roundNum++;
				// The second clause closes the last, partial group.
				if (roundNum % Rounding == 0 && roundNum != 0 || roundNum == ListPm.Count)
				{
					RoundAverage(pm, count);
					rtnList.Add(pm);
					pm = new PreviewModel();
					count = new Dictionary<string, int>();
				}
			}
			return rtnList;
		}

		/// <summary>
		/// Divides each summed property by its row count, turning the running sums into means.
		/// </summary>
		private PreviewModel RoundAverage(PreviewModel pm, Dictionary<string, int> rounding)
		{
			PropertyInfo[] pminfos = pm.GetProperties();
			double dd;
			foreach (PropertyInfo pminfo in pminfos)
			{
				object o = pm.GetPropertyValue(pminfo.Name);
				if (rounding.ContainsKey(pminfo.Name) && double.TryParse(o?.ToString(), out dd))
				{
					dd = dd / rounding[pminfo.Name];
					pm.SetPropertyValue(pminfo.Name, dd.ToString());
				}
			}

			return pm;
		}

	}
}
