/*
 * Helpers for least common multiples, erasing echoed console input and parsing 0/1/true/false
 * arguments.
 */
using System;

namespace DummyPasswordGenerator
{
	public class StaticMethods
	{
		/// <summary>
		/// Finds the least common multiple by trying multiples of the larger number. GetLCM(28,10)
		/// tries 28, 56, 84 and 112, then 140, which 10 divides, so it returns 140.
		/// </summary>
		public static int GetLCM(int a, int b)
		{
			int lLower, lHigher;
			if (a > b)
			{
				lHigher = a;
				lLower = b;
			}
			else
			{
				lHigher = b;
				lLower = a;
			}

			for (int i = 1; i <= lLower; i++)
			{
				if (((lHigher * i) % lLower) == 0)
				{
					return i * lHigher;
				}
			}
			return (lLower * lHigher);
        }

		public static void ClearLastCharacter()
		{
			// move back one character
			Console.SetCursorPosition(Console.CursorLeft - 1, Console.CursorTop);
			// replace it with space
			Console.Write(" ");
			// move back one character again
			Console.SetCursorPosition(Console.CursorLeft - 1, Console.CursorTop);
		}

		public static void ClearLastTextAfterReadLine(string text, int initialLeftCursorPosition)
		{
			// ReadLine has moved the cursor to the next line, so the text is blanked on the line
			// above, starting where the prompt ended.
			int i = text.Length;
			Console.SetCursorPosition(initialLeftCursorPosition, Console.CursorTop - 1);
			Console.Write(string.Empty.PadLeft(i, ' '));
			// move back to the start of the cleared text
			Console.SetCursorPosition(Console.CursorLeft - i, Console.CursorTop);
		}

		/// <summary>
		/// Echoes the caption and raw value, then maps "0" and "1" to False and True. bool.TryParse
		/// accepts "true" or "false" in any case, and anything else ends the process with exit code
		/// 11.
		/// </summary>
		public static void TryConvertToBoolean(string caption, string value, out bool result)
        {
			Console.WriteLine(caption + " {0}", value);
			if (value == "0")
			{
				value = "False";
			}
			else if (value == "1")
			{
				value = "True";
			}
			if (!bool.TryParse(value, out result))
			{
				Console.ResetColor();
				Console.Error.WriteLine("Could not convert given value to boolean!");
				Environment.Exit(11);
			}
		}
	}
}
