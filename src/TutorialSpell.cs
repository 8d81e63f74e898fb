/*
 * Each frame, shows the tutorial only while the spell object is active in the hierarchy. Once
 * _MouseIsUnderstandableObj is active, it hides the tutorial and disables itself, which ends the
 * checks.
 */
using UnityEngine;

public class TutorialSpell : MonoBehaviour
{
    [SerializeField] private GameObject _tutorialObj;
    [SerializeField] private GameObject _spellObj;
    [SerializeField] private GameObject _MouseIsUnderstandableObj;

    // Update is called once per frame
    void Update()
    {
        if (_MouseIsUnderstandableObj.activeInHierarchy)
        {
            _tutorialObj.SetActive(false);
            gameObject.SetActive(false);
        }
       else
        {
            _tutorialObj.SetActive(_spellObj.activeInHierarchy);
        }
    }
}
