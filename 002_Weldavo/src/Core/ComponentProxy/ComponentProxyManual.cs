/*
 * Manages a component of type T that is either linked directly or created on demand from a prefab
 * under this object's transform. Create returns the linked component if any, otherwise the
 * existing instance's component; failing both, it instantiates the prefab through the lifecircle
 * behaviour from Options, applies Options, resets the local transform and calls OnInitInstance.
 * Destroy reverses this through OnDeinitInstance and the same behaviour, and Recreate runs both in
 * turn. Reading Instance or Component calls Create, so merely reading them can instantiate the
 * prefab.
 */
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using Weldavo.Core.Interfaces;
using Weldavo.Core.LifeCircles;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Weldavo.Core.ComponentProxy
{
    public abstract class ComponentProxyManual<T> : ComponentProxyBase, IValidatable where T : UnityEngine.Component
    {
        /// <summary>
        /// The prefab and the linked component disable each other in the inspector, so normally
        /// only one source is set; if both are, the linked component wins in Create.
        /// </summary>
        [SerializeField]
        [DisableIf(nameof(LinkedCompoenentExists))]
        [FoldoutGroup("Source", int.MaxValue - 4)]
        [PreviewField]
        protected GameObject _prefab;

        [SerializeField]
        [DisableIf(nameof(PrefabExists))]
        [FoldoutGroup("Source", int.MaxValue - 4)]
        [InfoBox("Ignore instancing (manual)")]
        protected T _linkedCompoenent;

        /// <summary>
        /// Filled by Create and cleared by Destroy; read-only in the inspector.
        /// </summary>
        [SerializeField]
        [FoldoutGroup("Runtime", int.MaxValue - 3)]
        [ReadOnly]
        protected GameObject _instance;

        [SerializeField]
        [FoldoutGroup("Runtime", int.MaxValue - 3)]
        [ReadOnly]
        protected T _component;

        [FoldoutGroup("Options", int.MaxValue - 1)]
        public ComponentProxyOptions Options = new ComponentProxyOptions();

        public GameObject Instance
        {
            get
            {
                Create();
                return _instance;
            }
        }

        private T InnerComponent
        {
            get
            {
                // Uses Unity's Object bool conversion, so a destroyed linked component counts as
                // absent and the created one is used.
                return _linkedCompoenent ? _linkedCompoenent : _component;
            }
        }

        public bool IsComponentExists
        {
            get
            {
                return this.InnerComponent != null;
            }
        }

        public T Component
        {
            // Same lazy path as Instance: returns Create's result, which may be null.
            get { return Create(); }
        }

        public virtual void OnValidate()
        {
            ClearIfPrefab();
            Options.OnValidate(this.gameObject);
        }

        private bool PrefabExists()
        {
            return _prefab != null;
        }

        private bool LinkedCompoenentExists()
        {
            return _linkedCompoenent != null;
        }

        public void DataChanged()
        {
            // Data changes are handled by a full rebuild.
            Recreate();
        }

        private void ClearIfPrefab()
        {
        }

        protected bool IsPrefabAsset()
        {
            return this.gameObject.IsPrefab();
        }

        protected void TryInitInstance()
        {
            // Logs and skips initialisation when no instance exists.
            if (_instance == null)
            {
                Debug.LogFormat("{0} ({1} -> {2}) but instance doesn`t have {3}", this.GetType().Name, this.name, Instance.name, typeof(T).Name);
                return;
            }
            OnInitInstance();
        }

        private void TryDenitInstance()
        {
            OnDeinitInstance();
        }

        protected virtual void OnInitInstance()
        {
        }

        protected virtual void OnDeinitInstance()
        {

        }

        private void SetDontSaveEditor()
        {
        }

        private void TryAutoHideEditor()
        {
        }

        void ClearTempVariables()
        {
            _instance = null;
            _component = null;
        }

        public override void Recreate()
        {
            // Destroy runs first, so Create finds no instance and builds a fresh one.
            Destroy();
            Create();
        }

        protected bool IsEditorTime()
        {
            return Application.isPlaying == false;
        }

        public bool IsInstanceExists()
        {
            return _instance != null;
        }

        bool IsEditorTimeAndInstanceExists()
        {
            return IsEditorTime() && IsInstanceExists();
        }

        public void CreateOrDestroy(bool create)
        {
            if (create)
            {
                Create();
            }
            else
            {
                Destroy();
            }
        }

        [Button]
        [ContextMenu("Create")]
        [FoldoutGroup("Actions", int.MaxValue - 2)]
        public T Create()
        {
            if (InnerComponent != null)
            {
                return InnerComponent;
            }

            // An existing instance is reused even if its component is null, so the prefab is never
            // instantiated twice.
            if (_instance != null)
            {
                return _component;
            }

            // With neither source set, null is returned and nothing is created.
            if (_prefab == null)
            {
                return null;
            }

            _instance = Options.GetLifecircleBehavior().Create(_prefab, GetRootTransform());
            // A prefab lacking T still leaves _instance set, so later calls return null without
            // instantiating again.
            _component = _instance.GetComponent<T>();
            _instance.SetActive(true);

            SetDontSaveEditor();
            TryAutoHideEditor();

            Options.Apply(this,this._instance, _prefab);

            // Runs after Options.Apply; init then runs on the placed instance.
            _instance.transform.ResetLocalRotation().ResetLocalScale(_prefab.transform).ResetLocalPosition();
            TryInitInstance();
            return _component;
        }

        private Transform GetRootTransform()
        {
            return this.transform;
        }

        [Button]
        [ContextMenu("Destroy")]
        [FoldoutGroup("Actions", int.MaxValue - 2)]
        public void Destroy()
        {
            GameObject toDestroy = _instance;

            // Falls back to the component's object when no instance is recorded; a linked
            // component is held in a separate field and is not destroyed.
            if (toDestroy == null && _component != null)
            {
                toDestroy = _component.gameObject;
            }

            if (toDestroy == null)
            {
                return;
            }

            // Deinit runs before destruction so overrides can still reach the live component.
            TryDenitInstance();
            Options.GetLifecircleBehavior().Destroy(toDestroy);
            // Clearing the fields lets the next Create instantiate again.
            ClearTempVariables();
        }

        [Button]
        [ContextMenu("Show")]
        [FoldoutGroup("Actions", int.MaxValue - 2)]
        [ShowIf(nameof(IsInstanceExists), true)]
        private void Show()
        {
        }

        [Button]
        [ContextMenu("Hide")]
        [FoldoutGroup("Actions", int.MaxValue - 2)]
        [ShowIf(nameof(IsInstanceExists), true)]
        private void Hide()
        {
        }
    }

    /// <summary>
    /// Extensions that point Options at a named LifecircleBehavior asset loaded through
    /// ResourcesProxy; the two differ only in the asset name.
    /// </summary>
    public static class ComponentProxyOptionsExtensions
    {
        public static void SetDefaultBehaviour(this ComponentProxyOptions options)
        {
            options.LifecircleBehavior = ResourcesProxy.Load<LifecircleBehavior>("DefaultLifecircleBehavior");
        }

        public static void SetStandardBehaviour(this ComponentProxyOptions options)
        {
            options.LifecircleBehavior = ResourcesProxy.Load<LifecircleBehavior>("StandardLifecircleBehavior");
        }
    }
}
