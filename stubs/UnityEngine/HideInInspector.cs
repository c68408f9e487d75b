// Stands in for the Unity engine's HideInInspector attribute (the editor only); draws nothing.
using System;

namespace UnityEngine
{
	public class HideInInspector : Attribute
	{
	}
}
