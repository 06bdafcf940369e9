/*
 * Keeps a static registry of keyboards that can block or allow clicks, with no duplicates; callers
 * add and remove themselves and read the list through GetKeyboards.
 */
using System.Collections.Generic;

namespace ValleTra.YKUI
{
  public static class KeyboardManager
  {
    public interface IKeyboard
    {
      void BlockKeyboardClick();

      void AllowKeyboardClick();
    }
    private static readonly List<IKeyboard> s_Keyboards = new List<IKeyboard>();

    public static void AddKeyboards(IKeyboard baseKeyboard)
    {
      if (s_Keyboards.Contains(baseKeyboard))
      {
        return;
      }
      s_Keyboards.Add(baseKeyboard);
    }

    public static List<IKeyboard> GetKeyboards()
    {
      // Returns the shared list itself, so changes made by callers alter the registry.
      return s_Keyboards;
    }

    public static void RemoveKeyboards(IKeyboard baseKeyboard)
    {
      if (!s_Keyboards.Contains(baseKeyboard))
      {
        return;
      }
      s_Keyboards.Remove(baseKeyboard);
    }
  }
}
