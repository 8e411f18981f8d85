/*
 * Builds the same equal-weight character pools as the crypto generator, but picks every index
 * through NextIndex. NextIndex discards random values that would make some indexes more likely
 * than others. InitializeGenerator must run before GenerateNewPasswords. Passwords are joined with
 * line breaks into newPasswords, and Settings is the instance the user interface fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DummyPasswordGenerator.Interfaces;

namespace DummyPasswordGenerator.BasicImplementations
{
    public class DummyGenerator : IGenerator
    {
        public Settings settings { get; private set; }

        [System.ComponentModel.DefaultValue("")] public string newPasswords { get; private set; }

        private List<char> specialChars = new List<char>();
        private List<char> numericChars = new List<char>();
        private List<char> lowerChars = new List<char>();
        private List<char> upperChars = new List<char>();

        public DummyGenerator(Settings settings)
        {
            if (settings == null) throw new ArgumentNullException("settings");
            this.settings = settings;
        }

        public void InitializeGenerator(ISpecialCharactersProvider specialCharactersProvider)
        {
            IEnumerable<Char> specChars = specialCharactersProvider.GetSpecialCharacters();
            // All four pools grow to this common length, so each enabled class gets the same share
            // of draws.
            int lcm = StaticMethods.GetLCM(StaticMethods.GetLCM(StaticMethods.GetLCM(specChars.Count(), 10), 26), 26);

            char[] lNumericChars = new char[10];
            char[] lLowerChars = new char[26];
            char[] lUpperChars = new char[26];
            for (int i = 48; i <= 122; i++)
            {
                if (i <= 57)
                {
                    lNumericChars[i - 48] = Convert.ToChar(i);
                }
                else if (i >= 97)
                {
                    lLowerChars[i - 97] = Convert.ToChar(i);
                }
                else if ((i >= 65) && (i <= 90))
                {
                    lUpperChars[i - 65] = Convert.ToChar(i);
                }
            }

            // Emptied first so a second initialization starts from nothing.
            specialChars.Clear();
            numericChars.Clear();
            lowerChars.Clear();
            upperChars.Clear();

            bool filled = true;

            // Ends only when none of the four lists can take another full copy without passing
            // lcm.
            while (filled)
            {
                filled = false;
                if ((specialChars.Count + specChars.Count()) <= lcm)
                {
                    specialChars.AddRange(specChars);
                    filled = true;
                }
                if ((numericChars.Count + 10) <= lcm)
                {
                    numericChars.AddRange(lNumericChars);
                    filled = true;
                }
                if ((lowerChars.Count + 26) <= lcm)
                {
                    lowerChars.AddRange(lLowerChars);
                    filled = true;
                }
                if ((upperChars.Count + 26) <= lcm)
                {
                    upperChars.AddRange(lUpperChars);
                    filled = true;
                }
            }
        }

        public void GenerateNewPasswords()
        {
            List<char> chars = new List<char>();
            if (settings.useSpecChars) chars.AddRange(specialChars);
            if (settings.useNumbChars) chars.AddRange(numericChars);
            if (settings.useUpperChars) chars.AddRange(upperChars);
            if (settings.useLowerChars) chars.AddRange(lowerChars);

            RandomNumberGenerator rng = RandomNumberGenerator.Create();
            // The loop bound is drawn anew on each check, so the loop ends at the first i that is
            // not below a fresh random index. Entries move to the end, and the pool keeps the same
            // contents.
            for (int i = 0; i < NextIndex(rng, chars.Count); i++)
            {
                char c = chars[i];
                chars.RemoveAt(i);
                chars.Add(c);
            }

            // Room for each password plus a two-character line break.
            StringBuilder result = new StringBuilder((settings.length + 2) * settings.iterations);

            for (int i = 0; i < settings.iterations; i++)
            {
                for (int j = 0; j < settings.length; j++)
                {
                    // One independent, uniformly chosen index per character.
                    result.Append(chars[NextIndex(rng, chars.Count)]);
                }
                result.AppendLine();
            }
            rng.Dispose();
            newPasswords = result.ToString();
        }

        /// <summary>
        /// Returns a value in 0..maxValue-1 with equal chance, using rejection sampling. For
        /// maxValue 10, UInt32.MaxValue % 10 is 5, so limit is 4294967290. Draws from 0 up to
        /// 4294967289 are kept, and each remainder 0..9 occurs equally often among them. The top
        /// six values are redrawn. A maxValue of 0 or 1 returns 0 without drawing.
        /// </summary>
        private static int NextIndex(RandomNumberGenerator rng, int maxValue)
        {
            if (maxValue <= 1) return 0;
            byte[] buffer = new byte[4];
            uint range = (uint)maxValue;
            uint limit = UInt32.MaxValue - (UInt32.MaxValue % range);
            uint value;
            do
            {
                rng.GetBytes(buffer);
                value = BitConverter.ToUInt32(buffer, 0);
            } while (value >= limit);
            return (int)(value % range);
        }
    }
}
