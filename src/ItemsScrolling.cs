using DG.Tweening;
using UnityEngine;

public class ItemsScrolling : Singleton<ItemsScrolling>
{
    [SerializeField]
    Transform _slotPrefab;
    [SerializeField]
    int _bufferRowsCount;
    [SerializeField]
    public float SlotsDeltaX, SlotsDeltaY;
    [SerializeField]
    public int SlotsInRow;
    [SerializeField]
    GameObject _upArrow;
    [SerializeField]
    GameObject _downArrow;

    bool _isScrolling;
    int _currentRow;
    int _prevNeededRows;

    int NeededRows
    {
        get
        {
            if (Singleton<Items>.Instance.ItemsCount == 0)
            {
                return 1;
            }
            // Ceiling division: 5 items with 4 per row need 2 rows; zero items still count as one
            // row.
            return (Singleton<Items>.Instance.ItemsCount - 1) / SlotsInRow + 1;
        }
    }

    void Start()
    {
        _isScrolling = false;
        _currentRow = 0;
        _prevNeededRows = 1;

        for (int i = 0; i < _bufferRowsCount; i++)
        {
            for (int j = 0; j < SlotsInRow; j++)
            {
                Transform slot = Instantiate(_slotPrefab, _slotPrefab.parent);
                slot.localPosition = new Vector3(j * SlotsDeltaX, -i * SlotsDeltaY, 0);
                slot.gameObject.SetActive(true);
            }
        }
    }

    void Update()
    {
        _upArrow.SetActive(_currentRow >= 1);
        _downArrow.SetActive(_currentRow < NeededRows - 1);

        // When a new row appears the view jumps to the last row; _prevNeededRows follows the row
        // count both ways, so growth after a removal is seen too.
        if (NeededRows > _prevNeededRows)
        {
            ScrollToRow(System.Math.Max(NeededRows - 1, 0));
        }
        _prevNeededRows = NeededRows;

        // If items were removed and the current row is past the end, scrolls back to the last row.
        if (!_isScrolling && _currentRow >= NeededRows && _currentRow != 0)
        {
            ScrollToRow(System.Math.Max(NeededRows - 1, 0));
        }
    }

    public void Scroll(int direction)
    {
        // Extra clicks during the 0.25 second tween are ignored; the range is not clamped here,
        // and the arrows are hidden at the ends instead.
        if (!_isScrolling)
        {
            ScrollToRow(_currentRow + direction);
        }
    }

    void ScrollToRow(int row)
    {
        _isScrolling = true;
        _currentRow = row;
        // Moving the container up by row times SlotsDeltaY brings that row into view.
        transform.DOLocalMoveY(row * SlotsDeltaY, 0.25f).OnComplete(() => _isScrolling = false);
    }

    public void ScrollToLastRow()
    {
        ScrollToRow(NeededRows - 1);
    }

    public bool IsItemClickable(Item item)
    {
        // OrderChildren puts items at whole-row multiples of SlotsDeltaY, but the float division
        // can land just off the row number, so it is rounded to the nearest row first.
        return _currentRow == Mathf.Round(-item.transform.localPosition.y / SlotsDeltaY);
    }
}
