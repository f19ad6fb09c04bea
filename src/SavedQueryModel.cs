/*
 * Holds one saved query's display fields as text, filled from a split line of the saved-queries
 * file.
 */
using System;

namespace NorteDor
{
	public class SavedQueryModel
	{
		public string Name { get; set; }
		public string Object { get; set; }
		public string Tag { get; set; }
		public string From { get; set; }
		public string To { get; set; }
		public string Take { get; set; }
		public string Sensors { get; set; }
		public SavedQueryModel()
		{
		}
	}
}
