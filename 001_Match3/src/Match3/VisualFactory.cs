/*
 * Static helpers that build board GameObjects for logic objects: cell backgrounds and borders,
 * chips and their model visuals, tuners, walls, teleports with sprite masks, mechanisms and
 * ingredient exits. Most instantiate a prefab through the match-3 resource manager, and a few take
 * one from its cache. Most place it at the object's grid position converted to world space, with a
 * fixed z per kind from 10 for backgrounds down to -3 for tornadoes. Most also link it back with
 * SetGameObject. InitializeCameraPosition centres and sizes the main camera from the grid bounds
 * and the screen aspect.
 */
using UnityEngine;
using Utils;

namespace Match3
{
    public static class VisualFactory
    {
        /// <summary>
        /// Picks the background by checkerboard parity of x + y; for example (2,3) sums to 5 and
        /// uses _Odd, and (-1,0) gives -1 in C#, which is not 0, so it is also odd.
        /// </summary>
        public static GameObject CreateVisualCell(int x, int y, int borderIndex)
        {
            string bgResName = "Prefabs/Match3Elements/PREF_CellBg";
            if ((x + y) % 2 == 0)
            {
                bgResName += "_Even";
            }
            else
            {
                bgResName += "_Odd";
            }

            GameObject bg = M3Core.Instance.ResourceManager.InstantiatePrefab(bgResName);
            bg.transform.position = Match3Utils.GridToWorld(x, y, 10f);

            return bg;
        }

        /// <summary>
        /// The border prefab holds every variant as a child. Only the child named border_ plus
        /// imgInfo.img is kept, and all other children are destroyed. The kept child is mirrored on
        /// x when requested and given a z angle equal to the negative of imgInfo.rotation.
        /// </summary>
        public static GameObject CreateVisualCellBorder(int x, int y, CellBorderImgInfo imgInfo)
        {
            GameObject root = M3Core.Instance.ResourceManager.InstantiatePrefab("Prefabs/Match3Elements/PREF_CellBorder");
            root.transform.position = Match3Utils.GridToWorld(x, y, 9f);
            
            // Object.Destroy takes effect at the end of the frame, so destroying children inside
            // this loop does not disturb the iteration.
            foreach (Transform t in root.transform)
            {
                if (t.name == "border_" + imgInfo.img)
                {
                    if (imgInfo.mirror)
                    {
                        Vector3 s = t.transform.localScale;
                        s.x = -s.x;
                        t.transform.localScale = s;

                    }
                    // Rotation 0 leaves the prefab's own angle; any other value replaces the z
                    // angle rather than adding to it.
                    if (imgInfo.rotation != 0)
                    {
                        Vector3 s = t.transform.localEulerAngles;
                        s.z = -imgInfo.rotation;
                        t.transform.localEulerAngles = s;
                    }
                    continue;
                }
                GameObject.Destroy(t.gameObject);
            }
            return root;
        }

        /// <summary>
        /// The chip object is created, linked and positioned before any model visuals, because
        /// CreateVisualForChipModel parents each model under chip.GameObject.
        /// </summary>
        public static GameObject CreateVisualChip(Chip chip, bool playAppear = false)
        {
            var testVisual = new GameObject("Chip");
            chip.SetGameObject(testVisual);
            chip.ActualizeVisualPosition();

            foreach (var m in chip.Models)
            {
                // create new visual model for logical model
                CreateVisualForChipModel(chip, m, playAppear);
            }

            if (Constants.Instance.DebugChipVisualizer)
            {
                var debug_visualizer = testVisual.AddComponent<DebugChipVisualizer>();
                debug_visualizer.Root = chip;
            }

            return testVisual;
        }

