/*
 * Builds the match board for a level as a chain of coroutines, then fades it in. CoroutineHandle
 * starts each step by index: grids, ports, blank info, portals, pieces, collect tips with hiddens,
 * and effect preloading. Each step calls the next one when it finishes, and most steps wait a
 * frame. The final step makes the board transparent with AlphaZero and fades it in cell by cell
 * with GridShow. GridHide fades the board out with the same per-cell delays. The public
 * coordinate-keyed dictionaries hold the extra renderers and particles that these fades must
 * reach.
 */
using UnityEngine;
using System.Collections;
using ClientCore.MatchGame.Piece;
using Spine.Unity;
using System.Collections.Generic;
using TMPro;
namespace ClientCore {
    public class CreateManager : MonoBehaviour
    {
        /// <summary>
        /// Board size read from the level in CreateBoard; createGrid and the later steps use these
        /// bounds.
        /// </summary>
        private int row;
        private int col;
        private bool loading;

        public Transform grids;
        public Transform pieces;
        public SpriteRenderer guide;
        public Transform mask;

        /// <summary>
        /// The one build step that is running; starting a step stops the step held here first.
        /// </summary>
        private IEnumerator runingCorou;

        private SpriteRenderer[] _sprites;
        private ParticleSystem[] _particle;

        private TextMeshPro[] _textMesh;
        /// <summary>
        /// Starts at 0, so AlphaZero, which runs before the first GridShow, makes the sprites fully
        /// transparent; GridShow then raises it by 0.2 per call and uses it as the fade duration.
        /// </summary>
        private float alphaShow;

        /// <summary>
        /// Keyed by grid x and y. GridShow and GridHide fade these renderers with the cell's delay.
        /// </summary>
        public Dictionary<Vector2, List<SpriteRenderer>> _dicBorder = new Dictionary<Vector2, List<SpriteRenderer>>();
        public Dictionary<Vector2, SpriteRenderer> _dicHidden = new Dictionary<Vector2, SpriteRenderer>();
        public Dictionary<Vector2, SpriteRenderer> _dicConveyor = new Dictionary<Vector2, SpriteRenderer>();
        public Dictionary<Vector2, SpriteRenderer> _dicPortal = new Dictionary<Vector2, SpriteRenderer>();
        /// <summary>
        /// Filled by AddDic; GridShow re-enables these particles at once, with no delay.
        /// </summary>
        public Dictionary<Vector2, List<ParticleSystem>> _dicParticle = new Dictionary<Vector2, List<ParticleSystem>>();
        public Dictionary<Vector2, SkeletonAnimation> _dicSkeleton = new Dictionary<Vector2, SkeletonAnimation>();
        /// <summary>
        /// Starts at 1; the first GridHide call lowers it to 0.8 and uses that as the fade-out
        /// duration.
        /// </summary>
        private float alphaHide = 1;

        /// <summary>
        /// Registers this component with GridManager before any board is built.
        /// </summary>
        private void Awake()
        {
            GridManager.Instance().Init();
            GridManager.Instance().createManager = this;

            // The guide is hidden and the mask shown by default; CreateBoard reverses this only
            // when the current guide step belongs to the level.
            guide.gameObject.SetActive(false);
            mask.gameObject.SetActive(true);
        }

        /// <summary>
        /// The guide is shown and the mask hidden only when a guide step is active for the current
        /// scene type. Row and column are read here, before step 0 allocates the grid array.
        /// </summary>
        public void CreateBoard()
        {
            if (GuideManager.instance.curGuideCfg != null && GuideManager.instance.curGuideCfg.m_Scene == (int)TSingleton<ClientCore.Scene>.Singleton.SceneType)
            {
                guide.gameObject.SetActive(true);
                mask.gameObject.SetActive(false);
            }

            loading = true;
            row = GridManager.Instance().level.getRow();
            col = GridManager.Instance().level.getColumn();

            CoroutineHandle(0);
        }

