/*
 * Builds equal-sized character pools once, then turns OS-supplied random bytes into
 * newline-separated passwords kept in newPasswords. InitializeGenerator must run before
 * GenerateNewPasswords, because generation reads the four pool lists it fills. The Settings
 * instance is shared with the user interface, so its flags and counts are read when generation
 * runs. Each character is picked by scaling four random bytes onto an index in the combined pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DummyPasswordGenerator.Interfaces;

namespace DummyPasswordGenerator.BasicImplementations
{
    public class DummyCryptoGenerator : IGenerator
    {
        public Settings settings { get; private set; }

        [System.ComponentModel.DefaultValue("")] public string newPasswords { get; private set; }

        private List<char> specialChars = new List<char>();
        private List<char> numericChars = new List<char>();
        private List<char> lowerChars = new List<char>();
        private List<char> upperChars = new List<char>();

        public DummyCryptoGenerator(Settings settings)
        {
            if (settings == null) throw new ArgumentNullException("settings");
            this.settings = settings;
        }

        public void InitializeGenerator(ISpecialCharactersProvider specialCharactersProvider)
        {
            IEnumerable<Char> specChars = specialCharactersProvider.GetSpecialCharacters();
            // Each pool is grown to the least common multiple of the class sizes, so all four end
            // up the same length. With the 28 shown special characters, GetLCM(28,10)=140,
            // GetLCM(140,26)=1820, and the last step gives 1820 again.
            int lcm = StaticMethods.GetLCM(StaticMethods.GetLCM(StaticMethods.GetLCM(specChars.Count(), 10), 26), 26);

            char[] lNumericChars = new char[10];
            char[] lLowerChars = new char[26];
            char[] lUpperChars = new char[26];
            // Walks ASCII codes 48 to 122. Codes 58 to 64 and 91 to 96 match no branch and are
            // skipped.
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

            // Clearing first keeps a repeated initialization from stacking onto earlier pools.
            specialChars.Clear();
            numericChars.Clear();
            lowerChars.Clear();
            upperChars.Clear();

            bool filled = true;

            // Appends whole copies of each set while the next copy still fits within lcm, and
            // stops once no list can grow. For lcm 1820 that gives 65 copies of the specials, 182
            // of the digits and 70 of each letter set. Every enabled class therefore carries equal
            // weight in the pool.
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

        /// <summary>
        /// Maps a 32-bit value onto 0..maxValue-1 in proportion. Example: a seed of
        /// UInt32.MaxValue/2 with maxValue 10 gives floor(4.99...)=4, and UInt32.MaxValue gives 10,
        /// which is clamped to 9.
        /// </summary>
        private int GetScaledValue(uint seed, int maxValue)
        {
            decimal fraction = seed / new Decimal(UInt32.MaxValue);
            return (int)Math.Max(0, Math.Min(maxValue - 1, Math.Floor(maxValue * fraction)));
        }

        public void GenerateNewPasswords()
        {
            // Only enabled classes are added, in the order specials, digits, upper case, lower
            // case.
            List<char> chars = new List<char>();
            if (settings.useSpecChars) chars.AddRange(specialChars);
            if (settings.useNumbChars) chars.AddRange(numericChars);
            if (settings.useUpperChars) chars.AddRange(upperChars);
            if (settings.useLowerChars) chars.AddRange(lowerChars);

            RandomNumberGenerator rngCsp = RandomNumberGenerator.Create();

            byte[] buffer = new byte[4];
            rngCsp.GetBytes(buffer);
            UInt32 seed = BitConverter.ToUInt32(buffer, 0);

            // Moves some entries to the end by a random amount. Pool contents and counts stay the
            // same and only positions shift. GetScaledValue keeps count below chars.Count, so
            // chars[i] stays in range.
            int count = GetScaledValue(seed, chars.Count);

            for (int i = 0; i < count; i++)
            {
                char c = chars[i];
                chars.RemoveAt(i);
                chars.Add(c);
            }

            // Capacity allows each password plus a two-character line break.
            StringBuilder result = new StringBuilder((settings.length + 2) * settings.iterations);

            for (int i = 0; i < settings.iterations; i++)
            {
                // Four random bytes per character, fetched in one call per password.
                byte[] lbuffer = new byte[4 * settings.length];
                rngCsp.GetBytes(lbuffer);

                for (int j = 0; j < settings.length; j++)
                {
                    // Reads the j-th 4-byte group and scales it onto 0..chars.Count-1 to pick the
                    // character.
                    seed = BitConverter.ToUInt32(lbuffer, 4 * j);
                    count = GetScaledValue(seed, chars.Count);
                    result.Append(chars[count]);
                }

                // Each password ends with a line break, which PrintNewPasswords splits on.
                result.AppendLine();
            }
            rngCsp.Dispose();
            newPasswords = result.ToString();
        }
    }
}
