namespace GameEvents.Puzzle.UI
{
    /// <summary>
    /// Opened from the bag in the puzzle scene: tells how the coins that open puzzle parts are won, and sends the
    /// player back to the town to play the next level, as the stories' points window does (its own prefab).
    /// </summary>
    public class CNYPointsUI : global::UI.Stories.StoriesPointsUI.StoriesPointsUI
    {
    }
}
