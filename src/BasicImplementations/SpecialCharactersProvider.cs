/*
 * Supplies the fixed set of 28 punctuation characters used as the special-character class. Its
 * count also sets the pool length through the least common multiple.
 */
using System.Collections.Generic;
using DummyPasswordGenerator.Interfaces;

namespace DummyPasswordGenerator.BasicImplementations
{
    public class SpecialCharactersProvider : ISpecialCharactersProvider
    {
        public static readonly char[] SPECIAL_CHARS = { '!', '@', '#', '%', '^', '&', '(', ')', '_', '+',
                                                        '{', '}', ':', '"', '|', '<', '>', '?',
                                                        '~', '`', '-', '=', ';', '\'', '\\', ',', '.', '/'
                                                      };

        public IEnumerable<char> GetSpecialCharacters()
        {
            // A new list on each call, so changes to the returned list do not reach SPECIAL_CHARS.
            return new List<char>(SPECIAL_CHARS);
        }
    }
}
