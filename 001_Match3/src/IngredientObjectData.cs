/*
 * Ingredient cell value whose text form is "type|level", with "|out" appended when isOut is set.
 */
using System;

public class IngredientObjectData
{
  public bool  isOut = false;
  public int   type  = 0;
  public int   level = 0;

  public override string ToString()
  {
    var str = type + "|" + level;
    if (isOut)
      str = str + "|out";
    return str;
  }

  /// <summary>
  /// Reads the first two pipe fields when a pipe is present and sets isOut if "out" appears
  /// anywhere. Null or empty text gives type 0 and level 0.
  /// </summary>
  public static IngredientObjectData FromString(string str)
  {
    var result = new IngredientObjectData();
    if (!string.IsNullOrEmpty(str))
    {
      if (str.Contains("|"))
      {
				string[] array = str.Split(new string[1]
				{
					"|"
				}, StringSplitOptions.None);
				result.type = int.Parse(array[0]);
				result.level = int.Parse(array[1]);
      }
      if (str.Contains("out"))
        result.isOut = true;
    }
    return result;
  }
}
