/*
 * Drives a ripple shake outward across the grid from one cell. StartShake sets the origin and the
 * number of rings. Update then adds one square ring every 0.06 s, shaking each cell in it away
 * from the origin with a strength that falls with distance. Each of the ring's four sides stops
 * for good once it leaves the grid (rows 0..9, cols 0..12). Cells the level marks invalid are
 * skipped.
 */
using UnityEngine;
using ClientCore;

public class RoundShakeManager : MonoBehaviour
{
    public static RoundShakeManager instance
    {
        get
        {
            return Singleton<RoundShakeManager>.Instance;
        }
    }

    /// <summary>
    /// Strength is (9 - step) times this value; step 1 gives 0.72 and step 9 gives 0.
    /// </summary>
    static float BasicMagnitude = 0.09f;
    static float StepInterval = 0.06f;

    float _timeCount;

    int _startRow;
    int _startCol;

    int _step;
    int _maxStep;

    bool[] _activeSides;

    /// <summary>
    /// The four side ranges tile the ring without overlap. For origin (5,5) at step 1, side 0
    /// covers rows 4..5 at col 4 and side 1 covers rows 5..6 at col 6. Side 2 covers cols 4..5 at
    /// row 6 and side 3 covers cols 5..6 at row 4, eight cells in all.
    /// </summary>
    void ShakeByStep()
    {
        _step++;
        int row1 = _startRow - _step;
        int col1 = _startCol - _step;
        int row2 = _startRow + _step;
        int col2 = _startCol + _step;

        if (_activeSides[0])
        {
            _activeSides[0] = AddTargetCellsOnRow(row1, row2 - 1, col1);
        }
        if (_activeSides[1])
        {
            _activeSides[1] = AddTargetCellsOnRow(row1 + 1, row2, col2);
        }
        if (_activeSides[2])
        {
            _activeSides[2] = AddTargetCellsOnCol(col1, col2 - 1, row2);
        }
        if (_activeSides[3])
        {
            _activeSides[3] = AddTargetCellsOnCol(col1 + 1, col2, row1);
        }

        // The grid's side shake starts only while at least one side still reached the grid this
        // step.
        if (_activeSides[0] || _activeSides[1] || _activeSides[2] || _activeSides[3])
        {
            GridManager.Instance().StartSideShake();
        }
    }

    GridManager gridManager
    {
        get
        {
            return GridManager.instance;
        }
    }

    /// <summary>
    /// Returns false only when the row is off the grid, which switches that side off for every
    /// later step.
    /// </summary>
    bool AddTargetCellsOnCol(int startCol, int endCol, int row)
    {
        if (row < 0 || row > 9)
        {
            return false;
        }
        for (int i = startCol; i <= endCol; i++)
        {
            DoShake(row, i);
        }
        return true;
    }

    bool AddTargetCellsOnRow(int startRow, int endRow, int col)
    {
        if (col < 0 || col > 12)
        {
            return false;
        }
        for (int i = startRow; i <= endRow; i++)
        {
            DoShake(i, col);
        }
        return true;
    }

    void DoShake(int row, int col)
    {
        if (!gridManager.level.isValid(col, row))
        {
            return;
        }
        var cell = gridManager.m_grids[col, row];

        // Each cell moves along the unit vector from the origin to the cell, for 0.2 s.
        Vector2 direction = new Vector2(col - _startCol, row - _startRow);
        float magnitude = (9 - _step) * BasicMagnitude;
        var shakeInfo = new ShakeInfo(direction.normalized, 0.2f, magnitude);
        GridManager.instance.TryAddShakeGridOnCell(cell, shakeInfo);
    }

    public void StartShake(int row, int col, int maxStep)
    {
        _startRow = row;
        _startCol = col;
        _step = 0;
        // Runs two rings beyond the requested count; for example, maxStep 3 gives 5 rings.
        _maxStep = maxStep + 2;

        _activeSides = new[]
        {
            true, true, true, true
        };
    }

    void Update()
    {
        // Before any StartShake, _maxStep is 0, so Update does nothing.
        if (_step >= _maxStep)
        {
            return;
        }
        _timeCount += Time.deltaTime;
        if (_timeCount >= StepInterval)
        {
            ShakeByStep();
            _timeCount = 0;
        }
    }
}
