/*
 * Holds the settings for generating one chip: a base type, counters for layered obstacles, flags
 * for special chips, bonus kinds, and the flowerbed, ingredient and donut-box data. ToString turns
 * these settings into a readable multi-line summary.
 */
namespace Match3
{
    public class ChipGenerateData
    {
        public int Type;
        public int Gum;
        public int Block;
        public int Honey;
        public int Dough;

        public bool Arrow;
        public bool MagicBall;
        public bool TimeBomb;
        public bool Petard;
        public bool Tornado;

        public BonusType Bonus;
        public BonusType BonusBoxType;
        public FlowerbedObjectData flowerbed;
        public IngredientObjectData ingredient;
        public int gumJar;

        public int DonutBox;

        /// <summary>
        /// Always writes Type. Each other field is added only when set: counters above zero, flags
        /// that are true, bonuses other than NONE, and a non-null flowerbed. For example, Type 2
        /// with Gum 1 gives "Type: 2 \nGum: 1 \n".
        /// </summary>
        public string ToString()
        {
            string r = "";

            r += $"Type: {Type} \n";

            if(Gum > 0) { r += $"Gum: {Gum} \n"; }
            if(Block > 0) { r += $"Block: {Block} \n"; }
            if(Arrow) { r += $"Arrow:  \n"; }
            if(MagicBall) { r += $"MagicBall:  \n"; }
            if(TimeBomb) { r += $"TimeBomb:  \n"; }
            if(Petard) { r += $"Petard:  \n"; }
            if(Tornado) { r += $"Tornado:  \n"; }
            if(Bonus != BonusType.NONE) { r += $"Bonus: {Bonus} \n"; }
            if(BonusBoxType != BonusType.NONE) { r += $"BonusBox: {BonusBoxType} \n"; }
            if(Honey > 0) { r += $"Honey: {Honey} \n"; }
            if(Dough > 0) { r += $"Dough: {Dough} \n"; }
            if(flowerbed != null) { r += $"Flowerbed {flowerbed.Color} {flowerbed.level}\n"; }
            if(DonutBox > 0) { r += $"DonutBox: {DonutBox}\n"; }
            

            return r;
        }
    }
}
