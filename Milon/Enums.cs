/*
 * Declares internal enums for the three supported languages and part-of-speech tags.
 */
namespace Milon
{
	internal enum Languages
	{
		Hebrew = 0,
		English = 1,
		Arabic = 2
	}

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