        /// <summary>
        /// Instantiates the model's prefab under the chip's object at local zero and links it. All
        /// of the chip's model visuals are then reordered before OnVisualCreated runs, and the
        /// optional PlayAppear trigger fires last.
        /// </summary>
        public static void CreateVisualForChipModel(Chip chip, ChipModelBase m, bool playAppear = false)
        {
            GameObject modelVisual = M3Core.Instance.ResourceManager.InstantiatePrefab(m.GetPrefabName());

            modelVisual.transform.SetParent(chip.GameObject.transform);
            modelVisual.transform.localPosition = Vector3.zero;
            m.SetGameObject(modelVisual);

            chip.OrderVisualModelsInChip();

            m.OnVisualCreated();

            if (playAppear)
            {
                AnimationHelper.SetAnimationTrigger(modelVisual, "PlayAppear");
            }
        }

        /// <summary>
        /// Places the born visual at z -2. For a TunerBornCommon with a mask requested, a hidden
        /// sprite mask is placed one row below, with y scale 1.
        /// </summary>
        public static void CreateVisualBorn(TunerBornBase born, bool withMask)
        {
            //create borns
            GameObject bornGo = M3Core.Instance.ResourceManager.InstantiatePrefab("Prefabs/Match3Elements/PREF_Tuner_Born");
            bornGo.transform.position = Match3Utils.GridToWorld(born.Pos.X, born.Pos.Y, -2f);
            born.SetGameObject(bornGo);

            if (withMask && born is TunerBornCommon)
            {
                (born as TunerBornCommon).Mask = M3Core.Instance.ResourceManager.InstantiatePrefab("Prefabs/Match3Elements/PREF_SpriteMask");
                var mask = born as TunerBornCommon;
                mask.Mask.transform.position = Match3Utils.GridToWorld(born.Pos.X, born.Pos.Y - 1, -2f);
                var sc = mask.Mask.transform.localScale;
                sc.y = 1;
                mask.Mask.transform.localScale = sc;
                mask.Mask.SetActive(false);
            }
        }

        /// <summary>
        /// The tile prefab depends on whether an undertile is present; ActualizeGameObjectByLevel
        /// is called only after the object is linked.
        /// </summary>
        public static void CreateVisualTunerTile(TunerTile tunerTile, bool haveUndertile)
        {
            // visual
            GameObject tileGO = M3Core.Instance.ResourceManager.InstantiatePrefab(tunerTile.GetPrefabName(haveUndertile));
            tileGO.transform.position = Match3Utils.GridToWorld(tunerTile.Pos.X, tunerTile.Pos.Y, 4f);

            tunerTile.SetGameObject(tileGO);
            tunerTile.ActualizeGameObjectByLevel();
        }


        /// <summary>
        /// The prefab is chosen by the orientation of the wall's position, and the wall is placed
        /// at Pos1 at z -1.
        /// </summary>
        public static void CreateVisualWall(Wall wall)
        {
            //create wall visual
            string wallResName = "Prefabs/Match3Elements/PREF_Wall_";
            if (wall.Pos.IsVertical())
            {
                wallResName += "Vertical";
            }
            else
            {
                wallResName += "Horizontal";
            }
            GameObject wallGO = M3Core.Instance.ResourceManager.InstantiatePrefab(wallResName);
            wallGO.transform.position = Match3Utils.GridToWorld(wall.Pos.Pos1.X, wall.Pos.Pos1.Y, -1f);
            wall.SetGameObject(wallGO);
        }

        /// <summary>
        /// Places the jam at z 7 and links it before HandleAppear, which receives whether to
        /// animate.
        /// </summary>
        public static void CreateVisualTunerJam(TunerJam jam, bool withAnim)
        {
            GameObject jamvusGO = M3Core.Instance.ResourceManager.InstantiatePrefab(jam.GetPrefabName());

            jamvusGO.transform.position = Match3Utils.GridToWorld(jam.Pos.X, jam.Pos.Y, 7f);
            jam.SetGameObject(jamvusGO);

            jam.HandleAppear(withAnim);
        }

        /// <summary>
        /// The blanket is only instantiated and linked; no position is set here.
        /// </summary>
        public static void CreateVisualTunerBlanket(TunerBlanket blanket)
        {
            GameObject blanketvusGO = M3Core.Instance.ResourceManager.InstantiatePrefab(blanket.GetPrefabName());
            blanket.SetGameObject(blanketvusGO);
        }

