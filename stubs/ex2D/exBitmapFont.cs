// Stands in for the ex2D plug-in's exBitmapFont (type only); draws nothing.
public class exBitmapFont : UnityEngine.Object
{
}
