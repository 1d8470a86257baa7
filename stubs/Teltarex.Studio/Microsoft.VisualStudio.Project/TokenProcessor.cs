// Stand-in for the IDE (Teltarex Studio host): the MPF template token processor.
namespace Microsoft.VisualStudio.Project
{
    public class TokenProcessor
    {
        /// <summary>Replaces every occurrence of the token in the buffer.</summary>
        public void ReplaceTokens(ref string buffer, ReplacePairToken token)
        {
            buffer = buffer.Replace(token.Token, token.Replacement ?? string.Empty);
        }
    }
}
