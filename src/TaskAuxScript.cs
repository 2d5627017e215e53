using UnityEngine;

/// <summary>
/// The story task zone. SetMission moves it to the level's place, and correct_zone holds while the
/// player stands within radius of it.
/// </summary>
public class TaskAuxScript : MonoBehaviour
{
    public string[] special_names;
    public Transform[] places;
    public float radius;
    public bool correct_zone;
    Transform player;

    void Awake()
    {
        player = GameObject.Find("Player").transform;
    }

    public void SetMission(int level)
    {
        transform.position = places[level].position;
    }

    void Update()
    {
        correct_zone = (player.position - transform.position).sqrMagnitude < radius * radius;
    }
}
