/*
 * Declares a source that reads one control from an input device, as a float value or a bool state,
 * and names the value ranges a control can span.
 */
using System.Runtime.CompilerServices;

namespace InControl;
using UnityEngine;

public interface InputControlSource
{
    float GetValue(InputDevice inputDevice);
    bool GetState(InputDevice inputDevice);
}

public enum InputRangeType
{
    None,
    MinusOneToOne,
    OneToMinusOne,
    ZeroToOne,
    ZeroToMinusOne,
    OneToZero,
    MinusOneToZero,
    ZeroToNegativeInfinity,
    ZeroToPositiveInfinity,
    Everything
}
