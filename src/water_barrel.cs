using UnityEngine;

/// <summary>
/// Holds a number of drinks. Each Use takes one, and an empty barrel is destroyed.
/// </summary>
public class water_barrel : MonoBehaviour
{
    public int drinks;

    public void Use()
    {
        drinks--;
        if (drinks <= 0)
        {
            Destroy(gameObject);
        }
    }
}
