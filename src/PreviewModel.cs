/*
 * Declares a model type that adds nothing to its CustomTypeHelper base.
 */
using System.Dynamic;

namespace NorteDor
{
public class PreviewModel : CustomTypeHelper<PreviewModel>
	{
		public PreviewModel()
		{
		}
	}
}
