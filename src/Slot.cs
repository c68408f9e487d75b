using UnityEngine;

/// <summary>
/// One visible inventory slot, a child of the Inventory; slotNumber counts from 0 on the left.
/// </summary>
public class Slot : MonoBehaviour
{
	public int slotNumber;
}
