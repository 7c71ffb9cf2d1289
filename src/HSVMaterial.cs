/*
 * Each frame this advances a hue by scaled frame time and converts it to a color with a fixed
 * alpha. It writes that color to one material, chosen by index, on the first Renderer among this
 * object or its children.
 */
using UnityEngine;

public class HSVMaterial : MonoBehaviour {

    public float m_hueShiftSpeed;
    public float m_alpha;
    public float m_saturation;
    public float m_value;
    private float m_hue;
    public int material;
    private Renderer childRenderer;
    void Start()
    {
        childRenderer = GetComponentInChildren<Renderer>();
    }
    // Update is called once per frame
    void Update () {
        m_hue += Time.deltaTime * m_hueShiftSpeed;
        // Wrapping into 0–360 keeps the HSVToRGB sector index between 0 and 5.
        m_hue = Mathf.Repeat(m_hue, 360.0f);
        Color col = HSVColor.HSVToRGB(m_hue, m_saturation, m_value);
        col.a = m_alpha;
        childRenderer.materials[material].color = col;
    }
}
