/*
 * Keeps saved search queries as lines of a text file under the local application data folder, one
 * query per line, with each field followed by '¤'. SaveQuery makes sure the folder exists, asks
 * CheckPreviousQueries whether the exact same line is already stored, and appends it only if not.
 * SavedQueriesToListView reads the lines back through GetSavedQueriesList and splits each one into
 * a SavedQueryModel. DeleteSelectedQuery rewrites the file without one line by going through
 * temp.txt. CheckPreviousQueries overwrites that same scratch file.
 */
using NorteDor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace NorteDor
{
	public class SaveLoadQueries
	{
		/// <summary>
		/// Builds the same folder that GetPath and GetTempPath point into; a StreamWriter cannot
		/// create a missing folder, so this must run before the first write.
		/// </summary>
		private void CreateIfMissing()
		{
			String localAppFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			string folder = localAppFolder + @"\" + "TorvinorMeasurements";
			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}
		}

		public string GetPath()
		{
			String localAppFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			// The path is joined with backslashes, so every read and write here assumes
			// Windows-style paths.
			string path = localAppFolder + @"\" + "TorvinorMeasurements" + @"\" + "queries.txt";
			return path;
		}

		public string GetTempPath()
		{
			String localAppFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			// temp.txt is scratch space shared by DeleteSelectedQuery and CheckPreviousQueries;
			// each one overwrites it and neither deletes it.
			string path = localAppFolder + @"\" + "TorvinorMeasurements" + @"\" + "temp.txt";
			return path;
		}

		public ObservableCollection<SavedQueryModel> SavedQueriesToListView()
		{
			ObservableCollection<SavedQueryModel> SaveQueries = new ObservableCollection<SavedQueryModel>();
			List<String> LstSearcSaved = new List<string>();
			LstSearcSaved = GetSavedQueriesList();
			if (LstSearcSaved.Any())
			{
				SaveQueries = (addlistToCollection(LstSearcSaved, SaveQueries));
			}
			return SaveQueries;
		}

		/// <summary>
		/// Field order on a line is sensors, object, tag, take, start, end, column separator, row
		/// separator, date format, show headers, name. The trailing '¤' gives 12 parts, and fields
		/// 6 to 9 are not mapped here. A line with fewer than 11 parts throws, and a field whose
		/// text contains '¤' moves every later index.
		/// </summary>
		private ObservableCollection<SavedQueryModel> addlistToCollection(List<String> lista, ObservableCollection<SavedQueryModel> saveQueries)
		{
			string[] splitted;
			foreach (string item in lista)
			{
				splitted = item.Split('¤');
				saveQueries.Add(new SavedQueryModel { Object = splitted[1], From = splitted[4], To = splitted[5], Take = splitted[3], Name = splitted[10], Tag = splitted[2], Sensors = splitted[0] });
			}
			return saveQueries;
		}

		/// <summary>
		/// index is zero-based in file order, which is the same order SavedQueriesToListView builds
		/// its rows in. An index past the end copies every line unchanged.
		/// </summary>
		public void DeleteSelectedQuery(int index)
		{
			if (File.Exists(GetPath()))
			{
				string line;
				int lineCount = 0;
				// lineCount starts at 1 for the first line, so index 0 gives lineNumber 1 and
				// drops the first line.
				int lineNumber = index + 1;
				using (StreamReader reader = new StreamReader(GetPath()))
				{
					using (StreamWriter writer = new System.IO.StreamWriter(GetTempPath()))
					{
						while ((line = reader.ReadLine()) != null)
						{
							lineCount++;
							if (lineCount != lineNumber)
							{
								writer.WriteLine(line);
							}
						}
					}
				}
				// File.Copy here does not overwrite, so the original has to be deleted first; if
				// the copy fails after that, the queries exist only in temp.txt.
				File.Delete(GetPath());
				File.Copy(GetTempPath(), GetPath());
			}
		}

		/// <summary>
		/// Returns lines verbatim, blank ones included, and an empty list when the file does not
		/// exist yet.
		/// </summary>
		public List<String> GetSavedQueriesList()
		{
			StreamReader reader;
			List<String> lstSavedQueries;
			if (File.Exists(GetPath()))
			{
				reader = new StreamReader(GetPath());
				lstSavedQueries = new List<string>();
				while (!reader.EndOfStream)
				{
					lstSavedQueries.Add(reader.ReadLine());
				}
				reader.Close();
				return lstSavedQueries;
			}
			else
			{
				List<String> retList = new List<string>();
				return retList;
			}
		}

		public void SaveQuery(SearchViewModel searchList, Exportmodel export, string saveName, string sensorsToSave)
		{
			CreateIfMissing();
			// The line is skipped only when every field, the name included, matches a stored line;
			// the same search under a new name is still saved.
			if (!CheckPreviousQueries(searchList, export, saveName, sensorsToSave))
			{
				string columnSep = export.ColumnSeparator;
				string rowSep = export.RowSeparator;
				string format = export.Datetimeformat;
				string showHeaders = export.ShowHeaders.ToString();
				string obj = searchList.Obj;
				string tag = searchList.Tag;
				int take = searchList.Take;
				string timerangeS = searchList.TimerangeStart;
				string timerangeE = searchList.TimerangeEnd;

				// Opening in append mode creates queries.txt on the first save.
				StreamWriter writer = new StreamWriter(GetPath(), append: true);
				writer.WriteLine("{0}¤{1}¤{2}¤{3}¤{4}¤{5}¤{6}¤{7}¤{8}¤{9}¤{10}¤", sensorsToSave, obj, tag, take, timerangeS, timerangeE, columnSep, rowSep, format, showHeaders, saveName);
				writer.Close();
			}
		}

		/// <summary>
		/// Formats the candidate line by writing it to temp.txt and reading it back, so it has
		/// exactly the same text as the stored lines. It returns false when no file exists.
		/// </summary>
		private bool CheckPreviousQueries(SearchViewModel searchList, Exportmodel export, string saveName, string sensorsToSave)
		{
			if (File.Exists(GetPath()))
			{
				StreamReader reader = new StreamReader(GetPath());
				List<String> lstSavedQueries = new List<string>();
				while (!reader.EndOfStream)
				{
					lstSavedQueries.Add(reader.ReadLine());
				}
				reader.Close();
				bool dup = false;
				StreamWriter writer = new StreamWriter(GetTempPath());

				string columnSep = export.ColumnSeparator;
				string rowSep = export.RowSeparator;
				string format = export.Datetimeformat;
				string showHeaders = export.ShowHeaders.ToString();
				string obj = searchList.Obj;
				string tag = searchList.Tag;
				int take = searchList.Take;
				string timerangeS = searchList.TimerangeStart;
				string timerangeE = searchList.TimerangeEnd;
				writer.WriteLine("{0}¤{1}¤{2}¤{3}¤{4}¤{5}¤{6}¤{7}¤{8}¤{9}¤{10}¤", sensorsToSave, obj, tag, take, timerangeS, timerangeE, columnSep, rowSep, format, showHeaders, saveName);
				writer.Close();

				StreamReader tempreader = new StreamReader(GetTempPath());
				List<String> lstTempSavedQueries = new List<string>();
				while (!tempreader.EndOfStream)
				{
					lstTempSavedQueries.Add(tempreader.ReadLine());
				}
				tempreader.Close();

				foreach (string item in lstSavedQueries)
				{
					// Only the first temp line is compared, and the match must be exact and
					// case-sensitive.
					if (item == lstTempSavedQueries[0])
					{
						dup = true;
						break;
					}
					else
					{
						dup = false;
					}
				}
				return dup;
			}
			else
			{
				return false;
			}
		}
	}
}
