/*
 * Switches the totems to their angry look once. The angry marker object's active state makes
 * repeated calls do nothing.
 */
using UnityEngine;

public class MakeTotemAngry : MonoBehaviour
{
    [SerializeField]
    private GameObject _totemsAngryObj;
    [SerializeField]
    private GameObject _totemsNormal;
    [SerializeField]
    private GameObject _totemsAngry;

    public void Execute() {
        if (!_totemsAngryObj.activeInHierarchy) {
            _totemsAngryObj.SetActive(true);
            _totemsNormal.SetActive(false);
            _totemsAngry.SetActive(true);            
        }
    }
}
