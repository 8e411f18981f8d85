/*
 * Options shared by the interface and the generator. They are public fields rather than properties
 * so they can be passed as out arguments during parsing.
 */
using System.ComponentModel;

namespace DummyPasswordGenerator
{
    public class Settings
    {
        /// <summary>
        /// -1 marks length and iterations as unset until the prompts or arguments fill them.
        /// </summary>
        [DefaultValue(-1)] public int length = -1;
        [DefaultValue(-1)] public int iterations = -1;
        [DefaultValue(false)] public bool useSpecChars = false;
        [DefaultValue(true)] public bool useNumbChars = true;
        [DefaultValue(true)] public bool useUpperChars = true;
        [DefaultValue(true)] public bool useLowerChars = true;
        [DefaultValue(false)] public bool terminateAfterGeneration = false;
        [DefaultValue(false)] public bool copyToClipboard = false;
    }
}
