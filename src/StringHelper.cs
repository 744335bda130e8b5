/// <summary>
/// Returns a copy of the text with its first character and every character after a space
/// upper-cased, so "big red van" becomes "Big Red Van".
/// </summary>
public static class StringHelper
{
    public static string CapitaliseFirstLetters(string sValue)
    {
        char[] charValue = sValue.ToCharArray();
        if (charValue.Length >= 1)
            if (char.IsLower(charValue[0]))
                charValue[0] = char.ToUpper(charValue[0]);
        for (int i = 1; i < charValue.Length; ++i)
        {
            if (charValue[i - 1] == ' ')
            {
                if (char.IsLower(charValue[i]))
                    charValue[i] = char.ToUpper(charValue[i]);
            }
        }
        return new string(charValue);
    }
}
