/*
 * Turns stored rainbow energy into a rainbow piece. When no candidate exists, onCreated runs at
 * once and no effect is played. Otherwise the flight's completion updates the energy bar, replaces
 * the piece with a rainbow special and then calls onCreated. Leaving the state frees touch input.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ClientCore;

/// <summary>
/// Create a random rainbow candy
/// 
/// Picks a random normal piece whose color is not a target color,
/// flies an effect along a bezier path to it and turns it into a rainbow piece.
/// </summary>
public class MainState_PrepareRainbow : ClientCore.State<ClientCore.LogicMain>
{
    /// <summary>
    /// Called after the rainbow is made or skipped; Idle sets it to move on to CheckAndCrush.
    /// </summary>
    public Action onCreated;
    public UnityEngine.Vector3 flySrcPosition;
    private static MainState_PrepareRainbow _instance;

    public MainState_PrepareRainbow()
    {
        
    }

    protected override void OnEnter(LogicMain entityType)
    {
        base.OnEnter(entityType);

        CreateRainbow();
    }

    private void CreateRainbow()
    {
        // Excludes any piece whose color is a key of the target dictionary.
        List<BasePiece> candidates = gridManager.GetPieceList(piece => !gridManager.targetManager.targetsDic.Keys.Contains(piece.pieceColor) && piece.name.Equals("normal"));
        // With no candidate no rainbow is made, and play goes on at once.
        if (candidates.Count == 0)
        {
            if (onCreated != null)
            {
                onCreated();
            }
            return;
        }

        UnityEngine.GameObject effect = null;

        UnityEngine.Vector3 overTarget;
        UnityEngine.Vector3 overSource;

        int rndIdx = UnityEngine.Random.Range(0, candidates.Count);
        // The fly effect id may be swapped by checkPieceEffectNeedChange before the effect is
        // loaded.
        int effectId = PieceCreater.checkPieceEffectNeedChange((int)PIECE_EFFCT_TYPE.YUANSU_BIANGUANGQIU_CHANGE_FLY, 0);
        effect = EffectManager.initEffectByName(EffectManager.getFileNameFromPieceEffctTable((PIECE_EFFCT_TYPE)effectId));
        effect.transform.position = flySrcPosition;
        // Parented to the target piece, so the effect follows that piece's transform.
        effect.transform.SetParent(candidates[rndIdx].transform);


        // The two middle points sit half a gap below the source height, or above it when the
        // source is higher than the target; e.g. source y 5, target y 2 and gapoffest 1 give y
        // 5.5.
        overTarget = new UnityEngine.Vector3(candidates[rndIdx].transform.position.x, flySrcPosition.y - Constants.gapoffest / 2f, 0f);
        overSource = new UnityEngine.Vector3(flySrcPosition.x, flySrcPosition.y - Constants.gapoffest / 2f, 0f);

        if (flySrcPosition.y > candidates[rndIdx].transform.position.y)
        {
            overTarget = new UnityEngine.Vector3(candidates[rndIdx].transform.position.x, flySrcPosition.y + Constants.gapoffest / 2f, 0f);
            overSource = new UnityEngine.Vector3(flySrcPosition.x, flySrcPosition.y + Constants.gapoffest / 2f, 0f);
        }

        // When source and target share an x, overTarget's x is set to plus or minus half a gap,
        // chosen at random.
        if (flySrcPosition.x == candidates[rndIdx].transform.position.x)
        {
            overTarget.x = (ToolsFunctions.GetRandom(0, 2) != 0) ? -Constants.gapoffest / 2f : Constants.gapoffest / 2f;
        }

        UnityEngine.Vector3[] path = new UnityEngine.Vector3[] { flySrcPosition, overTarget, overSource, candidates[rndIdx].transform.position };
        LTBezierPath ltbPath = new LTBezierPath(path);

        // The effect shrinks to 0.16 and its particle child to 0.13 over 1 s, while the move takes
        // 1.2 s.
        LeanTween.scale(effect, new UnityEngine.Vector3(0.16f, 0.16f, 0.16f), 1f).setEase(LeanTweenType.easeInQuad);
        if (effect.GetComponentInChildren<ParticleScaler>().gameObject != null)
        {
            LeanTween.scale(effect.GetComponentInChildren<ParticleScaler>().gameObject, new UnityEngine.Vector3(0.13f, 0.13f, 0.13f), 1f).setEase(LeanTweenType.easeInQuad);
        }

        SoundManager.instance.PlayAudio((int)AUDIOCLIP_LIST.AUDIOCLIP_RAINBOW_MOVE, 0);
        LeanTween.move(effect, ltbPath.pts, 1.2f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
        {
            // Shows the count Idle already decremented.
            GamePanelControl.instance.nengliangImage.fillAmount = TSingleton<ItemManager>.Singleton.rainbowCount;
            MakeRainbow(candidates[rndIdx].x, candidates[rndIdx].y);
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
         
            if (onCreated != null)
            {
                onCreated();
            }
        });
    }

    protected override void OnExit(LogicMain entityType)
    {
        // Leaving the state frees touch input.
        GridManager.Instance().touchLock = false;
    }

    private void MakeRainbow(int x, int y)
    {
        Grid grid = gridManager.m_grids[x, y];

        BasePiece item = null;
        
        if (grid.getHighestPiece() != null)
        {
            item = grid.getHighestPiece();
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(item.m_piece, PREFAB_TYPE.PIECE);
            SpecialPiece.createSpecialPiece(new UnityEngine.Vector2(x, y), null, "rainbow");

            SoundManager.instance.PlayAudio((int)AUDIOCLIP_LIST.AUDIOCLIP_ADDRAINBOW, 0f);

            item = grid.getHighestPiece();

            item.animator.SetInteger("State", 5);
        }
    }
    public static MainState_PrepareRainbow instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MainState_PrepareRainbow();
            }
            return _instance;
        }
    }
}
