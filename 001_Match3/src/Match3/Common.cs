/*
 * Holds the integer codes the match-3 board uses for chip types, modifiers, ingredients and tiles,
 * plus static helpers that classify a code. The Is* predicates test whether a code belongs to a
 * group by comparing it against the constants. The Get*Level methods turn a code from a
 * multi-level group into a level number starting at 1. Those level methods throw a plain Exception
 * for any code outside their group, so a caller tests with the matching Is* first. Two helpers
 * take a Chip instead of a code and read flags from its Properties, and GetFlowerbedColor maps a
 * flowerbed piece code to a ChipColor.
 */
using System;

namespace Match3
{
  public class Common
  {
    /// <summary>
    /// Codes are grouped by the field they are compared against, and the same number appears in
    /// more than one group: 108 is both COGWHEEL_TYPE and MODIFIER_TORNADO, and 11 is both JAR and
    /// SPECIAL_HONEY_1. A value names a kind only together with the field it came from.
    /// </summary>
    public const int UNBREAKABLE_TYPE = 7;
    public const int COGWHEEL_TYPE = 108;
    public const int STONE_1_TYPE = 109;
    public const int STONE_2_TYPE = 112;
    public const int STONE_3_TYPE = 113;
    public const int STONE_4_TYPE = 117;
    public const int STONE_5_TYPE = 118;
    public const int SPIDERWEB_SIMPLE_TYPE = 15;
    public const int SPIDERWEB_METAL_1_TYPE = 120;
    public const int SPIDERWEB_METAL_2_TYPE = 121;
    public const int SPIDER_TYPE = 19;
    public const int SPECIAL_ARROW = 3;
    public const int BONUS_BOX = 24;
    public const int VIOLET_GEM = 25;
    public const int CLOCK_HOST = 126;
    public const int CLOCK_PART = 127;

    // modifiers
    public const int MODIFIER_BONUS_BLAST = 1;
    public const int MODIFIER_BONUS_STAR = 8;
    public const int MODIFIER_BONUS_LIGHTNING = 3;
    public const int MODIFIER_BOMB = 113;
    public const int MODIFIER_MAGIC_BALL = 106;
    public const int MODIFIER_ICE_CREAM = 6;
    public const int MODIFIER_TORNADO = 108;
    public const int MODIFIER_BIRD = 11;
    public const int MODIFIER_BONUS_BOMB = 10;

    public const int BONUS_BOX_BLAST = 109;
    public const int BONUS_BOX_STAR = 110;
    public const int BONUS_BOX_LIGHTNING = 111;

    public const int INGREDIENT_CAT = 1;
    public const int INGREDIENT_HONEY_CAT = 3;

    // main types
    public const int BLUE = 0;
    /// <summary>
    /// The seven colors BLUE..DARKBLUE fill 0..6 with no gaps. IsColorChipType tests exactly that
    /// range, so a color code added outside it would not count as a color chip.
    /// </summary>
    public const int YELLOW = 1;
    public const int GREEN = 2;
    public const int ORANGE = 3;
    public const int RED = 4;
    public const int PURPLE = 5;
    public const int DARKBLUE = 6;
    public const int COOKIE_TYPE = 8;
    public const int COOKIE_TYPE_2 = 31;
    public const int COOKIE_TYPE_3 = 32;
    public const int COOKIE_TYPE_4 = 33;

    // ADD_MOVES block
    public const int ADD_MOVES_TYPE_1 = 40;
    /// <summary>
    /// ADD_MOVES_TYPE_1..5 are 40..44, and GetExtraMovesLevel maps them in order to levels 1..5.
    /// </summary>
    public const int ADD_MOVES_TYPE_2 = 41;
    public const int ADD_MOVES_TYPE_3 = 42;
    public const int ADD_MOVES_TYPE_4 = 43;
    public const int ADD_MOVES_TYPE_5 = 44;

    //SPECIAL_DONUT block
    public const int DONUT_ROOT = 26;
    /// <summary>
    /// IsDonutBox accepts both the root and the child code.
    /// </summary>
    public const int DONUT_CHILD = 27;

    public const int INGREDIENT = 9;
    public const int WAFER = 10;
    public const int JAR = 11;
    public const int LICORICE = 13;
    public const int LICORICE_2 = 34;
    public const int LICORICE_3 = 35;
    public const int LICORICE_4 = 36;
    public const int LICORICE_STATIC = 45;
    public const int LICORICE_STATIC_2 = 46;
    public const int LICORICE_STATIC_3 = 47;
    public const int LICORICE_STATIC_4 = 48;
    public const int CHOCOLATE_WAFER = 14;
    public const int CHOCOLATE_WAFER_2 = 15;
    public const int CHOCOLATE_1 = 20;
    public const int CHOCOLATE_2 = 21;
    public const int CHOCOLATE_3 = 22;
    public const int CHOCOLATE_4 = 23;
    public const int CHOCOLATE_5 = 24;
    public const int ACCUMULATED_BOMB = 30;

