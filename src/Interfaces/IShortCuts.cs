/*
 * Two-way mapping between a password's position and its one-key shortcut.
 */
namespace DummyPasswordGenerator.Interfaces
{
    public interface IShortCuts
    {
        char ArrayPositionToShortCut(int arrayPosition);

        int ShortCutToArrayPosition(char shortCut);
    }
}
