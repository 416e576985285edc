namespace Weldavo.Core.Interfaces
{
    public interface IValidatable
    {
        void OnValidate();
    }
}
