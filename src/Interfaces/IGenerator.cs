/*
 * Contract for password generators: call InitializeGenerator before GenerateNewPasswords, then
 * read newPasswords.
 */
namespace DummyPasswordGenerator.Interfaces
{
    public interface IGenerator
    {
        string newPasswords { get; }

        void InitializeGenerator(ISpecialCharactersProvider specialCharactersProvider);

        void GenerateNewPasswords();
    }
}
