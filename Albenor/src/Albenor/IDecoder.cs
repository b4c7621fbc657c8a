using System;

namespace Albenor
{
    /// <summary>
    /// Turns the text of a reply into its result type.
    /// </summary>
    public interface IDecoder<T>
    {
        T Decode(String input);
    }
}
