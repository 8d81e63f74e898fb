/*
 * Keeps two rows of four gems in step. Every frame the outside row copies the inside row, and the
 * order is reversed while the top mirror is active. When the mirror toggles, the inside row is
 * first reloaded from the outside row through the new mapping, so the visible outside row stays
 * unchanged.
 */
using UnityEngine;

public class MouseHole : MonoBehaviour
{
    [SerializeField]
    private GameObject[] inHoleGem;

    [SerializeField]
    private GameObject[] outHoleGem;

    [SerializeField]
    private GameObject topMirror;
    private bool topMirrorSelected;
    private bool prevTopMirrorSelected;

    // Start is called before the first frame update
    void Start()
    {
        topMirrorSelected = prevTopMirrorSelected = topMirror.activeSelf;
    }

    // Update is called once per frame
    void Update()
    {
        topMirrorSelected = topMirror.activeSelf;
        if (topMirrorSelected != prevTopMirrorSelected)
        {
            for (int i = 0; i < 4; i++)
            {
                inHoleGem[i].SetActive(outHoleGem[topMirrorSelected ? 3 - i : i].activeSelf);
            }
        }
        
        for (int i = 0; i < 4; i++)
        {
            outHoleGem[i].SetActive(inHoleGem[topMirrorSelected ? 3 - i : i].activeSelf);
        }
        prevTopMirrorSelected = topMirrorSelected;
    }
}
