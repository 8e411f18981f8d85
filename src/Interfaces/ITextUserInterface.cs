/*
 * Console dialogue contract. It gathers Settings, prints a generator's passwords and exposes
 * masterQuestionAnswer, which drives the program's main loops.
 */
namespace DummyPasswordGenerator.Interfaces
{
    public interface ITextUserInterface
    {
        Settings settings { get; }

        IShortCuts shortcuts { get; }

        /// <summary>
        /// Read by Main after each AskMasterQuestion call.
        /// </summary>
        int masterQuestionAnswer { get; }

        bool YesNoQuestion(string question);

        int NumericQuestion(string question, int minimalValue, int maximalValue);

        void AskMasterQuestion();

        char AskClipboardQuestion(int totalOptions);

        void PrintNewPasswords(IGenerator generator);

        void GetConfigurationFromUser();

        void GetConfigurationFromCommandLine(string[] args);
    }
}
