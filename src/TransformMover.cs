/*
 * Moves a Transform's localPosition toward endPosition (direct) or back to startPosition (back),
 * one step per frame. Both calls recompute each axis direction from startPosition and endPosition,
 * then run moveTo, which advances each axis until it reaches or passes its goal, snaps it there,
 * and finally calls onEndMoving. getSteps scales the axis with the longer distance so both axes
 * arrive in about the same number of frames. IsMoving reports whether a move is under way.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class TransformMover : MonoBehaviour
{
    public float step = 7.0f;
    public OnEndMoving onEndMoving;
    public Vector2 startPosition;
    public Vector2 endPosition;

    public Transform target;
    private Direction xDirect;
    private Direction yDirect;

    private bool moving = false;
    public bool IsMoving { get { return moving; } }

    public void direct()
    {
        calculateDirectDirection();
        StartCoroutine(moveTo(endPosition, xDirect, yDirect));
    }

    public void back()
    {
        calculateDirectDirection();
        StartCoroutine(moveTo(startPosition, invert(xDirect), invert(yDirect)));
    }

    /// <summary>
    /// Unknown gives false, so an axis whose start and end are equal never moves.
    /// </summary>
    private static bool isNeedMoveX(float x, float xe, Direction direction)
    {
        bool result = false;
        switch (direction)
        {
            case Direction.LeftToRight:
                result = x < xe;
                break;
            case Direction.RightToLeft:
                result = x > xe;
                break;
        }
        return result;
    }

    private static bool isNeedMoveY(float y, float ye, Direction direction)
    {
        bool result = false;
        switch (direction)
        {
            case Direction.DowToUp:
                result = y < ye;
                break;
            case Direction.UpToDow:
                result = y > ye;
                break;
        }
        return result;
    }

    private Vector2 getSteps(Vector2 start, Vector2 end)
    {
        Vector2 steps = new Vector2(step, step);
        float xFactor = Mathf.Abs(end.x - start.x);
        float yFactor = Mathf.Abs(end.y - start.y);

        // Example with step 7, from (0,0) to (70,14): 70/(14/7)=35, so x moves 35 and y 7 per
        // frame, both arriving after two frames. When either distance is zero, both axes keep
        // step.
        if (xFactor > yFactor && yFactor > 0)
        {
            steps.x = xFactor / (yFactor / step);
        }
        else if (yFactor > xFactor && xFactor > 0)
        {
            steps.y = yFactor / (xFactor / step);
        }
        return steps;
    }

    private IEnumerator moveTo(Vector2 end, Direction xD, Direction yD)
    {
        moving = true;

        Vector3 pos = target.localPosition;
        bool processX = isNeedMoveX(pos.x, end.x, xD);
        bool processY = isNeedMoveY(pos.y, end.y, yD);
        // Steps come from the current position, so a move started part-way keeps the proportions
        // of the remaining distance.
        Vector2 steps = getSteps(pos, end);
        // Leftward and downward moves need negative steps.
        if (xD == Direction.RightToLeft)
        {
            steps.x = steps.x * (-1);
        }
        if (yD == Direction.UpToDow)
        {
            steps.y = steps.y * (-1);
        }
        UnityEngine.Debug.Log(string.Format("Begin from {0}, to {1}, xDirection={2}, yDirection={3}, steps={4}, processX={5}, processY={6}.", 
            target.localPosition, end, xD, yD, steps, processX, processY));
        while (processX || processY)
        {
            if (processX)
            {
                pos.x += steps.x;
                processX = isNeedMoveX(pos.x, end.x, xD);
                // Snapping prevents overshoot: with step 7 over 10 units on one axis, it goes 7,
                // 14, then is set to 10.
                if (!processX)
                {
                    pos.x = end.x;
                }
            }
            
            if (processY)
            {
                pos.y += steps.y;
                processY = isNeedMoveY(pos.y, end.y, yD);
                if (!processY)
                {
                    pos.y = end.y;
                }
            }
            
            target.localPosition = pos;
            
            // One step per frame, so speed depends on frame rate.
            yield return null;
        }

        UnityEngine.Debug.Log(string.Format("End to {0}", target.localPosition));

        // The callback runs before moving is cleared, so IsMoving is still true inside it.
        if (onEndMoving != null)
        {
            onEndMoving(this);
        }

        moving = false;
    }

    private static Direction invert(Direction direction)
    {
        // Unknown stays Unknown, keeping an unmoved axis unmoved on the way back.
        Direction result = Direction.Unknown;
        switch (direction)
        {
            case Direction.LeftToRight:
                result = Direction.RightToLeft;
                break;
            case Direction.RightToLeft:
                result = Direction.LeftToRight;
                break;
            case Direction.UpToDow:
                result = Direction.DowToUp;
                break;
            case Direction.DowToUp:
                result = Direction.UpToDow;
                break;
        }
        return result;
    }

    public enum Direction
    {
        Unknown, LeftToRight, RightToLeft, UpToDow, DowToUp
    }

    public delegate void OnEndMoving(TransformMover sender);

    void Start()
    {
        calculateDirectDirection();

        // A step of 0 is replaced by 7 so moves make progress.
        if (step == 0)
        {
            step = 7;
        }
    }

    void Awake()
    {
        // Without an assigned target, the object moves itself.
        if (target == null)
        {
            target = transform;
        }
    }

    /// <summary>
    /// Directions are taken from startPosition toward endPosition, not from the current position;
    /// back uses them inverted.
    /// </summary>
    private void calculateDirectDirection()
    {
        if (startPosition.x < endPosition.x)
        {
            xDirect = Direction.LeftToRight;
        }
        else if (startPosition.x > endPosition.x)
        {
            xDirect = Direction.RightToLeft;
        }
        else
        {
            xDirect = Direction.Unknown;
        }
        
        if (startPosition.y < endPosition.y)
        {
            yDirect = Direction.DowToUp;
        }
        else if (startPosition.y > endPosition.y)
        {
            yDirect = Direction.UpToDow;
        }
        else
        {
            yDirect = Direction.Unknown;
        }

        UnityEngine.Debug.Log(string.Format("xDirect={0}, yDirect={1}", xDirect, yDirect));
    }
}