    public const int SPECIAL_BLOCK = 2;
    public const int SPECIAL_BLOCK2 = 4;
    public const int SPECIAL_HONEY_1 = 11;
    public const int SPECIAL_HONEY_2 = 12;
    public const int SPECIAL_HONEY_3 = 13;
    public const int SPECIAL_HONEY_4 = 14;
    public const int SPECIAL_HONEY_5 = 15;
    public const int SPECIAL_HONEY_6 = 16;
    public const int SPECIAL_GUM = 20;
    public const int SPECIAL_GUM_2 = 21;
    public const int SPECIAL_GUM_3 = 22;
    public const int SPECIAL_GUM_4 = 23;
    public const int SPECIAL_DOUGH = 24;
    public const int SPECIAL_DOUGH_2 = 25;

    /// <summary>
    /// The seven flowerbed pieces 50..56 follow the color order. GetFlowerbedColor maps
    /// FLOWERBED_PIECE_n to the n-th color, starting with BLUE.
    /// </summary>
    public const int FLOWERBED_PIECE_0 = 50;
    public const int FLOWERBED_PIECE_1 = 51;
    public const int FLOWERBED_PIECE_2 = 52;
    public const int FLOWERBED_PIECE_3 = 53;
    public const int FLOWERBED_PIECE_4 = 54;
    public const int FLOWERBED_PIECE_5 = 55;
    public const int FLOWERBED_PIECE_6 = 56;

    public const int FIREFLY_PIECE = 60;

    public const int STASIS_PIECE = 70;

    public const int CAKE_PIECE = 71;

    // TILE
    public const int TILE_1 = 1;
    /// <summary>
    /// Tile codes are numbered separately from chip type codes, so TILE_JAM (7) must only be
    /// compared with tile values, as IsTileJam does.
    /// </summary>
    public const int TILE_2 = 2;
    public const int TILE_3 = 3;
    public const int TILE_GOLD = 4;
    public const int TILE_SILVER = 5;
    public const int TILE_BRONZE = 6;
    public const int TILE_JAM = 7;

    // GENERATOR
    public const int GENERATOR = -1;

    /// <summary>
    /// определяет соответствует ли фишка одному из вариантов матча
    /// </summary>
    public static bool IsColorChipType(int type)
    {
      // Worked cases: 6 (DARKBLUE) gives true, 7 (UNBREAKABLE_TYPE) gives false, 8 (COOKIE_TYPE)
      // gives false, and negative codes such as GENERATOR (-1) give false.
      return type >= 0 && type <= 6;
    }

    public static bool IsUnbreakableType(int type)
    {
      return type == UNBREAKABLE_TYPE;
    }

    #region Licorice
    public static bool IsLicorice(int type)
    {
      // Only the four movable licorice codes 13, 34, 35 and 36 match. The static variants 45..48
      // are tested separately by IsLicoriceStatic.
      switch (type)
      {
        case LICORICE:
        case LICORICE_2:
        case LICORICE_3:
        case LICORICE_4:
          return true;
      }

      return false;
    }

    /// <summary>
    /// Maps a licorice code to its level, for example LICORICE_2 (34) gives 2. Any code IsLicorice
    /// rejects falls through the switch to the throw.
    /// </summary>
    public static int GetLicoriceLevel(int type)
    {
      switch (type)
      {
        case LICORICE:
          return 1;
        case LICORICE_2:
          return 2;
        case LICORICE_3:
          return 3;
        case LICORICE_4:
          return 3;
      }

      throw new Exception("GetCookieLevel: invalid type: " + type);
    }
    #endregion

    #region LicoriceStatic
    public static bool IsLicoriceStatic(int type)
    {
      return type == LICORICE_STATIC
          || type == LICORICE_STATIC_2
          || type == LICORICE_STATIC_3
          || type == LICORICE_STATIC_4;
    }

    /// <summary>
    /// Static counterpart of GetLicoriceLevel. LICORICE_STATIC_2 (46) gives 2, and codes outside
    /// 45..48 throw.
    /// </summary>
    public static int GetLicoriceStaticLevel(int type)
    {
      switch (type)
      {
        case LICORICE_STATIC:
          return 1;
        case LICORICE_STATIC_2:
          return 2;
        case LICORICE_STATIC_3:
          return 3;
        case LICORICE_STATIC_4:
          return 3;
      }

      throw new Exception("GetCookieLevel: invalid type: " + type);
    }
    #endregion

