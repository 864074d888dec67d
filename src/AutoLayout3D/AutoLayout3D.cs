/*
 * Enums and small value structs for 3D layout settings: two constraint kinds, two lower/upper
 * directions, the six orderings of the three axes, per-axis bool and int triples, and lower/upper
 * padding vectors.
 */
using System;
using UnityEngine;

namespace AutoLayout3D
{
    public enum ConstraintType
    {
        Flexible,
        FixedCellCount
    }
    
    public enum Direction
    {
        LowerToUpper,
        UpperToLower
    }

    public enum AxisOrder
    {
        XYZ,
        XZY,
        YXZ,
        YZX,
        ZXY,
        ZYX,
    }
    
    [Serializable]
    public struct Bool3
    {
        public bool x;
        public bool y;
        public bool z;
    }
    
    /// <summary>
    /// Unlike Bool3 and Padding, this struct lacks Serializable, so Unity will not serialize fields
    /// of this type.
    /// </summary>
    public struct Int3
    {
        public int x;
        public int y;
        public int z;
    }
    
    [Serializable]
    public struct Padding
    {
        public Vector3 lower;
        public Vector3 upper;
    }
}
