/*
 * Wires one shared Settings into the crypto generator and the text interface, then takes
 * configuration from eight command-line arguments or from prompts. Three nested loops follow. The
 * innermost loop reprints the current passwords while the master answer is 1, the middle loop
 * generates a fresh batch on 2, and the outer loop asks for new settings on 3. Answer 4 or
 * terminateAfterGeneration ends all three loops. Console colors are saved first and restored in
 * finally, even after an error.
 */
using System;
using System.Linq;
using DummyPasswordGenerator.BasicImplementations;
using DummyPasswordGenerator.Interfaces;

namespace DummPasswordGenerator
{
    class Program
    {
        /// <summary>
        /// Windows Forms clipboard calls need a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            ConsoleColor lOldForegroundColor = Console.ForegroundColor;
            ConsoleColor lOldBackgroundColor = Console.BackgroundColor;
            try
            {
                // True only on the first pass after loading command-line arguments, so the prompts
                // are skipped once.
                bool isMultimodeConfiguration = false;
                DummyPasswordGenerator.Settings lSettings = new DummyPasswordGenerator.Settings();
                IShortCuts lShortcuts = new ShortCuts21();
                IGenerator lGenerator = new DummyCryptoGenerator(lSettings);
                ITextUserInterface lInterface = new TextUserInterface(lSettings, lShortcuts);
                ISpecialCharactersProvider lSpecialCharactersProvider = new SpecialCharactersProvider();

                int argumentsCount = args.Count();
                if (argumentsCount != 0)
                {
                    switch (argumentsCount)
                    {
                        // Any count other than 0 or 8 prints usage and exits with code 2.
                        case 8:
                            {
                                lInterface.GetConfigurationFromCommandLine(args);
                                isMultimodeConfiguration = true;
                                break;
                            }
                        default:
                            {
                                string lExecutableName = System.AppDomain.CurrentDomain.FriendlyName;

                                Console.Error.WriteLine("Wrong number of arguments!");
                                Console.WriteLine("Correct usage:");
                                Console.WriteLine("For theTUI version: \"" + lExecutableName + "\"");
                                Console.WriteLine("For Command line version: ");
                                Console.WriteLine("\t\"" + lExecutableName + " [L] [X] [N] [B] [S] [#] [C] [T]\"");
                                Console.WriteLine("\t\t[L] - password length (number)");
                                Console.WriteLine("\t\t[X] - use special characters (true/false || 1/0)");
                                Console.WriteLine("\t\t[N] - use numeric characters (true/false || 1/0)");
                                Console.WriteLine("\t\t[S] - use lower case characters (true/false || 1/0)");
                                Console.WriteLine("\t\t[B] - use upper case characters (true/false || 1/0)");
                                Console.WriteLine("\t\t[#] - number of generation iterations (number)");
                                Console.WriteLine("\t\t[C] - copy clipboardQuestionResult to clipboard (true/false || 1/0)");
                                Console.WriteLine("\t\t[T] - terminate after generation (else theTUI) (true/false || 1/0)");
                                Console.WriteLine();
                                Console.WriteLine("\t\tNOTE: if all [X] [N] [B] [S] are FALSE, [S] is considered TRUE");
                                Environment.Exit(2);
                                break;
                            }
                    }
                }

                // Must run once before any GenerateNewPasswords call. The pools it builds are
                // reused for every batch.
                lGenerator.InitializeGenerator(lSpecialCharactersProvider);

                do //lGenerator parameters  w h i l e
                {
                    if (!isMultimodeConfiguration)
                    {
                        lInterface.GetConfigurationFromUser();
                    }
                    // Cleared so that answer 3 later brings up the prompts even in command-line
                    // mode.
                    isMultimodeConfiguration = false;

                    do //passwords generator  w h i l e
                    {
                        lGenerator.GenerateNewPasswords();
                        do //generator session  w h i l e
                        {
                            lInterface.PrintNewPasswords(lGenerator);
                            // Copy-on-request applies only to the first print. Later reprints ask
                            // the clipboard question.
                            lSettings.copyToClipboard = false;
                            // With terminateAfterGeneration set, no menu appears and every loop
                            // condition fails, so the program ends after one batch.
                            if (!lSettings.terminateAfterGeneration)
                            {
                                lInterface.AskMasterQuestion();
                            }
                        } while ((lInterface.masterQuestionAnswer != 2) && (lInterface.masterQuestionAnswer != 3)
                                 && (lInterface.masterQuestionAnswer != 4) && !lSettings.terminateAfterGeneration);
                    } while ((lInterface.masterQuestionAnswer != 3) && (lInterface.masterQuestionAnswer != 4)
                              && !lSettings.terminateAfterGeneration);
                } while ((lInterface.masterQuestionAnswer != 4) && !lSettings.terminateAfterGeneration);
            }
            catch (Exception ex)
            {
                // Errors are reported rather than rethrown, and the finally block still restores
                // the colors.
                Console.Error.WriteLine(ex.Message + " : " + ex.ToString());
            }
            finally
            {
                Console.ForegroundColor = lOldForegroundColor;
                Console.BackgroundColor = lOldBackgroundColor;
            }
        }
    }
}