        /// <summary>
        /// Index -1, or any value above 6, matches no case, so the call only stops and clears the
        /// running step and ends the chain.
        /// </summary>
        void CoroutineHandle(int nextCorou)
        {
            if (runingCorou != null)
            {
                StopCoroutine(runingCorou);
                runingCorou = null;
            }
            switch (nextCorou)
            {
                case 0:
                    runingCorou = createGrid();
                    break;
                case 1:
                    runingCorou = createPorts();
                    break;
                case 2:
                    runingCorou = initBlankInfo();
                    break;
                case 3:
                    runingCorou = initPortal();
                    break;
                case 4:
                    runingCorou = initSetPiece();
                    break;
                case 5:
                    runingCorou = initCollect();
                    break;
                case 6:
                    runingCorou = preLoadEffect();
                    break;
                default:

                    break;
            }

            if (runingCorou != null)
                StartCoroutine(runingCorou);
        }

        /// <summary>
        /// m_grids is sized [col, row] and indexed [x, y], so createGrid receives (j, i) with j as
        /// the column. One frame is yielded per row, and the border is built only after every grid
        /// exists.
        /// </summary>
        IEnumerator createGrid()
        {
            Debug.Log("create grid");
            GridManager.Instance().m_grids = new Grid[col, row];
            for (int i = 0; i < row; i++)
            {
                for (int j = 0; j < col; j++)
                {
                    GridManager.Instance().createGrid(j, i);
                }
                yield return new WaitForEndOfFrame();
            }
            GridManager.Instance().gridBorder.createBorder();

            CoroutineHandle(1);
        }

        /// <summary>
        /// Each port gets its own PortType with new lists, so later changes to the grid's pieces or
        /// counts leave the config unchanged.
        /// </summary>
        IEnumerator createPorts()
        {
            List<PortType> portTypes = GridManager.Instance().getLevelConfig().getPortType();
            for (int i = 0; i < portTypes.Count; i++)
            {
                Grid p_grid = GridManager.Instance().m_grids[(int)portTypes[i].position.x, (int)portTypes[i].position.y];
                p_grid.isPort = true;
                p_grid.portType = new PortType();
                p_grid.portType.position = portTypes[i].position;
                p_grid.portType.type = portTypes[i].type;
                p_grid.portType.pieces = new List<int>();
                p_grid.portType.counts = new List<int>();
                for (int j = 0; j < portTypes[i].pieces.Count; j++)
                {
                    p_grid.portType.pieces.Add(portTypes[i].pieces[j]);
                    // counts is read with the index of pieces, so the config must hold at least as
                    // many counts as pieces.
                    p_grid.portType.counts.Add(portTypes[i].counts[j]);
                }
                yield return new WaitForEndOfFrame();
                // The tap is set up only after the frame wait, once the port data above is in
                // place.
                p_grid.initTap();
            }

            // Called after every port is marked, so the drop groups are built from the full port
            // set.
            PieceDropManager.initDropGroup();

            CoroutineHandle(2);
        }

        IEnumerator initBlankInfo()
        {
            for (int i = 0; i < row; i++)
            {
                for (int j = 0; j < col; j++)
                {
                    GridManager.Instance().m_grids[j, i].initBlankInfo();
                }
            }
            yield return new WaitForEndOfFrame();
            CoroutineHandle(3);
        }

