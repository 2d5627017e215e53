using UnityEngine;

/// <summary>
/// Marks the player's ally, which TestBreed looks for.
/// </summary>
public class allyScript : MonoBehaviour
{
}
