/*
 * Base MonoBehaviour that gives game objects a render layer field, chosen from a fixed set of draw
 * categories and hidden from the Inspector.
 */
using UnityEngine;

/// <summary>
/// The game object base.
/// </summary>
public class BaseObjectClass : MonoBehaviour
{
    [HideInInspector]
    public enum RenderLayer
    {
        PLAYER,
        CHARACTER,
        OBJECT,
        WALKBEHIND,
        BACKGROUND,
        GUIMENU,
        CURSOR,
        FADETOBLACK,
        INVENTORYITEM
    }
    [HideInInspector]
    public BaseObjectClass.RenderLayer _renderLayer;
}