    #region Cookie
    public static bool IsVioletType(int type)
    {
      return type == VIOLET_GEM;
    }

    public static bool IsCogwheel(int type)
    {
      return type == COGWHEEL_TYPE;
    }

    /// <summary>
    /// Matches COOKIE_TYPE, COOKIE_TYPE_2 and COOKIE_TYPE_3 (8, 31, 32), the same three codes
    /// GetCookieLevel accepts.
    /// </summary>
    public static bool IsCookie(int type)
    {
      switch (type)
      {
        case COOKIE_TYPE:
        case COOKIE_TYPE_2:
        case COOKIE_TYPE_3:
          return true;
      }

      return false;
    }

    /// <summary>
    /// COOKIE_TYPE_3 (32) gives 3. A code that is not one of the three cookie codes reaches the
    /// throw.
    /// </summary>
    public static int GetCookieLevel(int type)
    {
      switch (type)
      {
        case COOKIE_TYPE:
          return 1;
        case COOKIE_TYPE_2:
          return 2;
        case COOKIE_TYPE_3:
          return 3;
      }

      throw new Exception("GetCookieLevel: invalid type: " + type);
    }

    public static bool IsJarType(int type)
    {
      return type == JAR;
    }
    #endregion

    #region SpiderWeb
    public static bool IsSpiderWebSimple(int type)
    {
      return type == SPIDERWEB_SIMPLE_TYPE;
    }
    #endregion

    #region Stone
    /// <summary>
    /// The stone codes (109, 112, 113, 117, 118) are not contiguous, so membership is tested with a
    /// switch and not with a range check.
    /// </summary>
    public static bool IsStoneType(int type)
    {
      switch (type)
      {
        case Common.STONE_1_TYPE:
        case Common.STONE_2_TYPE:
        case Common.STONE_3_TYPE:
        case Common.STONE_4_TYPE:
        case Common.STONE_5_TYPE: return true;
        default: return false;
      }
    }

    /// <summary>
    /// Levels follow declaration order, so STONE_3_TYPE (113) gives 3 and STONE_5_TYPE (118) gives
    /// 5. Any other code throws.
    /// </summary>
    public static int GetStoneLevel(int type)
    {
      switch (type)
      {
        case Common.STONE_1_TYPE: return 1;
        case Common.STONE_2_TYPE: return 2;
        case Common.STONE_3_TYPE: return 3;
        case Common.STONE_4_TYPE: return 4;
        case Common.STONE_5_TYPE: return 5;
      }

      throw new Exception("GetStoneLevel: invalid type: " + type);
    }
    #endregion

    #region Chocolate
    public static bool IsChocolateType(int type)
    {
      return type == Common.CHOCOLATE_1
          || type == Common.CHOCOLATE_2
          || type == Common.CHOCOLATE_3
          || type == Common.CHOCOLATE_4
          || type == Common.CHOCOLATE_5;
    }

    /// <summary>
    /// CHOCOLATE_1..5 are 20..24 and map to levels 1..5, so for example 22 gives 3. Anything else
    /// throws.
    /// </summary>
    public static int GetChocolateLevel(int type)
    {
      switch (type)
      {
        case Common.CHOCOLATE_1: return 1;
        case Common.CHOCOLATE_2: return 2;
        case Common.CHOCOLATE_3: return 3;
        case Common.CHOCOLATE_4: return 4;
        case Common.CHOCOLATE_5: return 5;
      }

      throw new Exception("GetChocolateLevel: invalid type: " + type);
    }

    #endregion 

    #region SpiderWeb Metal
    /// <summary>
    /// Only the two metal web codes (120, 121) match. The simple web (15) has its own predicate.
    /// </summary>
    public static bool IsSpiderWebMetal(int type)
    {
      return type == Common.SPIDERWEB_METAL_1_TYPE
          || type == Common.SPIDERWEB_METAL_2_TYPE;
    }

    /// <summary>
    /// SPIDERWEB_METAL_2_TYPE gives 2. A code other than the two metal webs throws.
    /// </summary>
    public static int GetSpiderWebMetalLevel(int type)
    {
      switch (type)
      {
        case Common.SPIDERWEB_METAL_1_TYPE: return 1;
        case Common.SPIDERWEB_METAL_2_TYPE: return 2;
      }

      throw new Exception("GetSpiderWebMetalLevel: invalid type: " + type);
    }
    #endregion

