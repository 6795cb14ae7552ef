using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PMod.Gameplay.Noclip {
  internal class NoclipModeManager : SingletonMonoBehaviour<NoclipModeManager> {
    // UI
    const KeyCode TOGGLE_OBJECT_LIST_KEY = KeyCode.Alpha1;
    private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
    private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
    private static NoclipObjectList noclipObjectList = SingletonMonoBehaviour<NoclipObjectList>.Instance;
    private static NoclipSpeedIndicator noclipSpeedIndicator = SingletonMonoBehaviour<NoclipSpeedIndicator>.Instance;

    // Speed constants
    const float BASE_MOVE_SPEED = 0.0002f;
    const float MAX_MOVE_SPEED_MULTIPLIER = 400;
    const float BASE_TURN_SPEED = 2f;
    const float BASE_SCROLL_SCALE = 8f;
    const float SHIFT_SPEED_MULTIPLIER = 2f;
    const float MOON_SPEED_MULTIPLIER = 10;

    private Transform camera;
    private NoclipInput input = new NoclipInput();
    private bool enabled = false;
    private WindowsCursor.CursorPoint? lockedCursorPos = null;

    // Restores the cursor on the next frame
    private bool queueUnlockCursor = false;

    // 1: default move speed
    // MAX_MOVE_SPEED_MULTIPLIER: max move speed
    private float moveSpeedMultiplier = 1;

    // Objects
    private AttachableProp followedProp = null;
    private AttachableProp focusedProp = null;
    private Vector3 vecToFollowTarget;

    public NoclipModeManager() {
      noclipObjectList.gameObject.SetActive(false);
    }

    public bool IsAllowed() {
      return gameplay.ArePhysicsActive() && gameplay.IsEndlessCategoryActive() && gameplay.CurrentGameTime().igtFrames > 0;
    }

    public bool IsEnabled() {
      return enabled;
    }

    public bool IsActive() {
      return gameplay.CurrentGameTime().katamariControlFrames >= 1 && enabled && IsAllowed();
    }

    /***
     * Event catchers
     */
    public void ToggleNoclipMode() {
      // The flag flips even when noclip is not allowed. AfterPhysicsTick then activates it once
      // control starts.
      enabled = !enabled;

      if (IsAllowed()) {
        if (enabled) {
          ActivateNoclipMode();
        } else {
          DeactivateNoclipMode();
        }
      }
    }

    // If noclip mode is enabled and control has just started: activate noclip mode
    public void AfterPhysicsTick() {
      if (!enabled) {
        return;
      }

      if (IsAllowed()) {
        // This is true only on the first control frame, so activation runs once each time control
        // begins.
        if (gameplay.CurrentGameTime().katamariControlFrames == 1) {
          ActivateNoclipMode();
        }
      }
    }

    // Activate noclip gameplay stuff
    public void ActivateNoclipMode() {
      // These widen the clip range so both very near and very distant objects render.
      // DeactivateNoclipMode restores the per-area values.
      gWork.camGame[0].nearClipPlane = 0.01f;
      gWork.camGame[0].farClipPlane = 100000.0f;
      gameplay.GetSimulation().UpdateMono();

      noclipObjectList.enabled = false;
    }

    public void DeactivateNoclipMode() {
      int currentAreaId = gameplay.CurrentLoadArea();

      gWork.camGame[0].nearClipPlane = gWork.mission.CAMERA_NEAR[currentAreaId];
      gWork.camGame[0].farClipPlane = gWork.mission.CAMERA_FAR[currentAreaId];
    }

    // UI handling
    public void Update() {
      if (!enabled || !IsAllowed() || gameplay.isPaused) {
        return;
      }

      // Handle the noclip camera
      if (camera == null) {
        // The transform is cached after the first successful lookup.
        camera = gameplay.GetPlayerCamera().transform;
        if (camera == null) {
          return;
        }
      }

      // lockedCursorPos always has a value here, because this flag is set only in the branch that
      // checks HasValue. The unlocked cursor is moved back one Update after the lock is released.
      if (queueUnlockCursor) {
        queueUnlockCursor = false;
        WindowsCursor.SetCursorPos(lockedCursorPos.Value);
        UnityEngine.Cursor.visible = true;
        lockedCursorPos = null;
      }

      // Toggle the object list
      if (Input.GetKeyDown(TOGGLE_OBJECT_LIST_KEY)) {
        noclipObjectList.enabled = !noclipObjectList.isActiveAndEnabled;
      }

      // Manage camera movement
      UpdateNoclipInput();
      UpdateNoclipCamera();

      //Interact with an object 
      if (ObjectInteractInputDown()) {
        HandleObjectClick();
      }

    }

    /// <summary>
    /// Collects keyboard and mouse input needed to manage the camera.
    /// </summary>
    private void UpdateNoclipInput() {
      input.w = Input.GetKey(KeyCode.W);
      input.a = Input.GetKey(KeyCode.A);
      input.s = Input.GetKey(KeyCode.S);
      input.d = Input.GetKey(KeyCode.D);
      input.shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
      input.space = Input.GetKey(KeyCode.Space);
      input.mouseLeft = Input.GetKey(KeyCode.Mouse0);
      input.mouseRight = Input.GetKey(KeyCode.Mouse1);
      input.mouseSpeedX = Input.GetAxis("Mouse X");
      input.mouseSpeedY = Input.GetAxis("Mouse Y");
      input.mouseScroll = Input.mouseScrollDelta.y;
    }

    /// <summary>
    /// Gets the currently followed prop
    /// </summary> 
    public AttachableProp FollowedProp() {
      return followedProp;
    }

    /// <summary>
    /// Gets the currently focused prop
    /// </summary>
    public AttachableProp FocusedProp() {
      return focusedProp;
    }

    private void UpdateNoclipCamera() {
      // Example: stage "3" at multiplier 1 gives 0.0002 * 1 * 30 = 0.006, and holding shift
      // doubles it to 0.012. At the cap, 0.0002 * 400 * 30 * 2 * 10 on MTM gives 48.
      float moveSpeed = BASE_MOVE_SPEED * moveSpeedMultiplier * StageMoveSpeedMultiplier(gWork.stageID);
      if (input.shift) {
        moveSpeed *= SHIFT_SPEED_MULTIPLIER;
      }
      if (gameplay.ActiveMission() == DefineEnum.GAMEINFO_MIS.MTM) {
        moveSpeed *= MOON_SPEED_MULTIPLIER;
      }

      // While the cursor is over the list table, scrolling and dragging belong to the list, not
      // the camera.
      bool ignoreTableInputs = noclipObjectList.isActiveAndEnabled && noclipObjectList.IsTableHovered();

      Vector4 delta = Vector4.zero;
      if (input.w && !input.s) {
        // The Vector3 becomes a Vector4 with w = 0, so the matrix turns the direction and ignores
        // translation. If W and S are both held, they cancel.
        delta += camera.worldToLocalMatrix * camera.forward * moveSpeed;
      } else if (input.s && !input.w) {
        delta -= camera.worldToLocalMatrix * camera.forward * moveSpeed;
      }
      if (input.d && !input.a) {
        delta += camera.worldToLocalMatrix * camera.right * moveSpeed;
      } else if (input.a && !input.d) {
        delta -= camera.worldToLocalMatrix * camera.right * moveSpeed;
      }
      if (input.space) {
        delta.y += moveSpeed;
      }
      if (input.mouseScroll != 0 && !ignoreTableInputs) {
        UpdateMoveSpeed(input.mouseScroll * BASE_SCROLL_SCALE);
        // The ratio runs from 1/400 = 0.0025 at default speed to 1 at the cap.
        noclipSpeedIndicator.UpdateIndicatorRatio(moveSpeedMultiplier / MAX_MOVE_SPEED_MULTIPLIER);
      }
      if (input.mouseLeft && !ignoreTableInputs) {
        // Rotate the camera
        camera.eulerAngles += BASE_TURN_SPEED * new Vector3(-input.mouseSpeedY, input.mouseSpeedX);

        // Move the camera forward if the right mouse button is also held
        if (input.mouseRight) {
          delta += camera.worldToLocalMatrix * camera.forward * moveSpeed;
        }

        // The position is saved only at the start of a drag, so releasing the button returns the
        // cursor to where the drag began.
        if (!lockedCursorPos.HasValue) {
          UnityEngine.Cursor.visible = false;
          lockedCursorPos = WindowsCursor.GetCursorPos();
          UnityEngine.Cursor.lockState = CursorLockMode.Locked;
        }
      } else if (lockedCursorPos.HasValue) {
        UnityEngine.Cursor.lockState = CursorLockMode.None;
        queueUnlockCursor = true;
      }

      // moving the camera stops following a prop
      if (delta.magnitude > 0) {
        // Translate defaults to the camera's own space, so delta is in local axes. That is why
        // every world direction is converted with worldToLocalMatrix, and why Space raises the
        // camera along its own up rather than the world's.
        camera.Translate(delta);

        if (followedProp != null) {
          UnfollowObject();
        }
      } else if (followedProp != null) {
        Vector3 targetPosition = followedProp.position;
        camera.position = targetPosition + vecToFollowTarget;
      }
    }

    private void UpdateMoveSpeed(float delta) {
      // Speed stays within 1..400. One scroll notch adds or subtracts 8.
      moveSpeedMultiplier = Mathf.Clamp(moveSpeedMultiplier + delta, 1, MAX_MOVE_SPEED_MULTIPLIER);
    }

    private float StageMoveSpeedMultiplier(string stageId) {
      switch (stageId) {
        case "2":
          return MOON_SPEED_MULTIPLIER;
        case "3":
          return 30;
        case "1":
        default:
          return 1;
      }

    }
    /***
     *  Object interactions
     */
    public bool ObjectInteractInputDown() {
      return (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && Input.GetMouseButtonDown(0);
    }

    private AttachableProp PropFromHit(RaycastHit hit) {
      GameObject hitObject = hit.collider.gameObject;
      AttachableProp prop = hitObject.GetComponent<AttachableProp>();

      // The collider may sit on a child object, so the prop is searched up the parent chain.
      if (prop == null) {
        // walk up until we find an attachable prop
        prop = hitObject.GetComponentInParent<AttachableProp>();
      }

      return prop;
    }

    /// <summary>
    /// Handles a click event if something in the world is hit.
    /// Sets the focused prop and centers the object list on it.
    /// </summary> 
    public void HandleObjectClick() {
      Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      // RaycastAll returns hits in no set order, so they are sorted to try the nearest first.
      IEnumerable<RaycastHit> hits = Physics.RaycastAll(ray).OrderBy(hit => hit.distance);

      foreach (RaycastHit hit in hits) {
        AttachableProp prop = PropFromHit(hit);

        if (prop != null) {
          FocusProp(prop);
          noclipObjectList.CenterOnProp(prop);

          // only treat the first hit that's a prop as a hit
          return;
        }
      }
    }


    /// <summary>
    /// Moves the camera to a point, then backs it away along its forward direction by the given distance.
    /// </summary>
    public void LookAtPoint(Vector3 position, float dist) {
      Transform cameraTransform = gameplay.GetPlayerCamera().transform;

      cameraTransform.position = position;
      // Example: dist 5 leaves the camera 5 units behind the point along its forward direction,
      // still facing it.
      cameraTransform.Translate(cameraTransform.worldToLocalMatrix * cameraTransform.forward * -1 * dist);
    }

    /// <summary>
    /// Starts camera movement to follow a prop; maintains distance.
    /// </summary>
    public void FollowObject(AttachableProp prop) {
      FocusProp(prop);

      followedProp = prop;

      Transform cameraTransform = gameplay.GetPlayerCamera().transform;
      Vector3 cameraPos = cameraTransform.position;
      // The offset is taken from where the camera is now, so following keeps the current distance.
      vecToFollowTarget = cameraPos - prop.position;
    }

    public void UnfollowObject() {
      followedProp = null;
    }

    /// <summary>
    /// Focuses a prop; colors its guides/sets the focused prop.
    /// </summary>
    public void FocusProp(AttachableProp prop) {
      // Clicking the already focused prop clears the focus instead of refocusing it.
      if (prop != focusedProp) {
        UnfocusProp();
        focusedProp = prop;
        focusedProp.GuideTint(new Color(0, 0.7f, 0, 1));
      } else {
        UnfocusProp();
      }
    }

    /// <summary>
    /// Unfocuses a prop; resets its guide coloring/removes the focused prop.
    /// </summary>
    public void UnfocusProp() {
      if (focusedProp == null) {
        return;
      }

      focusedProp.RemoveGuideTint();
      focusedProp = null;
    }
  }
}
