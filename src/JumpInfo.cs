/*
 * Bit flags for jump state; each value is a distinct power of two, so they combine.
 */
using System;

[Flags]
public enum JumpInfo
{
    IsRequested = 1,
    IsAllowed = 1 << 1,
    WasRequested = 1 << 2
}
