using System.Text.RegularExpressions;

namespace Landfall.TABG
{
    public class DontBeRude
    {
        private static readonly string[] m_rudeWords =
        {
            "fuck", "fucking", "fucker", "shit", "bitch", "cunt", "asshole", "bastard",
            "dick", "cock", "pussy", "whore", "slut", "fag", "faggot", "retard", "nigger", "nigga"
        };

        private static readonly Regex m_pattern = new Regex(
            @"\b(" + string.Join("|", m_rudeWords) + @")\b",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        public void CensorString(ref string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            text = m_pattern.Replace(text, match => new string('*', match.Length));
        }
    }
}
