/*
 * Flag values for water rendering; Reflective and Refractive combine, Simple is 0.
 */
using System;
using UnityEngine;

namespace LPWAsset
{
    [Flags]
    public enum WaterMode
    {
        Simple = 0,
        Reflective = 1,
        Refractive = 2,
    };
}
