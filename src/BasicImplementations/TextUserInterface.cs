/*
 * Runs the console dialogue. It fills the shared Settings from prompts or from eight command-line
 * arguments, prints generated passwords with shortcut keys, and copies all of them or one to the
 * Windows clipboard. Every single-key prompt follows the same pattern: read a key, erase the
 * echoed character, repeat until the key is allowed, then print the accepted answer.
 * AskMasterQuestion stores its choice in masterQuestionAnswer, which the program's loops read to
 * decide whether to copy, regenerate, reconfigure or quit. Command-line values that cannot be
 * parsed end the process with a nonzero exit code.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using DummyPasswordGenerator.Interfaces;

namespace DummyPasswordGenerator.BasicImplementations
{
    public class TextUserInterface : ITextUserInterface
    {
        public Settings settings { get; private set; }

        public IShortCuts shortcuts { get; private set; }

        /// <summary>
        /// Stays 0 until AskMasterQuestion runs, then holds 1 to 4.
        /// </summary>
        [System.ComponentModel.DefaultValue(0)] public int masterQuestionAnswer { get; private set; }

        private const ConsoleColor COLOR_GENERAL_SETTINGS = ConsoleColor.Yellow;
        private const ConsoleColor COLOR_NEW_PASSWORDS = ConsoleColor.Gray;
        private const ConsoleColor COLOR_SETTINGS = ConsoleColor.Cyan;
        private const ConsoleColor COLOR_COMMAND_LINE_CONFIGURATION = ConsoleColor.Cyan;

        public TextUserInterface(Settings settings, IShortCuts shortcuts)
        {
            if (settings == null) throw new ArgumentNullException("settings");
            if (shortcuts == null) throw new ArgumentNullException("shortcuts");
            this.settings = settings;
            this.shortcuts = shortcuts;
        }

        /// <summary>
        /// Only 'y' or 'n', in either case, ends the prompt. The accepted key is echoed in upper
        /// case.
        /// </summary>
        public bool YesNoQuestion(string question)
        {
            Console.Write(string.Format("{0} [Y/N]: ", question));
            char temp = ' ';
            do
            {
                temp = Char.ToLower(Console.ReadKey().KeyChar); //read answer
                StaticMethods.ClearLastCharacter();
            } while ((temp != 'y') && (temp != 'n'));    // repeat if wrong answer
            Console.WriteLine(Char.ToUpper(temp));       // write answer to console
            return (temp == 'y');
        }

        public int NumericQuestion(string question, int minimalValue, int maximalValue)
        {
            // Int32.MinValue and Int32.MaxValue act as no-bound markers in the prompt. For
            // minimalValue 1 and maximalValue Int32.MaxValue, the prompt reads "question [# >= 1]:
            // ".
            if ((minimalValue == Int32.MinValue) || (maximalValue == Int32.MaxValue))
            {
                if ((minimalValue == Int32.MinValue) && (maximalValue == Int32.MaxValue))
                {
                    Console.Write(string.Format("{0} [#]: ", question));
                }
                else
                {
                    string sign = minimalValue == Int32.MinValue ? "<=" : ">=";
                    int limit = (minimalValue == Int32.MinValue) ? maximalValue : minimalValue;
                    Console.Write(string.Format("{0} [# {1} {2}]: ", question, sign, limit));
                }
            }
            else
            {
                Console.Write(string.Format("{0} [{1} ─ {2}]: ", question, minimalValue, maximalValue));
            }

            // Remembered so the typed text can be blanked on the line that ReadLine leaves behind.
            var initialLeftCursorPosition = Console.CursorLeft;

            int result = 0;
            string input = string.Empty;
            // Text that is not an integer or lies outside the range is erased and read again.
            do
            {
                input = Console.ReadLine(); //read answer
                StaticMethods.ClearLastTextAfterReadLine(input, initialLeftCursorPosition);
            } while (!Int32.TryParse(input, out result) || (result < minimalValue) || (result > maximalValue));
            // The parsed value is echoed, so input such as "007" shows as 7.
            Console.WriteLine(result);   // write answer to console
            return result;
        }

        /// <summary>
        /// Only keys 1 to 4 are accepted, and the digit is stored in masterQuestionAnswer rather
        /// than returned. As Main tests it, 1 keeps the current passwords for copying, 2
        /// regenerates, 3 asks for the settings again and 4 quits.
        /// </summary>
        public void AskMasterQuestion()
        {
            Console.WriteLine();
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.Write("------------------------------  MASTER  QUESTION  ------------------------------");
            Console.WriteLine("If You want to clipboard one or all of just generated password(s),\tpress 1");
            Console.WriteLine("If You want to create new password(s) with same parameters,\t\tpress 2");
            Console.WriteLine("If You want to re-set password generator parameters,\t\t\tpress 3");
            Console.WriteLine("If You want to terminate the application, feel free to\t\t\tpress 4");
            Console.Write("Your choice would be [1/2/3/4]: ");

            char temp = ' ';
            do
            {
                temp = Char.ToLower(Console.ReadKey().KeyChar);    //read answer
                StaticMethods.ClearLastCharacter();
            } while ((temp != '1') && (temp != '2') && (temp != '3') && (temp != '4'));   // repeat if wrong answer
            Console.WriteLine(temp);  // write answer to console
            Console.WriteLine();
            masterQuestionAnswer = int.Parse(temp.ToString());
        }

        /// <summary>
        /// Builds the set of accepted keys: one shortcut per password, then 'y' and 'n' in the last
        /// two slots. Returns the key pressed, in lower case. With 3 passwords the keys are 1, 2,
        /// 3, y and n.
        /// </summary>
        public char AskClipboardQuestion(int totalOptions)
        {
            Console.Write("Copy new password(s) to clipboard (choose Y for all or N for none)");
            if (totalOptions > 1)
            {
                Console.WriteLine();
                Console.Write("If You wish to clipboard but one password, choose one of white character");
            }
            Console.Write(" [");
            // Two extra slots hold 'y' and 'n'.
            char[] possible = new char[(totalOptions + 2)];
            if (totalOptions > 1)
            {
                for (int i = 0; i < totalOptions; i++)
                {
                    possible[i] = char.ToLower(shortcuts.ArrayPositionToShortCut(i));
                    if (possible[i] == ' ')
                    {
                        // After 22 passwords the shortcuts run out, and the later passwords get no
                        // shortcut. The array is cut back so that Y and N follow the last shortcut.
                        Array.Resize(ref possible, i + 2);
                        break;
                    }
                    Console.Write(Char.ToUpper(possible[i]) + "/");
                }
            }
            else
            {
                // A single password gets no shortcut, so only y and n remain.
                possible = new char[2];
            }
            possible[possible.Count() - 2] = 'y';
            possible[possible.Count() - 1] = 'n';
            Console.Write("Y/N]: ");
            char temp = ' ';
            do
            {
                temp = Char.ToLower(Console.ReadKey().KeyChar);    // read answer
                StaticMethods.ClearLastCharacter();
            } while (!possible.Contains(temp));   // repeat if wrong answer
            Console.WriteLine(Char.ToUpper(temp));   // write answer to console
            return temp;
        }

        public void PrintNewPasswords(IGenerator generator)
        {
            Console.ForegroundColor = COLOR_NEW_PASSWORDS;
            Console.WriteLine();
            Console.Write("------------------------------  NEW  PASSWORD(S)  ------------------------------");

            // newPasswords ends with a line break, so splitting leaves one empty piece after the
            // last password. Three passwords give four pieces, so more than two pieces means more
            // than one password. Each line may keep a trailing '\r' from the line break.
            string[] lLines = generator.newPasswords.Split('\n');
            if (lLines.Count() > 2)
            {
                Console.WriteLine("Newly generated passwords are: ");
            }
            else
            {
                Console.Write("Newly generated password is: ");
            }


            for (int i = 0; i < (lLines.Count() - 1); i++)
            {
                // Shortcuts are shown only when there are several passwords. Past the last
                // shortcut, the 1-based number is printed in the plain color instead.
                if (lLines.Count() > 2)
                {
                    var temp = shortcuts.ArrayPositionToShortCut(i).ToString();
                    if (temp[0] == ' ')
                    {
                        Console.ForegroundColor = COLOR_NEW_PASSWORDS;
                        temp = (i + 1).ToString();
                    }
                    else
                    {
                        Console.ForegroundColor = ConsoleColor.White;
                    }
                    Console.Write("\t{0}. ", temp);
                }
                Console.ForegroundColor = ConsoleColor.Green;
                Console.WriteLine(lLines[i]);
            }
            Console.ForegroundColor = COLOR_NEW_PASSWORDS;
            char lClipboardAnswer = ' ';
            // The question is skipped when the arguments already ask for copying or for ending
            // right after generation.
            if (!settings.copyToClipboard && !settings.terminateAfterGeneration)
            {
                lClipboardAnswer = AskClipboardQuestion(lLines.Count() - 1);
            }

            // Copies when the arguments request it, or after any answer other than 'n'. With no
            // question asked the answer stays ' ', which ShortCutToArrayPosition turns into -1, so
            // everything is copied. 'y' also maps to -1, while a shortcut such as '2' maps to 1
            // and copies only that line.
            if (settings.copyToClipboard 
                || (!settings.terminateAfterGeneration
                    && (lClipboardAnswer != 'n')))
            {
                int result = shortcuts.ShortCutToArrayPosition(lClipboardAnswer);
                Clipboard.Clear();
                if (result == -1)
                {
                    Clipboard.SetText(generator.newPasswords);
                }
                else
                {
                    // The trailing '\r' is dropped so the copied password carries no line break.
                    Clipboard.SetText(lLines[result].TrimEnd('\r'));
                }
            }
        }

        public void GetConfigurationFromUser()
        {
            Console.ForegroundColor = COLOR_SETTINGS;
            Console.Write("------------------------------      SETTINGS      ------------------------------");
            // Int32.MaxValue here means no upper limit.
            settings.length = NumericQuestion("New password length:", 1, Int32.MaxValue);
            // The prompts ask what to avoid, so each answer is negated before it is stored.
            settings.useSpecChars = !(YesNoQuestion("Avoid special characters?"));
            settings.useNumbChars = !(YesNoQuestion("Avoid numeric characters?"));
            settings.useUpperChars = !(YesNoQuestion("Avoid upper case characters?"));
            // If specials, digits and upper case are all avoided, lower case stays on without
            // asking, so at least one class is in use.
            settings.useLowerChars = true;
            if (settings.useSpecChars || settings.useNumbChars || settings.useUpperChars)
            {
                settings.useLowerChars = !(YesNoQuestion("Avoid lower case characters?"));
            }
            settings.iterations = NumericQuestion("How many passwords generate at once:", 1, Int32.MaxValue);
            Console.WriteLine();
        }

        /// <summary>
        /// Expects eight arguments in the order length, special, numeric, upper, lower, count,
        /// copy, terminate. Main calls it only with exactly eight. Boolean values are stored as
        /// given, with true meaning the class is used.
        /// </summary>
        public void GetConfigurationFromCommandLine(string[] args)
        {
            Console.ForegroundColor = COLOR_COMMAND_LINE_CONFIGURATION;
            Console.WriteLine();
            Console.Write("---------------------- COMMAND LINE CONFIGURATION LOADED  ----------------------");
            Console.WriteLine("New password length: {0}", args[0]);
            // Parses straight into the Settings field. A value that is not an integer ends the
            // process with exit code 10.
            if (!Int32.TryParse(args[0], out settings.length))
            {
                Console.ResetColor();
                Console.Error.WriteLine("Could not convert given value to integer!");
                Environment.Exit(10);
            }
            StaticMethods.TryConvertToBoolean("Avoid special characters?", args[1], out settings.useSpecChars);

            StaticMethods.TryConvertToBoolean("Avoid numeric characters?", args[2], out settings.useNumbChars);

            StaticMethods.TryConvertToBoolean("Avoid upper case characters?", args[3], out settings.useUpperChars);
            // args[4] is read only when another class is on. Otherwise lower case is forced on by
            // parsing "1".
            if (settings.useSpecChars || settings.useNumbChars || settings.useUpperChars)
            {
                StaticMethods.TryConvertToBoolean("Avoid lower case characters?", args[4], out settings.useLowerChars);
            }
            else
            {
                StaticMethods.TryConvertToBoolean("Avoid lower case characters?", "1", out settings.useLowerChars);
            }

            Console.WriteLine("How many passwords generate at once: {0}", args[5]);
            // Exit code 15 when the count is not an integer.
            if (!Int32.TryParse(args[5], out settings.iterations))
            {
                Console.ResetColor();
                Console.Error.WriteLine("Could not convert given value to integer!");
                Environment.Exit(15);
            }

            StaticMethods.TryConvertToBoolean("Copy new password(s) to clipboard?", args[6], out settings.copyToClipboard);

            StaticMethods.TryConvertToBoolean("Terminate after generation?", args[7], out settings.terminateAfterGeneration);

            Console.WriteLine();
        }
    }
}
