namespace Albenor.Tokenizer
{
    /// <summary>
    /// The word that a TrieNode ends.
    /// </summary>
    public class Term
    {
    }
}
