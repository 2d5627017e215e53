using UnityEngine;

/// <summary>
/// An animal tagged Animal. When its health reaches 0 it dies once: the player's mission counter
/// of its kind goes up, and its name gains "FOOD" so that its body can be eaten.
/// </summary>
public class BotController : MonoBehaviour
{
    public enum Kind { Rat, Rabbit, Wolf, Chicken, Boar, Horse }

    public Kind kind;
    public int healthCurrent;
    public bool agressive;
    bool dead;

    void Update()
    {
        if (dead || healthCurrent > 0)
        {
            return;
        }
        dead = true;
        PlayerController pc = PlayerController.Instance;
        switch (kind)
        {
            case Kind.Rat: pc.currentRat++; break;
            case Kind.Rabbit: pc.currentRabbit++; break;
            case Kind.Wolf: pc.currentWofs++; break;
            case Kind.Chicken: pc.currentChicken++; break;
            case Kind.Boar: pc.currentBoar++; break;
            case Kind.Horse: pc.currentHorse++; break;
        }
        name += "FOOD";
    }
}
