/*
 * Draws a debug overlay for an isometric grid as one stretched diamond mesh whose shader tiles a
 * cell texture and tints cells from a color map. GenerateMatrix builds the color texture and the
 * mesh once, guarded by IsInitialized; Clear destroys the mesh and resets the flag. Initialize
 * must supply GridData first, because both the texture and the mesh are sized from it. Cell colors
 * are written into a cached pixel array and flagged as changed, and LateUpdate uploads that array
 * to the texture at most once per frame. GridElementAdapter wraps a bare grid position as an
 * IGridElement.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Rendering;

namespace Expeditions.Map
{
    public class GizmosIsometricGrid : IsometricGridBase
    {
        /// <summary>
        /// Shader property ids for the tile counts and the color map texture, looked up once for
        /// all instances.
        /// </summary>
        private static readonly int TileX = Shader.PropertyToID("_TileX");
        private static readonly int TileY = Shader.PropertyToID("_TileY");
        private static readonly int ColorMap = Shader.PropertyToID("_ColorMap");

        public bool IsInitialized;
        /// <summary>
        /// Set by pixel writes and by CleanMatrix; LateUpdate uploads the pixels and clears it.
        /// </summary>
        private bool _colorTextureChanged;

        private GameObject _meshGO;

        /// <summary>
        /// CPU-side copy of the color map, read from the texture once and reused. Every edit goes
        /// into this array, not into the texture directly.
        /// </summary>
        private Color32[] _colorMapPixels;
        private Texture2D _colorMap;

        [SerializeField]
        public Texture _cellTexture;

        public override void Clear()
        {
            base.Clear();

            Destroy(_meshGO);
            // Resetting the flag lets the next GenerateMatrix build a new texture and mesh.
            IsInitialized = false;
        }

        public void GenerateMatrix()
        {
            if (IsInitialized)
                return;

            GenerateTexture();
            GenerateMesh();
            // Starts every cell transparent.
            CleanMatrix();

            IsInitialized = true;
        }

        private void GenerateTexture()
        {
            // Two texels per cell in each axis, so a 5x3 grid gets a 10x6 texture. Mipmaps are
            // off.
            _colorMap = new Texture2D(GridData.X * 2, GridData.Y * 2, TextureFormat.RGBA32, false);
        }

        private void GenerateMesh()
        {
            _meshGO = new GameObject("GridMesh");
            _meshGO.transform.SetParent(transform);
            _meshGO.transform.localPosition = Vector3.zero;
            _meshGO.transform.localRotation = Quaternion.identity;
            // The quad is scaled by the cell counts, and the material below receives the same
            // counts as TileX and TileY.
            _meshGO.transform.localScale = new Vector3(GridData.X, GridData.Y, 1);

            _meshGO.isStatic = true;

            // A diamond 2*Size wide and Size tall, listed as bottom, left, right and top corners.
            var vertices = new System.Collections.Generic.List<Vector3>
            {
                new Vector3(0f + 0, 0), // 0
                new Vector3(0 - Size, Size / 2), // 1
                new Vector3(0 + Size, Size / 2), // 2
                new Vector3(0, Size) // 3
            };
            // Two triangles split the diamond along its bottom-to-top diagonal.
            var triangles = new System.Collections.Generic.List<int>
            {
                0, 1, 3,
                0, 3, 2,
            };
            // UVs map bottom to (0,0), left to (0,1), right to (1,0) and top to (1,1), so the
            // texture's axes run along the diamond's edges.
            var uv = new System.Collections.Generic.List<Vector2>()
            {
                new Vector3(0, 0),
                new Vector3(0, 1),
                new Vector3(1, 0),
                new Vector3(1, 1),
            };

            var mesh = new Mesh
            {
                vertices = vertices.ToArray(),
                triangles = triangles.ToArray(),
                uv = uv.ToArray()
            };

            _meshGO.AddComponent<MeshFilter>().mesh = mesh;
            var renderer = _meshGO.AddComponent<MeshRenderer>();
            renderer.material = new Material(Shader.Find("Custom/Unlit/TiledTextureWithColor"));
            // Reading renderer.material gives this renderer's own material instance, so the
            // settings below affect only this grid.
            var material = renderer.material;
            material.color = new Color(1, 1, 1, 0.7f);
            material.SetFloat(TileX, GridData.X);
            material.SetFloat(TileY, GridData.Y);
            material.mainTexture = _cellTexture;
            material.SetTexture(ColorMap, _colorMap);

            // Probes, shadows, motion vectors and occlusion are all switched off for this flat
            // overlay.
            renderer.lightProbeUsage = LightProbeUsage.Off;
            renderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
            renderer.shadowCastingMode = ShadowCastingMode.Off;
            renderer.receiveShadows = false;
            renderer.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
            renderer.allowOcclusionWhenDynamic = false;
        }

        private void ChangeColorMapPixel(GridPosition pos, Color color)
        {
            // Ignored until GenerateMatrix has run.
            if(!IsInitialized)
                return;
            
            _colorTextureChanged = true;

            int texWidth = GridData.X * 2;

            // Each cell owns a 2x2 texel block, and one texture row is texWidth texels long.
            // Example: grid width 5, cell (1,2) gives texWidth 10, pus1 2 and pus2 4, so indices
            // 42, 43, 52 and 53 are written.
            int pus1 = pos.X * 2;
            int pus2 = pos.Y * 2;

            int lnWidth = pus2 * texWidth;

            var pixels = GetPixels();
            
            if(pixels == null)
                return;
            
            pixels[lnWidth + pus1] = color;
            pixels[lnWidth + pus1 + 1] = color;
            pixels[(pus2 + 1) * texWidth + pus1] = color;
            pixels[(pus2 + 1) * texWidth + pus1 + 1] = color;
        }

        /// <summary>
        /// Clears the cached pixels to transparent. The texture itself changes in the next
        /// LateUpdate.
        /// </summary>
        public void CleanMatrix()
        {
            var pixels = GetPixels();

            if(pixels == null)
                return;
            
            for (var i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Color.clear;
            }

            _colorTextureChanged = true;
        }

        private void LateUpdate()
        {
            // Nothing is uploaded until a change is flagged, and nothing before the texture
            // exists.
            if (!_colorTextureChanged || _colorMap == null)
                return;

            var pixels = GetPixels();

            if(pixels == null)
                return;
            
            // Apply sends the pixels to the GPU. Clearing the flag makes later frames skip the
            // upload until the next edit.
            _colorMap.SetPixels32(pixels);
            _colorMap.Apply();
            _colorTextureChanged = false;
        }

        private Color32[] GetPixels()
        {
            // Read from the texture on first use only; later calls return the same array.
            if (_colorMapPixels == null)
            {
                _colorMapPixels = _colorMap.GetPixels32();
            }

            return _colorMapPixels;
        }
        
        public void SetState(GridPosition position, GridElementState state)
        {
            SetColor(position, StateToColor(state));
        }

        private Color StateToColor(GridElementState state)
        {
            // Empty maps to transparent, Available to green and Unavailable to red; any other
            // value throws.
            switch (state)
            {
                case GridElementState.Empty:
                    return Color.clear;
                case GridElementState.Available:
                    return Color.green;
                case GridElementState.Unavailable:
                    return Color.red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }

        [Button]
        public void SetEmpty(GridPosition position)
        {
            SetState(position, GridElementState.Empty);
        }

        [Button]
        public void SetAvailable(GridPosition position)
        {
            SetState(position, GridElementState.Available);
        }

        [Button]
        public void SetUnavailable(GridPosition position)
        {
            SetState(position, GridElementState.Unavailable);
        }
        public void SetColor(GridPosition position, Color color)
        {
            ChangeColorMapPixel(position, color);
        }
    }
    
    /// <summary>
    /// Element with no scene object: GetRoot returns null, and equality compares only the grid
    /// position.
    /// </summary>
    internal class GridElementAdapter : IGridElement, IEquatable<IGridElement>
    {
        public GridElementAdapter(GridPosition position)
        {
            _position = position;
        }

        public GridPosition ClickedGridElement()
        {
            return _position;
        }

        public GameObject GetRoot()
        {
            return null;
        }

        public bool Equals(IGridElement other)
        {
            return other != null && _position.Equals(other.ClickedGridElement());
        }
        private GridPosition _position;
    }
}
