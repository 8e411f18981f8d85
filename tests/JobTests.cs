/*
 * Runs the password generator end to end and checks what it prints, exits with and copies. The
 * program is started through mono, called in process, or driven keystroke by keystroke in a
 * private tmux server whose screen is polled. Passwords are pulled from the screen text by their
 * shortcut prefix. Test parallelization is turned off for the whole assembly because these tests
 * swap the global Console.Out and share one named tmux server. The last test calls DummyGenerator
 * directly to check the shape of its output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DummyPasswordGenerator;
using DummyPasswordGenerator.BasicImplementations;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DummPasswordGenerator.Tests
{
    public class JobTests
    {
        /// <summary>
        /// Path of the assembly that holds Settings; the tests launch or load this file as the
        /// program.
        /// </summary>
        private static readonly string EXE = typeof(Settings).Assembly.Location;

        /// <summary>
        /// Returns the exit code, and only standard output comes back through the out parameter.
        /// The path is quoted so that a path containing spaces stays one argument.
        /// </summary>
        private static int Run(string arguments, out string output)
        {
            var lStart = new ProcessStartInfo("mono", "\"" + EXE + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var lProcess = Process.Start(lStart))
            {
                // Standard error is drained in the background while standard output is read to the
                // end. Otherwise a full error pipe could block the child and both sides would wait
                // on each other.
                lProcess.StandardError.ReadToEndAsync();
                output = lProcess.StandardOutput.ReadToEnd();
                lProcess.WaitForExit();
                return lProcess.ExitCode;
            }
        }

        /// <summary>
        /// The passwords that follow their shortcuts, e.g. "\t2. abc".
        /// </summary>
        private static string[] Passwords(string screen)
        {
            // A match needs leading whitespace, one of the 22 shortcut characters 1-9 or A-M, a
            // dot and a space, then a token with no spaces that ends the line. The optional \r
            // allows CRLF output. A single "Newly generated password is:" line never matches.
            return Regex.Matches(screen, @"^\s+[1-9A-M]\. (\S+)\r?$", RegexOptions.Multiline)
                        .Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        /// <summary>
        /// Checks that the program exits with 0, shows exactly count shortcut-prefixed passwords,
        /// and that every one matches the pattern.
        /// </summary>
        private static void AssertCommandLine(string arguments, int count, string pattern)
        {
            string lOutput;
            Assert.Equal(0, Run(arguments, out lOutput));
            string[] lPasswords = Passwords(lOutput);
            Assert.Equal(count, lPasswords.Length);
            Assert.All(lPasswords, p => Assert.Matches(pattern, p));
        }

        [Fact]
        public void CommandLinePrintsPasswordsFromTheChosenSetsOnly()
        {
            // The first argument sets the length, 12 giving {12}, and the sixth sets the count, 3
            // giving three passwords. The flags in between pick digits only here.
            AssertCommandLine("12 0 1 0 0 3 0 1", 3, "^[0-9]{12}$");
            AssertCommandLine("10 0 0 1 0 3 0 1", 3, "^[A-Z]{10}$");
            AssertCommandLine("9 false false false false 2 0 1", 2, "^[a-z]{9}$");
            string lOutput;
            Assert.Equal(0, Run("8 1 1 1 1 1 0 1", out lOutput));
            // With a count of 1 the program prints one line instead of a shortcut list, so this
            // uses its own pattern rather than Passwords.
            Assert.Matches(@"Newly generated password is: \S{8}\r?\n", lOutput);
        }

        [Fact]
        public void CommandLineCopiesAllPasswordsToTheClipboard()
        {
            TextWriter lOldOut = Console.Out;
            var lOutput = new StringWriter();
            Console.SetOut(lOutput);
            try
            {
                // The entry point is invoked in this process so that Clipboard.GetText can read
                // back what the program copied.
                typeof(Settings).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "6", "1", "1", "1", "1", "4", "1", "1" } });
            }
            finally
            {
                Console.SetOut(lOldOut);
            }
            string[] lPasswords = Passwords(lOutput.ToString());
            Assert.Equal(4, lPasswords.Length);
            // The clipboard must hold every listed password, each followed by Environment.NewLine,
            // in the order they were shown.
            Assert.Equal(string.Concat(lPasswords.Select(p => p + Environment.NewLine)), Clipboard.GetText());
        }

        [Fact]
        public void CommandLineMistakesExitWithTheirCodes()
        {
            string lOutput;
            // Three arguments instead of eight give exit code 2 and the usage line.
            Assert.Equal(2, Run("8 1 1", out lOutput));
            Assert.Contains("[L] [X] [N] [B] [S] [#] [C] [T]", lOutput);
            // A bad value gives 10 plus its zero-based position in these cases: the length at
            // position 0 gives 10, "yes" at position 1 gives 11, and "many" at position 5 gives
            // 15.
            Assert.Equal(10, Run("eight 1 1 1 1 1 0 1", out lOutput));
            Assert.Equal(11, Run("8 1 yes 1 1 1 0 1", out lOutput));
            Assert.Equal(15, Run("8 1 1 1 1 many 0 1", out lOutput));
        }

        private static string Tmux(string arguments)
        {
            // -L dummtest runs a separate tmux server, so kill-server stops only the sessions
            // these tests start.
            var lStart = new ProcessStartInfo("tmux", "-L dummtest " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (var lProcess = Process.Start(lStart))
            {
                string lOutput = lProcess.StandardOutput.ReadToEnd();
                lProcess.WaitForExit();
                return lOutput;
            }
        }

        /// <summary>
        /// Waits, for at most 30 seconds, until the text stands on the screen the given number of times.
        /// </summary>
        private static string WaitFor(string text, int times = 1)
        {
            string lScreen = string.Empty;
            // The screen starts empty, so at least one capture is always taken. The loop makes at
            // most 300 polls of 100 ms each. "-S -" captures the whole scrollback, so counts keep
            // rising as prompts repeat.
            for (int i = 0; (i < 300) && (Regex.Matches(lScreen, Regex.Escape(text)).Count < times); i++)
            {
                Thread.Sleep(100);
                lScreen = Tmux("capture-pane -p -S -");
            }
            // The count must be exactly times, so a prompt that appears more often than expected
            // also fails.
            Assert.Equal(times, Regex.Matches(lScreen, Regex.Escape(text)).Count);
            return lScreen;
        }

        /// <summary>
        /// Sends the keys, then waits until nextPrompt has appeared times times in total over the
        /// whole history.
        /// </summary>
        private static void Answer(string keys, string nextPrompt, int times = 1)
        {
            Tmux("send-keys " + keys);
            WaitFor(nextPrompt, times);
        }

        [Fact]
        public void InteractiveSessionAsksSettingsCopiesOnePasswordAndFollowsTheMasterAnswers()
        {
            // Mono's clipboard is read back only in the process that set it, so csharp runs Main
            // and then prints the clipboard.
            string lScript = Path.GetTempFileName() + ".cs";
            File.WriteAllText(lScript, "System.Reflection.Assembly.LoadFrom(@\"" + EXE + "\").EntryPoint.Invoke(null, new object[] { new string[0] });\n"
                                     + "System.Console.WriteLine(\"CLIP[\" + System.Windows.Forms.Clipboard.GetText() + \"]\");\n");
            Tmux("kill-server");
            // The pane is 80 by 50, and "sleep 60" keeps it alive after the script ends so the
            // CLIP line can still be captured.
            Tmux("new-session -d -x 80 -y 50 \"csharp -r:System.Windows.Forms " + lScript + "; sleep 60\"");
            try
            {
                WaitFor("New password length: [# >= 1]:");
                // The letters and Enter must leave the prompt showing only once. The later check
                // for "[# >= 1]: 6" proves the 6 follows the prompt directly.
                Answer("abc Enter", "New password length: [# >= 1]:");
                Answer("6 Enter", "Avoid special characters?");
                // "x" must be ignored and "y" taken, which the later "[Y/N]: Y" check confirms.
                Answer("x y", "Avoid numeric characters?");
                Answer("n", "Avoid upper case characters?");
                Answer("y", "Avoid lower case characters?");
                Answer("n", "How many passwords generate at once:");
                // Digits and lower case remain, which is why every password is checked against
                // [0-9a-z]{6}.
                Answer("24 Enter", "Copy new password(s) to clipboard");
                // An arrow key gives '\0', which past the 22 shortcuts must be ignored like any other key.
                Answer("Up 2", "Your choice would be");
                // Menu choice 1 shows the list again, and the later check expects the same 22
                // passwords.
                Answer("1", "Copy new password(s) to clipboard", 2);
                Answer("n", "Your choice would be", 2);
                // Menu choice 2 generates a new list, which must differ from the first 22.
                Answer("2", "Copy new password(s) to clipboard", 3);
                Answer("n", "Your choice would be", 3);
                // Menu choice 3 starts the settings questions again.
                Answer("3", "New password length: [# >= 1]:", 2);
                Answer("4 Enter", "Avoid special characters?", 2);
                Answer("y", "Avoid numeric characters?", 2);
                Answer("y", "Avoid upper case characters?", 2);
                // With special, numeric and upper case avoided, the lower case question is
                // skipped. That is why it must appear only once on the screen.
                Answer("y", "How many passwords generate at once:", 2);
                Answer("1 Enter", "Copy new password(s) to clipboard", 4);
                Answer("n", "Your choice would be", 4);
                // Menu choice 4 ends Main, after which the script prints the clipboard between
                // CLIP[ and ].
                Tmux("send-keys 4");
                string lScreen = WaitFor("CLIP[");

                Assert.Contains("[# >= 1]: 6", lScreen);
                Assert.Contains("Avoid special characters? [Y/N]: Y", lScreen);
                Assert.Single(Regex.Matches(lScreen, "Avoid lower case characters"));
                string[] lPasswords = Passwords(lScreen);
                // 66 is three lists of 22 shortcut lines each. The final single password has no
                // shortcut and is not counted.
                Assert.Equal(66, lPasswords.Length);
                Assert.All(lPasswords, p => Assert.Matches("^[0-9a-z]{6}$", p));
                Assert.Equal(lPasswords.Take(22), lPasswords.Skip(22).Take(22));
                Assert.NotEqual(lPasswords.Take(22), lPasswords.Skip(44));
                Assert.Matches(@"Newly generated password is: [a-z]{4}\s", lScreen);
                // The "2" pressed at the first copy prompt copied only the second password,
                // lPasswords[1].
                Assert.Contains("CLIP[" + lPasswords[1] + "]", lScreen);
            }
            finally
            {
                Tmux("kill-server");
                File.Delete(lScript);
            }
        }

        [Fact]
        public void DummyGeneratorGivesIterationsLinesOfLengthFromTheEnabledSets()
        {
            var lSettings = new Settings { length = 20, iterations = 5, useSpecChars = true, useNumbChars = true, useUpperChars = false, useLowerChars = false };
            var lGenerator = new DummyGenerator(lSettings);
            lGenerator.InitializeGenerator(new SpecialCharactersProvider());
            lGenerator.GenerateNewPasswords();
            string[] lLines = lGenerator.newPasswords.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // Five passwords each end with Environment.NewLine, so splitting gives six parts with
            // an empty last one.
            Assert.Equal(6, lLines.Length);
            Assert.Equal(string.Empty, lLines[5]);
            Assert.All(lLines.Take(5), l => Assert.Equal(20, l.Length));
            Assert.All(lLines.Take(5), l => Assert.All(l, c => Assert.True(char.IsDigit(c) || SpecialCharactersProvider.SPECIAL_CHARS.Contains(c))));
        }
    }
}
