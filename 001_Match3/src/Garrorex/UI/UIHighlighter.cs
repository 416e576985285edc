/*
 * Lifts chosen UI objects above the rest of their canvas and later puts them back. Highlight gives
 * each object its own Canvas with override sorting, plus a GraphicRaycaster, and can move it under
 * another parent. Before changing anything, it records the object's previous Canvas and raycaster
 * settings, parent and sibling index in one record per object. Remove uses those records to
 * restore the object. _highlightedInfo is the state shared between the two halves. Each Highlight
 * call replaces it, so Release only restores the most recent set. Release then sets it to null,
 * which makes a second Release a no-op.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace Garrorex.UI
{
    public class UIHighlighter : MonoBehaviour
    {
        /// <summary>
        /// Null means nothing is highlighted. Ignore also treats a list whose objects have all been
        /// destroyed as having nothing to apply or release.
        /// </summary>
        [ShowInInspector][ReadOnly] private List<HighlightInfo> _highlightedInfo;
		
        /// <summary>
        /// Base sorting order for highlighted objects. The object at list index z gets Order + z,
        /// so with Order 150 three objects get 150, 151 and 152, and each later object draws above
        /// the earlier ones.
        /// </summary>
        public int Order = 150;
        
        public void Highlight( GameObject go, Transform changeParentTo = null )
        {
            // Wraps the single object in a one-element list so both overloads share the same path.
            Highlight( new List<GameObject>() {go}, changeParentTo );
        }
        
        public void Highlight( List<GameObject> gameObjects, Transform changeParentTo = null )
        {
            _highlightedInfo = new List<HighlightInfo>();
            // A null list leaves an empty record list, so Ignore returns true and no object is
            // touched.
            if (gameObjects != null)
            {
	            for (var z = 0; z < gameObjects.Count; z++)
	            {
		            var info = new HighlightInfo()
		            {
			            GameObject = gameObjects[z],
			            ChangeParentTo = changeParentTo,
			            CanvasOrder = Order + z,
		            };
		            _highlightedInfo.Add( info );
	            }
            }
            HighlightInternal();
        }
        
        private void HighlightInternal()
        {
            // Skips all work when there is no record with a live object.
            if ( Ignore() ) return;
            Add( _highlightedInfo );
        }

        private void Add( List<HighlightInfo> info )
        {
            foreach ( var i in info ) {
                Add( i );
            }
        }

        private void Add( HighlightInfo info )
        {
            // Null records and destroyed objects are skipped here and again in Remove.
            if ( info == null || info.GameObject == null ) return;
            var goState = info.GameObject.activeSelf; 
            // An inactive object is switched on while its components are changed and switched back
            // off at the end, so its active state is the same afterwards.
            if ( !goState )
            {
                info.GameObject.SetActive(true);
            }
            
            // Existing Canvas values are saved before they are overwritten, so Remove can restore
            // them. A null here tells Remove that the Canvas is added by this class and must be
            // disabled or destroyed instead.
            info.ExistingCanvas = info.GameObject.GetComponent<Canvas>();
            if ( info.ExistingCanvas != null ) {
                info.CanvasWasEnabled = info.ExistingCanvas.enabled;
                info.OverrideSorting = info.ExistingCanvas.overrideSorting;
                info.SortingOrder = info.ExistingCanvas.sortingOrder;
            }
            info.ExistingRaycaster = info.GameObject.GetComponent<GraphicRaycaster>();
            if ( info.ExistingRaycaster != null ) info.RaycasterWasEnabled = info.ExistingRaycaster.enabled;
            
            // Reuses a Canvas already on the object, otherwise adds one. Either way it is forced
            // on with override sorting at the record's order.
            var canvasUI = GetOrAddComponent<Canvas>( info.GameObject );
            canvasUI.enabled = true;
            canvasUI.overrideSorting = true;
            canvasUI.sortingOrder = info.CanvasOrder;
			
            GetOrAddComponent<GraphicRaycaster>( info.GameObject ).enabled = true;
            // Adds a new HighlightedCanvasBehavior, which keeps overrideSorting switched on every
            // frame.
            info.GameObject.AddComponent<HighlightedCanvasBehavior>().SetCanvas(canvasUI);
            
            // Only when a new parent is given: the old parent and sibling index are stored first.
            // Moving the object to the last sibling makes it draw after its new siblings.
            if ( info.ChangeParentTo != null ) {
                info.Parent = info.GameObject.transform.parent;
                info.SiblingIndex = info.GameObject.transform.GetSiblingIndex();
                info.GameObject.transform.SetParent( info.ChangeParentTo );
                info.GameObject.transform.SetAsLastSibling();
            }

            if ( !goState )
            {
                info.GameObject.SetActive(false);
            }
        }
		
        private void Remove( bool destroyCanvas )
        {
            foreach ( var i in _highlightedInfo ) {
                Remove( i, destroyCanvas );
            }
        }

        private void Remove( HighlightInfo info, bool destroyCanvas )
        {
            if ( info == null || info.GameObject == null ) return;
			
            // Without destroyCanvas, components added by Add stay on the object but are disabled.
            // The next Highlight's GetOrAddComponent reuses them.
            if (!destroyCanvas)
            {
                if ( info.ExistingRaycaster == null ) info.GameObject.GetComponent<GraphicRaycaster>().enabled = false;
                if ( info.ExistingCanvas == null ) info.GameObject.GetComponent<Canvas>().enabled = false;
            }
            else
            {
                // The raycaster is removed before the Canvas because GraphicRaycaster requires a
                // Canvas on the same object. DestroyImmediate makes both disappear in this frame.
                if ( info.ExistingRaycaster == null ) DestroyImmediate(info.GameObject.GetComponent<GraphicRaycaster>());
                if ( info.ExistingCanvas == null ) DestroyImmediate(info.GameObject.GetComponent<Canvas>());
            }
				
            // The behavior is removed before the saved values are restored; otherwise its
            // LateUpdate would switch overrideSorting back on.
            var behavior = info.GameObject.GetComponent<HighlightedCanvasBehavior>(); 
            if(behavior != null)
            {
	            DestroyImmediate(behavior);
            }
            
            // Components that existed before the highlight get back their recorded enabled state,
            // override flag and sorting order.
            if ( info.ExistingRaycaster != null ) info.ExistingRaycaster.enabled = info.RaycasterWasEnabled;
            if ( info.ExistingCanvas != null ) {
                info.ExistingCanvas.enabled = info.CanvasWasEnabled;
                info.ExistingCanvas.overrideSorting = info.OverrideSorting;
                info.ExistingCanvas.sortingOrder = info.SortingOrder;
            }
				
            // Restores the parent and sibling index only for objects that Add actually moved.
            if ( info.ChangeParentTo != null ) {
                info.GameObject.transform.SetParent( info.Parent );
                info.GameObject.transform.SetSiblingIndex( info.SiblingIndex );
            }
        }

        private static T GetOrAddComponent<T>(GameObject go) where T : Component
        {
            return go.GetOrAddComponent<T>();
        }
        
        /// <summary>
        /// By default, added components are kept disabled. Passing true destroys them. Clearing the
        /// list afterwards stops a repeated call from touching the objects again.
        /// </summary>
        public void Release(bool destroyCanvas=false)
        {
            if ( Ignore() ) return;
            Remove(destroyCanvas);
            _highlightedInfo = null;
        }

        private bool Ignore()
        {
            // True when there are no records, or when every recorded object has been destroyed.
            return _highlightedInfo == null || !_highlightedInfo.Any( a => a.GameObject != null );
        }
        
        private void OnDisable()
        {
            // Disabling the highlighter releases everything and destroys the components it added.
            Release(true);
        }

        /// <summary>
        /// Per-object record: the request (object, new parent, order) plus the prior state needed
        /// to undo it.
        /// </summary>
        private class HighlightInfo
        {	
            public GameObject GameObject;
            public Transform ChangeParentTo;
            public Transform Parent;
            public int SiblingIndex;
            public int CanvasOrder;
            public Canvas ExistingCanvas;
            public bool CanvasWasEnabled;
            public bool OverrideSorting;
            public int SortingOrder;
            public GraphicRaycaster ExistingRaycaster;
            public bool RaycasterWasEnabled;
        }
        
        /// <summary>
        /// Re-forces overrideSorting on the highlight Canvas each LateUpdate for as long as the
        /// highlight lasts.
        /// </summary>
        private class HighlightedCanvasBehavior : MonoBehaviour
        {
	        private Canvas _canvas;

	        public void SetCanvas(Canvas canvas)
	        {
		        _canvas = canvas;
	        }
	        
	        private void OnDisable()
	        {
		        // For an object that Add had to activate temporarily, switching it back off at the
		        // end of Add triggers this, so such an object loses the behavior straight away.
		        Destroy(this);
	        }
	        
	        private void LateUpdate()
	        {
		        if (_canvas != null)
		        {
			        _canvas.overrideSorting = true;
		        }
	        }
        }
    }
    
}
