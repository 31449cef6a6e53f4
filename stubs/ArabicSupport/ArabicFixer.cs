// Stand-in for the ArabicSupport library's ArabicFixer: a small shaper. Arabic letters become their joined
// presentation forms (Arabic Presentation Forms-B), lam-alef becomes one ligature, digits may become Hindu digits,
// and each line is reversed for left-to-right display, keeping runs of Latin letters and digits in order.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ArabicSupport
{
	public static class ArabicFixer
	{
		// Forms per letter U+0621..U+063A then U+0641..U+064A, in the block's order from U+FE80:
		// 1 = hamza (joins neither side), 2 = isolated, final (joins the letter before only),
		// 4 = isolated, final, initial, medial.
		const string FormCounts = "12222424244444222244444444" + "4444444224";
		static readonly Dictionary<char, int> first = new Dictionary<char, int>();
		static readonly Dictionary<char, int> forms = new Dictionary<char, int>();

		static ArabicFixer()
		{
			int code = 0xFE80, i = 0;
			foreach (char c in Enumerable.Range(0x621, 26).Concat(Enumerable.Range(0x641, 10)).Select(n => (char)n))
			{
				first[c] = code;
				forms[c] = FormCounts[i++] - '0';
				code += forms[c];
			}
		}

		static bool IsTashkeel(char c) { return (c >= '\u064B' && c <= '\u0652') || c == '\u0670'; }
		static bool JoinsNext(char c) { return c == '\u0640' || (forms.ContainsKey(c) && forms[c] == 4); }
		static bool JoinsPrevious(char c) { return c == '\u0640' || (forms.ContainsKey(c) && forms[c] > 1); }
		static bool Ltr(char c) { return (c < '\u0600' && char.IsLetterOrDigit(c)) || (c >= '\u0660' && c <= '\u0669'); }

		/// <summary>Shaped and reversed text; text without Arabic letters comes back unchanged.</summary>
		public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
		{
			if (str == null || !str.Any(c => forms.ContainsKey(c))) return str;
			return string.Join("\n", str.Split('\n').Select(line => Reverse(Shape(line, showTashkeel, useHinduNumbers))));
		}

		static string Shape(string line, bool showTashkeel, bool useHinduNumbers)
		{
			string s = showTashkeel ? line : new string(line.Where(c => !IsTashkeel(c)).ToArray());
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (useHinduNumbers && c >= '0' && c <= '9') { sb.Append((char)(c - '0' + 0x660)); continue; }
				if (!forms.ContainsKey(c)) { sb.Append(c); continue; }
				int p = i - 1, n = i + 1;
				while (p >= 0 && IsTashkeel(s[p])) p--;
				while (n < s.Length && IsTashkeel(s[n])) n++;
				bool joinPrev = p >= 0 && JoinsNext(s[p]) && JoinsPrevious(c);
				// Lam then alef: one ligature, isolated or final (U+FEF5.. for madda, hamza above, hamza below, plain).
				int alef = c == '\u0644' && i + 1 < s.Length ? "\u0622\u0623\u0625\u0627".IndexOf(s[i + 1]) : -1;
				if (alef >= 0) { sb.Append((char)(0xFEF5 + alef * 2 + (joinPrev ? 1 : 0))); i++; continue; }
				bool joinNext = n < s.Length && JoinsNext(c) && JoinsPrevious(s[n]);
				sb.Append((char)(first[c] + (joinPrev && joinNext ? 3 : joinNext ? 2 : joinPrev ? 1 : 0)));
			}
			return sb.ToString();
		}

		// Right-to-left to left-to-right: tokens in reverse order; Latin/digit runs and a letter's marks stay in order.
		static string Reverse(string s)
		{
			var tokens = new List<string>();
			for (int i = 0; i < s.Length;)
			{
				int j = i;
				while (j < s.Length && (Ltr(s[j]) || (j > i && j + 1 < s.Length && ".,:".IndexOf(s[j]) >= 0 && Ltr(s[j + 1])))) j++;
				if (j == i) { j++; while (j < s.Length && IsTashkeel(s[j])) j++; }
				tokens.Add(s.Substring(i, j - i));
				i = j;
			}
			tokens.Reverse();
			return string.Concat(tokens);
		}
	}
}
