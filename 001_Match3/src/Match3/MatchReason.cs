namespace Match3
{
    // почему поле надо проверить на матчи
    public abstract class MatchReasonBase
    {
        public abstract bool CanCheckNow();

        // клетки, где рождается бонус матча (например, куда игрок передвинул фишку)
        public virtual bool IsPreferredMainPoint(IPoint pos)
        {
            return false;
        }
    }

    // поле изменилось само (упала, родилась, исчезла фишка)
    public class MatchReason_AutoMatch : MatchReasonBase
    {
        private readonly CheckMatchesConditionBase _condition;

        public MatchReason_AutoMatch(CheckMatchesConditionBase condition)
        {
            _condition = condition;
        }

        public override bool CanCheckNow()
        {
            return _condition.Check();
        }
    }

    // игрок поменял местами две фишки
    public class MatchReason_Manual : MatchReasonBase
    {
        private readonly IPoint _pos1;
        private readonly IPoint _pos2;

        public MatchReason_Manual(IPoint pos1, IPoint pos2)
        {
            _pos1 = pos1;
            _pos2 = pos2;
        }

        public override bool CanCheckNow()
        {
            return true;
        }

        public override bool IsPreferredMainPoint(IPoint pos)
        {
            return pos == _pos1 || pos == _pos2;
        }
    }

    public abstract class CheckMatchesConditionBase
    {
        public abstract bool Check();
    }

    public class CheckMatchesCondition_True : CheckMatchesConditionBase
    {
        public override bool Check()
        {
            return true;
        }
    }

    // упавшая фишка дошла до места (падение дальше проверит её снова)
    public class CheckMatchesCondition_ChipNotFalling : CheckMatchesConditionBase
    {
        private readonly Chip _chip;

        public CheckMatchesCondition_ChipNotFalling(Chip chip)
        {
            _chip = chip;
        }

        public override bool Check()
        {
            return _chip == null || !_chip.States.Falling.Exists();
        }
    }
}
