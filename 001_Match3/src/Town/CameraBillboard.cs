/*
 * Makes this object copy the camera's rotation every frame, in edit mode as well. It falls back to
 * its own transform and to the main camera when the fields are empty.
 */
using UnityEngine;

namespace Town
{
    [ExecuteInEditMode]
    public class CameraBillboard : MonoBehaviour
    {
        [SerializeField] private Transform _cameraTransform;
        [SerializeField] private Transform _transform;
    
        private void OnValidate()
        {
            if (_transform == null)
			{
				_transform = this.transform;
			}
        }

        private void OnEnable()
        {
            if (_cameraTransform == null)
            {
                // Camera.main only finds a camera tagged MainCamera.
                _cameraTransform = Camera.main.transform;
            }
        }

        private void Update()
        {
            if ( _cameraTransform == null ) return;
            _transform.rotation = _cameraTransform.rotation;
        }
    }
}
