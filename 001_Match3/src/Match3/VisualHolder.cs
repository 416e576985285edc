using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Логический объект поля, у которого есть визуальное представление на сцене.
    /// </summary>
    public abstract class VisualHolder
    {
        public GameObject GameObject { get; private set; }

        public virtual void SetGameObject(GameObject go)
        {
            GameObject = go;
        }
    }
}
