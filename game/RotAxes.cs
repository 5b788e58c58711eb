/*
 * Three serializable axis values: x, y and z.
 */
using System;
using UnityEngine;

[Serializable]
public enum RotAxes
{
    x,
    y,
    z
}
