// Stands in for the Unity engine's KeyCode (Unity's values, a subset); draws nothing.
namespace UnityEngine
{
	public enum KeyCode
	{
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}
}
