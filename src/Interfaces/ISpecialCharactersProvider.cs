/*
 * Source of the special characters a generator adds to its pool.
 */
using System.Collections.Generic;

namespace DummyPasswordGenerator.Interfaces
{
    public interface ISpecialCharactersProvider
    {
        IEnumerable<char> GetSpecialCharacters();
    }
}
