/*
 * Cycles a UILabel's hue from scaled Time.deltaTime, so the cycle slows or stops with
 * Time.timeScale. ResetColor restores the color recorded in Start.
 */
using UnityEngine;

public class HSVObjects : MonoBehaviour {

    public float m_hueShiftSpeed;
    public float m_alpha;
    public float m_saturation;
    public float m_value;
    private float m_hue;
    private UILabel label;
    private Color startColor;

    public bool changeAlpha = true;
    void Start () 
    {
        label = GetComponent<UILabel>();
        // This needs a UILabel on the same object, and both Update and ResetColor use it without
        // null checks.
        startColor = label.color;
    }

    void Update () {
        m_hue += Time.deltaTime * m_hueShiftSpeed;
        m_hue = Mathf.Repeat(m_hue, 360.0f);
        Color col = HSVColor.HSVToRGB(m_hue, m_saturation, m_value);

        if (changeAlpha) {
            col.a = m_alpha;
        } else {
            col.a = label.color.a;
        }
        label.color = col;
    }
    public void ResetColor() {
        label.color = startColor;
    }
}
