/*
 * Names the two occlusion modes, Simple and Double.
 */
using System;

namespace AudioBubbles
{
    public enum AudioOcclusionType
    {
        Simple,
        Double
    }
}