    #region Spider
    public static bool IsSpider(int type)
    {
      return type == Common.SPIDER_TYPE;
    }
    #endregion

    #region Extra Moves Type
    public static bool IsExtraMoves(int type)
    {
      return type == Common.ADD_MOVES_TYPE_1
          || type == Common.ADD_MOVES_TYPE_2
          || type == Common.ADD_MOVES_TYPE_3
          || type == Common.ADD_MOVES_TYPE_4
          || type == Common.ADD_MOVES_TYPE_5;
    }

    /// <summary>
    /// ADD_MOVES_TYPE_4 (43) gives 4, and codes outside 40..44 throw.
    /// </summary>
    public static int GetExtraMovesLevel(int type)
    {
      switch (type)
      {
        case Common.ADD_MOVES_TYPE_1: return 1;
        case Common.ADD_MOVES_TYPE_2: return 2;
        case Common.ADD_MOVES_TYPE_3: return 3;
        case Common.ADD_MOVES_TYPE_4: return 4;
        case Common.ADD_MOVES_TYPE_5: return 5;
      }

      throw new Exception("GetExtraMovesLevel: invalid type: " + type);
    }
    #endregion

    public static bool IsBonusBox(int type)
    {
      return type == BONUS_BOX;
    }

    public static bool IsClockHost(int type)
    {
      return type == CLOCK_HOST;
    }

    /// <summary>
    /// Works on a chip object rather than a code and reads the HasIngredientPenguin flag from its
    /// Properties. A null chip throws NullReferenceException.
    /// </summary>
    public static bool ChipIsIngredientPenguin(Chip chip)
    {
      return chip.Properties.HasIngredientPenguin;
    }

    /// <summary>
    /// Returns the chip's Properties.HasArrow flag. A null chip throws.
    /// </summary>
    public static bool ChipIsIceCream(Chip chip)
    {
      return chip.Properties.HasArrow;
    }

    #region Flowerbed
    public static bool IsFlowerbed(int type)
    {
      return type == FLOWERBED_PIECE_0
          || type == FLOWERBED_PIECE_1
          || type == FLOWERBED_PIECE_2
          || type == FLOWERBED_PIECE_3
          || type == FLOWERBED_PIECE_4
          || type == FLOWERBED_PIECE_5
          || type == FLOWERBED_PIECE_6;
    }

    /// <summary>
    /// FLOWERBED_PIECE_3 (53) gives ChipColor.ORANGE. Codes outside 50..56 reach the throw.
    /// </summary>
    public static ChipColor GetFlowerbedColor(int type)
    {
      switch (type)
      {
        case FLOWERBED_PIECE_0: return ChipColor.BLUE;
        case FLOWERBED_PIECE_1: return ChipColor.YELLOW;
        case FLOWERBED_PIECE_2: return ChipColor.GREEN;
        case FLOWERBED_PIECE_3: return ChipColor.ORANGE;
        case FLOWERBED_PIECE_4: return ChipColor.RED;
        case FLOWERBED_PIECE_5: return ChipColor.PURPLE;
        case FLOWERBED_PIECE_6: return ChipColor.DARKBLUE;
      }

      throw new Exception("GetFlowerbedColor: invalid type: " + type);
    }
    #endregion
    #region Ingredients
    public static bool IsIngredientType(int type)
    {
      return type == INGREDIENT;
    }

    /// <summary>
    /// Takes an ingredient sub-type such as INGREDIENT_HONEY_CAT, not a chip type. A chip that is
    /// an ingredient has the chip type INGREDIENT (9), which IsIngredientType checks.
    /// </summary>
    public static bool IsIngredientBee(int ingredientType)
    {
      return ingredientType == Common.INGREDIENT_HONEY_CAT;
    }

    /// <summary>
    /// Same input kind as IsIngredientBee. It matches INGREDIENT_CAT (1), which shares its value
    /// with YELLOW but belongs to a separate numbering.
    /// </summary>
    public static bool IsIngredientPenguin(int ingredientType)
    {
      return ingredientType == Common.INGREDIENT_CAT;
    }
    #endregion

    #region TileJam
    /// <summary>
    /// Expects a tile value, not a chip type code.
    /// </summary>
    public static bool IsTileJam(int tile)
    {
      return tile == Common.TILE_JAM;
    }
    #endregion

    public static bool IsAccumuluatedBomb(int type)
    {
      return type == ACCUMULATED_BOMB;
    }

    public static bool IsDonutBox(int type)
    {
      return type == DONUT_ROOT || type == DONUT_CHILD;
    }
  }
}
