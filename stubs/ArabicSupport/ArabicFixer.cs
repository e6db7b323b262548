// Stand-in for the ArabicSupport plug-in's ArabicFixer: shapes the basic Arabic letters into their
// Presentation Forms-B glyphs (isolated, final, initial, medial) and reverses each line so a renderer
// without Arabic support draws the text right to left. No lam-alef ligatures or diacritics.

using System;
using System.Text;

namespace ArabicSupport
{
	public static class ArabicFixer
	{
		// Per letter from U+0621 to U+064A: the isolated form in U+FE70..U+FEFC (0 = not shaped).
		static readonly int[] Isolated = {
			0xFE80, 0xFE81, 0xFE83, 0xFE85, 0xFE87, 0xFE89, 0xFE8D, 0xFE8F, // ء آ أ ؤ إ ئ ا ب
			0xFE93, 0xFE95, 0xFE99, 0xFE9D, 0xFEA1, 0xFEA5, 0xFEA9, 0xFEAB, // ة ت ث ج ح خ د ذ
			0xFEAD, 0xFEAF, 0xFEB1, 0xFEB5, 0xFEB9, 0xFEBD, 0xFEC1, 0xFEC5, // ر ز س ش ص ض ط ظ
			0xFEC9, 0xFECD, 0, 0, 0, 0, 0, 0,                               // ع غ, U+063B..U+0640
			0xFED1, 0xFED5, 0xFED9, 0xFEDD, 0xFEE1, 0xFEE5, 0xFEE9, 0xFEED, // ف ق ك ل م ن ه و
			0xFEEF, 0xFEF1                                                  // ى ي
		};

		// Number of forms per letter: 1 = isolated only (hamza), 2 = isolated, final (joins only the
		// previous letter), 4 = isolated, final, initial, medial (joins both sides).
		const string FormCount = "12222424244444222244444444" + "000000" + "4444444224";

		static int Forms (char c)
		{
			return c >= '\u0621' && c <= '\u064A' ? FormCount[c - 0x0621] - '0' : 0;
		}

		public static string Fix (string str)
		{
			if (string.IsNullOrEmpty (str))
				return str;
			string[] lines = str.Split ('\n');
			for (int l = 0; l < lines.Length; l++) {
				char[] line = lines[l].ToCharArray ();
				char[] shaped = new char[line.Length];
				for (int i = 0; i < line.Length; i++) {
					int forms = Forms (line[i]);
					if (forms == 0) {
						shaped[i] = line[i];
						continue;
					}
					bool joinsPrev = forms >= 2 && i > 0 && Forms (line[i - 1]) == 4;
					bool joinsNext = forms == 4 && i + 1 < line.Length && Forms (line[i + 1]) >= 2;
					int form = 0;
					if (joinsPrev && joinsNext)
						form = 3;
					else if (joinsNext)
						form = 2;
					else if (joinsPrev)
						form = 1;
					shaped[i] = (char)(Isolated[line[i] - 0x0621] + form);
				}
				Array.Reverse (shaped);
				lines[l] = new string (shaped);
			}
			return string.Join ("\n", lines);
		}
	}
}
