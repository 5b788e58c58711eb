/*
 * Stores three positions, first, operator and second, that other code sets through these setters;
 * the fields stay public but are hidden from the Inspector.
 */
using UnityEngine;

public class LinePositions : MonoBehaviour
{
    [HideInInspector]
    public Vector3 firstPos;
    [HideInInspector]
    public Vector3 operatorPos;
    [HideInInspector]
    public Vector3 secondPos;

    public virtual void SetFirstPos(Vector3 position)
    {
        firstPos = position;
    }
    public virtual void SetOperatorPos(Vector3 position)
    {
        operatorPos = position;
    }
    public virtual void SetSecondPos(Vector3 position)
    {
        secondPos = position;
    }
}
