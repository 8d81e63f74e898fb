using UnityEngine;

public class BirdEscapeAndDropFeather : MonoBehaviour
{
    [SerializeField]
    private GameObject _conditionActiveObject;

    [SerializeField]
    private GameObject[] toDisable;

    [SerializeField]
    private GameObject[] toEnable;

    /// <summary>
    /// Acts once: the condition object is switched off first, so later calls return early.
    /// </summary>
    public void Execute()
    {
        if (_conditionActiveObject.activeInHierarchy == false)
        {
            return;
        }

        _conditionActiveObject.SetActive(false);

        foreach (GameObject disable in toDisable)
        {
            if (disable != null)
            {
                disable.SetActive(false);
            }
        }

        // Set only while enabling, so anything reacting to being enabled sees this object as the
        // source, and cleared straight after, as OnClick does.
        Item.JustObtainedFrom = gameObject;

        foreach (GameObject enable in toEnable)
        {
            if (enable != null)
            {
                enable.SetActive(true);
            }
        }
        Item.JustObtainedFrom = null;
    }
}
