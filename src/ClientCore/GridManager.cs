/*
 * Holds the match-3 board as a column-by-row array of Grid cells and drives each player move on
 * it. setGame creates fresh per-level helpers and resets state, and initGrid then builds cells,
 * ports, portals and piece layers in a fixed order. A swap goes from touchExchange to
 * exchangePiece, which swaps the pieces logically at once, saves the pair and computes the match
 * result; when both swap animations end it hands control to MainState_CheckAndCrush in the
 * LogicMain FSM. goCrush and OnCrush remove matched groups with staggered delays and queue small
 * shakes on neighbouring cells. Many scan methods walk every cell for one obstacle type, so FSM
 * states can trigger it or poll whether its animation is still running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using ClientCore.MatchGame.Piece;
using ClientCore;
using Facebook.Unity;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;


namespace ClientCore {
    /// <summary>
    /// Board controller reached through Instance(); setGame must run before initGrid, because the
    /// grid build reads level and specialCombian.
    /// </summary>
    public class GridManager {
        public ChocManager chocManager;
        public FlipDoorManager doorManager;
        public JellyMachineManager jellyManager;
        public BeesManager beesManager;

        public CollectManager collectManager;

        public ComboManager comboManager;
        public ConveyorManager conveyorManager;
        /// <summary>
        /// Starts true; exchangePiece sets it true again when a swap begins, and setGame resets it
        /// to true for each level.
        /// </summary>
        private bool _touchLock = true;
        /// <summary>
        /// IsAllPieceStable reports the board as unstable while this is true, but it is checked
        /// only inside the loop over middle pieces.
        /// </summary>
        public bool dropLock = false;
        public BaseItem gameItem;
        public GridBorder gridBorder;
        public HiddenManager hiddenManager;
        public static GridManager instance;
        public bool isBuyAddStepItem = false;
        /// <summary>
        /// Set when the bomb start item is bought; initOpeningByItem consumes it and clears it.
        /// </summary>
        public bool isBuyBombStartItem = false;
        public bool isBuyRefreshItem = false;
        public bool isFallen = false;
        public bool itemLock = false;
        public Level level;
        /// <summary>
        /// Indexed [x, y], with x the column and y the row, as initGrid allocates it column by row;
        /// every cell holds a Grid, including invalid ones.
        /// </summary>
        public Grid[,] m_grids;
        /// <summary>
        /// Filled by getMatchResult and pieceLandedCheck; checkNeedToCrush and OnCrush read its
        /// groups and its per-group stream flags.
        /// </summary>
        private Match m_match;
        /// <summary>
        /// Direction of the last saved swap; changebackPiece reuses it and logOperation records it.
        /// </summary>
        private Point m_moveDirection;
        /// <summary>
        /// With m_targetPiece, the cells of the last swap, set by saveSwitchedPieceStatus and
        /// cleared by cleanSavedSwitchPiece; while both are set, getMatchResult, goCrush and
        /// changebackPiece read the middle pieces at those cells.
        /// </summary>
        public Point m_selectedPiece;
        public Point m_targetPiece;
        public LogicMain main;
        public PieceControl pieceControl;
        /// <summary>
        /// The piece currently enlarged as the selection; touching an adjacent piece next turns
        /// into a swap in touchExchange, and resizeTouchedPiece shrinks it and clears this field.
        /// </summary>
        public BasePiece pieceTouched = null;
        public int runningSpecialCount;
        /// <summary>
        /// Inspects the swap pair for specials; getMatchResult resets it when no pair is saved, and
        /// initGrid resets it too.
        /// </summary>
        public SpecialCombian specialCombian;
        public TargetManager targetManager;
        public string weeklyLevelJsonStr;
        public WeeklyMatchBase weeklyMatch;

        /// <summary>
        /// Cells crushed during the current move, without duplicates; OnStartRound empties it at
        /// the start of every swap or tap activation.
        /// </summary>
        private List<Grid> _lastRoundCrush = new List<Grid>();
        /// <summary>
        /// Neighbour cells queued for a small shake, keyed by cell so each shakes once per
        /// StartSideShake; the first ShakeInfo registered for a cell is the one used.
        /// </summary>
        private Dictionary<Grid, ShakeInfo> _sideShakeCells = new Dictionary<Grid, ShakeInfo>();

        public CreateManager createManager;

        /// <summary>
        /// When set, a tap on a striped piece must pass this check; GuideSelected returns false
        /// when it rejects the tap.
        /// </summary>
        public ClientClickDeleaget clickDeleaget = null;

        /// <summary>
        /// When set, exchangePiece drops any swap this rejects and advances the guide for one it
        /// accepts.
        /// </summary>
        public ClientDragDelegate dragDelegate = null;

        /// <summary>
        /// True from playSwitchAnimator until both swap animations report their end; exchangePiece
        /// ignores new swaps meanwhile, and isAllPieceStopTweening reports false.
        /// </summary>
        public  bool isSwaping = false;

        /// <summary>
        /// Set by UsePopsicle when a popsicle under one of the two pieces blocks the swap
        /// direction; touchExchange clears it first, then shrinks the selection instead of swapping
        /// when it is set.
        /// </summary>
        public bool isStopMove = false;

        /// <summary>
        /// Reset at the start of every UsePopsicle call, so it holds the outcome of the latest call
        /// only; IsCanMove returns it.
        /// </summary>
        private bool isPopsicleMove = false;

        public bool touchLock {
            get { return _touchLock; }
            set { _touchLock = value; }
        }

        /// <summary>
        /// Undoes the last saved swap: swapping the middle pieces at the saved cells again puts
        /// each back in its cell, with the saved direction driving the animator. The saved pair is
        /// then cleared, so later match checks run without a swap pair. Does nothing when no swap
        /// is saved.
        /// </summary>
        public void changebackPiece() {
            if ((m_selectedPiece != null) && (m_targetPiece != null)) {
                BasePiece from;
                BasePiece to;
                from = this.m_grids[this.m_selectedPiece.x, this.m_selectedPiece.y].middlePiece;
                to = this.m_grids[this.m_targetPiece.x, this.m_targetPiece.y].middlePiece;
                this.playSwitchTwoPiecesAnimation(from, to, this.m_moveDirection, true);
                this.playSwitchAnimator(from, to, this.m_moveDirection);
                this.switchTwoPieces(from, to);
                this.cleanSavedSwitchPiece();
                SoundManager.instance.PlayAudio(11);
            }
        }

        /// <summary>
        /// Tells every active coom to jump; it always returns false.
        /// </summary>
        public bool checkCooms() {
            Debug.Log( "check cooms" );
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    Coom coom = this.m_grids[i, j].topPiece as Coom;
                    // Only a Coom whose name is coom counts, and only while the middle piece in
                    // the same cell is active in the hierarchy.
                    if (((coom != null) && (coom.name == "coom")) &&
                        this.m_grids[i, j].middlePiece.getGameObject().activeInHierarchy) {
                        coom.jump();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Polls whether any active coom is still mid-jump; unlike checkCooms it starts nothing,
        /// and it scans the whole board even after a hit.
        /// </summary>
        public bool IsJumpCooms() {
            Debug.Log("check cooms");
            bool IsJump = false;
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    Coom coom = this.m_grids[i, j].topPiece as Coom;
                    if (((coom != null) && (coom.name == "coom")) &&
                        this.m_grids[i, j].middlePiece.getGameObject().activeInHierarchy) {
                        if (coom.isJumping == true) {
                            IsJump = true;
                        }
                    }
                }
            }
            return IsJump;
        }

        /// <summary>
        /// Bee counterpart of checkCooms: each bee above an active middle piece is told to jump,
        /// and the result is false however many were found.
        /// </summary>
        public bool checkBeesJump() {
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    Bees bees = this.m_grids[i, j].topPiece as Bees;
                    if (((bees != null) && (bees.name == "bees")) &&
                        this.m_grids[i, j].middlePiece.getGameObject().activeInHierarchy) {
                        bees.jump();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True while any bee counted by checkBeesJump is still jumping.
        /// </summary>
        public bool IsJumpBees() {
            bool IsJump = false;
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    Bees bees = this.m_grids[i, j].topPiece as Bees;
                    if (((bees != null) && (bees.name == "bees")) &&
                        this.m_grids[i, j].middlePiece.getGameObject().activeInHierarchy) {
                        if (bees.isJumping == true) {
                            IsJump = true;
                        }
                    }
                }
            }
            return IsJump;
        }

        /// <summary>
        /// Refreshes the text of every middle piece named digitalBomb; the cast relies on each such
        /// piece being a DigitalBomb. Returns true when at least one was found.
        /// </summary>
        public bool checkDigital() {
            bool found = false;
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    if ((this.m_grids[i, j].middlePiece != null) &&
                        (this.m_grids[i, j].middlePiece.name == "digitalBomb")) {
                        ((DigitalBomb) this.m_grids[i, j].middlePiece).ChangeText();
                        found = true;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Has every honey pot middle piece check whether it crushes; returns false in all cases.
        /// </summary>
        public bool checkHoneyPot() {
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    HoneyPot pot = this.m_grids[i, j].middlePiece as HoneyPot;
                    if (((pot != null) && (pot.name == "honeyPot"))) {
                        pot.CheckCrush();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True while any honey pot reports isHoneyFlying.
        /// </summary>
        public bool IsHoneyPotFly() {
            bool IsFly = false;
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    HoneyPot pot = this.m_grids[i, j].middlePiece as HoneyPot;
                    if (((pot != null) && (pot.name == "honeyPot"))) {
                        if (pot.isHoneyFlying == true) {
                            IsFly = true;
                        }
                    }
                }
            }
            return IsFly;
        }

        /// <summary>
        /// Rebuilds jellyManager's list from scratch, so machines removed since the last call drop
        /// out; each active middle piece named jellymachine is then added.
        /// </summary>
        public void checkJellyMachine() {
            jellyManager.jellyMachinePieces.Clear();
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    if (this.m_grids[i, j].middlePiece != null &&
                        this.m_grids[i, j].middlePiece.name == "jellymachine" &&
                        this.m_grids[i, j].middlePiece.getGameObject().activeInHierarchy) {
                        jellyManager.AddJellyPos(this.m_grids[i, j].middlePiece);
                    }
                }
            }

        }


        /// <summary>
        /// True when the last match result holds at least one group or the saved swap involved
        /// specials; getMatchResult or pieceLandedCheck must run first to fill both.
        /// </summary>
        public bool checkNeedToCrush() {
            return ((this.m_match.getElemList().Count > 0) || this.specialCombian.haveSpecialInExchange());
        }

        /// <summary>
        /// Flip doors sit in the under layer, unlike the middle-layer scans; true while any door
        /// reports isFlipDoor.
        /// </summary>
        public bool IsDoor() {
            bool IsFlip = false;
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    FlipDoor door = this.m_grids[i, j].underPiece as FlipDoor;
                    if ((door != null) && (door.name == "flipdoor")) {
                        if (door.isFlipDoor == true) {
                            IsFlip = true;
                        }
                    }
                }
            }
            return IsFlip;
        }

        /// <summary>
        /// Tells each tree middle piece to dye; returns false in all cases.
        /// </summary>
        public bool checkTrees() {
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    Tree tree = this.m_grids[i, j].middlePiece as Tree;
                    if ((tree != null) && (tree.name == "tree")) {
                        tree.dye();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Has every palette dye the piece above it; true when the board holds a palette.
        /// </summary>
        public bool checkPalettes() {
            bool found = false;
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    // Palettes sit in the bottom layer and are matched by type only, with no name
                    // check.
                    Palette palette = this.m_grids[i, j].bottomPiece as Palette;
                    if (palette != null) {
                        palette.GoPalette();
                        found = true;
                    }
                }
            }
            return found;
        }
        /// <summary>
        /// True while any tree reports isFlying.
        /// </summary>
        public bool IsTreeFly() {
            bool IsFly = false;
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    Tree tree = this.m_grids[i, j].middlePiece as Tree;
                    if ((tree != null) && (tree.name == "tree")) {
                        if (tree.isFlying == true) {
                            IsFly = true;
                        }
                    }
                }
            }
            return IsFly;
        }
        /// <summary>
        /// Plays each tree's flower shake; the cast relies on every middle piece named tree being a
        /// Tree.
        /// </summary>
        public void TreesShake() {
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    if (this.m_grids[i, j].middlePiece != null &&
                         this.m_grids[i, j].middlePiece.name == "tree") {
                        ((Tree)this.m_grids[i, j].middlePiece).FlowerShake();
                    }
                }
            }
        }
        /// <summary>
        /// True while any jelly machine reports isCreateChoc.
        /// </summary>
        public bool IsCreateChoc() {
            bool IsCreate = false;
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    ClientCore.MatchGame.Piece.JellyMachine Machine =
                        this.m_grids[i, j].middlePiece as  ClientCore.MatchGame.Piece.JellyMachine;
                    if ((Machine != null) && (Machine.name == "jellymachine")) {
                        if (Machine.isCreateChoc == true) {
                            IsCreate = true;
                        }
                    }
                }
            }
            return IsCreate;
        }
        /// <summary>
        /// Forgets the saved swap pair; getMatchResult then resets specialCombian and matches
        /// without a pair.
        /// </summary>
        public void cleanSavedSwitchPiece() {
            this.m_selectedPiece = null;
            this.m_targetPiece = null;
        }

        /// <summary>
        /// Creates the bottom-layer piece from layer index 2 of the level config; invalid cells get
        /// nothing.
        /// </summary>
        public void createBottomPiece(int x, int y) {
            if (this.level.isValid(x, y)) {
                BasePiece piece =
                    PieceCreater.createPieceByConfigName(this.level.getPieceForLayer(2, x, y), x, y);
                this.m_grids[x, y].bottomPiece = piece;
            }
        }

        /// <summary>
        /// Same as createBottomPiece, but for the under layer, read from layer index 3.
        /// </summary>
        public void createUnderPiece(int x, int y) {
            if (this.level.isValid(x, y)) {
                BasePiece piece =
                    PieceCreater.createPieceByConfigName(this.level.getPieceForLayer(3, x, y), x, y);
                this.m_grids[x, y].underPiece = piece;
            }
        }

        /// <summary>
        /// Every cell, valid or not, gets a Grid object so later scans can index any cell; the
        /// validity flag is passed into the Grid.
        /// </summary>
        public void createGrid(int x, int y) {
            Grid grid = new Grid(this.main, x, y, this.level.isValid(x, y));
            this.m_grids[x, y] = grid;
        }

        /// <summary>
        /// Creates the middle piece from layer index 1 in one of two passes. With isRandom false,
        /// only cells whose config is not "random" are filled; with isRandom true, only "random"
        /// cells. Example: a cell configured as "random" is skipped by initPieces and filled by
        /// initRandomPieces, after every fixed middle piece is in place.
        /// </summary>
        public void createMiddlePiece(int x, int y, bool isRandom) {
            if (this.level.isValid(x, y)) {
                string configName = this.level.getPieceForLayer(1, x, y);
                if ((((configName == "random") && isRandom) ||
                     ((configName != "random") && !isRandom))) {
                    BasePiece piece = PieceCreater.createPieceByConfigName(configName, x, y);
                    this.m_grids[x, y].middlePiece = piece;
                }
            }
        }

        /// <summary>
        /// Creates the top-layer piece from layer index 0. When Common marks it as an obstacle that
        /// hides specials, the middle piece's effect is switched off, so the middle piece must
        /// already exist; initGrid ensures this by running initTopPieces after both middle passes.
        /// </summary>
        public void createTopPiece(int x, int y) {
            if (this.level.isValid(x, y)) {
                BasePiece piece =
                    PieceCreater.createPieceByConfigName(this.level.getPieceForLayer(0, x, y), x, y);
                this.m_grids[x, y].topPiece = piece;
                if ((((piece != null) && Common.isStringAObstaclePiecesHideSpecial(piece.name)) &&
                     (this.m_grids[x, y].middlePiece != null))) {
                    this.m_grids[x, y].middlePiece.setEffectActive(false);
                }
            }
        }

        /// <summary>
        /// Crushes the highest piece on the cell at pos, and leaves an empty cell alone. The action
        /// runs at once in both branches; a non-zero delay only sets delayCrushTime to delay times
        /// 0.1 before onCrush. When haveStream is set, the cell creates its stream before the
        /// crush.
        /// </summary>
        public void delayedCrushPiece(int delay, Vector2 pos, bool haveStream) {
            BasePiece currentPiece = this.m_grids[(int) pos.x, (int) pos.y].getHighestPiece();
            Action action = delegate() {
                if (haveStream) {
                    this.m_grids[(int) pos.x, (int) pos.y].createStream();
                }
                currentPiece.onCrush("Normal");
            };
            if (currentPiece != null) {
                if (delay == 0) {
                    action();
                }
                else {
                    currentPiece.delayCrushTime = delay * 0.1f;
                    action();
                }
            }
        }

        /// <summary>
        /// Starts a new move by emptying the crush record for this round.
        /// </summary>
        private void OnStartRound() {
            _lastRoundCrush.Clear();
        }

        /// <summary>
        /// Performs a player swap from cell (x, y) in direction. It is ignored while a swap is
        /// animating, when the drag delegate rejects it, when the target cell is invalid or empty,
        /// when either piece is an unchangeable obstacle, or when either piece is not moveable.
        /// </summary>
        public void exchangePiece(int x, int y, Point direction) {
            if (isSwaping) {
                return;
            }
            
            if (dragDelegate != null) {
                if (!dragDelegate(x, y, direction)) {
                    return;
                }
                SetNextGuide();
            }

            // Resets MoveHelper's piece and shrinks the current selection before any of the checks
            // below.
            MoveHelper.resetPiece();
            this.resizeTouchedPiece();
            if (this.level.isValid(x + direction.x, y + direction.y)) {
                BasePiece fromPiece = this.m_grids[x, y].getHighestPiece();
                BasePiece toPiece = this.m_grids[x + direction.x, y + direction.y].getHighestPiece();
                // A dropping target is only logged; the swap still goes ahead.
                if (toPiece != null && toPiece.isDroping) {
                    Debug.LogError(" topiece is droping");
                }
                if (toPiece == null || Common.isObstacleNoChange(fromPiece.name) || Common.isObstacleNoChange(toPiece.name)) return;
                if ((toPiece != null) && (fromPiece.moveable && toPiece.moveable)) {
                    OnStartRound();
                    this.playSwitchTwoPiecesAnimation(fromPiece, toPiece, direction, false);
                    this.playSwitchAnimator(fromPiece, toPiece, direction);
                    // The grid is swapped at once, before any animation ends, so getMatchResult
                    // below already sees the new layout.
                    this.switchTwoPieces(fromPiece, toPiece);
                  
                    // Saved after the logical swap, so the saved cells already hold the swapped
                    // pieces when getMatchResult reads them.
                    this.saveSwitchedPieceStatus(x, y, direction);
                    // Each piece reports its own animation end; onSwapEnd returns until both flags
                    // are set, so the follow-up runs once, on the second callback.
                    bool pieceAniEnd = false;
                    bool piece2AniEnd = false;
                    this.isSwaping = true;

                    Action onSwapEnd = delegate()
                    {
                        if (!pieceAniEnd || !piece2AniEnd) return;
                        this.isSwaping = false;

                        fromPiece.ChangeRenderOrder(PieceRenderOrder.Normal);
                        toPiece.ChangeRenderOrder(PieceRenderOrder.Normal);

                        // Only a swap that produces a crush costs a step, unlocks the conveyor and
                        // resets the per-round flags of the check states so each runs again; a
                        // non-matching swap skips all of this.
                        if (this.checkNeedToCrush()) {
                            
                            this.targetManager.useStep(1);
                            this.conveyorManager.unlockConveyor();
                            
                            MainState_CheckCoom.Instance().haveChecked = false;
                            MainState_CheckDye.Instance().haveChecked = false;
                            MainState_CheckChocolate.Instance().haveChecked = false;
                            MainState_CheckBees.Instance().haveCheck = false;
                            MainStata_CheckDigitalBomb.Instance().haveCheck = false;
                            MainState_CheckFlipDoor.Instance().hasChanged = false;
                            MainState_CheckJellyMachine.Instance().hasChecked = false;
                            MainState_CheckHoneyPot.Instance().haveCheck = false;
                            
                        }
                        // Both outcomes move the FSM into the crush-check state with haveCrushed
                        // reset.
                        MainState_CheckAndCrush.Instance().haveCrushed = false;
                        main.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
                    };

                    fromPiece.onFinishSwapAnimation = delegate() {
                        pieceAniEnd = true;
                        onSwapEnd();
                    };

                    toPiece.onFinishSwapAnimation = delegate() {
                        piece2AniEnd = true;
                        onSwapEnd();
                    };

                    // Computed now, synchronously, so the result is ready when onSwapEnd calls
                    // checkNeedToCrush; the chocolate state and combo are also reset for the new
                    // move.
                    this.getMatchResult();
                    this.chocManager.clearVars();
                    this.comboManager.resetCombo();
                    this.touchLock = true;
                    // Two specials swapped together trigger a different audio event from any other
                    // swap.
                    if (Common.isStringASpecial(fromPiece.name) &&
                        Common.isStringASpecial(toPiece.name)) {
                        TSingleton<AudioMain>.Singleton.eventInit(11);
                    }
                    else {
                        TSingleton<AudioMain>.Singleton.eventInit(0x3);
                    }
                }
            }
        }


        public Level getLevelConfig() {
            return this.level;
        }

        public LogicMain getMain() {
            return this.main;
        }

        /// <summary>
        /// Fills the match result for the saved swap pair. With both cells saved, specialCombian
        /// inspects the two middle pieces at them; without a pair, its state is reset, and Match
        /// gets null for each side that is not saved.
        /// </summary>
        public void getMatchResult() {
            if ((this.m_selectedPiece != null) && (this.m_targetPiece != null)) {
                this.specialCombian.getSpecialTypes(this.m_grids[this.m_selectedPiece.x, this.m_selectedPiece.y].middlePiece,
                    this.m_grids[this.m_targetPiece.x, this.m_targetPiece.y].middlePiece);
            }
            else {
                this.specialCombian.resetVars();
            }
            if ((!this.specialCombian.haveSpecialInExchange())) {
                this.m_match.getNewResult(((this.m_selectedPiece != null)
                    ? this.m_grids[this.m_selectedPiece.x, this.m_selectedPiece.y].middlePiece
                    : null),
                    (this.m_targetPiece != null)
                        ? this.m_grids[this.m_targetPiece.x, this.m_targetPiece.y].middlePiece
                        : null);
            }
                else {
                    this.m_match.getNewResult(((this.m_selectedPiece != null)
                    ? this.m_grids[this.m_selectedPiece.x, this.m_selectedPiece.y].middlePiece
                    : null),
                    (this.m_targetPiece != null)
                        ? this.m_grids[this.m_targetPiece.x, this.m_targetPiece.y].middlePiece
                        : null);
                }
        }

        /// <summary>
        /// Crushes the current match result. After a special swap, a result of exactly one group of
        /// three is crushed only when the pair is saved and neither piece has the bomb colour; any
        /// other result is crushed in full. The special effect itself is scheduled through
        /// FrameScheduler with a delay of 6, and the group list is kept in this branch. A plain
        /// match crushes and then clears the group list. Hidden pieces are crushed in every case.
        /// </summary>
        public void goCrush() {
            if (this.specialCombian.haveSpecialInExchange()) {

                if (this.m_match.getElemList().Count == 1 && this.m_match.getElemList()[0].Count == 3) {
                    if (((this.m_selectedPiece != null) && (this.m_targetPiece != null))) {
                        BasePiece selectedPiece = this.m_grids[this.m_selectedPiece.x, this.m_selectedPiece.y].middlePiece;
                        BasePiece targetPiece = this.m_grids[this.m_targetPiece.x, this.m_targetPiece.y].middlePiece;
                        if (selectedPiece.pieceColor != "bomb" && targetPiece.pieceColor != "bomb") {
                            OnCrush();
                        }
                    }
                } else {
                    OnCrush();
                }
                FrameScheduler.Instance().add(6, delegate() { this.specialCombian.goSpecialCrush(); });
            }
            else {
                OnCrush();
                this.m_match.getElemList().Clear();
            }
            this.hiddenManager.crushHiddens();
        }

        /// <summary>
        /// Stream flag i belongs to group i, and each piece is crushed with a delay set by its
        /// position in the group; for example, a group of four gets delays 0, 0.1, 0.2 and 0.3.
        /// Neighbours of every crushed cell are queued for a shake, and all queued shakes start
        /// together at the end.
        /// </summary>
        private void OnCrush() {
            for (int i = 0; i < this.m_match.getElemList().Count; i++) {
                List<Vector2> group = this.m_match.getElemList()[i];
                bool haveStream = this.m_match.getStreamList()[i];
                bool removeCollect = false;
                for (int j = 0; j < group.Count; j++) {
                    delayedCrushPiece(j, group[j], haveStream);
                    Vector2 pos = group[j];
                    Grid grid = this.m_grids[(int)pos.x, (int)pos.y];
                    TryAddSideShake(grid);
                    BasePiece gridPiece = grid.middlePiece;
                    // Reads the cell's middle piece after its crush was started, to decide which
                    // sound the group plays.
                    if (gridPiece != null && gridPiece.isCollectPiece) {
                        removeCollect = true;
                    }
                }
                // Groups of three or fewer play a sound, a different one when the group held a
                // collect piece; larger groups play nothing here.
                if (group.Count <= 3) {
                    if (removeCollect) {
                        TSingleton<AudioMain>.Singleton.eventInit(0x68);
                    }
                    else {
                        SoundManager.instance.PlayAudio(15);
                    }
                }

                // Each group adds one to the combo, and onEndCrush runs once per group while the
                // target counts as finished.
                this.comboManager.addCombo(1);
                if (this.targetManager.isFinishTarget) {
                    this.pieceControl.onEndCrush();
                }
            }
            StartSideShake();
        }

        /// <summary>
        /// In collect levels, each pocket position is read as [y, x]: postion[1] is the column
        /// index and postion[0] the row.
        /// </summary>
        public void initCollectTips() {
            if (this.level.getType() == "collect") {
                for (int i = 0; i < this.level.config.pocketType.Length; i++) {
                    this.m_grids[this.level.config.pocketType[i].postion[1], this.level.config.pocketType[i].postion[0]].initCollectTip();
                }
            }
        }

        /// <summary>
        /// Builds the board for the level set by setGame. The order matters: cells exist before
        /// ports, blank info is set after ports, and fixed middle pieces come before random ones.
        /// Top pieces come last, since createTopPiece may touch the middle piece. The time to
        /// preload effects is logged in milliseconds.
        /// </summary>
        public void initGrid() {
            int row = this.level.getRow();
            int column = this.level.getColumn();
            this.m_grids = new Grid[column, row];
            for (int i = 0; i < row; i++) {
                for (int j = 0; j < column; j++) {
                    this.createGrid(j, i);
                }
            }
            this.initPorts();
            for (int m = 0; m < row; m++) {
                for (int n = 0; n < column; n++) {
                    this.m_grids[n, m].initBlankInfo();
                }
            }
            this.initPortal();
            this.initPieces();
            this.initRandomPieces();
            this.initTopPieces();
            this.initCollectTips();
            this.specialCombian.resetVars();
            Stopwatch sw = new Stopwatch();
            sw.Start();
            initEliminateEffect();
            sw.Stop();
            UnityEngine.Debug.Log(sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// Puts one bomb on a random normal piece when the start item was bought and the board
        /// holds one, then clears the flag so it is used only once.
        /// </summary>
        public void initOpeningByItem() {
            if (this.isBuyBombStartItem) {
                int x, y;
                if (this.GetNormalPieceList().Count > 0) {
                    do {
                        // x is drawn from the column count and y from the row count, as the grid
                        // is indexed. This loops until it finds a normal piece.
                        x = ToolsFunctions.GetRandom(0, this.level.getColumn());
                        y = ToolsFunctions.GetRandom(0, this.level.getRow());
                    } while (this.m_grids[x, y].getHighestPiece() == null ||
                             this.m_grids[x, y].getHighestPiece().name != "normal");
                    // The loop above stops only on a cell whose highest piece is named normal, and
                    // the bomb is set on that cell's middle piece.
                    this.m_grids[x, y].middlePiece.ToSpecial("bomb");
                }
                this.isBuyBombStartItem = false;
            }
        }

        /// <summary>
        /// Each portal pair marks its entry cell with isPortalIn and a created portal, and its exit
        /// cell with isPortalOut and the pair's PortalType; effects for both ends are created only
        /// when the portal is not hidden.
        /// </summary>
        public void initPortal() {
            List<PortalType> list = this.getLevelConfig().getPortal();
            for (int i = 0; i < list.Count; i++) {
                this.m_grids[(int)list[i].portal_in.x, (int)list[i].portal_in.y].createPortal(list[i]);
                this.m_grids[(int)list[i].portal_out.x, (int)list[i].portal_out.y].isPortalOut = true;
                this.m_grids[(int)list[i].portal_out.x, (int)list[i].portal_out.y].portalType = list[i];
                this.m_grids[(int)list[i].portal_in.x, (int)list[i].portal_in.y].isPortalIn = true;

                if (!list[i].isHidden) {
                    this.m_grids[(int)list[i].portal_in.x, (int)list[i].portal_in.y].portalEffect = EffectManager.playPortalEffect(Common.getPortalPosition(list[i].portal_in, true), true);
                    this.m_grids[(int)list[i].portal_out.x, (int)list[i].portal_out.y].portalEffect = EffectManager.playPortalEffect(Common.getPortalPosition(list[i].portal_out, false), false);
                }
            }
        }

        /// <summary>
        /// Copies each configured port into a new PortType on its cell, so each cell owns its
        /// pieces and counts lists, filled pairwise by index; counts must hold at least as many
        /// entries as pieces. PieceDropManager sets up its drop groups after all ports are placed.
        /// </summary>
        public void initPorts() {
            List<PortType> list = this.getLevelConfig().getPortType();
            for (int i = 0; i < list.Count; i++) {

                Grid grid = this.m_grids[(int) list[i].position.x, (int) list[i].position.y];
                grid.isPort = true;
                grid.portType = new PortType();
                grid.portType.position = list[i].position;
                grid.portType.type = list[i].type;
                grid.portType.pieces = new List<int>();
                grid.portType.counts = new List<int>();
                for (int j = 0; j < list[i].pieces.Count; j++) {
                    grid.portType.pieces.Add(list[i].pieces[j]);
                    grid.portType.counts.Add(list[i].counts[j]);
                }


                grid.initTap();

            }
            PieceDropManager.initDropGroup();
        }

        /// <summary>
        /// Fixed pass: creates middle pieces that are not random, bottom pieces, and under pieces.
        /// Under pieces are created only when the level's piece config has more than three layers,
        /// so layer index 3 is read only when it exists.
        /// </summary>
        public void initPieces() {
            for (int i = 0; i < this.level.getRow(); i++) {
                for (int j = 0; j < this.level.getColumn(); j++) {
                    this.createMiddlePiece(j, i, false);
                    this.createBottomPiece(j, i);
                    if (level.config.piece.Length > 3) {
                        this.createUnderPiece(j, i);
                    }
                }
            }
        }

        /// <summary>
        /// Second middle pass, filling only the cells configured as "random".
        /// </summary>
        public void initRandomPieces() {
            for (int i = 0; i < this.level.getRow(); i++) {
                for (int j = 0; j < this.level.getColumn(); j++) {
                    this.createMiddlePiece(j, i, true);
                }
            }
        }

        /// <summary>
        /// In common-target levels with at least one target, pulses every middle piece whose colour
        /// equals the first target's piece name toward 1.2 scale. Pieces already tweening are
        /// skipped, so pulses do not stack on other animations.
        /// </summary>
        public void initTargetNotice() {
            if ((this.getLevelConfig().m_TargetType == TARGET_TYPE.COMMON) &&
                (this.getLevelConfig().getTargetCopy().Length > 0)) {
                string pieceName =
                    Common.getPieceNameByID(this.getLevelConfig().getTargetCopy()[0].piece);
                for (int i = 0; i < Global.GRID_WIDTH; i++) {
                    for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                        if ((((this.m_grids[i, j].middlePiece != null) &&
                              (this.m_grids[i, j].middlePiece.pieceColor == pieceName)) &&
                             !LeanTween.isTweening(this.m_grids[i, j].middlePiece.getGameObject()))) {
                            Common.scaleGameObjectMoveHelper(
                                this.m_grids[i, j].middlePiece.getGameObject(),
                                new Vector3(1.2f, 1.2f, 1f), 0.8f, 0, 2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after both middle passes, as createTopPiece requires.
        /// </summary>
        public void initTopPieces() {
            for (int i = 0; i < this.level.getRow(); i++) {
                for (int j = 0; j < this.level.getColumn(); j++) {
                    this.createTopPiece(j, i);
                }
            }
        }

        /// <summary>
        /// Creates a WeeklyMatchBase only when the level's target type is not WEEKLY; otherwise
        /// weeklyMatch keeps its earlier value.
        /// </summary>
        public void initWeeklyMatch() {
            if (this.level.m_TargetType != TARGET_TYPE.WEEKLY) {
                this.weeklyMatch = new WeeklyMatchBase();
            }
        }

        /// <summary>
        /// 预加载要用到的各种消除效果
        /// </summary>
        public void initEliminateEffect() {
            Table<TablePieceEffect> pieceeffect = TSingleton<TableDB>.Singleton.PieceEffctTable;
            for (int i = 0; i < pieceeffect.RowCount(); i++) {
                TablePieceEffect eachEffect = pieceeffect.GetRowByIndex(i);
                // Only rows with m_Preload equal to 1 are preloaded, each with its own
                // m_PreloadCount.
                if (eachEffect.m_Preload == 1) {
                    TSingleton<PrefabPoolManager>.Singleton.PreLoadEffect(eachEffect.m_PieceEffectName, eachEffect.m_PreloadCount);
                }
            }
         
        }

        /// <summary>
        /// Creates the shared instance on first use; setGame does not replace it and only resets
        /// its fields.
        /// </summary>
        public static GridManager Instance() {
            if (instance == null) {
                instance = new GridManager();
            }
            return instance;
        }

        /// <summary>
        /// True only when no middle piece is moving, landing-checked, crushing or dropping, and
        /// dropLock is clear. It returns on the first busy piece and skips null and empty cells, so
        /// on a board with no middle pieces dropLock is never consulted.
        /// </summary>
        public bool IsAllPieceStable() {
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    if (this.m_grids[i, j] != null) {
                        BasePiece piece = this.m_grids[i, j].middlePiece;
                        if (piece != null) {
                            if (piece.isMoving == true) {
                                return false;
                            }
                            if (piece.landedChecking == true) {
                                return false;
                            }
                            if (piece.isCrushing == true) {
                                return false;
                            }
                            if (piece.isDroping == true) {
                                return false;
                            }
                            if (Instance().dropLock == true) {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;

        }

        /// <summary>
        /// True when LeanTween animates no middle piece and no swap is running. Dropping and drop
        /// speed count only when Constants.pieceDropType is 2; on a board without middle pieces,
        /// isSwaping is not consulted either.
        /// </summary>
        public bool isAllPieceStopTweening() {
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    if (this.m_grids[i, j] != null) {
                        BasePiece piece = this.m_grids[i, j].middlePiece;
                        if (piece != null) {
                            if ((Constants.pieceDropType == 2 &&
                                 (piece.isDroping == true || piece.dropSpeed > 0)) ||
                                LeanTween.isTweening(piece.getGameObject()) || isSwaping) {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Records the saved swap cell and direction; nothing is logged when no swap is saved.
        /// </summary>
        public void logOperation() {
            if (this.m_selectedPiece != null) {
                TSingleton<OperationLogger>.Singleton.LogOperation(this.m_selectedPiece, this.m_moveDirection);
            }

        }

        /// <summary>
        /// Computes the match for one landed piece and crushes when needed; a piece named striped
        /// never triggers goCrush here.
        /// </summary>
        public void pieceLandedCheck(BasePiece piece) {
            this.m_match.getSinglePieceResult(piece);
            if ((this.checkNeedToCrush() && (piece.name != "striped"))) {
                this.goCrush();
            }
        }

        /// <summary>
        /// Lets the guide veto a tap on (x, y). Without a delegate every tap is allowed; a rejected
        /// tap returns false, and an accepted tap advances the guide first.
        /// </summary>
        public bool GuideSelected(int x,int y) {
            if (clickDeleaget != null) {
                if (!clickDeleaget(x, y)) {
                    return false;
                    }
                SetNextGuide();
                return true;
            }
            return true;

        }

        /// <summary>
        /// Only guides of type 2 advance here. The current guide is completed, and the next one is
        /// set and shown when its id is positive; the newbie overlay and guide object are hidden in
        /// either case.
        /// </summary>
        private  void SetNextGuide() {
            var curGuide = GuideManager.instance.curGuideCfg;
            if (curGuide != null && curGuide.m_GuideType == 2) {
                GuideManager.instance.ResetSortingOrder(false);
                GuideManager.instance.CompleteGuide(curGuide.m_ID);
                if (curGuide.m_NextId > 0) {
                    GuideManager.instance.SetGuide(curGuide.m_NextId);
                    GamePanelControl.instance.ShowGuide();
                }
                NewbieGuideControl.instance.Hide();
                Instance().createManager.guide.gameObject.SetActive(false);


            }
        }

        /// <summary>
        /// Handles a touch on piece. If touchExchange treated it as a swap attempt, nothing more
        /// happens. A different moveable piece becomes the selection and grows to 1.2 scale, and a
        /// bomb also switches animator state and grows its particles. Touching the selected piece
        /// again fires it when it is striped or has the fish colour, and otherwise deselects it.
        /// </summary>
        public void playPieceSelectedAnimation(BasePiece piece) {
            if (!this.touchExchange(piece)) {
                if (this.pieceTouched != piece) {
                    this.resizeTouchedPiece();
                    if ((piece != null) && piece.moveable) {
                        this.pieceTouched = piece;
                        LeanTween.scale(piece.getGameObject(), new Vector3(1.2f, 1.2f, 1f), 0.4f)
                            .setEase(LeanTweenType.easeOutQuad);
                        if (piece.pieceColor == "bomb") {
                            piece.animator.SetInteger("State", 4);
                            LeanTween.scale(
                                    piece.getGameObject().GetComponentInChildren<ParticleScaler>().gameObject,
                                    new Vector3(0.15f, 0.15f, 0.15f), 0.4f)
                                .setEase(LeanTweenType.easeOutQuad);
                        }
                    }
                }
                else if ((this.pieceTouched.name == "striped") || (this.pieceTouched.pieceColor == "fish")) {
                    // A tap activation starts a move just as a swap does. It costs a step, unlocks
                    // the conveyor, resets each check state's flag including haveCrushed, enters
                    // the crush-check state and resets the combo.
                    OnStartRound();
                    this.chocManager.clearVars();
                    if (this.pieceTouched.name == "striped") {
                        // A striped piece can still be vetoed by the guide; a fish piece is not
                        // checked.
                        if (!GuideSelected(this.pieceTouched.x, this.pieceTouched.y)) {
                            return;
                        }

                        this.pieceTouched.onCrush("Special");
                    }
                    if (this.pieceTouched.pieceColor == "fish") {
                        this.pieceTouched.onCrush("Normal");
                    }
                    if (this.pieceTouched != null) {
                        this.pieceTouched = null;
                    }
                    this.targetManager.useStep(1);
                    this.conveyorManager.unlockConveyor();
                    MainState_CheckCoom.Instance().haveChecked = false;
                    MainState_CheckDye.Instance().haveChecked = false;
                    MainState_CheckChocolate.Instance().haveChecked = false;
                    MainState_CheckAndCrush.Instance().haveCrushed = false;
                    MainState_CheckBees.Instance().haveCheck = false;
                    MainStata_CheckDigitalBomb.Instance().haveCheck = false;
                    MainState_CheckFlipDoor.Instance().hasChanged = false;
                    MainState_CheckJellyMachine.Instance().hasChecked = false;
                    MainState_CheckHoneyPot.Instance().haveCheck = false;
                    this.main.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
                    this.comboManager.resetCombo();
                }
                    else {
                        this.resizeTouchedPiece();
                    }
            }
        }

        public void playSwitchTwoPiecesAnimation(BasePiece from, BasePiece to, Point direction, bool back) {
        }

        /// <summary>
        /// Marks the swap as running and drives both animators, drawing from one render order above
        /// to. Each non-zero component of direction sets a pair of State values; the y checks run
        /// after the x checks.
        /// </summary>
        private void playSwitchAnimator(BasePiece from, BasePiece to, Point direction) {

            isSwaping = true;

            Animator animatorFrom = from.animator;
            animatorFrom.SetInteger("State", 0);
            Animator animatorTo = to.animator;
            animatorTo.SetInteger("State", 0);


            from.ChangeRenderOrder(PieceRenderOrder.NormalAddOne);
            to.ChangeRenderOrder(PieceRenderOrder.Normal);
            if (direction.x > 0) {
                animatorFrom.enabled = true;
                animatorTo.enabled = true;
                animatorFrom.SetInteger("State", 17);
                animatorTo.SetInteger("State", 16);
            }

            if (direction.x < 0) {
                animatorFrom.enabled = true;
                animatorTo.enabled = true;
                animatorFrom.SetInteger("State", 15);
                animatorTo.SetInteger("State", 18);
            }

            if (direction.y > 0) {
                animatorFrom.enabled = true;
                animatorTo.enabled = true;
                animatorFrom.SetInteger("State", 11);
                animatorTo.SetInteger("State", 14);
            }


            if (direction.y < 0) {
                animatorFrom.enabled = true;
                animatorTo.enabled = true;
                animatorFrom.SetInteger("State", 13);
                animatorTo.SetInteger("State", 12);
            }
        }

        /// <summary>
        /// Returns the selected piece to normal size over 0.2 seconds, re-enables a normal piece's
        /// sprite, resets a bomb's animator and particles, and clears the selection. It then sweeps
        /// the board and scales back any middle piece still tweening or above scale 1, such as one
        /// pulsed by initTargetNotice.
        /// </summary>
        public void resizeTouchedPiece() {
            if (this.pieceTouched != null) {
                LeanTween.scale(this.pieceTouched.getGameObject(), new Vector3(1f, 1f, 1f), 0.2f)
                    .setEase(LeanTweenType.easeOutQuad);
                if (this.pieceTouched.name == "normal") {
                    this.pieceTouched.getGameObject().GetComponentInChildren<SpriteRenderer>().enabled = true;
                }
                if (this.pieceTouched.pieceColor == "bomb") {
                    this.pieceTouched.animator.SetInteger("State", 7);
                    LeanTween.scale(
                            this.pieceTouched.getGameObject().GetComponentInChildren<ParticleScaler>().gameObject,
                            new Vector3(0.12f, 0.12f, 0.12f), 0.2f)
                        .setEase(LeanTweenType.easeOutQuad);
                }
                this.pieceTouched = null;
            }
            for (int i = 0; i < Global.GRID_WIDTH; i++) {
                for (int j = 0; j < Global.GRID_HEIGHT; j++) {
                    if (((this.m_grids[i, j].middlePiece != null) &&
                         (this.m_grids[i, j].middlePiece.m_piece != null))) {
                        if (((!LeanTween.isTweening(this.m_grids[i, j].middlePiece.m_piece) &&
                              !(this.m_grids[i, j].middlePiece.m_piece.transform.localScale.x > 1f)))) {
                            continue;
                        }
                        LeanTween.cancel(this.m_grids[i, j].middlePiece.m_piece);
                        LeanTween.scale(this.m_grids[i, j].middlePiece.m_piece, new Vector3(1f, 1f, 1f), 0.2f)
                            .setEase(LeanTweenType.easeOutQuad);

                    }
                }
            }
        }

        /// <summary>
        /// Example: x = 2, y = 3 with direction (1, 0) saves the selected cell (2, 3) and the
        /// target cell (3, 3).
        /// </summary>
        public void saveSwitchedPieceStatus(int x, int y, Point direction) {
            this.m_selectedPiece = new Point(x, y);
            this.m_targetPiece = new Point(x + direction.x, y + direction.y);
            this.m_moveDirection = direction;
        }

        /// <summary>
        /// Resets the manager for a new level. It clears pending FrameScheduler work, creates fresh
        /// helper objects so no state carries over, and resets locks, selection and the special
        /// count. It must precede initGrid, which uses level and specialCombian.
        /// </summary>
        public void setGame(LogicMain _main, Level level) {
            this.main = _main;
            this.level = level;
            FrameScheduler.Instance().clear();
            this.initWeeklyMatch();
            this.pieceControl = new PieceControl();
            this.specialCombian = new SpecialCombian();
            this.m_match = new Match();
            this.conveyorManager = new ConveyorManager();
            this.targetManager = new TargetManager();
            this.comboManager = new ComboManager();
            this.hiddenManager = new HiddenManager();
            this.gridBorder = new GridBorder();
            this.collectManager = new CollectManager();
            this.chocManager = new ChocManager();
            this.doorManager = new FlipDoorManager();
            this.jellyManager = new JellyMachineManager();
            this.beesManager = new BeesManager();
            this.m_selectedPiece = null;
            this.m_targetPiece = null;
            this.touchLock = true;
            this.isFallen = false;
            this.dropLock = false;
            this.itemLock = false;
            this.runningSpecialCount = 0;
            this.pieceTouched = null;
            SpecialPiece.clearDelayedPieces();
            Bonus.init();
        }

        public void setLevelConfig(Level level) {
            this.level = level;
        }

        /// <summary>
        /// Swaps both the grid slots and the pieces' own coordinates, then refreshes each piece.
        /// Example: piece1 at (2, 3) and piece2 at (3, 3) end with piece1 stored and located at (3,
        /// 3) and piece2 at (2, 3).
        /// </summary>
        public void switchTwoPieces(BasePiece piece1, BasePiece piece2) {
            this.m_grids[piece1.x, piece1.y].middlePiece = piece2;
            this.m_grids[piece2.x, piece2.y].middlePiece = piece1;
         

            Vector2 vector = new Vector2(piece1.x, piece1.y);
            piece1.x = piece2.x;
            piece1.y = piece2.y;
            piece2.x = (int)vector.x;
            piece2.y = (int)vector.y;
            piece1.refreshComponent();
            piece2.refreshComponent();

        }

        /// <summary>
        /// Turns a touch on a second piece into a swap. direction points from piece to the selected
        /// piece: a selection at (4, 5) and a touch at (3, 5) give (1, 0), so toPiece is the
        /// selection and the swap starts from the touched cell. Pieces more than one step apart
        /// return false, and a blocked popsicle direction shrinks the selection instead. Returns
        /// true whenever a second adjacent piece was handled, blocked or not.
        /// </summary>
        public bool touchExchange(BasePiece piece) {
            isStopMove = false;
            if (this.pieceTouched != null) {
                if (piece != this.pieceTouched) {
                    Point direction;
                    direction = new Point(this.pieceTouched.x - piece.x, this.pieceTouched.y - piece.y);

                    BasePiece toPiece =
                        Instance().m_grids[piece.x + direction.x, piece.y + direction.y].middlePiece;
                    if ((Mathf.Abs(direction.x) + Mathf.Abs(direction.y)) > 1) {
                        return false;
                    }
                    // Only one of these four branches runs, because adjacency leaves exactly one
                    // non-zero component.
                    if (direction.x > 0) {
                        UsePopsicle(piece, toPiece ,"popsicle_1","popsicle_2");
                    }
                    if (direction.x < 0) {
                        UsePopsicle(piece, toPiece, "popsicle_2", "popsicle_1");
                    }
                    if (direction.y > 0) {
                        UsePopsicle(piece, toPiece, "popsicle_3", "popsicle_4");
                    }
                    if (direction.y < 0) {
                        UsePopsicle(piece, toPiece, "popsicle_4", "popsicle_3");
                    }
                    if (!isStopMove) {
                        this.exchangePiece(piece.x, piece.y, direction);
                    } else {
                        this.resizeTouchedPiece();
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets isStopMove when the piece's under-layer colour equals popsicle1 or its partner's
        /// equals popsicle2; the callers choose this pair per direction. Otherwise it sets
        /// isPopsicleMove when exactly one of the two cells has an under piece and that piece is
        /// named popsicle. Null pieces skip the checks that need them.
        /// </summary>
        public void UsePopsicle(BasePiece piece, BasePiece piece2 ,string popsicle1, string popsicle2) {
            isPopsicleMove = false;
            if (piece != null && piece.getGrid().underPiece != null &&
                 piece.getGrid().underPiece.pieceColor == popsicle1) {
                this.isStopMove = true;
                isPopsicleMove = true;
                return;
            }
            if (piece2 != null && piece2.getGrid().underPiece != null &&
                 piece2.getGrid().underPiece.pieceColor == popsicle2) {
                this.isStopMove = true;
                isPopsicleMove = true;
                return;
            }
            if (piece != null && piece2 != null) {
                if (piece.getGrid().underPiece != null && piece2.getGrid().underPiece == null &&
                    piece.getGrid().underPiece.name == "popsicle") {
                    isPopsicleMove = true;
                }
                if (piece2.getGrid().underPiece != null && piece.getGrid().underPiece == null &&
                    piece2.getGrid().underPiece.name == "popsicle") {
                    isPopsicleMove = true;
                }
            }
        }

        /// <summary>
        /// Runs the same direction-based popsicle check as touchExchange for two pieces and returns
        /// isPopsicleMove, which is true for a blocked pair and for a pair with one popsicle. It
        /// may also set isStopMove, which is not cleared here.
        /// </summary>
        public bool IsCanMove(BasePiece piece, BasePiece piece2) {
            if (piece.x - piece2.x > 0) {
                UsePopsicle(piece, piece2, "popsicle_1", "popsicle_2");
            }
            if (piece.x - piece2.x < 0) {
                UsePopsicle(piece, piece2, "popsicle_2", "popsicle_1");
            }
            if (piece.y - piece2.y > 0) {
                UsePopsicle(piece, piece2, "popsicle_3", "popsicle_4");
            }
            if (piece.y - piece2.y < 0) {
                UsePopsicle(piece, piece2, "popsicle_4", "popsicle_3");
            }
            return this.isPopsicleMove;
        }

        /// <summary>
        /// Nudges the middle pieces of the two cells apart in opposite directions and back, 0.15
        /// seconds each way: the first by (x, y), the second by (-x, -y). For example, x = 0.2 and
        /// y = 0 push them 0.2 units opposite ways along x. The cells' middle pieces move even when
        /// the pieces passed in belong to another layer.
        /// </summary>
        public void PopsiclePieceMoveAni(BasePiece piece, BasePiece piece2, float x, float y, float backX, float backY) {
            if (piece != null && piece2 != null) {
                BasePiece pieceOne = piece.getGrid().middlePiece;
                BasePiece pieceTwo = piece2.getGrid().middlePiece;
                // A tween of duration 0 sets piece's z to 0.01 below piece2's z at once.
                LeanTween.moveZ(piece.getGameObject(), piece2.getGameObject().transform.position.z - 0.01f, 0);
                LeanTween.moveLocal(pieceOne.getGameObject(), Common.getPiecePosition(pieceOne.x, pieceOne.y)  + new Vector3(x, y, 0), 0.15f).setEase(LeanTweenType.easeOutQuad).setOnComplete(delegate () {
                    LeanTween.moveLocal(pieceOne.getGameObject(), Common.getPiecePosition(pieceOne.x, pieceOne.y) + new Vector3(0, 0, 0), 0.15f).setEase(LeanTweenType.easeOutQuad).setOnComplete(delegate () {
                    });
                });
                LeanTween.moveLocal(pieceTwo.getGameObject(), Common.getPiecePosition(pieceTwo.x, pieceTwo.y) + new Vector3(-x, -y, 0), 0.15f).setEase(LeanTweenType.easeOutQuad).setOnComplete(delegate () {
                    LeanTween.moveLocal(pieceTwo.getGameObject(), Common.getPiecePosition(pieceTwo.x, pieceTwo.y) + new Vector3(0, 0, 0), 0.15f).setEase(LeanTweenType.easeOutQuad).setOnComplete(delegate () {
                    });
                });
            }
        }

        /// <summary>
        /// Pieces whose highest-piece name Common counts as a bomb.
        /// </summary>
        public List<BasePiece> GetSpecialPieceList() {
            return GetPieceList(piece => Common.isStringBombs(piece.name));
        }

        /// <summary>
        /// Pieces whose highest piece is named normal; initOpeningByItem uses the count to decide
        /// whether a bomb can be placed.
        /// </summary>
        public List<BasePiece> GetNormalPieceList() {
            return GetPieceList(piece => piece.name.Equals("normal"));
        }

        /// <summary>
        /// Walks valid cells column by column and returns, in a new list, each cell's highest piece
        /// that passes match; empty cells and obstacle cells are skipped.
        /// </summary>
        public List<BasePiece> GetPieceList(Predicate<BasePiece> match) {
            List<BasePiece> pieceList = new List<BasePiece>();
            for (int i = 0; i < getLevelConfig().getColumn(); i++) {
                for (int j = 0; j < getLevelConfig().getRow(); j++) {
                    if (getLevelConfig().isValid(i, j)) {
                        Grid grid = m_grids[i, j];
                        BasePiece piece = grid.getHighestPiece();
                        if (piece != null && !grid.isObstacle() && match(piece)) {
                            pieceList.Add(piece);
                        }
                    }
                }
            }
            return pieceList;
        }

        /// <summary>
        /// Enables the 2D raycaster on the main camera for the level, adding it when missing,
        /// limited to the Default layer and at most 3 hits per ray.
        /// </summary>
        public void Init() {
            var raycaster = Camera.main.GetComponent<Physics2DRaycasterNonAlloc>();
            if (raycaster == null) { // 防止Hotfix替换prefab时取不到
                raycaster = Camera.main.gameObject.AddComponent<Physics2DRaycasterNonAlloc>();
            }
            raycaster.enabled = true;
            raycaster.eventMask = LayerMask.GetMask("Default");
            raycaster.maxRayIntersections = 3;
        }

        /// <summary>
        /// Turns the raycaster off on leaving a level; it stays on the camera for the next Init.
        /// </summary>
        public void ExitLevel() {
            var raycaster = Camera.main.GetComponent<Physics2DRaycasterNonAlloc>();
            if (raycaster != null) {
                raycaster.enabled = false;
            }
        }

        /// <summary>
        /// One ConnectedGraphs per valid cell and null elsewhere; the array itself is null until
        /// CreateConnectedGraphs runs.
        /// </summary>
        private ConnectedGraphs[,] _connectedGraphs;

        /// <summary>
        /// Allocates fresh graphs sized from the level, replacing any from an earlier call.
        /// </summary>
        public void CreateConnectedGraphs() {
            int column = getLevelConfig().getColumn();
            int row = getLevelConfig().getRow();

            _connectedGraphs = new ConnectedGraphs[column,row];

            for (int i = 0; i < getLevelConfig().getColumn();i++) {
                for (int j = 0;j < getLevelConfig().getRow();j++) {
                    if (getLevelConfig().isValid(i, j))
                    {
                        _connectedGraphs[i, j] = new ConnectedGraphs();
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for an invalid cell; indices outside the level size throw
        /// IndexOutOfRangeException.
        /// </summary>
        public ConnectedGraphs GetConnectedGraphs(int x,int y) {
            return _connectedGraphs[x, y];
        }

        /// <summary>
        /// Exposes the live list rather than a copy, so callers see later changes.
        /// </summary>
        public List<Grid> lastRoundCrush {
            get { return _lastRoundCrush; }
        }

        /// <summary>
        /// Adds a cell once; a repeated add is ignored.
        /// </summary>
        public void TryAddLastRoundCrush(Grid grid) {
            if (_lastRoundCrush.Contains(grid)) {
                return;
            }

            _lastRoundCrush.Add(grid);
        }

        /// <summary>
        /// Removes only the first recorded cell in column x, in record order: with (2, 5) then (2,
        /// 6) recorded, one call removes (2, 5) only. Nothing happens when the column has no entry.
        /// </summary>
        public void RemoveLastRoundCrushOnCol(int x) {
            Grid rmGrid = null;
            for (int i = 0; i < _lastRoundCrush.Count; i++) {
                Grid grid = _lastRoundCrush[i];
                if (grid.x == x) {
                    rmGrid = grid;
                    break;
                }
            }
            if (rmGrid != null) {
                _lastRoundCrush.Remove(rmGrid);
            }
        }

        // 左右震动
        public void TryAddSideShake(Grid startPos,Point[] sideDirs = null,float magnitude = 0.1f,float time = 0.2f) {
            // Each valid neighbour at the given offsets is queued, with its offset as the shake
            // direction.
            if (sideDirs == null) {
                sideDirs = Constants.direction_offset;
            }

            for (int i = 0, sideDirLen = sideDirs.Length; i < sideDirLen; i++) {
                Point dir = sideDirs[i];
                int x = startPos.x + dir.x;
                int y = startPos.y + dir.y;

                if (level.isValid(x,y)) {
                    Grid grid = m_grids[x, y];
                    TryAddShakeGridOnCell(grid, new ShakeInfo(dir.vector2, time, magnitude));
                }
            }
        }

        /// <summary>
        /// Obstacle cells and cells already queued are skipped, so the first request for a cell
        /// decides its shake.
        /// </summary>
        public void TryAddShakeGridOnCell(Grid grid,ShakeInfo shakeInfo) {
            if (grid != null && !grid.isObstacle() && !_sideShakeCells.ContainsKey(grid)) {
                _sideShakeCells.Add(grid, shakeInfo);
            }
        }

        /// <summary>
        /// Shakes the middle piece of each queued, enabled cell unless it is already shaking or
        /// dropping, then empties the queue so the next crush starts fresh.
        /// </summary>
        public void StartSideShake() {
            var enumer = _sideShakeCells.GetEnumerator();
            while (enumer.MoveNext()) {
                Grid grid = enumer.Current.Key;

                if (grid != null && grid.enabled) {
                    BasePiece piece = grid.middlePiece;
                    if (piece != null && !piece.isShaking && !piece.isDroping) {
                        piece.ShakeSlightly(enumer.Current.Value);
                    }
                }              
            }

            _sideShakeCells.Clear();
        }

    }



}
