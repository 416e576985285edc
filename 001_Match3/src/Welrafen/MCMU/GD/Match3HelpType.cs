/*
 * Match-3 help topics numbered 1 to 22, so zero matches no topic.
 */
using Match3;

namespace Welrafen.MCMU.GD
{
	public enum Match3HelpType
	{
		Ice = 1,
		Chocolate = 2,
		Lower_Ingredient = 3,
		Rainbow_Rainbow = 4,
		Block = 5,
        Cookie = 6,
        Honey_Cat = 7,  // one message for two different locations with Honey and with Cats
        Gum = 8,
        Flowerbed = 9,
        Destructible_Wall = 10,
        Jam = 11,
        Jar = 12,
        Add_Moves = 13,
        Licorice = 14,
        Firefly = 15,
        Licorice_Static = 16,
        Ice_Cream = 17,
        Blanket = 18,
        Owl = 19,
        Portals = 20,
        Dough = 21,
        /// <summary>
        /// Every value is explicit, so a new topic needs its own number; DonutsBox at 22 is
        /// currently the highest.
        /// </summary>
        DonutsBox = 22
        
    }
}