        /// <summary>
        /// Wax and tornado visuals come from the resource manager's cache instead of fresh
        /// instantiation; wax also plays its reusable effect before it is linked.
        /// </summary>
        public static void CreateVisualTunerWax(TunerWax tuner)
        {
            GameObject tunerGO = M3Core.Instance.ResourceManager.GetInstanceFromCache(tuner.GetPrefabName());
            tunerGO.transform.position = Match3Utils.GridToWorld(tuner.Pos.X, tuner.Pos.Y, 4f);
            tunerGO.PlayReusableFx();
            tuner.SetGameObject(tunerGO);
        }

        public static void CreateVisualTornado(Tornado tornado)
        {
            GameObject tunerGO = M3Core.Instance.ResourceManager.GetInstanceFromCache("Prefabs/Match3Elements/PREF_Tornado");
            tunerGO.transform.position = Match3Utils.GridToWorld(tornado.Pos.X, tornado.Pos.Y, -3f);
            tornado.SetGameObject(tunerGO);
        }

        public static void CreateVisualUndertileObject(UndertileObject undertileObject)
        {
            GameObject undertileObjectGO = M3Core.Instance.ResourceManager.InstantiatePrefab(undertileObject.GetPrefab());
            undertileObjectGO.transform.position = Match3Utils.GridToWorld(undertileObject.X, undertileObject.Y, 6f);
            undertileObject.SetGameObject(undertileObjectGO);
        }

        public static void CreateVisualTeleportEmptyHoles(TunerTeleport_EmptyHoles t)
        {
            CreateVisualTeleport(t, "Prefabs/Match3Elements/PREF_Tuner_TeleportIn", "Prefabs/Match3Elements/PREF_Tuner_TeleportOut", true);
        }

        public static void CreateVisualTeleportCommon(TunerTeleportCommon t)
        {
            CreateVisualTeleport(t, "Prefabs/Match3Elements/PREF_Tuner_TeleportCommonIn", "Prefabs/Match3Elements/PREF_Tuner_TeleportCommonOut", false);
        }

        /// <summary>
        /// Creates entry and exit visuals at the In and Out cells at z -2, then builds masks.
        /// Empty-hole teleports get one shared mask spanning the gap, and common teleports get a
        /// separate mask on each side.
        /// </summary>
        private static void CreateVisualTeleport(TunerTeleportCommon t, string prefab_in, string prefab_out, bool isEmptyHole)
        {
            t.GameObjectIn = M3Core.Instance.ResourceManager.InstantiatePrefab(prefab_in);
            t.GameObjectOut = M3Core.Instance.ResourceManager.InstantiatePrefab(prefab_out);

            var posIn = Match3Utils.GridToWorld(t.In.X, t.In.Y, -2f);
            var posOut = Match3Utils.GridToWorld(t.Out.X, t.Out.Y, -2f);
            t.GameObjectIn.transform.position = posIn;
            t.GameObjectOut.transform.position = posOut;

            //create mask for visibility
            if (isEmptyHole)
            {
                CreateEmptyHoleTeleportMask(t);
            }
            else
            {
                CreateCommonTeleportMask(t);
            }
        }

        /// <summary>
        /// One mask is centred between entry and exit, with y scale set to their vertical gap minus
        /// one; for example world y of 5 and 1 gives a scale of 3. MaskIn and MaskOut then refer to
        /// the same object.
        /// </summary>
        private static void CreateEmptyHoleTeleportMask(TunerTeleportCommon t)
        {
            var tIn = t.GameObjectIn.transform.position;
            var tOut = t.GameObjectOut.transform.position;
            t.MaskIn = M3Core.Instance.ResourceManager.InstantiatePrefab("Prefabs/Match3Elements/PREF_SpriteMask");

            Vector3 pos = (tIn + tOut) / 2;
            var sc = tIn.y - tOut.y - 1;

            t.MaskIn.transform.position = pos;
            var scale = t.MaskIn.transform.localScale;
            scale.y = sc;
            t.MaskIn.transform.localScale = scale;
            t.MaskIn.SetActive(false);

            t.MaskOut = t.MaskIn;
        }