        /// <summary>
        /// The entry grid creates the portal and the exit grid stores the same PortalType. Hidden
        /// portals get no effect and no dictionary entry, so GridShow and GridHide never fade them.
        /// </summary>
        IEnumerator initPortal()
        {
            List<PortalType> portals = GridManager.Instance().getLevelConfig().getPortal();
            for (int i = 0; i < portals.Count; i++)
            {
                GridManager.Instance().m_grids[(int)portals[i].portal_in.x, (int)portals[i].portal_in.y].createPortal(portals[i]);
                GridManager.Instance().m_grids[(int)portals[i].portal_out.x, (int)portals[i].portal_out.y].isPortalOut = true;
                GridManager.Instance().m_grids[(int)portals[i].portal_out.x, (int)portals[i].portal_out.y].portalType = portals[i];
                GridManager.Instance().m_grids[(int)portals[i].portal_in.x, (int)portals[i].portal_in.y].isPortalIn = true;
                if (!portals[i].isHidden)
                {
                    GridManager.Instance().m_grids[(int)portals[i].portal_in.x, (int)portals[i].portal_in.y].portalEffect = EffectManager.playPortalEffect(Common.getPortalPosition(portals[i].portal_in, true), true);
                    GridManager.Instance().m_grids[(int)portals[i].portal_out.x, (int)portals[i].portal_out.y].portalEffect = EffectManager.playPortalEffect(Common.getPortalPosition(portals[i].portal_out, false), false);

                    // Dictionary.Add throws if the coordinate is already present, so one grid
                    // cannot appear twice as a visible portal end.
                    _dicPortal.Add(new Vector2((int)portals[i].portal_in.x, (int)portals[i].portal_in.y), GridManager.Instance().m_grids[(int)portals[i].portal_in.x, (int)portals[i].portal_in.y].portalEffect.GetComponentInChildren<SpriteRenderer>());
                    _dicPortal.Add(new Vector2((int)portals[i].portal_out.x, (int)portals[i].portal_out.y), GridManager.Instance().m_grids[(int)portals[i].portal_out.x, (int)portals[i].portal_out.y].portalEffect.GetComponentInChildren<SpriteRenderer>());

                    AddDic(new Vector2((int)portals[i].portal_in.x, (int)portals[i].portal_in.y), (GridManager.Instance().m_grids[(int)portals[i].portal_in.x, (int)portals[i].portal_in.y].portalEffect));
                    AddDic(new Vector2((int)portals[i].portal_out.x, (int)portals[i].portal_out.y), (GridManager.Instance().m_grids[(int)portals[i].portal_out.x, (int)portals[i].portal_out.y].portalEffect));
                }
            }
            yield return new WaitForEndOfFrame();
            CoroutineHandle(4);
        }

        /// <summary>
        /// Stores the first ParticleSystem under the object at this coordinate, appending it to the
        /// list if one exists and creating the list if not.
        /// </summary>
        void AddDic(Vector2 vec, GameObject obj)
        {
            List<ParticleSystem> particles = new List<ParticleSystem>();
            if (GridManager.Instance().createManager._dicParticle.ContainsKey(vec))
            {
                particles.Add(obj.GetComponentInChildren<ParticleSystem>());
                GridManager.Instance().createManager._dicParticle[vec].Add(particles[0]);
            }
            if (!GridManager.Instance().createManager._dicParticle.ContainsKey(vec))
            {
                particles.Add(obj.GetComponentInChildren<ParticleSystem>());
                GridManager.Instance().createManager._dicParticle.Add(vec, particles);
            }
        }

        /// <summary>
        /// Runs two passes over valid cells. The first creates middle pieces with false for every
        /// cell. The second, one frame per row, creates under pieces (only when the config's piece
        /// array has more than 3 entries), then bottom, middle with true, and top.
        /// </summary>
        IEnumerator initSetPiece()
        {
            for (int i = 0; i < row; i++)
            {
                for (int j = 0; j < col; j++)
                {
                    if (GridManager.Instance().level.isValid(j, i))
                    {
                        GridManager.Instance().createMiddlePiece(j, i, false);
                    }
                }
            }
            for (int i = 0; i < row; i++)
            {
                for (int j = 0; j < col; j++)
                {
                    if (GridManager.Instance().level.isValid(j, i))
                    {
                        if (GridManager.Instance().getLevelConfig().config.piece.Length > 3)
                        {
                            GridManager.Instance().createUnderPiece(j, i);
                        }
                        GridManager.Instance().createBottomPiece(j, i);
                        GridManager.Instance().createMiddlePiece(j, i, true);
                        GridManager.Instance().createTopPiece(j, i);
                    }
                }
                yield return new WaitForEndOfFrame();
            }
            CoroutineHandle(5);
        }

