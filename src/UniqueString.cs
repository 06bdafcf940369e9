using System.Collections.Generic;

// To avoid too many gc allocation.
// The later intern function can get the same instance for string with same value.
// NOTES:
// *Normally, the strings created by this class should be exist in all game play,
//  therefore, it's not expected to call the Clear() in any cases.
//
// *If using this class to intern short-lived string for performance, this leads to
//  memoryleak, so a un-removable intern implement should be pegged. At present,
//  just call Clear() in somewhere to release all cache memory.
public class UniqueString
{
    /// <summary>
    /// Keys and values are the same instance; a lookup hit returns the first string stored.
    /// </summary>
    private static Dictionary<string, string> m_strings = new Dictionary<string, string>();
    public UniqueString() { }

    /// <summary>
    /// Removable strings stay in this dictionary until Clear; non-removable ones go to the runtime
    /// pool and are never freed.
    /// </summary>
    public static string Intern(string str, bool removable = true)
    {
        if (str == null) return null;

        // The runtime pool is checked first, so a string already interned there is returned over
        // any dictionary copy.
        string tmp = IsInterned(str);
        if (null != tmp) return tmp;

        if (removable)
        {// for potentially diversely strings
            // Add cannot hit a duplicate because IsInterned has already searched the dictionary.
            m_strings.Add(str, str);
            return str;
        }
        // for fixedly strings
        return string.Intern(str);
    }

    public static string IsInterned(string str)
    {
        if (str == null) return null;

        string tmp = string.IsInterned(str);
        if (tmp != null) return tmp;

        // Returns null when neither pool holds an equal string.
        if (m_strings.TryGetValue(str, out tmp)) return tmp;

        return null;
    }

    // remove all and should not be called in most cases
    public static void Clear()
    {
        m_strings.Clear();
    }
}
