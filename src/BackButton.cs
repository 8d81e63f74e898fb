/*
 * Drives the on-screen back button that leaves pop-up rooms. RegisterReturnRoom pushes the room to
 * come back to, and ReturnRoom pops it and moves the camera there. The stack is saved as room
 * object names whenever StateSaver performs a save. On Start it is rebuilt by looking those names
 * up, so room objects need unique names. The button is visible and clickable only while it is
 * enabled and the camera shows no hourglass.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackButton : Singleton<BackButton>
{
    [SerializeField]
    private SpriteRenderer _spriteRenderer;

    [SerializeField]
    private Collider2D _collider;

    [SerializeField]
    private Room hintsRoom;

    private bool selfEnabled;
    private List<Room> returnToRoomsStack;
    private bool currentlyReturningFromPopup;

    protected override void AfterAwake()
    {
        returnToRoomsStack = new List<Room>();
        currentlyReturningFromPopup = false;
    }

    private void Start()
    {
        // The saved form is names followed by ";", e.g. "Hall;Library;". RemoveEmptyEntries drops
        // the empty piece after the last separator.
        string returnToRoomsStackStr = UserData.GetString("SaveSate-BackButton-ReturnToRoomsStack", "");

        if (!string.IsNullOrEmpty(returnToRoomsStackStr))
        {
            foreach (string roomStr in returnToRoomsStackStr.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                returnToRoomsStack.Add(GameObject.Find(roomStr).GetComponent<Room>());
            }
        }

        StateSaver.PerformStateSave += PerformStateSave;
    }

    private void OnDestroy()
    {
        StateSaver.PerformStateSave -= PerformStateSave;
    }

    private void PerformStateSave()
    {
        // An empty stack is written as "", which makes Start skip restoring.
        if (returnToRoomsStack.Count > 0)
        {
            string returnToRoomsStackStr = "";
            foreach (Room roomsStackItem in returnToRoomsStack)
            {
                returnToRoomsStackStr += roomsStackItem.gameObject.name + ";";
            }

            UserData.SetString("SaveSate-BackButton-ReturnToRoomsStack", returnToRoomsStackStr);
        }
        else
        {
            UserData.SetString("SaveSate-BackButton-ReturnToRoomsStack", "");
        }
    }

    private void Update()
    {
        bool isShowHourglass = CameraManager.Instance.IsShowHourglass;
        // The collider is switched with the sprite, so a hidden button cannot be clicked.
        bool isShown = selfEnabled && !isShowHourglass;

        _spriteRenderer.enabled = isShown;
        _collider.enabled = isShown;
    }

    private void OnMouseDown()
    {
        ReturnRoom();
    }

    public void ReturnRoom()
    {
        Room currentRoom = CameraManager.Instance.ActiveRoom;

        // Check if we are in the Hints menu level, then perform the hint return actions
        if(currentRoom == hintsRoom)
        {
            HintsSystem.Instance.Return();
        }

        if (currentRoom)
        {
            // The flag stays set only while the camera moves, so a RegisterReturnRoom call made
            // during the move does not push the room being left back onto the stack.
            currentlyReturningFromPopup = true;
            // Outside a pop-up, or when the stack is empty, nothing moves and only the state save
            // runs.
            if (CameraManager.Instance.ActiveRoom.IsPopup && returnToRoomsStack.Count > 0)
            {
                CameraManager.Instance.MoveToRoomImmediately(PopReturnRoom());
            }
            currentlyReturningFromPopup = false;
            StateSaver.Save();
        }
    }
    
    public void SetEnabled(bool isEnabled)
    {
        selfEnabled = isEnabled;
    }

    /// <summary>
    /// Pushes whichever room is active at call time. It must therefore run before the camera
    /// switches to the pop-up. A pop-up restored at start is already the active room and pushes
    /// nothing: its way back comes from the saved stack.
    /// </summary>
    public void RegisterReturnRoom(Room popup)
    {
        if (!currentlyReturningFromPopup && CameraManager.Instance.ActiveRoom != popup)
        {
            returnToRoomsStack.Add(CameraManager.Instance.ActiveRoom);
        }
    }

    private Room PopReturnRoom()
    {
        Room topOfStackRoom = returnToRoomsStack[returnToRoomsStack.Count - 1];
        returnToRoomsStack.RemoveAt(returnToRoomsStack.Count - 1);

        return topOfStackRoom;
    }
}
