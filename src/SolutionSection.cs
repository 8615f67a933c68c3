/*
 * Serializable pairing of a section's playback frames with a list of DragPos drag samples.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DigIt;

[Serializable]
public class SolutionSection
{
	public List<SolutionPlaybackFrame> playbackFrames = new List<SolutionPlaybackFrame>();
	public List<DragPos> dragList = new List<DragPos>();
}
