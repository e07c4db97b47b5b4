using UnityEngine;

/// <summary>
/// The dog's chain, fastened at chainStart; Dog2 keeps its targets within lineLength of it.
/// </summary>
public class VerletChain : MonoBehaviour
{
    public GameObject chainStart;
    public float lineLength = 5f;
}
