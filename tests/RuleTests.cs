/*
 * Unit checks for the shortcut mapping, the least common multiple helper and the boolean parsing
 * helper, each probed at its edges.
 */
using DummyPasswordGenerator;
using DummyPasswordGenerator.BasicImplementations;
using Xunit;

namespace DummPasswordGenerator.Tests
{
    public class RuleTests
    {
        [Fact]
        public void ShortCuts21MapsBothWaysAtItsEdges()
        {
            var lShortcuts = new ShortCuts21();
            Assert.Equal('1', lShortcuts.ArrayPositionToShortCut(0));
            Assert.Equal('9', lShortcuts.ArrayPositionToShortCut(8));
            Assert.Equal('A', lShortcuts.ArrayPositionToShortCut(9));
            Assert.Equal('M', lShortcuts.ArrayPositionToShortCut(21));
            // Position 22 is past the last shortcut and maps to a space.
            Assert.Equal(' ', lShortcuts.ArrayPositionToShortCut(22));
            Assert.Equal(0, lShortcuts.ShortCutToArrayPosition('1'));
            Assert.Equal(8, lShortcuts.ShortCutToArrayPosition('9'));
            // Letters are matched in either case here, since lower case 'a' maps to 9 just as 'A'
            // is produced from it.
            Assert.Equal(9, lShortcuts.ShortCutToArrayPosition('a'));
            Assert.Equal(21, lShortcuts.ShortCutToArrayPosition('M'));
            Assert.Equal(-1, lShortcuts.ShortCutToArrayPosition('0'));
            Assert.Equal(-1, lShortcuts.ShortCutToArrayPosition('y'));
            Assert.Equal(-1, lShortcuts.ShortCutToArrayPosition(' '));
        }

        [Fact]
        public void GetLCMFindsTheLeastCommonMultipleInEitherOrder()
        {
            // The least common multiple is 28 × 10 / gcd 2 = 140, and 140 and 26 give 3640 / 2 =
            // 1820. A zero operand gives 0.
            Assert.Equal(140, StaticMethods.GetLCM(28, 10));
            Assert.Equal(140, StaticMethods.GetLCM(10, 28));
            Assert.Equal(1820, StaticMethods.GetLCM(140, 26));
            Assert.Equal(26, StaticMethods.GetLCM(26, 26));
            Assert.Equal(0, StaticMethods.GetLCM(0, 5));
        }

        [Fact]
        public void TryConvertToBooleanAcceptsDigitsAndWords()
        {
            bool lResult;
            // Only the out value is checked; the return value and the empty first argument are
            // left unexamined.
            StaticMethods.TryConvertToBoolean("", "1", out lResult);
            Assert.True(lResult);
            StaticMethods.TryConvertToBoolean("", "0", out lResult);
            Assert.False(lResult);
            StaticMethods.TryConvertToBoolean("", "true", out lResult);
            Assert.True(lResult);
            StaticMethods.TryConvertToBoolean("", "FALSE", out lResult);
            Assert.False(lResult);
        }
    }
}