        /// <summary>
        /// Only collect-type levels get tips, and the pocket position is read with index 1 as x and
        /// index 0 as y. Hiddens are set up on every level.
        /// </summary>
        IEnumerator initCollect()
        {
            if (GridManager.Instance().level.getType() == "collect")
            {
                for (int i = 0; i < GridManager.Instance().level.config.pocketType.Length; i++)
                {
                    GridManager.Instance().m_grids[GridManager.Instance().level.config.pocketType[i].postion[1], GridManager.Instance().level.config.pocketType[i].postion[0]].initCollectTip();
                }
            }
            GridManager.Instance().hiddenManager.initHiddens();

            yield return new WaitForEndOfFrame();
            CoroutineHandle(6);
        }

        /// <summary>
        /// Preloads only table rows flagged with m_Preload == 1, waiting one frame after each
        /// preload.
        /// </summary>
        IEnumerator preLoadEffect()
        {
            Table<TablePieceEffect> tbl = TSingleton<TableDB>.Singleton.PieceEffctTable;

            for (int i = 0; i < tbl.RowCount(); i++)
            {
                var row = tbl.GetRowByIndex(i);
                if (row.m_Preload == 1)
                {
                    TSingleton<PrefabPoolManager>.Singleton.PreLoadEffect(row.m_PieceEffectName, row.m_PreloadCount);
                    yield return new WaitForEndOfFrame();
                }
            }

            // The board is finished here: main is notified, the chain is ended, and the scene is
            // marked as loaded.
            GridManager.Instance().main.waitForCreateBoard();
            CoroutineHandle(-1);
            TSingleton<Scene>.Singleton.m_LoadObjectEnd = true;
            // AlphaZero must run before GridShow so that the sprites start transparent and the
            // fades have something to show.
            AlphaZero();
            GridShow();

            // Rebuilt from scratch; one x index is added per collect middle piece, so a column
            // holding two of them appears twice.
            TSingleton<ItemManager>.Singleton._collectCount.Clear();
            for (int i = 0; i < Global.GRID_WIDTH; i++)
            {
                for (int j = 0; j < Global.GRID_HEIGHT; j++)
                {
                    if (GridManager.Instance().m_grids[i, j].middlePiece != null && GridManager.Instance().m_grids[i, j].middlePiece.name == "collect")
                    {
                        TSingleton<ItemManager>.Singleton._collectCount.Add(i);
                    }
                }
            }
        }

        /// <summary>
        /// Sets every child sprite except the background, guide and mask to white with alpha
        /// alphaShow, which replaces any tint. It also turns off all particles, text, tip_lingdang
        /// animators and skeletons, and sets dropLock. Only the sprites come back through GridShow;
        /// the other parts wait for ParticleShow.
        /// </summary>
        private void AlphaZero()
        {
            _sprites = GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < _sprites.Length; i++)
            {
                if (_sprites[i].gameObject.name != "beijingtu" && _sprites[i].gameObject.name != "guide" && _sprites[i].gameObject.name != "Mask")
                {
                    _sprites[i].color = new Color(1, 1, 1, alphaShow);
                }
            }
            _particle = GetComponentsInChildren<ParticleSystem>(true);
            for (int j = 0; j < _particle.Length; j++)
            {
                _particle[j].gameObject.SetActive(false);
            }
            _textMesh = GetComponentsInChildren<TextMeshPro>(true);
            for (int y = 0; y < _textMesh.Length; y++)
            {
                _textMesh[y].alpha = 0;
            }

            Animator[] tipLingdang = GetComponentsInChildren<Animator>(true);
            for (int z = 0; z < tipLingdang.Length; z++)
            {
                if (tipLingdang[z].gameObject.name == "tip_lingdang(Clone)")
                {
                    tipLingdang[z].gameObject.SetActive(false);
                }
            }

