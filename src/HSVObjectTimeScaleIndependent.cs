/*
 * Cycles the hue of a UILabel on this object, or of a UI2DSprite when there is no label. It uses
 * unscaled frame time, so the cycle keeps running when Time.timeScale is zero. Start records the
 * initial color, which ResetColor writes back.
 */
using UnityEngine;

public class HSVObjectTimeScaleIndependent : MonoBehaviour {

    public float m_hueShiftSpeed;
    public float m_alpha;
    public float m_saturation;
    public float m_value;
    private float m_hue;
    private UILabel label;
    private UI2DSprite sprite;
    private Color startColor;

    public bool changeAlpha = true;
    void Start() 
    {
        label = GetComponent<UILabel>();
        // The label takes precedence, and the sprite is only looked up when no UILabel is present.
        if (label == null)
        {
            sprite = GetComponent<UI2DSprite>();
            if (sprite != null)
            {
                startColor = sprite.color;
            }
        }else
        {
            startColor = label.color;
        }
    }

    void Update () {
        m_hue += Time.unscaledDeltaTime * m_hueShiftSpeed;
        m_hue = Mathf.Repeat(m_hue, 360.0f);
        Color col = HSVColor.HSVToRGB(m_hue, m_saturation, m_value);
        // When changeAlpha is false, the target's current alpha is carried over, so only the hue,
        // saturation and value change.
        if (changeAlpha)
        {
            col.a = m_alpha;
        }else if (label != null)
        {
            col.a = label.color.a;
        }
        else if (sprite != null)
        {
            col.a = sprite.color.a;
        }
        // With neither component found, Update still computes a color but writes it nowhere.
        if (label != null)
        {
            label.color = col;
        }
        else
        {
            if (sprite != null)
            {
                sprite.color = col;
            }
        }
    }
    public void ResetColor()
    {
        if (label != null)
        {
            label.color = startColor;
        }
        else
        {
            if (sprite != null)
            {
                sprite.color = startColor;
            }
        }
    }
}
