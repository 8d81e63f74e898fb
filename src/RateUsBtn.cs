/*
 * Clicking only sends a rate-us analytics event tagged with the scene name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RateUsBtn : MonoBehaviour
{
    private void OnMouseDown()
    {
        Analytics.SendEvent(SceneManager.GetActiveScene().name + ":RateUs");
    }
}
