// Stand-in for the IDE (Teltarex Studio host): an MPF template token and its replacement.
namespace Microsoft.VisualStudio.Project
{
    public class ReplacePairToken
    {
        public ReplacePairToken(string token, string replacement)
        {
            Token = token;
            Replacement = replacement;
        }

        public string Token { get; }

        public string Replacement { get; }
    }
}