        /// <summary>
        /// Masks sit one grid row above the entry and one row below the exit, each at unit scale
        /// and created hidden.
        /// </summary>
        private static void CreateCommonTeleportMask(TunerTeleportCommon t)
        {
            var posMaskIn = Match3Utils.GridToWorld(t.In.X, t.In.Y + 1, -2f);
            var posMaskOut = Match3Utils.GridToWorld(t.Out.X, t.Out.Y - 1, -2f);
            t.MaskIn = M3Core.Instance.ResourceManager.InstantiatePrefab("Prefabs/Match3Elements/PREF_SpriteMask");
            t.MaskIn.transform.position = posMaskIn;
            t.MaskIn.transform.localScale = Vector3.one;
            t.MaskIn.SetActive(false);

            t.MaskOut = M3Core.Instance.ResourceManager.InstantiatePrefab("Prefabs/Match3Elements/PREF_SpriteMask");
            t.MaskOut.transform.position = posMaskOut;
            t.MaskOut.transform.localScale = Vector3.one;
            t.MaskOut.SetActive(false);
        }

        /// <summary>
        /// Centres the main camera on the midpoint of the grid bounds at z -10. The screen aspect
        /// is then normalized between 1.3333334 and 2.4444444 and clamped, and that value reads
        /// camera size and viewport offset from curves in Constants. For example, a 1920 by 1080
        /// screen gives (1.7778 - 1.3333) / 1.1111 = 0.4.
        /// </summary>
        public static void InitializeCameraPosition()
        {
            var boundsMin = Match3Utils.GridToWorld(M3Core.Instance.Grid.Bounds.MinX, M3Core.Instance.Grid.Bounds.MinY, -10f);
            var boundsMax = Match3Utils.GridToWorld(M3Core.Instance.Grid.Bounds.MaxX, M3Core.Instance.Grid.Bounds.MaxY, -10f);
            Vector3 mid = (boundsMin + boundsMax) / 2f;


            Camera.main.transform.position = mid;

            float currentAspect = (float)Screen.width / (float)Screen.height;
            float curveAspectMaxValue = 2.4444444f;
            float curveAspectMinValue = 1.3333334f;
            float normalized = (currentAspect - curveAspectMinValue) / (curveAspectMaxValue - curveAspectMinValue);
            normalized = Mathf.Clamp01(normalized);
            float sizeValue = Constants.Instance.Match3CameraSizeCurve.Evaluate(normalized);
            float posValue = Constants.Instance.Match3CameraRectCurve.Evaluate(normalized);
            Camera.main.orthographicSize = sizeValue;
            // The viewport starts at posValue on x and keeps its right edge at 1, so a larger
            // curve value moves the left edge in and narrows the view.
            Camera.main.rect = new Rect(posValue, 0, 1 - posValue, 1);
        }

        /// <summary>
        /// After linking, the prefab's MechanismLinker is given the mechanism to actualize, so the
        /// prefab must carry that component.
        /// </summary>
        public static void CreateVisualMechanism(ChargingMechanism mechanism)
        {
            var visual = M3Core.Instance.ResourceManager.InstantiatePrefab(mechanism.GetPrefabName());
            visual.transform.position = Match3Utils.GridToWorld(mechanism.Pos.X, mechanism.Pos.Y, 0);
            mechanism.SetGameObject(visual);
            visual.GetComponent<MechanismLinker>().Actualize(mechanism);
        }

        /// <summary>
        /// The ingredient exit marker is placed at z 10, the same depth as cell backgrounds.
        /// </summary>
        public static GameObject CreateVisualIngredientOut(int x, int y)
        {
            string bgResName = "Prefabs/Match3Elements/PREF_Ingredient_Out";

            GameObject bg = M3Core.Instance.ResourceManager.InstantiatePrefab(bgResName);
            bg.transform.position = Match3Utils.GridToWorld(x, y, 10f);

            return bg;
        }
    }
}
