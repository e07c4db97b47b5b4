using UnityEngine;

/// <summary>
/// The dog's chain; Dog2 keeps its targets within lineLength of the post.
/// </summary>
public class VerletChain : MonoBehaviour
{
    public float lineLength = 5f;
}
