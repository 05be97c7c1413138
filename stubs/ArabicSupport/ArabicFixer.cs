// Stand-in for the ArabicSupport plug-in. No served package shapes Arabic text, so this plain
// stand-in returns the text as given: it does not join letters into their contextual forms or
// reverse right-to-left runs. With useHinduNumbers it writes Western digits as Eastern Arabic ones.
namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            if (str == null) return null;
            if (!useHinduNumbers) return str;
            char[] c = str.ToCharArray();
            for (int i = 0; i < c.Length; i++)
                if (c[i] >= '0' && c[i] <= '9') c[i] = (char)('\u0660' + (c[i] - '0'));
            return new string(c);
        }
    }
}
