// Stand-in for the ironSource ad SDK's rewarded placement (IronSourcePlacement): the game's ad callbacks take one,
// but no ad is ever available here, so none is ever made and the game reads none of its members.
public class IronSourcePlacement
{
}
