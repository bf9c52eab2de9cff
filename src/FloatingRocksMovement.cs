/*
 * Moves an object back and forth along movementOffset around the position it has when enabled.
 * OnEnable randomly picks whether the first leg goes toward start minus or start plus the offset,
 * and each finished tween calls Restart, which starts a tween toward the opposite side. Each tween
 * lasts the offset length divided by speed.
 */
using UnityEngine;
using DG.Tweening;

public class FloatingRocksMovement : MonoBehaviour
{
    public Vector3      movementOffset;
    public float        speed;

    private Vector3     _startPosition , _endPosition;
    private Tween       _T;

    private enum        Direction
    {
        Up = 0,
        Down
    }

    

    private Direction   direction;
    

    void OnEnable()
    {
        _startPosition = transform.position;
        int rng = CalberixUtility.Random(0, 2);

        if (rng == 1)
        {
            _endPosition = _startPosition - movementOffset;
        }
        else
        {
            _endPosition = _startPosition + movementOffset;
        }

        // rng 1 gives the subtracted target and Down, and rng 0 gives the added target and Up,
        // matching the enum values.
        direction       = (Direction)(rng);

        _T = transform.DOMove(_endPosition, Vector3.Distance(_endPosition, _startPosition) / speed).SetEase(Ease.InOutQuad).SetLoops(1, LoopType.Yoyo).OnComplete(Restart);
    }

    void            Restart()
    {
        if (direction == Direction.Down)
        {
            _endPosition    = _startPosition + movementOffset;
            direction       = Direction.Up;
        }
        else
        {
            _endPosition    = _startPosition - movementOffset;
            direction       = Direction.Down;
        }
        _T = transform.DOMove(_endPosition, Vector3.Distance(_endPosition, _startPosition) / speed).SetEase(Ease.InOutQuad).SetLoops(1, LoopType.Yoyo).OnComplete(Restart);
    }

    void            OnDisable()
    {
        // Restoring the start position matters because OnEnable reads the current position as the
        // new center; killing the tween stops Restart from chaining more moves.
        transform.position = _startPosition;
        if (_T != null)
            _T.Kill(false);
    }
}
