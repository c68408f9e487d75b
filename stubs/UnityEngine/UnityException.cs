// Stands in for the Unity engine's UnityException; draws nothing.
using System;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
