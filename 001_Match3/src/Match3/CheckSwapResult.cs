/*
 * Swap check results; CAN_SWAP is 0 and the other five name refusal reasons.
 */
namespace Match3 {
    public enum CheckSwapResult {
        CAN_SWAP,
    	NOT_NEAR,
    	NO_CELL,
    	NO_CHIP,
    	CANT_SWAP_NOW,
    	WALL_BETWEEN_EXISTS
    }
}
