// Stand-in for the GMHZ ad service, which is not rebuilt: it shows no ad. It counts the ads asked
// for, so that a run can see that one was.
using UnityEngine;

public class GMHZ_Show : MonoBehaviour
{
    public static GMHZ_Show Instance;
    public bool show_on_timer;
    public int asked;

    void Awake()
    {
        Instance = this;
    }

    public void ShowNow()
    {
        asked++;
    }
}