            SkeletonAnimation[] skeletons = GetComponentsInChildren<SkeletonAnimation>(true);
            for (int i = 0; i < skeletons.Length; i++)
            {
                skeletons[i].gameObject.SetActive(false);
            }

            GridManager.Instance().dropLock = true;
        }
		
        /// <summary>
        /// Brings back the particles, text, tip animators and skeletons that AlphaZero or GridHide
        /// turned off. It does not touch sprites or dropLock.
        /// </summary>
        public void ParticleShow()
        {
            _particle = GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < _particle.Length; i++)
            {
                _particle[i].gameObject.SetActive(true);
            }
            _textMesh = GetComponentsInChildren<TextMeshPro>(true);
            for (int j = 0; j < _textMesh.Length; j++)
            {
                _textMesh[j].alpha = 1;
            }
            Animator[] tipLingdang = GetComponentsInChildren<Animator>(true);
            for (int z = 0; z < tipLingdang.Length; z++)
            {
                if (tipLingdang[z].gameObject.name == "tip_lingdang(Clone)")
                {
                    tipLingdang[z].gameObject.SetActive(true);
                }
            }
            SkeletonAnimation[] skeletons = GetComponentsInChildren<SkeletonAnimation>(true);
            for (int i = 0; i < skeletons.Length; i++)
            {
                skeletons[i].gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Delays grow by 0.05 per step in x plus y, so the fade sweeps diagonally; the cell
        /// background starts one step before its pieces. Example: cell (3,4) fades its background
        /// after 0.30 s and its pieces after 0.35 s. Disabled grids skip their own sprite and
        /// pieces, but still fade their border, hidden, conveyor and portal sprites.
        /// </summary>
        private void GridShow()
        {
            alphaShow = Mathf.MoveTowards(alphaShow, 1f, 0.2f);
            GridManager instance = GridManager.Instance();
            for (int i = 0; i < Global.GRID_WIDTH; i++)
            {
                for (int j = 0; j < Global.GRID_HEIGHT; j++)
                {
                    float delay = 0.05f * i + 0.05f * j;

                    if (instance.m_grids[i, j].enabled)
                    {
                        LeanTween.alpha(instance.m_grids[i, j].getGameObject(), 1f, alphaShow).delay = delay - 0.05f;
                        if (instance.m_grids[i, j].topPiece != null)
                        {
                            LeanTween.alpha(instance.m_grids[i, j].topPiece.getGameObject(), 1f, alphaShow).delay = delay;
                        }
                        if (instance.m_grids[i, j].middlePiece != null)
                        {
                            // Middle, bottom and under pieces fade through their first child
                            // SpriteRenderer's object, while the top piece fades its own object.
                            LeanTween.alpha(instance.m_grids[i, j].middlePiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject, 1f, alphaShow).delay = delay;
                        }
                        if (instance.m_grids[i, j].bottomPiece != null)
                        {
                            LeanTween.alpha(instance.m_grids[i, j].bottomPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject, 1f, alphaShow).delay = delay;
                        }
                        if (instance.m_grids[i, j].underPiece != null)
                        {
                            LeanTween.alpha(instance.m_grids[i, j].underPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject, 1f, alphaShow).delay = delay;
                        }
                    }
                    if (_dicBorder.ContainsKey(new Vector2(i, j)))
                    {
                        for (int z = 0; z < _dicBorder[new Vector2(i, j)].Count; z++)
                        {
                            LeanTween.alpha(_dicBorder[new Vector2(i, j)][z].gameObject, 1f, alphaShow).delay = delay;
                        }
                    }
                    if (_dicHidden.ContainsKey(new Vector2(i, j)) && _dicHidden[new Vector2(i, j)] != null)
                    {
                        LeanTween.alpha(_dicHidden[new Vector2(i, j)].gameObject, 1f, alphaShow).delay = delay;
                    }
                    if (_dicConveyor.ContainsKey(new Vector2(i, j)))
                    {
                        LeanTween.alpha(_dicConveyor[new Vector2(i, j)].gameObject, 1f, alphaShow).delay = delay;
                    }
                    if (_dicPortal.ContainsKey(new Vector2(i, j)))
                    {
                        LeanTween.alpha(_dicPortal[new Vector2(i, j)].gameObject, 1f, alphaShow).delay = delay;
                    }
                    if (_dicParticle.ContainsKey(new Vector2(i, j)))
                    {
                        for (int d = 0; d < _dicParticle[new Vector2(i, j)].Count; d++)
                        {
                            _dicParticle[new Vector2(i, j)][d].gameObject.SetActive(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors GridShow with target alpha 0 and the same delays, but it does not include the
        /// dictionary particles. After queuing the fades it turns off particles, text, tip
        /// animators and skeletons at once, without waiting for the delays.
        /// </summary>
        public void GridHide()
        {
            alphaHide = Mathf.MoveTowards(alphaHide, 0f, 0.2f);
            GridManager instance = GridManager.Instance();
            for (int i = 0; i < Global.GRID_WIDTH; i++)
            {
                for (int j = 0; j < Global.GRID_HEIGHT; j++)
                {
                    float delay = 0.05f * i + 0.05f * j;

                    if (instance.m_grids[i, j].enabled)
                    {
                        LeanTween.alpha(instance.m_grids[i, j].getGameObject(), 0f, alphaHide).delay = delay - 0.05f;
                        if (instance.m_grids[i, j].topPiece != null)
                        {
                            LeanTween.alpha(instance.m_grids[i, j].topPiece.getGameObject(), 0f, alphaHide).delay = delay;
                        }
                        if (instance.m_grids[i, j].middlePiece != null)
                        {
                            LeanTween.alpha(instance.m_grids[i, j].middlePiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject, 0f, alphaHide).delay = delay;
                        }
                        if (instance.m_grids[i, j].bottomPiece != null)
                        {
                            LeanTween.alpha(instance.m_grids[i, j].bottomPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject, 0f, alphaHide).delay = delay;
                        }
                        if (instance.m_grids[i, j].underPiece != null)
                        {
                            LeanTween.alpha(instance.m_grids[i, j].underPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject, 0f, alphaHide).delay = delay;
                        }
                    }
                    if (_dicBorder.ContainsKey(new Vector2(i, j)))
                    {
                        for (int z = 0; z < _dicBorder[new Vector2(i, j)].Count; z++)
                        {
                            LeanTween.alpha(_dicBorder[new Vector2(i, j)][z].gameObject, 0f, alphaHide).delay = delay;
                        }
                    }
                    if (_dicConveyor.ContainsKey(new Vector2(i, j)))
                    {
                        LeanTween.alpha(_dicConveyor[new Vector2(i, j)].gameObject, 0f, alphaHide).delay = delay;
                    }
                    if (_dicPortal.ContainsKey(new Vector2(i, j)))
                    {
                        LeanTween.alpha(_dicPortal[new Vector2(i, j)].gameObject, 0f, alphaHide).delay = delay;
                    }
                    if (_dicHidden.ContainsKey(new Vector2(i, j)) && _dicHidden[new Vector2(i, j)] != null)
                    {
                        LeanTween.alpha(_dicHidden[new Vector2(i, j)].gameObject, 0f, alphaHide).delay = delay;
                    }
                }
            }

            ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].gameObject.SetActive(false);
            }
            TextMeshPro[] texts = GetComponentsInChildren<TextMeshPro>(true);
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].alpha = 0;
            }
            Animator[] tipLingdang = GetComponentsInChildren<Animator>(true);
            for (int z = 0; z < tipLingdang.Length; z++)
            {
                if (tipLingdang[z].gameObject.name == "tip_lingdang(Clone)")
                {
                    tipLingdang[z].gameObject.SetActive(false);
                }
            }
            SkeletonAnimation[] skeletons = GetComponentsInChildren<SkeletonAnimation>(true);
            for (int i = 0; i < skeletons.Length; i++)
            {
                skeletons[i].gameObject.SetActive(false);
            }
        }
    }
}
