using UnityEngine;

/// <summary>
/// The wizard of the level 6 mission, tagged Wizard. At 0 health it counts as a hunter killed and
/// is gone.
/// </summary>
public class Wizard : MonoBehaviour
{
    public int Health;

    void Update()
    {
        if (Health <= 0)
        {
            PlayerController.Instance.currentHunter++;
            Destroy(gameObject);
        }
    }
}
