/*
 * Runs the darts minigame. A target marker wanders at random; pressing the throw button shows it,
 * and releasing the left mouse button lands the next unused dart on it, spawns dust, plays a hit
 * sound and scores by the target ring under the marker. Darts active on the board have been
 * thrown, so the inactive ones are the darts still in hand, and the icons and throw button follow
 * that count. The score resets when darts are collected, the best score is kept in PlayerPrefs,
 * and achievements unlock at 500, 2500 and 5000.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DartsGameManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key for the best score; GetInt returns 0 until the key has been set.
    /// </summary>
    private const string PLAYER_PREFS_BEST_SCORE_NAME = "DartsMinigameBestScore";


    [SerializeField]
    private float _dustFallLength = 20f;
    [SerializeField]
    private float _dustFallDurationMin = 1f;
    [SerializeField]
    private float _dustFallDurationMax = 3f;
    [SerializeField]
    private int _dustNumberMin = 3;
    [SerializeField]
    private int _dustNumberMax = 10;
    [SerializeField]
    private float _dustPositionMaxDeviation = 5f;

    [Space]
    [SerializeField]
    private float _xTargetLimit = 100f;
    [SerializeField]
    private float _yTargetLimit = 60f;
    [SerializeField]
    private float _targetTravelTimeMin = 0.5f;
    [SerializeField]
    private float _targetTravelTimeMax = 2f;

    [SerializeField]
    private GameObject[] _dartIcons;
    [SerializeField]
    private GameObject[] _dartsOnTarget;

    [SerializeField]
    private GameObject _throwButton;
    [SerializeField]
    private SpriteRenderer _buttonSpriteRenderer;
    [SerializeField]
    private Sprite _buttonReleasedSprite;
    [SerializeField]
    private Sprite _buttonPressedSprite;

    [SerializeField]
    private GameObject _target;
    [SerializeField]
    private SpriteRenderer _targetSpriteRenderer;

    [Space]
    [SerializeField]
    private GameObject _dustPrefab;

    [SerializeField]
    private float _volumeHitSound = 0.35f;

    [Space]
    [SerializeField]
    private AudioClip _dartHitSound;
    [SerializeField]
    private float _volumeCollectSound = 0.5f;
    [SerializeField]
    private AudioClip _dartCollectSound;

    [Space]
    [SerializeField]
    private TextMeshPro _scoreText;
    [SerializeField]
    private TextMeshPro _bestScoreText;

    [Space]
    [SerializeField]
    private GameObject _achievement500;
    [SerializeField]
    private GameObject _achievement2500;
    [SerializeField]
    private GameObject _achievement5000;

    /// <summary>
    /// True between ButtonPressed and the next mouse-up; ButtonReleased does nothing unless it is
    /// set.
    /// </summary>
    private bool _isAiming;
    private int _score;


    private void Start()
    {
        // The target marker starts invisible and is shown only while aiming.
        _targetSpriteRenderer.color = Color.clear;

        _score = 0;
        UpdateIconsAndThrowButton();
        UpdateScoreUI();

        StartCoroutine(TargetMovingRoutine());
    }

    private void Update()
    {
        // Any left-button release counts, not only one over the button; the _isAiming guard
        // ignores releases that had no press before them.
        if (Input.GetMouseButtonUp(0))
            ButtonReleased();
    }

    /// <summary>
    /// Does not deactivate darts itself; the icon count is read from whichever darts are inactive
    /// at the moment of the call. The score restarts at 0 for the next round, while the stored best
    /// score stays.
    /// </summary>
    public void CollectDart()
    {
        SoundManager.Play(_dartCollectSound, _volumeCollectSound);

        UpdateIconsAndThrowButton();

        _score = 0;
        UpdateScoreUI();
    }

    private void UpdateIconsAndThrowButton()
    {
        // hide all icons
        for (int i = 0; i < _dartIcons.Length; i++)
            _dartIcons[i].SetActive(false);

        // get amount of darts
        int amount = 0;
        // Inactive board darts are the ones still available; with 5 darts and 2 on the board, 3
        // icons show. _dartIcons needs at least as many entries as _dartsOnTarget.
        foreach (var dart in _dartsOnTarget)
        {
            if (!dart.activeInHierarchy)
                amount++;
        }

        // show icons relative to the amount of darts
        for (int i = 0; i < amount; i++)
            _dartIcons[i].SetActive(true);

        // activate or deactivate throw button
        _throwButton.SetActive(amount > 0);
    }

    private void UpdateScoreUI()
    {
        _scoreText.text = "Score: " + _score;
        // Read from PlayerPrefs each time, so it shows any record just saved in
        // CheckHitAndUpdateScore.
        _bestScoreText.text = "Best: " + PlayerPrefs.GetInt(PLAYER_PREFS_BEST_SCORE_NAME);
    }

    /// <summary>
    /// Public entry point for pressing the throw button; it starts aiming and reveals the target
    /// marker.
    /// </summary>
    public void ButtonPressed()
    {
        _isAiming = true;

        _buttonSpriteRenderer.sprite = _buttonPressedSprite;
        _targetSpriteRenderer.color = Color.white;
    }

    private void ButtonReleased()
    {
        if (!_isAiming)
            return;
        _isAiming = false;

        _buttonSpriteRenderer.sprite = _buttonReleasedSprite;
        _targetSpriteRenderer.color = Color.clear;

        // Returns null when every dart is already on the board; in that case the release only ends
        // aiming.
        GameObject dart = GetNonActiveDart();
        if (dart == null)
            return;
        dart.SetActive(true);
        // The dart lands exactly where the marker is at the moment of release, even mid-tween.
        dart.transform.position = _target.transform.position;
        EmitDustFromHitPoint(dart.transform.position);
        SoundManager.Play(_dartHitSound, _volumeHitSound);
        CheckHitAndUpdateScore();

        // Refreshed after the dart is activated, so one icon disappears, and the button hides
        // after the last dart.
        UpdateIconsAndThrowButton();
    }
    

    private IEnumerator TargetMovingRoutine()
    {
        while (true)
        {
            float xDest = Random.Range(-_xTargetLimit, _xTargetLimit);
            float yDest = Random.Range(-_yTargetLimit, _yTargetLimit);
            float travelTime = Random.Range(_targetTravelTimeMin, _targetTravelTimeMax);

            // The destination stays within ±_xTargetLimit and ±_yTargetLimit (±100 and ±60 by
            // default), and z is kept.
            _target.transform.DOLocalMove(new Vector3(xDest, yDest, _target.transform.localPosition.z), travelTime);
            // Waiting the full travel time lets each move finish before the next one starts.
            yield return new WaitForSeconds(travelTime);
        }
    }

    private GameObject GetNonActiveDart()
    {
        foreach (var dart in _dartsOnTarget)
        {
            if (!dart.activeInHierarchy)
                return dart;
        }
        return null;
    }

    private void EmitDustFromHitPoint(Vector3 position)
    {
        // The int overload excludes its max, giving 3 to 9 dust pieces with the defaults.
        int amount = Random.Range(_dustNumberMin, _dustNumberMax);
        for (int i = 0; i < amount; i++)
        {
            float xOffset = Random.Range(-_dustPositionMaxDeviation, _dustPositionMaxDeviation);
            float yOffset = Random.Range(-_dustPositionMaxDeviation, _dustPositionMaxDeviation);
            float duration = Random.Range(_dustFallDurationMin, _dustFallDurationMax);
            Vector3 offset = new Vector3(xOffset, yOffset, 0f);

            var dust = Instantiate(_dustPrefab, position + offset, Quaternion.identity);
            var dustSpriteRenderer = dust.GetComponent<SpriteRenderer>();
            // SetRelative makes the piece fall 20 units below where it spawned; the fade and the
            // Destroy share its duration, so it vanishes as the fall ends.
            dust.transform.DOLocalMoveY(-_dustFallLength, duration).SetRelative(true);
            dustSpriteRenderer.DOColor(Color.clear, duration);
            Destroy(dust.gameObject, duration);
        }
    }

    private void CheckHitAndUpdateScore()
    {
        // A zero direction makes this a point check at the marker, so the hit is whichever
        // collider on DartsTargetLayer contains that point.
        RaycastHit2D hit = Physics2D.Raycast(_target.transform.position, Vector2.zero, 1000f, 1 << LayerMask.NameToLayer("DartsTargetLayer"));

        if (hit.collider != null)
        {
            // Points are chosen by collider name: 1, 10, 25, 100, 250 or 1000; other names and
            // misses add nothing. Yellow, then red, then a miss gives 100 + 250 + 0 = 350.
            if (hit.collider.gameObject.name == "WhiteCollider")
                _score++;
            else if (hit.collider.gameObject.name == "BlackCollider")
                _score += 10;
            else if (hit.collider.gameObject.name == "BlueCollider")
                _score += 25;
            else if (hit.collider.gameObject.name == "YellowCollider")
                _score += 100;
            else if (hit.collider.gameObject.name == "RedCollider")
                _score += 250;
            else if (hit.collider.gameObject.name == "BoomCollider")
                _score += 1000;
        }

        // Each check is separate, so a jump past several thresholds unlocks all of them;
        // achievements are only switched on here, never off.
        if (_score >= 500)
            _achievement500.SetActive(true);
        if (_score >= 2500)
            _achievement2500.SetActive(true);
        if (_score >= 5000)
            _achievement5000.SetActive(true);

        // Only a new record is saved; a score of 350 against a stored 300 writes 350.
        if (_score > PlayerPrefs.GetInt(PLAYER_PREFS_BEST_SCORE_NAME))
            PlayerPrefs.SetInt(PLAYER_PREFS_BEST_SCORE_NAME, _score);

        UpdateScoreUI();
    }
}
