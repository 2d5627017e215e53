using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// StartFade shows the Image at full alpha, and it fades to clear in a second.
/// </summary>
public class FadeRed : MonoBehaviour
{
    public void StartFade()
    {
        SetAlpha(1);
    }

    void Update()
    {
        SetAlpha(GetComponent<Image>().color.a - Time.deltaTime);
    }

    void SetAlpha(float alpha)
    {
        Image image = GetComponent<Image>();
        Color color = image.color;
        color.a = Mathf.Clamp(alpha, 0f, 1f);
        image.color = color;
    }
}
