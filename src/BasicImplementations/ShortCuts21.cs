/*
 * Maps password positions to one-key shortcuts and back. Positions 0 to 8 become '1' to '9',
 * positions 9 to 21 become 'A' to 'M', and any other position gets a space, which maps back to -1.
 */
using System;
using DummyPasswordGenerator.Interfaces;

namespace DummyPasswordGenerator.BasicImplementations
{
    class ShortCuts21 : IShortCuts 
    {
        public char ArrayPositionToShortCut(int arrayPosition)
        {
            if (arrayPosition < 9)
            {
                return Convert.ToChar('1' + arrayPosition);
            }
            else if (arrayPosition < 22)
            {
                return Convert.ToChar('A' + arrayPosition - 9);
            }
            return ' ';
        }

        public int ShortCutToArrayPosition(char shortCut)
        {
            if (shortCut == ' ')
            {
                return -1;
            }
            if (char.IsDigit(shortCut))
            {
                return (int.Parse(shortCut.ToString()) - 1);
            }
            else
            {
                // Letters are case-insensitive: 'b' gives 'B' - 'A' + 9 = 10. 'Y' gives 33 and
                // falls through to -1, which PrintNewPasswords treats as the whole list.
                int lResult = Convert.ToInt16(char.ToUpper(shortCut)) - 'A' + 9;
                if (lResult < 22)
                {
                    return lResult;
                }
            }
            return -1;
        }
    }
}
