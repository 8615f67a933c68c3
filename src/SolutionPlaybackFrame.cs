/*
 * Serializable list of SolutionPlayback entries that make up one playback frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DigIt;

[Serializable]
public class SolutionPlaybackFrame
{
    public List<SolutionPlayback> pList = new List<SolutionPlayback>();
}
