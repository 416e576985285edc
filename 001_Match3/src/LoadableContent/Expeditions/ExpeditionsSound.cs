/*
 * Expedition sound identifiers with explicit values 0 to 23, grouped by use, plus exp_main at
 * 10000.
 */
namespace LoadableContent.Expeditions
{
    public enum ExpeditionsSound
    {
        /// <summary>
        /// none is 0, so an unset value maps to it.
        /// </summary>
        none = 0,

        exp_beach = 1,
        exp_forest = 2,
        
        window_close = 3,
        window_open = 4,
        
        button_click = 5,
        
        star_flight = 6,
        
        build_gate = 7,
        building_house = 8,
        open_chest = 9,
        drop_chest = 10,
        
        dynamite_installation = 11,
        dynamite_timer = 12,
        explosion_chargeable = 13,
        explosion_dynamite = 14,
        
        chop_wood = 15,
        drop_wood = 16,
        
        cut_stone = 17,
        drop_stone = 18,
        
        cut_bushes = 19,
        drop_bushes = 20,
        
        digging_grass = 21,
        drop_grass = 22,
        
        drop_fruits = 23,
        
        /// <summary>
        /// exp_main sits far outside the 1 to 23 run, so new sounds can take 24 onward without
        /// colliding.
        /// </summary>
        exp_main = 10000
    }
}
