using System;

/// <summary>
/// Комманда является результатом, выполнения которой мы ожидаем. При вызове комманды и неуспешном выполнении объекта этого типа, комманда будет вызвана повторно с новыми данными.
/// PostCheck в этом случае не предусмотрена
/// </summary>
public class RequirementCheckFunc
{
    /// <summary>
    /// The check is not run here; it is invoked later, when the preconditions are evaluated.
    /// </summary>
    public readonly Func<RequirementCheckResult> CheckFunc;
    public readonly RequirementCheckFailureBehavior FailureBehavior;
    
    public RequirementCheckFunc(Func<RequirementCheckResult> func, RequirementCheckFailureBehavior failureBehavior)
    {
        CheckFunc = func;
        FailureBehavior = failureBehavior;
    }
}
