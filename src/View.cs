using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One view (AGS style): its loops are the child GameObjects in order, and each loop's frames are
/// the Frame components of that loop's children in order.
/// </summary>
public class View : MonoBehaviour
{
	public int ID;

	private List<Frame[]> _loops;

	public void DirtyStart()
	{
		_loops = new List<Frame[]>();
		foreach (Transform loop in transform)
		{
			Frame[] frames = loop.GetComponentsInChildren<Frame>();
			foreach (Frame f in frames)
			{
				f.DirtyStart();
			}
			_loops.Add(frames);
		}
	}

	public int LoopCount
	{
		get { return _loops == null ? 0 : _loops.Count; }
	}

	/// <summary>
	/// Number of frames in the loop, 0 when the loop does not exist.
	/// </summary>
	public int FrameCount(int loop)
	{
		if (_loops == null || loop < 0 || loop >= _loops.Count)
			return 0;
		return _loops[loop].Length;
	}

	/// <summary>
	/// The frame, or null when the loop or frame does not exist.
	/// </summary>
	public Frame GetFrame(int loop, int frame)
	{
		if (frame < 0 || frame >= FrameCount(loop))
			return null;
		return _loops[loop][frame];
	}
}
