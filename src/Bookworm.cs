/*
 * Shows one bookworm in a single animation state at a time. Each state pairs a body object with a
 * glasses object, and the glasses are tinted by the worm's colour type. Every state method first
 * deactivates all eight objects and then enables one pair. IsInsideHole is true when no body state
 * is active.
 */
using UnityEngine;

public class Bookworm : MonoBehaviour
{
    public enum BookwormType
    {
        NONE,
        RED,
        ORANGE,
        YELLOW,
        GREEN,
        BLUE,
        INDIGO,
        VIOLET
    }

    [SerializeField]
    private GameObject OutAnim;

    [SerializeField]
    private GameObject Idle;

    [SerializeField]
    private GameObject InAnim;

    [SerializeField]
    private GameObject Party;

    [SerializeField]
    private GameObject GlassesOutAnim;

    [SerializeField]
    private GameObject GlassesIdle;

    [SerializeField]
    private GameObject GlassesInAnim;

    [SerializeField]
    private GameObject GlassesParty;

    [SerializeField]
    private Color RedColor;

    [SerializeField]
    private Color OrangeColor;

    [SerializeField]
    private Color YellowColor;

    [SerializeField]
    private Color GreenColor;

    [SerializeField]
    private Color BlueColor;

    [SerializeField]
    private Color IndigoColor;

    [SerializeField]
    private Color VioletColor;

    /// <summary>
    /// Writing _type directly skips the setter, so the glasses keep their previous tint.
    /// </summary>
    public BookwormType _type;
    public BookwormType Type
    {
        get
        {
            return _type;
        }

        // All four glasses renderers are recoloured at once, so the tint stays the same whichever
        // state is shown later.
        set
        {
            _type = value;

            GlassesOutAnim.GetComponent<SpriteRenderer>().color = GetColor();
            GlassesIdle.GetComponent<SpriteRenderer>().color = GetColor();
            GlassesInAnim.GetComponent<SpriteRenderer>().color = GetColor();
            GlassesParty.GetComponent<SpriteRenderer>().color = GetColor();
        }
    }

    private Color GetColor()
    {
        if (_type == BookwormType.RED)
        {
            return RedColor;
        }
        else if (_type == BookwormType.ORANGE)
        {
            return OrangeColor;
        }
        else if (_type == BookwormType.YELLOW)
        {
            return YellowColor;
        }
        else if (_type == BookwormType.GREEN)
        {
            return GreenColor;
        }
        else if (_type == BookwormType.BLUE)
        {
            return BlueColor;
        }
        else if (_type == BookwormType.INDIGO)
        {
            return IndigoColor;
        }
        else if (_type == BookwormType.VIOLET)
        {
            return VioletColor;
        }

        // NONE, and any value without a colour field, gives untinted glasses.
        return Color.white;
    }

    /// <summary>
    /// After this call no state is active, so IsInsideHole returns true.
    /// </summary>
    public void Reset()
    {
        OutAnim.SetActive(false);
        Idle.SetActive(false);
        InAnim.SetActive(false);
        Party.SetActive(false);

        GlassesOutAnim.SetActive(false);
        GlassesIdle.SetActive(false);
        GlassesInAnim.SetActive(false);
        GlassesParty.SetActive(false);

    }

    /// <summary>
    /// Only the body objects are checked. The glasses are always switched together with them.
    /// </summary>
    public bool IsInsideHole()
    {
        if (OutAnim.activeInHierarchy || Idle.activeInHierarchy || InAnim.activeInHierarchy || Party.activeInHierarchy)
        {
            return false;
        }

        return true;
    }

    public bool IsIdle()
    {
        return Idle.activeInHierarchy;
    }

    /// <summary>
    /// Reset runs first so that switching state never leaves two animations showing.
    /// </summary>
    public void GetOut()
    {
        Reset();
        OutAnim.SetActive(true);

        GlassesOutAnim.SetActive(true);
    }

    public void SetIdle()
    {
        Reset();
        Idle.SetActive(true);

        GlassesIdle.SetActive(true);
    }

    public void GetIn()
    {
        Reset();
        InAnim.SetActive(true);

        GlassesInAnim.SetActive(true);
    }

    public void SetParty()
    {
        Reset();
        Party.SetActive(true);

        GlassesParty.SetActive(true);
    }
}
