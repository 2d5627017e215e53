/*
 * Draws a minimap: the dial turns with the player's heading, and each marker in gr shows the
 * animal at the same index in PlayerController.animals, so gr needs at least as many entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class Radar : MonoBehaviour
{

    const float MAXR = 150;
    public GameObject[] gr;
    Transform pltr;
    PlayerController plc;
    Color calpha;
    float x, y, a;
    void Awake()
    {
        calpha = new Color(1, 1, 1, 0);
        pltr = GameObject.Find("Player").transform;
        plc = GameObject.Find("GameManager").GetComponent<PlayerController>();
    }
    void Update()
    {
        a = pltr.transform.rotation.eulerAngles.y;
        transform.rotation = Quaternion.Euler(0, 0, a);
        // All markers are hidden first, so markers for destroyed or distant animals stay
        // invisible.
        for (int i = 0; i < gr.Length; i++)
        {
            gr[i].GetComponent<Image>().color = calpha;
        }
        for (int i = 0; i < plc.animals.Length; i++)
        {

            if (plc.animals[i] != null)
            {
                if (i < plc.animals.Length)
                {

                    Vector3 dif = plc.animals[i].transform.position - pltr.position;
                    // A squared distance of 4950 means about 70 units. Aggressive bots show red,
                    // other bots yellow, and animals without a BotController green.
                    if (dif.sqrMagnitude < 4950 )
                    {
                        if (plc.animals[i].GetComponent<BotController>() != null)
                        {
                            if (plc.animals[i].GetComponent<BotController>().agressive)
                                gr[i].GetComponent<Image>().color = Color.red;
                            else
                                gr[i].GetComponent<Image>().color = Color.yellow;
                        }
                        else
                        {
                            gr[i].GetComponent<Image>().color = Color.green;
                        }
                    }
                    else
                        gr[i].GetComponent<Image>().color = calpha;

                    a = pltr.rotation.eulerAngles.y;
                    // Offsets are placed in raw world units on x and z, so one world unit maps to
                    // one local UI unit.
                    gr[i].transform.localPosition = new Vector3(dif.x, dif.z, 0);
                }
            }
        }
    }
}
