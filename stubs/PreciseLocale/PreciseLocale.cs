// Stand-in for the PreciseLocale plug-in, which reads the phone's locale: here it reads this machine's
// current culture (on Linux it follows LANG). A culture without language or region gives "", so the
// game's switches fall to their default branches.

using System;
using System.Globalization;

public static class PreciseLocale
{
	// Two-letter language code, e.g. "de", "zh", "ar".
	public static string GetLanguage ()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		return culture.Name == "" ? "" : culture.TwoLetterISOLanguageName;
	}

	// Culture name, e.g. "de-DE", "zh-CN".
	public static string GetLanguageID ()
	{
		return CultureInfo.CurrentCulture.Name;
	}

	// ISO currency code of the culture's region, e.g. "EUR", "EGP", "USD".
	public static string GetCurrencyCode ()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		if (culture.Name == "" || culture.IsNeutralCulture)
			return "";
		try {
			return new RegionInfo (culture.Name).ISOCurrencySymbol;
		} catch (ArgumentException) {
			return "";
		}
	}
}
