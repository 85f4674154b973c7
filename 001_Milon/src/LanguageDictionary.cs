using System.Collections.Generic;
using System.Windows.Input;

namespace Milon
{
	/// <summary>
	/// holds a single data item of a language dictionary
	/// </summary>
	internal class DataItem
	{
		public string Key;
		public PartOfSpeech PartOfSpeech;
		public string Translation;
		private List<string> _variations;
		/// <summary>
		/// Never returns null. The list is created on first read, so callers can add to it
		/// directly.
		/// </summary>
		public List<string> Variations
		{
			get
			{
				if (_variations == null)
					_variations = new List<string>();
				return _variations;
			}
		}
	}

	internal enum Languages
	{
		Hebrew = 0,
		English = 1,
		Arabic = 2
	}

	/// <summary>
	/// Members take implicit values from their order, so inserting one shifts every later value.
	/// </summary>
	internal enum PartOfSpeech
	{
		None,
		Noun,
		EnglishVerb,
		Adjective,
		Male,
		Female,
		HebrewVerb,
		R_T,
		P_Aien,
		P_Yud,
		M_Gemmel,
		M_S,
		M_Kuf,
		Te_P,
		Z_R,
		Z_N,
		T_Z,
		M_Y
	}


}
