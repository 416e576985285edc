namespace Match3
{
    public enum HitReasonType
    {
        StandartMatch,
        Match3,
        Match4l,
        Match5l,
        MatchCross,
        Neighbour,
        BombExplostion,
        BlastExplosion,
        CrossExplosion,
        Lightning,
        VioletExplosion,
        AccumulatedBombExplosion,
        AccumulatedBombMatch,
        PetardFly,
        TornadoMove,
        ClockExplosion,
        ClockRedispatch,
        ChargingMechanismActivated,
        TrickBomb,
        TrickColor,
        TrickHummer,
        TrickPurge,
    }
}
