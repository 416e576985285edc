namespace Match3 {

    public enum BonusType {
        /// <summary>
        /// Values are explicit and not in declaration order, for example LIGHTNING 250 next to BOMB
        /// 10, so numeric ranges do not group bonuses.
        /// </summary>
        ANY  			     	= -1,        //Произвольный (не реализованный в бою) вид бонуса
        NONE = 0,

        BLAST  			     	= 1,        //взрыв
        CROSS  				    = 8,		//крест
        LIGHTNING				= 250,		//молния
        BOMB 					= 10,		//бомба
        BIRD					= 11,  		//совенок
        ICE_CREAM 				= 6,	    // мороженое
        ACCUMULATED_BOMB		= 20,
    }
}
